/*
 * Holds the DITA class attribute values for each element type the renderer writes, as shared
 * read-only DitaClass instances. Each value uses the standard DITA form: a leading "-" for
 * structural elements of the topic module or "+" for domain elements, then one "module/element"
 * token per level from the base type down, with a trailing space after the last token.
 */
namespace DalveRo.MD.Dita
{
    /// <summary>
    /// The DITA class attribute values of the elements the renderer writes.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The highlighting-domain elements (bold, italic, line-through) list topic/ph before their
        /// own token. Under DITA's specialization rules, a processor that knows only the base types
        /// can still treat them as ordinary phrases.
        /// </summary>
        public static readonly DitaClass HI_D_B = new DitaClass("+ topic/ph hi-d/b ");
        public static readonly DitaClass HI_D_I = new DitaClass("+ topic/ph hi-d/i ");
        public static readonly DitaClass HI_D_LINE_THROUGH = new DitaClass("+ topic/ph hi-d/line-through ");
        /// <summary>
        /// The programming-domain elements follow the same pattern: a code block specializes
        /// topic/pre and inline code specializes topic/ph, so each carries two tokens.
        /// </summary>
        public static readonly DitaClass PR_D_CODEBLOCK = new DitaClass("+ topic/pre pr-d/codeblock ");
        public static readonly DitaClass PR_D_CODEPH = new DitaClass("+ topic/ph pr-d/codeph ");
        /// <summary>
        /// From here on, the values are base topic-module elements. Each has a single token, so it
        /// matches only that exact element type and none of its specializations.
        /// </summary>
        public static readonly DitaClass TOPIC_ALT = new DitaClass("- topic/alt ");
        public static readonly DitaClass TOPIC_AUDIENCE = new DitaClass("- topic/audience ");
        public static readonly DitaClass TOPIC_AUTHOR = new DitaClass("- topic/author ");
        public static readonly DitaClass TOPIC_BODY = new DitaClass("- topic/body ");
        public static readonly DitaClass TOPIC_CATEGORY = new DitaClass("- topic/category ");
        public static readonly DitaClass TOPIC_COLSPEC = new DitaClass("- topic/colspec ");
        public static readonly DitaClass TOPIC_DATA = new DitaClass("- topic/data ");
        public static readonly DitaClass TOPIC_DD = new DitaClass("- topic/dd ");
        public static readonly DitaClass TOPIC_DL = new DitaClass("- topic/dl ");
        public static readonly DitaClass TOPIC_DLENTRY = new DitaClass("- topic/dlentry ");
        public static readonly DitaClass TOPIC_DT = new DitaClass("- topic/dt ");
        public static readonly DitaClass TOPIC_ENTRY = new DitaClass("- topic/entry ");
        public static readonly DitaClass TOPIC_EXAMPLE = new DitaClass("- topic/example ");
        public static readonly DitaClass TOPIC_FIG = new DitaClass("- topic/fig ");
        public static readonly DitaClass TOPIC_FN = new DitaClass("- topic/fn ");
        public static readonly DitaClass TOPIC_FOREIGN = new DitaClass("- topic/foreign ");
        public static readonly DitaClass TOPIC_IMAGE = new DitaClass("- topic/image ");
        public static readonly DitaClass TOPIC_KEYWORD = new DitaClass("- topic/keyword ");
        public static readonly DitaClass TOPIC_KEYWORDS = new DitaClass("- topic/keywords ");
        public static readonly DitaClass TOPIC_LI = new DitaClass("- topic/li ");
        public static readonly DitaClass TOPIC_LQ = new DitaClass("- topic/lq ");
        public static readonly DitaClass TOPIC_METADATA = new DitaClass("- topic/metadata ");
        /// <summary>
        /// Ordered and unordered lists share the TOPIC_LI item class; only the container differs.
        /// </summary>
        public static readonly DitaClass TOPIC_OL = new DitaClass("- topic/ol ");
        public static readonly DitaClass TOPIC_P = new DitaClass("- topic/p ");
        public static readonly DitaClass TOPIC_PERMISSIONS = new DitaClass("- topic/permissions ");
        public static readonly DitaClass TOPIC_PH = new DitaClass("- topic/ph ");
        public static readonly DitaClass TOPIC_PROLOG = new DitaClass("- topic/prolog ");
        public static readonly DitaClass TOPIC_PUBLISHER = new DitaClass("- topic/publisher ");
        public static readonly DitaClass TOPIC_REQUIRED_CLEANUP = new DitaClass("- topic/required-cleanup ");
        public static readonly DitaClass TOPIC_RESOURCEID = new DitaClass("- topic/resourceid ");
        /// <summary>
        /// The table elements nest tgroup, then thead or tbody, then row, then entry, with colspec
        /// under tgroup. The output needs that nesting for these classes to form a valid table.
        /// </summary>
        public static readonly DitaClass TOPIC_ROW = new DitaClass("- topic/row ");
        public static readonly DitaClass TOPIC_SECTION = new DitaClass("- topic/section ");
        public static readonly DitaClass TOPIC_SHORTDESC = new DitaClass("- topic/shortdesc ");
        public static readonly DitaClass TOPIC_SOURCE = new DitaClass("- topic/source ");
        public static readonly DitaClass TOPIC_TABLE = new DitaClass("- topic/table ");
        public static readonly DitaClass TOPIC_TBODY = new DitaClass("- topic/tbody ");
        public static readonly DitaClass TOPIC_TGROUP = new DitaClass("- topic/tgroup ");
        public static readonly DitaClass TOPIC_THEAD = new DitaClass("- topic/thead ");
        public static readonly DitaClass TOPIC_TITLE = new DitaClass("- topic/title ");
        /// <summary>
        /// The root class of a generated topic; body, prolog, title and shortdesc sit inside it.
        /// </summary>
        public static readonly DitaClass TOPIC_TOPIC = new DitaClass("- topic/topic ");
        public static readonly DitaClass TOPIC_UL = new DitaClass("- topic/ul ");
        /// <summary>
        /// Cross-references use xref, while images use TOPIC_IMAGE with TOPIC_ALT for their
        /// alternative text.
        /// </summary>
        public static readonly DitaClass TOPIC_XREF = new DitaClass("- topic/xref ");
    }
}
