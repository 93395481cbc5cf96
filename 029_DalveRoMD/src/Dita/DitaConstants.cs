/*
 * Prebuilt attribute sets for the DITA elements the renderer writes, so handlers can start
 * elements without rebuilding class attributes. Most entries come from AttributesBuilder.BuildAtts
 * with one class constant. The topic root and the deleted and new phrase sets add extra
 * attributes. A static constructor fills SECTIONS, mapping local names to section-like classes.
 */
using System.Collections.Generic;

namespace DalveRo.MD.Dita
{
    public static class DitaConstants
    {
        /// <summary>
        /// The topic root carries its class, the DITAArchVersion attribute in the ditaarch
        /// namespace with value 1.3, and a domains attribute listing the topic domains.
        /// </summary>
        public static readonly Attributes TOPIC_ATTS = new AttributesBuilder()
            .Add("class", Constants.TOPIC_TOPIC.ToString())
            .Add("http://dita.oasis-open.org/architecture/2005/", 
                "DITAArchVersion", "ditaarch:DITAArchVersion", "CDATA", "1.3")
            .Add("domains", "(topic hi-d) (topic ut-d) (topic indexing-d) (topic hazard-d) (topic abbrev-d) (topic pr-d) (topic sw-d) (topic ui-d)")
            .Build();

        /// <summary>
        /// Unlike TOPIC_ATTS these fields are not readonly, so an assignment anywhere replaces the
        /// value seen by every later render.
        /// </summary>
        public static Attributes BODY_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_BODY);
        public static Attributes SECTION_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_SECTION);
        public static Attributes EXAMPLE_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_EXAMPLE);
        public static Attributes FN_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_FN);
        public static Attributes LI_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_LI);
        public static Attributes P_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_P);
        public static Attributes I_ATTS = AttributesBuilder.BuildAtts(Constants.HI_D_I);
        public static Attributes B_ATTS = AttributesBuilder.BuildAtts(Constants.HI_D_B);
        public static Attributes DD_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_DD);
        public static Attributes CODEPH_ATTS = AttributesBuilder.BuildAtts(Constants.PR_D_CODEPH);
        public static Attributes CODEBLOCK_ATTS = AttributesBuilder.BuildAtts(Constants.PR_D_CODEBLOCK);
        public static Attributes DT_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_DT);
        /// <summary>
        /// Deleted text is expressed as a ph element with status "deleted"; NEW_ATTS below follows
        /// the same pattern with status "new".
        /// </summary>
        public static Attributes DEL_ATTS = new AttributesBuilder()
                .Add("class", Constants.TOPIC_PH.ToString())
                .Add("status", "deleted")
                .Build();
        public static Attributes NEW_ATTS = new AttributesBuilder()
                .Add("class", Constants.TOPIC_PH.ToString())
                .Add("status", "new")
                .Build();
        public static Attributes LINE_THROUGH_ATTS = AttributesBuilder.BuildAtts(Constants.HI_D_LINE_THROUGH);

        public static Attributes TITLE_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_TITLE);
        public static Attributes SHORTDESC_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_SHORTDESC); 
        public static Attributes PROLOG_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_PROLOG);

        public static Attributes BLOCKQUOTE_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_LQ);
        // unordered list
        public static Attributes UL_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_UL);
        // defintion list
        public static Attributes DL_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_DL);
        public static Attributes DLENTRY_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_DLENTRY);
        // ordered list
        public static Attributes OL_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_OL);

        // tables
        public static Attributes TABLE_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_TABLE);
        public static Attributes TGROUP_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_TGROUP);
        public static Attributes COLSPEC_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_COLSPEC);
        public const string COLUMN_NAME_COL = "col";
        public static Attributes TBODY_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_TBODY);
        public static Attributes THEAD_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_THEAD);
        public static Attributes TR_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_ROW);

        public static Attributes IMAGE_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_IMAGE);

        public static Attributes XREF_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_XREF);
        
        public static Attributes ALT_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_ALT);
        public static Attributes PH_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_PH);
        public static Attributes ENTRY_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_ENTRY);
        public static Attributes FIG_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_FIG);
        public static Attributes REQUIRED_CLEANUP_ATTS = AttributesBuilder.BuildAtts(Constants.TOPIC_REQUIRED_CLEANUP);
        /// <summary>
        /// A fresh Attributes with no entries.
        /// </summary>
        public static Attributes EMPTY_ATTS = new Attributes();

        /// <summary>
        /// Keys are each class's LocalName, the part of its last token after the slash.
        /// </summary>
        public static Dictionary<string, DitaClass> SECTIONS = new Dictionary<string, DitaClass>();
        /// <summary>
        /// Runs once before first use of the class; Dictionary.Add throws on a duplicate key, so
        /// the registered classes must have distinct local names or type initialization fails.
        /// </summary>
        static DitaConstants()
        {
            SECTIONS.Add(Constants.TOPIC_SECTION.LocalName, Constants.TOPIC_SECTION);
            SECTIONS.Add(Constants.TOPIC_EXAMPLE.LocalName, Constants.TOPIC_EXAMPLE);
        }
    }
}
