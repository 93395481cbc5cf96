using System.Xml.Linq;
using System.Collections.Generic;

using DalveRo.Kit.Extensions;
using System.Linq;
using System.Xml.XPath;

namespace DalveRo.DS.Common.Models
{
	#region VdmOptions
	/// <summary>
	/// Default handling of virtual documents on checkout, one of the two constants below.
	/// </summary>
	public sealed class VdmOptions
	{
		public const string RootNoDownload = "rootnodownload";
		public const string CheckoutAll    = "checkoutall";

		public string Default
		{
			get;
			internal set;
		}
	}
	#endregion

	#region CheckoutConfig
	/// <summary>
	/// Checkout settings; VdmOptions is always set by Default or configuration.
	/// </summary>
	public sealed class CheckoutConfig
	{
		internal VdmOptions VdmOptions
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether [root only].
		/// </summary>
		/// <value>
		///   <c>true</c> if [root only]; otherwise, <c>false</c>.
		/// </value>
		public bool RootOnly
		{
			get
			{
				// Any value other than RootNoDownload, including CheckoutAll, means the whole
				// document is checked out.
				return VdmOptions.Default == VdmOptions.RootNoDownload;
			}
		}

		/// <summary>
		/// Defaults this instance.
		/// </summary>
		public static CheckoutConfig Default()
		{
			// Without configuration only the root is checked out.
			return new CheckoutConfig
			{
				VdmOptions = new VdmOptions
				{
					Default = VdmOptions.RootNoDownload
				}
			};
		}
	}
	#endregion

	#region ResmanLayout
	/// <summary>
	/// Initial resource manager layout, one of the two constants below.
	/// </summary>
	public sealed class ResmanLayout
	{
		public const string OnePane  = "one_pane";
		public const string TwoRows  = "two_rows";

 		public string Default
		{
			get;
			internal set;
		}
	}
	#endregion

	#region ResmanConfig
	public sealed class ResmanConfig
	{
		internal ResmanLayout ResmanLayout
		{
			get;
			set;
		}

		/// <summary>
		/// Gets a value indicating whether [one pane].
		/// </summary>
		/// <value>
		///   <c>true</c> if [one pane]; otherwise, <c>false</c>.
		/// </value>
		public bool IsOnePane
		{
			get
			{
				// Any value other than OnePane is treated as the two-row layout.
				return ResmanLayout.Default == ResmanLayout.OnePane;
			}
		}

		/// <summary>
		/// Defaults this instance.
		/// </summary>
		public static ResmanConfig Default()
		{
			// Falls back to two rows unless configuration asks for one pane.
			return new ResmanConfig
			{
				ResmanLayout = new ResmanLayout
				{
					Default = ResmanLayout.TwoRows
				}
			};
		}
	}
	#endregion

	#region ContextMenuConfig
	/// <summary>
	/// Filters context menu actions by their localized menu names.
	/// </summary>
	public sealed class ContextMenuConfig
	{
		#region Properties
		private INls Nls
		{
			get;
			set;
		}

		internal IList<string> Exclusions
		{
			get;
			set;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Excludes the specified actions.
		/// </summary>
		/// <param name="actions">The actions.</param>
		public IList<string> Exclude(IList<string> actions)
		{
			var accepted   = new List<string>();

			foreach (var action in actions)
			{
				// Exclusions are matched against the localized menu name, not the action key, so
				// they must be written in the display language.
				var menu = Nls.MenuName(action);

				// Matching ignores case; actions keep their input order.
				if (!Exclusions.Contains(menu,
					 System.StringComparer.OrdinalIgnoreCase))
					accepted.Add(action);
			}

			return accepted;
		}
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Defaults this instance.
		/// </summary>
		public static ContextMenuConfig Default(INls nls)
		{
			return new ContextMenuConfig
			{
				Nls        = nls,
				Exclusions = new List<string>()
			};
		}
		#endregion
	}
	#endregion

	#region UIConfig
	/// <summary>
	/// Interface options keyed by component name, each preset to a default so missing XML still
	/// gives working settings.
	/// </summary>
	public sealed class UIConfig
	{
		#region Constants
		public const string Checkout       = "checkout";
		public const string Resman         = "resman";
		public const string ContextMenu    = "context_menu";
		#endregion

		private readonly Dictionary<string, object> fStore = new Dictionary<string, object>();

		/// <summary>
		/// Initializes a new instance of the <see cref="UIConfig"/> class.
		/// </summary>
		/// <param name="nls">The NLS.</param>
		public UIConfig(INls nls)
		{
			// All three entries exist from construction, so the typed getters never miss a key.
			fStore[Checkout]    = CheckoutConfig.Default();
			fStore[Resman]      = ResmanConfig.Default();
			fStore[ContextMenu] = ContextMenuConfig.Default(nls);
		}

		/// <summary>
		/// Gets the checkout configuration.
		/// </summary>
		/// <value>
		/// The checkout configuration.
		/// </value>
		public CheckoutConfig CheckoutConfig
		{
			get
			{
				return fStore[Checkout] as CheckoutConfig;
			}
		}

		/// <summary>
		/// Gets the resman configuration.
		/// </summary>
		/// <value>
		/// The resman configuration.
		/// </value>
		public ResmanConfig ResmanConfig
		{
			get
			{
				return fStore[Resman] as ResmanConfig;
			}
		}

		/// <summary>
		/// Gets the context menu configuration.
		/// </summary>
		/// <value>
		/// The context menu configuration.
		/// </value>
		public ContextMenuConfig ContextMenuConfig
		{
			get
			{
				return fStore[ContextMenu] as ContextMenuConfig;
			}
		}

		/// <summary>
		/// Initializes the specified properties.
		/// </summary>
		/// <param name="prop">The properties.</param>
		public void Initialize(XElement prop)
		{
			// Only direct Component children are read; unknown names are ignored and the defaults
			// kept.
			foreach (var compEl in prop.XPathSelectElements("./Component"))
			{
				// A Component without a name attribute throws here.
				var name = compEl.Attribute("name").Value;

				switch (name)
				{
					case Checkout:
						_InitializeCheckout(compEl);
						break;
					case Resman:
						_InitializeResman(compEl);
						break;
					case ContextMenu:
						_InitializeContextMenu(compEl);
						break;
				}
			}
		}

		private void _InitializeCheckout(XElement compEl)
		{
			// A missing VdmOptions or Default element gives null, which leaves the default
			// unchanged.
			var value  = compEl.XPathSelectElement("./VdmOptions")?.XPathSelectElement("./Default")?.Value;
			var config = CheckoutConfig;

			// Only the two known values are accepted; anything else keeps the current setting.
			switch (value)
			{
				case VdmOptions.RootNoDownload:
				case VdmOptions.CheckoutAll:
					config.VdmOptions.Default = value;
					break;
			}
		}

		private void _InitializeResman(XElement compEl)
		{
			var el     = compEl.XPathSelectElement("./InitLayout");
			var config = ResmanConfig;

			// A missing InitLayout element keeps the current layout; only OnePane changes the
			// layout, since TwoRows is already the default.
			switch (el?.Value)
			{
				case ResmanLayout.OnePane:
					config.ResmanLayout.Default = el.Value;
					break;
			}
		}

		private void _InitializeContextMenu(XElement compEl)
		{
			var el = compEl.XPathSelectElement("./Exclusions");

			// Without an Exclusions element the existing list is kept; when present it replaces,
			// not extends, the list.
			if (el != null)
			{
				// Empty items are dropped so they cannot exclude actions whose menu name is empty.
				ContextMenuConfig.Exclusions = el.XPathSelectElements("./Item").Where(
					item => !string.IsNullOrEmpty(item.Value)).Select(item => item.Value).ToList();
			}
		}
	}
	#endregion
}
