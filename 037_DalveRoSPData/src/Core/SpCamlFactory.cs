/*
 * Builds CAML View XML strings for SharePoint queries by filling fixed templates with a block of
 * FieldRef elements, a row limit and an XML-escaped filter value. The built-in variants take their
 * fields from SpCaml.BuildInFetchFieldNames, and the others take field names from the caller. The
 * two Create...XmlTemplate methods fill only the field block and leave {0} open for a later
 * string.Format.
 */
namespace DalveRo.SP.Data.Core {
	using System.Collections.Generic;
	using System.Text;
	using DalveRo.SP.Common.Model;

	internal sealed class SpCamlFactory {
		/// <summary>
		/// Returns files and folders (FSObjType 0 or 1) from the current folder level only, capped
		/// at RowLimit rows.
		/// </summary>
		public static string BuildInViewQueryXml {
			get {
				return string.Format(_ViewFieldsCaml, _CreateFieldRefsString(), SpCamlFactory.RowLimit);
			}
		}

		/// <summary>
		/// Uses the same filter as BuildInViewQueryXml, but Scope='RecursiveAll' also returns items
		/// from every subfolder.
		/// </summary>
		public static string BuildInRecursiveViewQueryXml {
			get {
				return string.Format(_ViewFieldsRecursiveCaml, _CreateFieldRefsString(), SpCamlFactory.RowLimit);
			}
		}

		/// <summary>
		/// The Guid is written in its default "D" text form into a Guid-typed value, and RowLimit 1
		/// gives at most one item.
		/// </summary>
		public static string BuildInListItemQueryXml(System.Guid guid) {
			return string.Format(_ViewListItemCaml, guid, _CreateFieldRefsString());
		}

		/// <summary>
		/// Matches on FileLeafRef, the file or folder leaf name; the name is XML-escaped before it
		/// is inserted, and only the first match is returned.
		/// </summary>
		public static string BuildInListItemQueryXml(string name) {
			return string.Format(_ViewListItemByNameCaml, System.Security.SecurityElement.Escape(name), _CreateFieldRefsString());
		}

		/// <summary>
		/// viewQuery goes in unescaped as argument 0, the field refs as argument 1 and RowLimit as
		/// argument 2. Where each one lands depends on SpCaml.ViewFetchTemplate.
		/// </summary>
		public static string CreateViewFetchXml(IEnumerable<string> fieldNames, string viewQuery) {
			return string.Format(SpCaml.ViewFetchTemplate, viewQuery, _CreateFieldRefsXml(fieldNames), SpCamlFactory.RowLimit);
		}

		/// <summary>
		/// Replace is used instead of Format so that {0} survives, and the caller must later format
		/// it with the item GUID.
		/// </summary>
		public static string CreateListItemFetchXmlTemplate(IEnumerable<string> fieldNames) {
			return _ViewListItemCaml.Replace("{1}", _CreateFieldRefsXml(fieldNames));
		}

		/// <summary>
		/// Keeps {0} open for the leaf name. Whoever fills it must XML-escape the name, as
		/// BuildInListItemQueryXml(string) does.
		/// </summary>
		public static string CreateListItemFetchByNameXmlTemplate(IEnumerable<string> fieldNames) {
			return _ViewListItemByNameCaml.Replace("{1}", _CreateFieldRefsXml(fieldNames));
		}

		/// <summary>
		/// Matches only folders (FSObjType 1) whose leaf name equals folderName. With no field
		/// names, ViewFields is left empty.
		/// </summary>
		public static string CreateFolderFetchByNameXml(string folderName, params string[] fieldNames) {
			return string.Format(_ViewFolderByNameCaml, System.Security.SecurityElement.Escape(folderName), _CreateFieldRefsXml(fieldNames));
		}

		/// <summary>
		/// {0} is the FieldRef block and {1} is the row limit. Each access returns the same
		/// literal.
		/// </summary>
		private static string _ViewFieldsCaml {
			get {
				return @"<View>
                            <Query>
                              <Where>
                                <Or>
                                    <Eq>
                                        <FieldRef Name='FSObjType' />
                                        <Value Type='Integer'>0</Value>
                                    </Eq>
                                    <Eq>
                                        <FieldRef Name='FSObjType' />
                                        <Value Type='Integer'>1</Value>
                                    </Eq>
                                </Or>
                              </Where>
                            </Query> 
                            <ViewFields>
                              {0}
                            </ViewFields>
                            <RowLimit>{1}</RowLimit>
                          </View>";
			}
		}

		/// <summary>
		/// {0} is the item GUID and {1} is the FieldRef block. The row limit is fixed at 1.
		/// </summary>
		private static string _ViewListItemCaml {
			get {
				return @"<View>
                            <Query>
                                <Where>
                                    <Eq>
                                        <FieldRef Name='GUID'/>
                                        <Value Type='Guid'>{0}</Value>
                                    </Eq>
                                </Where>
                            </Query>
                            <ViewFields>
                              {1}
                            </ViewFields>
                            <RowLimit>1</RowLimit>
                          </View>";
			}
		}

		/// <summary>
		/// {0} is an already escaped leaf name and {1} is the FieldRef block.
		/// </summary>
		private static string _ViewListItemByNameCaml {
			get {
				return @"<View>
                            <Query>
                                <Where>
                                    <Eq>
                                        <FieldRef Name='FileLeafRef'/>
                                        <Value Type='Text'>{0}</Value>
                                    </Eq>
                                </Where>
                            </Query>
                            <ViewFields>
                              {1}
                            </ViewFields>
                            <RowLimit>1</RowLimit>
                          </View>";
			}
		}

		/// <summary>
		/// Identical to _ViewFieldsCaml except for Scope='RecursiveAll', so a change to one filter
		/// needs the same change in the other.
		/// </summary>
		private static string _ViewFieldsRecursiveCaml {
			get {
				return @"<View Scope='RecursiveAll'>
                            <Query>
                              <Where>
                                <Or>
                                    <Eq>
                                        <FieldRef Name='FSObjType' />
                                        <Value Type='Integer'>0</Value>
                                    </Eq>
                                    <Eq>
                                        <FieldRef Name='FSObjType' />
                                        <Value Type='Integer'>1</Value>
                                    </Eq>
                                </Or>
                              </Where>
                            </Query> 
                            <ViewFields>
                              {0}
                            </ViewFields>
                            <RowLimit>{1}</RowLimit>
                          </View>";
			}
		}

		/// <summary>
		/// The And clause requires both the folder type and the exact leaf name, so a file with
		/// that name is never returned.
		/// </summary>
		private static string _ViewFolderByNameCaml {
			get {
				return @"<View>
                            <Query>
                                <Where>
                                    <And>
                                        <Eq>
                                            <FieldRef Name='FSObjType' />
                                            <Value Type='Integer'>1</Value>
                                        </Eq>
                                        <Eq>
                                            <FieldRef Name='FileLeafRef'/>
                                            <Value Type='Text'>{0}</Value>
                                        </Eq>
                                    </And>
                                </Where>
                            </Query>
                            <ViewFields>
                              {1}
                            </ViewFields>
                            <RowLimit>1</RowLimit>
                          </View>";
			}
		}

		/// <summary>
		/// Builds the FieldRef block used by the built-in list, view and single-item queries.
		/// </summary>
		private static string _CreateFieldRefsString() {
			return _CreateFieldRefsXml(SpCaml.BuildInFetchFieldNames);
		}

		//Should not declare in SpCaml, wrong layers!!
		public static string _CreateFieldRefsXml(IEnumerable<string> fieldNames) {
			var sb = new StringBuilder();
			foreach(var name in fieldNames) {
				// Each name is put through SpCaml.FieldRefTemplate without escaping, one per line.
				// An empty sequence gives an empty string.
				sb.Append(string.Format(SpCaml.FieldRefTemplate, name)).Append(System.Environment.NewLine);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Caps both view queries and the view fetch at 5000 rows. Single-item queries use their
		/// own fixed limit of 1.
		/// </summary>
		private const int RowLimit = 5000;
	}//class
}//ns
