/*
 * Holds the string keys for object, type, format, folder, dataset, query and assembly attributes
 * as constants, each equal to its identifier, so code refers to an attribute by a compiler-checked
 * name rather than a literal. The class has no state and no methods. A misspelled constant fails
 * at compile time, while a changed value silently changes every lookup that uses it. The one value
 * that is not an attribute key, CURRENT, is the version label that VersionLabelComparer places
 * first.
 */
using System;

namespace DalveRo.DS.Common.Cms
{
    public static class Df
    {
        #region Document Properties

        /// <summary>
        /// Attribute names of stored objects. Because these are const, their values are copied into
        /// every assembly that references them at compile time, so changing one also needs the
        /// callers rebuilt.
        /// </summary>
        public const string a_application_type = "a_application_type";
        public const string a_category = "a_category";
        public const string a_compound_architecture = "a_compound_architecture";
        public const string a_content_type = "a_content_type";
        public const string a_full_text = "a_full_text";
        public const string a_is_template = "a_is_template";
        public const string authors = "authors";
        public const string i_antecedent_id = "i_antecedent_id";
        public const string i_cabinet_id = "i_cabinet_id";
        public const string i_chronicle_id = "i_chronicle_id";
        public const string i_folder_id = "i_folder_id";
        public const string i_is_deleted = "i_is_deleted";
        public const string i_latest_flag = "i_latest_flag";
        public const string i_vstamp = "i_vstamp";
        public const string keywords = "keywords";
        public const string language_code = "language_code";
        public const string log_entry = "log_entry";
        public const string object_name = "object_name";
        public const string owner_name = "owner_name";
        public const string r_access_date = "r_access_date";
        public const string r_content_size = "r_content_size";
        public const string r_creation_date = "r_creation_date";
        public const string r_creator_name = "r_creator_name";
        public const string r_folder_path = "r_folder_path";
        public const string r_is_virtual_doc = "r_is_virtual_doc";
        public const string r_link_cnt = "r_link_cnt";
        public const string r_lock_date = "r_lock_date";
        public const string r_lock_machine = "r_lock_machine";
        public const string r_lock_owner = "r_lock_owner";
        public const string r_modifier = "r_modifier";
        public const string r_modify_date = "r_modify_date";
        public const string r_object_id = "r_object_id";
        public const string r_object_type = "r_object_type";
        public const string r_version_label = "r_version_label";
        public const string subject = "subject";
        public const string title = "title";
        public const string user_name = "user_name";
        public const string user_os_name = "user_os_name";
        public const string user_login_name = "user_login_name";
        public const string default_folder = "default_folder";

        #endregion

        #region Type Properties

        /// <summary>
        /// Keys describing an object type and its attributes rather than a stored object.
        /// </summary>
        public const string attr_count = "attr_count";
        public const string attr_length = "attr_length";
        public const string attr_name = "attr_name";
        public const string attr_repeating = "attr_repeating";
        public const string attr_restriction = "attr_restriction";
        public const string attr_type = "attr_type";
        public const string info = "info";
        public const string name = "name";
        public const string super_name = "super_name";
        public const string description = "description";

        #endregion

        #region Format & Type Properties

        /// <summary>
        /// Keys for format and type metadata, including the public and system identifiers of a DTD.
        /// </summary>
        public const string type_name = "type_name";
        public const string label_text = "label_text";
        public const string dtd_system_id = "dtd_system_id";
        public const string dtd_public_id = "dtd_public_id";

        #endregion

        #region Folder Properties

        /// <summary>
        /// Folder hierarchy keys: a folder's parent and its depth.
        /// </summary>
        public const string parent = "parent";
        public const string depth = "depth";

        #endregion

        #region Dataset Properties

        /// <summary>
        /// Dataset keys for a result's source, its score and the date it was collected.
        /// </summary>
        public const string r_source = "r_source";
        public const string score = "score";
        public const string r_collect_date = "r_collect_date";

        #endregion

        #region Query Properties

        /// <summary>
        /// Keys summarising a query: its terms, the sources chosen, its type and its result count
        /// and presence.
        /// </summary>
        public const string matching_terms = "matching_terms";
        public const string selected_sources = "selected_sources";
        public const string query_type = "query_type";
        public const string results_count = "results_count";
        public const string has_results = "has_results";

        #endregion

        #region Assembly Properties

        /// <summary>
        /// Assembly keys that link a parent to a child component under a relation name, plus the
        /// child's label.
        /// </summary>
        public const string component_id = "component_id";
        public const string relation_name = "relation_name";
        public const string parent_id = "parent_id";
        public const string child_id = "child_id";
        public const string child_label = "child_label";

        #endregion

        #region Constants

        /// <summary>
        /// The version label that VersionLabelComparer sorts ahead of all others. It is the only
        /// constant here that is a value rather than an attribute key.
        /// </summary>
        public const string CURRENT = "CURRENT";

        #endregion
    }
}
