/*
 * Holds user-visible text as static string properties. They start out null and are filled only
 * when Initialize hands a file path and this type to FileExtensions.SetupStaticProperties, so
 * Initialize has to run before any text is read. The setters are private, so code outside this
 * class cannot assign them with ordinary property syntax.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
    public static class Nls
    {
        /// <summary>
        /// fp is passed on unchanged, and the class is given as a Type because it is static and has
        /// no instance to hand over.
        /// </summary>
        public static void Initialize(string fp)
        {
            FileExtensions.SetupStaticProperties(fp, typeof(Nls));
        }

        /// <summary>
        /// Until Initialize has run, each property here returns null, the default for string; a new
        /// entry should keep the same public get, private set shape as the rest.
        /// </summary>
        public static string ReadOnly { get; private set; }

        public static string Bold { get; private set; }

        public static string Italic { get; private set; }

        public static string Underline { get; private set; }

        public static string Strikethrough { get; private set; }

        public static string CodeSpan { get; private set; }
        
        public static string H1 { get; private set; }

        public static string H2 { get; private set; }

        public static string H3 { get; private set; }

        public static string H4 { get; private set; }

        public static string H5 { get; private set; }

        public static string H6 { get; private set; }

        public static string CodeBlock { get; private set; }

        public static string BlockQuote { get; private set; }

        public static string HorizontalRule { get; private set; }

        public static string LineBreak { get; private set; }

        public static string Link { get; private set; }

        public static string Image { get; private set; }

        public static string BulletedList { get; private set; }

        public static string NumberedList { get; private set; }

        public static string TaskList { get; private set; }
        
        public static string Table { get; private set; }
        
        public static string WordWrap { get; private set; }

        public static string ShowLineNumbers { get; private set; }

        public static string ShowInvisibles { get; private set; }

        public static string SyncPreview { get; private set; }

        public static string ShowPreview { get; private set; }

        public static string Export { get; private set; }

        public static string EditConfig { get; private set; }

        public static string LinkView_DlgTitle { get; private set; }

        public static string LinkView_Text { get; private set; }

        public static string LinkView_Label { get; private set; }

        public static string LinkView_AppendDef { get; private set; }

        public static string LinkView_Uri { get; private set; }

        public static string LinkView_Browse { get; private set; }

        public static string LinkView_Multiline { get; private set; }

        public static string LinkView_Title { get; private set; }

        public static string LinkView_AsRef { get; private set; }

        public static string LinkView_Insert { get; private set; }

        public static string LinkView_Cancel { get; private set; }

        public static string ImageView_DlgTitle { get; private set; }

        public static string ImageView_Desc { get; private set; }

        public static string GotoLineView_Title { get; private set; }

        public static string SpellError_DictNotFound { get; private set; }

        public static string SpellError_UpdateDict { get; private set; }

        public static string SpellError_LoadDict { get; private set; }

        public static string Prompt_SaveChanges { get; private set; }

        public static string Error_Syntax { get; private set; }

        public static string Error_Readonly { get; private set; }

        public static string Spell_Check { get; private set; }
        
        public static string Spell_IgnoreOnce { get; private set; }

        public static string Spell_IgnoreAll { get; private set; }

        public static string Spell_AddToDictionary { get; private set; }

        public static string Spell_Complete { get; private set; }

        public static string Spell_No_Synonyms { get; private set; }

        public static string Menu_Cut { get; private set; }

        public static string Menu_Copy { get; private set; }

        public static string Menu_Paste { get; private set; }

        public static string Menu_PasteRaw { get; private set; }
        
        public static string Menu_CopyHtmlToClipboard { get; private set; }

        public static string SettingView_Title { get; private set; }
        
        public static string Setting_Spell_Category { get; private set; }

        public static string Setting_Spell_Language { get; private set; }

        public static string Setting_Spell_Enable { get; private set; }

        public static string Setting_Spell_IgnoreAllCaps { get; private set; }

        public static string Setting_Spell_IgnoreCodeBlocks { get; private set; }

        public static string Setting_Spell_IgnoreMarkupTags { get; private set; }

        public static string Setting_Spell_IgnoreWordsWithDigits { get; private set; }

        public static string Setting_Export_Category { get; private set; }

        public static string Setting_Export_Pandoc_Path { get; private set; }

        public static string Setting_Export_Template_Path { get; private set; }

        public static string Setting_Export_Markdown_Container_Id { get; private set; }

        public static string Setting_Export_Pandoc_Path_Desc { get; private set; }

        public static string Setting_Export_Template_Path_Desc { get; private set; }

        public static string Setting_Export_Markdown_Container_Id_Desc { get; private set; }

        public static string Setting_Editor_Category { get; private set; }

        public static string Setting_Editor_WordWrap { get; private set; }

        public static string Setting_Editor_LineNumber { get; private set; }

        public static string Setting_Editor_ShowPreview { get; private set; }

        public static string View_OK { get; private set; }

        public static string View_Cancel { get; private set; }

        public static string Search_HighlightAll { get; private set; }

        public static string Search_MatchCase { get; private set; }

        public static string Search_MatchWholeWord { get; private set; }

        public static string Search_UseWildcard { get; private set; }

        public static string Search_UseRegex { get; private set; }

        public static string Search_FindHint { get; private set; }

        public static string Search_FindNext { get; private set; }

        public static string Search_FindPrev { get; private set; }

        public static string Search_ShowReplace { get; private set; }

        public static string Search_HideReplace { get; private set; }

        public static string Search_ReplaceHint { get; private set; }

        public static string Search_PreserveCase { get; private set; }

        public static string Search_Replace { get; private set; }

        public static string Search_ReplaceAll { get; private set; }

        public static string Search_ResultsMessage { get; private set; }

        public static string Search_NoMatchesFound { get; private set; }

        public static string Search_ConfirmReplaceAll { get; private set; }

        public static string Search_CompleteReplaceAll { get; private set; }

        public static string TableView_DlgTitle { get; private set; }

        public static string TableView_Columns { get; private set; }

        public static string TableView_Headers { get; private set; }

        public static string TableView_Header { get; private set; }

        public static string TableView_Alignment { get; private set; }

        public static string TableView_AlignNone { get; private set; }

        public static string TableView_AlignLeft { get; private set; }

        public static string TableView_AlignMiddle { get; private set; }

        public static string TableView_AlignRight { get; private set; }

        public static string TableView_Rows { get; private set; }

        public static string TableView_OK { get; private set; }

        public static string TableView_Add_Column { get; private set; }

        public static string ExportFilter { get; private set; }

        public static string ExportHtml { get; private set; }

        public static string ExportHtmlAll { get; private set; }

        public static string ExportPdf { get; private set; }

        public static string ExportDita { get; private set; }

        public static string Error_Pandoc_Start { get; private set; }

        public static string Error_Pandoc_Run { get; private set; }

        public static string Error_Export_Pandoc_NotFound { get; private set; }

        public static string Error_Export_Template_NotFound { get; private set; }

        public static string Error_Export_Container_NotFound { get; private set; }

        public static string Error_Link_Label_Redefine { get; private set; }

        public static string Error_Link_Label_Existed { get; private set; }

        public static string Dita_LwData_Header_Level_NotSupported { get; private set; }

        public static string Dita_Dita_Header_Gap { get; private set; }

        public static string Dita_Header_Reversed { get; private set; }
        
        public static string Dita_DocType_topic { get; private set; }

        public static string Dita_DocType_lwtopic { get; private set; }

        public static string Dita_topic { get; private set; }
    }
}
