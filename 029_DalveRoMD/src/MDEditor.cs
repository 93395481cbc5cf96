/*
 * Declares three sealed settings holders made only of public auto-properties with no logic, so
 * each value starts at its type default (null for strings and objects, false, zero, IntPtr.Zero)
 * until a caller sets it. EditorConfig holds the widest set, covering editor, preview, snippet,
 * spell-check, document and export settings. UserData repeats many of its names and adds two view
 * filters, but lacks the editor_, doc_ and snippet_ members and the spell dictionary and thesaurus
 * paths. UserPayload carries two flags. No member here reads or writes another, and none checks
 * ranges or paths.
 */
namespace DalveRo.MD {

    using System;

    /// <summary>
    /// Setters are public and unchecked, so a negative delta or interval, or an empty or relative
    /// path, is stored exactly as given.
    /// </summary>
    public sealed class EditorConfig {

        public string editor_delimiter { get; set; }

        public string editor_list_marker { get; set; }

        public string editor_theme_path { get; set; }

        public string editor_in_out { get; set; }

        public bool preview_visible { get; set; }

        public bool preview_live_update { get; set; }

        public int preview_update_delta { get; set; }

        public bool preview_live_scroll { get; set; }

        public int preview_scroll_delta { get; set; }

        public bool preview_resolve_cms_links { get; set; }

        public string preview_html_tmpl { get; set; }

        public int preview_html_line_height { get; set; }

        public string preview_html_dump_dir { get; set; }

        public string snippet_dir { get; set; }

        public string snippet_user_dir { get; set; }

        public string html2dita_xsl { get; set; }

        public string spell_language { get; set; }

        public bool spell_enabled { get; set; }

        public bool spell_ignore_all_caps { get; set; }

        public bool spell_ignore_code_blocks { get; set; }

        public bool spell_ignore_markup_tags { get; set; }

        public bool spell_ignore_words_digits { get; set; }

        public string spell_dict_dir { get; set; }

        public string spell_user_dict { get; set; }

        public string spell_thes_dir { get; set; }

        public string user_data_path { get; set; }

        public string doc_id { get; set; }

        public string doc_path { get; set; }

        /// <summary>
        /// Typed as object, so callers must cast on use, and nothing here constrains the runtime
        /// type; doc_callback below works the same way.
        /// </summary>
        public object doc_locator { get; set; }

        public bool doc_writable { get; set; }

        /// <summary>
        /// Left unset, this is IntPtr.Zero, the null handle, which callers must allow for.
        /// </summary>
        public IntPtr doc_owner_hwnd { get; set; }

        public object doc_callback { get; set; }

        public string pandoc_work_dir { get; set; }

        public int source_typing_interval { get; set; }

        // Markdown export configuration

        public string pandoc_exe_path { get; set; }

        public string export_work_dir { get; set; }

        public string export_html_template_path { get; set; }

        public string export_html_markdown_elem_id { get; set; }

        public bool export_console { get; set; }

        public string export_rebase_template { get; set; }

        public string export_rebase_html { get; set; }

        public string wkhtmltopdf_path { get; set; }
    }

    /// <summary>
    /// These properties share names with EditorConfig but belong to a separate type; nothing here
    /// links the two, so adding a setting to one class does not add it to the other.
    /// </summary>
    public sealed class UserData {

        public bool preview_visible { get; set; }

        public bool preview_live_update { get; set; }

        public int preview_update_delta { get; set; }

        public bool preview_live_scroll { get; set; }

        public int preview_scroll_delta { get; set; }

        public string preview_html_dump_dir { get; set; }

        public bool preview_resolve_cms_links { get; set; }

        /// <summary>
        /// The two view filters exist only on UserData, not on EditorConfig.
        /// </summary>
        public string view_file_filter { get; set; }

        public string view_image_filter { get; set; }

        public string spell_language { get; set; }

        public bool spell_enabled { get; set; }

        public bool spell_ignore_all_caps { get; set; }

        public bool spell_ignore_code_blocks { get; set; }

        public bool spell_ignore_markup_tags { get; set; }

        public bool spell_ignore_words_digits { get; set; }

        // Markdown export configuration

        public string pandoc_exe_path { get; set; }

        public string export_work_dir { get; set; }

        public string export_html_template_path { get; set; }

        public string export_html_markdown_elem_id { get; set; }

        public bool export_console { get; set; }

        public string export_rebase_template { get; set; }

        public string export_rebase_html { get; set; }

        public string wkhtmltopdf_path { get; set; }

        public int source_typing_interval { get; set; }
    }

    /// <summary>
    /// Both flags default to false when a caller does not set them.
    /// </summary>
    public sealed class UserPayload {

        public bool ShowPreview { get; set; }

        public bool ResolvePreviewCmsLinks { get; set; }
    }
}
