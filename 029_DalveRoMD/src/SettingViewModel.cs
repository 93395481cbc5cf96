/*
 * Holds the editable application settings behind a property grid: spell checking, export paths and
 * editor options. The constructor fills the values from a saved JSON user-data file and a theme
 * file, and falls back to the field defaults when these are absent. Grid labels and categories are
 * resolved by key through nested localizing attributes, and the language drop-down is built from
 * the spell-check provider. `UpdateAll` writes the edited values back out: it copies them into a
 * spell-check setting object and the static `InOutSetting`, then saves the theme.
 */
using System;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;

using DalveRo.Kit.Wpf.Mvvm;
using System.Drawing.Design;
using System.Reflection;

namespace DalveRo.MD
{
	public sealed class SettingViewModel : BindableBase
	{
		/// <summary>
		/// User data is read before the theme. `fSpellChecker` is assigned last, so nothing run
		/// during initialization may read `Languages`.
		/// </summary>
		public SettingViewModel( string userDataPath, string themePath, ISpellCheckProvider spellChecker )
		{
			_InitializeUserData( userDataPath );
			_InitializeTheme( themePath );

			fSpellChecker = spellChecker;
		}

		private void _InitializeUserData( string userDataPath )
		{
			// When `LoadJson` yields null, every field keeps its initializer value, for example
			// language "en-US" with spell checking off.
			var userData = Utility.LoadJson( userDataPath );
			if( userData != null )
			{
				this.ShowPreview          = userData.preview_visible;
				this.Language             = userData.spell_language;
				this.SpellCheckEnabled    = userData.spell_enabled;

				this.IgnoreAllCaps        = userData.spell_ignore_all_caps;
				this.IgnoreCodeBlocks     = userData.spell_ignore_code_blocks;
				this.IgnoreMarkupTags     = userData.spell_ignore_markup_tags;
				this.IgnoreWordsWithDigits= userData.spell_ignore_words_digits;

				// The export values go straight into the backing fields, so no property-changed
				// notification is raised for them during construction.
				this.fPandocPath          = userData.pandoc_exe_path;
				this.fTemplatePath        = userData.export_html_template_path;
				this.fMarkdownContainerId = userData.export_html_markdown_elem_id;
			}
		}

		private void _InitializeTheme( string themePath )
		{
			// The fallback to `new Theme()` keeps `fTheme` non-null, which the `WordWrap` and
			// `LineNumber` accessors depend on.
			fTheme = Theme.Load( themePath ) ?? new Theme();
		}

		/// <summary>
		/// Hidden from the property grid but still available for binding.
		/// </summary>
		[Browsable( false )]
		public string ViewTitle { get { return Nls.SettingView_Title; } }

		/// <summary>
		/// Reads the provider on each call. `LanguageConverter` uses it to fill the drop-down list.
		/// </summary>
		[Browsable( false )]
		public IEnumerable<String> Languages { get { return fSpellChecker.Languages; } }

		#region SpellCheck

		/// <summary>
		/// The `TypeConverter` turns the grid cell into a list of the provider's languages instead
		/// of free text.
		/// </summary>
		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_Language" )]
		[TypeConverter( typeof( LanguageConverter ) )]
		public string Language 
		{
			get { return fLanguage; }
			set 
			{ 
				// `OnPropertyChanged` is raised only when `SetProperty` returns true, meaning the
				// stored value actually changed. The same pattern repeats in the properties below.
				if( SetProperty( ref fLanguage, value ) ) 
				{ 
					OnPropertyChanged( () => this.Language );
				}
			}
		}

		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_Enable" )]
		public bool SpellCheckEnabled
		{
			get { return fSpellCheckEnabled; }
			set
			{
				if( SetProperty( ref fSpellCheckEnabled, value ) )
				{
					OnPropertyChanged( () => this.SpellCheckEnabled );
				}
			}
		}

		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_IgnoreAllCaps" )]
		public bool IgnoreAllCaps
		{
			get { return fIgnoreAllCaps; }
			set
			{
				if( SetProperty( ref fIgnoreAllCaps, value ) )
				{
					OnPropertyChanged( () => this.IgnoreAllCaps );
				}
			}
		}

		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_IgnoreCodeBlocks" )]
		public bool IgnoreCodeBlocks
		{
			get { return fIgnoreCodeBlocks; }
			set
			{
				if( SetProperty( ref fIgnoreCodeBlocks, value ) )
				{
					OnPropertyChanged( () => this.IgnoreCodeBlocks );
				}
			}
		}

		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_IgnoreMarkupTags" )]
		public bool IgnoreMarkupTags
		{
			get { return fIgnoreMarkupTags; }
			set
			{
				if( SetProperty( ref fIgnoreMarkupTags, value ) )
				{
					OnPropertyChanged( () => this.IgnoreMarkupTags );
				}
			}
		}

		[CategoryL10N( "Setting_Spell_Category" )]
		[DisplayNameL10N( "Setting_Spell_IgnoreWordsWithDigits" )]
		public bool IgnoreWordsWithDigits
		{
			get { return fIgnoreWordsWithDigits; }
			set
			{
				if( SetProperty( ref fIgnoreWordsWithDigits, value ) )
				{
					OnPropertyChanged( () => this.IgnoreWordsWithDigits );
				}
			}
		}

		#endregion

		#region Export

		[CategoryL10N( "Setting_Export_Category" )]
		[DisplayNameL10N( "Setting_Export_Pandoc_Path" )]
		[DescriptionL10N( "Setting_Export_Pandoc_Path_Desc" )]
		[Editor( typeof( FileNameEditor ), typeof( UITypeEditor ) )]
		public string PandocPath
		{
			get { return fPandocPath; }
			set
			{
				if( SetProperty( ref fPandocPath, value ) )
				{
					OnPropertyChanged( () => this.PandocPath );
				}
			}
		}

		[CategoryL10N( "Setting_Export_Category" )]
		[DisplayNameL10N( "Setting_Export_Template_Path" )]
		[DescriptionL10N( "Setting_Export_Template_Path_Desc" )]
		[Editor( typeof( FileNameEditor ), typeof( UITypeEditor ) )]
		public string TemplatePath
		{
			get { return fTemplatePath; }
			set
			{
				if( SetProperty( ref fTemplatePath, value ) )
				{
					OnPropertyChanged( () => this.TemplatePath );
				}
			}
		}

		[CategoryL10N( "Setting_Export_Category" )]
		[DisplayNameL10N( "Setting_Export_Markdown_Container_Id" )]
		[DescriptionL10N( "Setting_Export_Markdown_Container_Id_Desc" )]
		public string MarkdownContainerId
		{
			get { return fMarkdownContainerId; }
			set
			{
				if( SetProperty( ref fMarkdownContainerId, value ) )
				{
					OnPropertyChanged( () => this.MarkdownContainerId );
				}
			}
		}

		#endregion

		#region Editor

		[CategoryL10N("Setting_Editor_Category")]
		[DisplayNameL10N("Setting_Editor_WordWrap")]
		public bool WordWrap
		{
			// Reads and writes the theme object directly. The change reaches disk only when
			// `_UpdateTheme` saves the theme.
			get { return fTheme.EditorWordWrap;  }
			set { if( fTheme.EditorWordWrap != value ) { fTheme.EditorWordWrap = value; OnPropertyChanged( () => this.WordWrap ); } }
		}

		[CategoryL10N("Setting_Editor_Category")]
		[DisplayNameL10N("Setting_Editor_LineNumber")]
		public bool LineNumber
		{
			get { return fTheme.EditorShowLineNumbers; }
			set { if( fTheme.EditorShowLineNumbers != value ) { fTheme.EditorShowLineNumbers = value; OnPropertyChanged( () => this.LineNumber ); } }
		}

		[CategoryL10N("Setting_Editor_Category")]
		[DisplayNameL10N("Setting_Editor_ShowPreview")]
		public bool ShowPreview
		{
			get { return fShowPreview; }
			// Compared by hand rather than through `SetProperty`. Notification happens only on an
			// actual change.
			set { if( fShowPreview != value ) { fShowPreview = value; OnPropertyChanged( () => this.ShowPreview ); } }
		}

		#endregion

		/// <summary>
		/// Order of effects: spell settings into the caller's object, then export paths into the
		/// static `InOutSetting`, then the theme file is saved. `spellCheckSetting` must be
		/// non-null.
		/// </summary>
		public void UpdateAll( SpellCheckSetting spellCheckSetting )
		{
			_Update( spellCheckSetting );
			_UpdateInOutSetting();
			_UpdateTheme();
		}

		public void _Update( SpellCheckSetting setting )
		{
			// Copies the current values one by one, overwriting whatever the setting object held
			// before.
			setting.Language            = this.Language;
			setting.IsEnabled           = this.SpellCheckEnabled;

			setting.IgnoreAllCaps       = this.IgnoreAllCaps;
			setting.IgnoreCodeBlocks    = this.IgnoreCodeBlocks;
			setting.IgnoreMarkupTags    = this.IgnoreMarkupTags;
			setting.IgnoreWordsWithDigits = this.IgnoreWordsWithDigits;
		}

		public void _UpdateInOutSetting()
		{
			// Assigns static members, so every reader of `InOutSetting` sees these paths from now
			// on, including null when none was configured.
			InOutSetting.PandocPath = fPandocPath;
			InOutSetting.HtmlTemplate = fTemplatePath;
			InOutSetting.HtmlTemplateContainerId = fMarkdownContainerId;
		}

		public void _UpdateTheme()
		{
			// The null-conditional call means nothing is saved if `fTheme` is null. After
			// construction it is always set.
			fTheme?.Save();
		}

		#region Private members

		private ISpellCheckProvider fSpellChecker;
		private string  fLanguage          = "en-US";
		private bool    fSpellCheckEnabled = false;
		private bool    fIgnoreAllCaps         = false;
		private bool    fIgnoreCodeBlocks      = false;
		private bool    fIgnoreMarkupTags      = false;
		private bool    fIgnoreWordsWithDigits = false;

		private string  fPandocPath            = null;
		private string  fTemplatePath          = null;
		private string  fMarkdownContainerId   = null;

		private bool    fShowPreview         = false;
		private Theme   fTheme = null;

		#endregion

		#region Languages

		/// <summary>
		/// Turns the `Language` property into a drop-down in the property grid.
		/// </summary>
		public class LanguageConverter : TypeConverter
		{
			public override bool GetStandardValuesSupported( ITypeDescriptorContext context )
			{
				// Returning true tells the grid to offer the values from `GetStandardValues` as a
				// list.
				return true;
			}

			public override StandardValuesCollection GetStandardValues( ITypeDescriptorContext context )
			{
				// `context.Instance` is the object the grid is editing, which here is expected to
				// be this view model.
				var vm = context.Instance as SettingViewModel;
				// `ToList` takes a snapshot of the provider's languages at the moment the list
				// opens.
				return new StandardValuesCollection( vm.Languages.ToList() );
			}
		}

		#endregion

		#region Attributes

		/// <summary>
		/// `CategoryAttribute` whose text is looked up by key on `Nls`. For example,
		/// "Setting_Spell_Category" yields the value of `Nls.Setting_Spell_Category`.
		/// </summary>
		public class CategoryL10NAttribute : CategoryAttribute
		{
			static string Localize( string key )
			{
				// The key must exactly match the name of a public static property on `Nls` that
				// returns a string.
				var property = typeof(Nls).GetProperty( key, BindingFlags.Static | BindingFlags.Public );
				var value    = property.GetValue( null );
				return (string)value;
			}

			/// <summary>
			/// The text is resolved once, when the attribute instance is constructed by reflection,
			/// not on every display.
			/// </summary>
			public CategoryL10NAttribute( string key ) : base( Localize( key ) ) { }
		}

		/// <summary>
		/// Uses the same key lookup as the category attribute, but produces the row label shown in
		/// the grid.
		/// </summary>
		public class DisplayNameL10NAttribute : DisplayNameAttribute
		{
			static string Localize( string key )
			{
				var property = typeof(Nls).GetProperty( key, BindingFlags.Static | BindingFlags.Public );
				var value    = property.GetValue( null );
				return (string)value;
			}

			public DisplayNameL10NAttribute( string key ) : base( Localize( key ) ) { }
		}

		/// <summary>
		/// Uses the same key lookup to produce the help text shown under the grid for the selected
		/// property.
		/// </summary>
		public class DescriptionL10NAttribute : DescriptionAttribute
		{
			static string Localize( string key )
			{
				var property = typeof(Nls).GetProperty( key, BindingFlags.Static | BindingFlags.Public );
				var value    = property.GetValue( null );
				return (string)value;
			}

			public DescriptionL10NAttribute( string key ) : base( Localize( key ) ) { }
		}

		#endregion
	}
}
