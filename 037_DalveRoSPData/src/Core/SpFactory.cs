/*
 * Turns loaded SharePoint client objects (webs, lists, list items, files and recycle-bin entries)
 * into the library's node, id and data objects. Each node gets an SpId built from the object's id,
 * its title or leaf name, and its server-relative URL. List items also get an SpData map that is
 * filled field by field and then patched with derived display and lock values. Creating a document
 * library node also writes its field, view and versioning settings into the display, fetch and
 * meta profile managers, so list creation changes that shared state. Lists and items that are not
 * document libraries, folders or files give null and are dropped from the collection results.
 */
using Microsoft.Practices.Unity;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Extension;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Model;
using DalveRo.SP.Data.Profile;

namespace DalveRo.SP.Data.Core
{
    /// <summary>
    /// A convenience class for creating objects from SharePoint client classes <see cref="Microsoft.SharePoint.Client"/>
    /// </summary>
    internal sealed class SpFactory : ISpFactory
    {
        #region Initializations

        /// <summary>
        /// Used only to resolve SpSite nodes with an "xid" parameter override; every other node is
        /// built with new.
        /// </summary>
        private readonly IUnityContainer fContainer;
        private readonly IXLogger fLogger;
        private readonly ISpProfileFactory fProfileFactory;
        private readonly IDisplayProfileManager fDisplayProfileManager;
        private readonly IFetchProfileManager fFetchProfileManager;
        private readonly IMetaProfileManager fMetaProfileManager;
        /// <summary>
        /// Read for each date field to decide whether server times are stored as local or as
        /// universal time.
        /// </summary>
        private readonly ISpConfig fConfig;

        public SpFactory(IUnityContainer container, IXLogger logger, ISpProfileFactory profileFactory, IDisplayProfileManager displayProfileManager, IFetchProfileManager fetchProfileManager, IMetaProfileManager metaProfileManager, ISpConfig spConfig)
        {
            fContainer = container;
            fLogger = logger;
            fProfileFactory = profileFactory;
            fDisplayProfileManager = displayProfileManager;
            fFetchProfileManager = fetchProfileManager;
            fMetaProfileManager = metaProfileManager;
            fConfig = spConfig;
        }

        #endregion

        #region ISpFactory Members

        public ClientContext CreateClientContext(ConnectionInfo connectionInfo)
        {
            return ClientContextFactory.CreateClientContext(connectionInfo);
        }

        public IXId CreateId(List list)
        {
            // Needs the list's Id, Title and RootFolder.ServerRelativeUrl to be loaded, since all
            // three go into the id.
            return (list == null) ? null : _CreateSpId(list);
        }

        public IXNode CreateSpSite(Web rootWeb)
        {
            // The root web's id is passed to Unity as the constructor argument named xid, so
            // SpSite must keep a parameter with exactly that name.
            return fContainer.Resolve<SpSite>(new ParameterOverrides { { "xid", _CreateSpId(rootWeb) } });
        }

        public IXNode CreateSpWeb(Web web)
        {
            return (web == null) ? null : (new SpWeb(_CreateSpId(web)));
        }

        public IXNode CreateSpList(List list)
        {
            if (list == null)
            {
                return null;
            }

            SpId listId = _CreateSpId(list);

            // Only document libraries become nodes and only they refresh the profile managers; any
            // other base type returns null.
            if (list.BaseType == BaseType.DocumentLibrary)
            {
                // Profiles are stored before the node is returned, so code that reads profiles by
                // this list id sees the current fields and views.
                _UpdateProfileManagers(listId, list);
                return (new SpLibrary(listId));
            }

            return null;
        }

        public IXNode CreateSpListItem(ListItem item, IEnumerable<string> fieldNames, Func<string, ListItem, SpData, XLockStatus> converter)
        {
            SpId itemId = _CreateSpId(item);
            IXData data = _CreateSpData(item, fieldNames, converter);

            // Items that are neither folders nor files, such as web or invalid object types, give
            // null.
            switch (item.FileSystemObjectType)
            {
                case FileSystemObjectType.Folder:
                    return (new SpFolder(itemId, data));
                case FileSystemObjectType.File:
                    return (new SpFile(itemId, data));
                default:
                    return null;
            }
        }

        public IXNode CreateSpFile(File file, Func<string, ListItem, SpData, XLockStatus> converter)
        {
            // Passing null field names makes _CreateSpData copy every key the item has loaded in
            // FieldValues.
            return (file == null) ? null : (CreateSpListItem(file.ListItemAllFields, null, converter));
        }

        public IEnumerable<IXNode> CreateSpWebs(IEnumerable<Web> webs)
        {
            // Sorted by title and materialized with ToList, so the result is a fixed snapshot
            // rather than a deferred query.
            return webs.OrderBy(spWeb => spWeb.Title)
                       .Select(spWeb => (new SpWeb(_CreateSpId(spWeb))) as IXNode)
                       .ToList();
        }

        public IEnumerable<IXNode> CreateSpLists(IEnumerable<List> lists)
        {
            // Hidden lists are removed first, CreateSpList drops non-library lists and updates
            // profiles for each library, and ToList makes those profile updates run now rather
            // than on later enumeration.
            return lists.OrderBy(list => list.Title)
                        .Where(list => !list.Hidden)
                        .Select(CreateSpList)
                        .Where(node => node != null)
                        .ToList();
        }

        public IEnumerable<IXNode> CreateSpListItems(IEnumerable<ListItem> items, IEnumerable<string> fieldNames, Func<string, ListItem, SpData, XLockStatus> converter)
        {
            // Folders and files are gathered apart so the result lists all folders first and then
            // all files, each group in input order; input file A, folder B, file C gives B, A, C.
            List<IXNode> folders = new List<IXNode>();
            List<IXNode> files = new List<IXNode>();
            // The field names are turned into an array once, so each item reuses it instead of
            // enumerating the caller's sequence again.
            string[] fieldNameArray = fieldNames as string[] ?? fieldNames.ToArray();

            foreach (ListItem item in items)
            {
                SpId id = _CreateSpId(item);
                IXData data = _CreateSpData(item, fieldNameArray, converter);

                switch (item.FileSystemObjectType)
                {
                    case FileSystemObjectType.Folder:
                        folders.Add(new SpFolder(id, data));
                        break;
                    case FileSystemObjectType.File:
                        files.Add(new SpFile(id, data));
                        break;
                    default:
                        continue;
                }
            }

            return folders.Concat(files);
        }

        /// <summary>
        /// Works like CreateSpListItems but walks the input times times, so each item is converted
        /// and added times times; times of 0 or less gives an empty result.
        /// </summary>
        public IEnumerable<IXNode> CreateSpListItems_Debug(IEnumerable<ListItem> items, 
                                                           IEnumerable<string> fieldNames, 
                                                           Func<string, ListItem, SpData, XLockStatus> converter,
                                                           int times)
        {
            List<IXNode> folders = new List<IXNode>();
            List<IXNode> files = new List<IXNode>();
            ListItem[] itemsArray = items.ToArray();
            string[] fieldNameArray = fieldNames.ToArray();

            for (int i = 0; i < times; i ++)
            {
                foreach (ListItem item in itemsArray)
                {
                    SpId id = _CreateSpId(item);
                    IXData data = _CreateSpData(item, fieldNameArray, converter);

                    switch (item.FileSystemObjectType)
                    {
                        case FileSystemObjectType.Folder:
                            folders.Add(new SpFolder(id, data));
                            break;
                        case FileSystemObjectType.File:
                            files.Add(new SpFile(id, data));
                            break;
                        default:
                            continue;
                    }
                }
            }

            return folders.Concat(files);
        }

        public ISpRecycleBin CreateSpRecycleBin(string relativeWebUrl, RecycleBinItemCollection rbiColl)
        {
            if (rbiColl == null)
            {
                // A null collection still yields a bin for the URL, with null passed as its item
                // set.
                return (new SpRecycleBin(relativeWebUrl, null));
            }

            List<ISpRecycledItem> rbiList = new List<ISpRecycledItem>();

            foreach (RecycleBinItem rbItem in rbiColl)
            {
                // Entries that are neither file nor folder come back null here and are filtered
                // out by the query below.
                rbiList.Add(_CreateRecycledItem(rbItem));
            }
            
            // Folders sort before files because true comes first when IsContainer is sorted
            // descending; ties are ordered by title, then by parent container URL.
            var query = from item in rbiList where item != null 
                        orderby item.IsContainer descending, item.Title, item.ParentContainerUrl 
                        select item;

            return (new SpRecycleBin(relativeWebUrl, query.ToArray()));
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Always 0, so every SpId is built with the same sequence value.
        /// </summary>
        private static int _SeqId { get { return 0; } }

        private static SpId _CreateSpId(Web spWeb)
        {
            return new SpId(_SeqId)
            {
                Guid = spWeb.Id,
                Name = spWeb.Title,
                RelativeUrl = spWeb.ServerRelativeUrl
            };
        }

        private static SpId _CreateSpId(List spList)
        {
            return new SpId(_SeqId)
            {
                Guid = spList.Id,
                Name = spList.Title,
                RelativeUrl = spList.RootFolder.ServerRelativeUrl
            };
        }

        private SpId _CreateSpId(ListItem spListItem)
        {
            // The GUID field must be present because its text is parsed into a Guid; the other
            // fields fall back to empty text, and the size falls back to 0, so "2048" gives
            // InternalCount 2048 and a missing size gives 0.
            return new SpId(_SeqId)
            {
                Guid = new Guid(spListItem["GUID"].ToString()),
                Name = _ToText(spListItem, "FileLeafRef"),
                RelativeUrl = _ToText(spListItem, "FileRef"),
                Version = new VersionInfo(_ToText(spListItem, "_UIVersionString")),
                InternalCount = _ToInt(spListItem, "File_x0020_Size")
            };
        }

        private IXData _CreateSpData(ListItem spListItem, IEnumerable<string> fieldNames, Func<string, ListItem, SpData, XLockStatus> lockStatusConverter)
        {
            SpData spData = new SpData();
            // Null field names means every field the item has loaded.
            fieldNames = fieldNames ?? spListItem.FieldValues.Keys;

            fieldNames.ForEach(fieldName => _CollectSpData(spListItem, fieldName, spData));
            // Patching must follow collection because it copies and parses values collected above.
            _PatchSpData(spListItem, spData, lockStatusConverter);

            return spData;
        }

        private void _CollectSpData(ListItem spListItem, string fieldName, SpData spData)
        {
            try
            {
                // A requested field that the item did not load still gets an empty entry, so
                // consumers find every requested key.
                if (!spListItem.FieldValues.ContainsKey(fieldName))
                {
                    spData[fieldName] = string.Empty;
                    return;
                }

                object value = spListItem[fieldName];
                
                if (value == null)
                {
                    // An empty CheckoutUser means the item is not checked out, so LockStatus is
                    // set to Unlocked and no CheckoutUser entry is written.
                    if (fieldName == "CheckoutUser")
                    {
                        spData["LockStatus"] = XLockStatus.Unlocked.ToString();
                    }
                    else
                    {
                        spData[fieldName] = string.Empty;
                    }
                }
                else if (value is FieldUserValue)
                {
                    FieldUserValue userValue = value as FieldUserValue;
                    spData[fieldName] = userValue.LookupValue ?? string.Empty;

                    if (fieldName == "CheckoutUser")
                    {
                        // The checkout user's numeric id is stored in invariant culture; its
                        // presence later makes _PatchSpData compute LockStatus through the
                        // converter.
                        spData["ActiveUserId"] = userValue.LookupId.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (value is FieldUrlValue)
                {
                    spData[fieldName] = (value as FieldUrlValue).Url;
                }
                else if (value is FieldLookupValue)
                {
                    spData[fieldName] = (value as FieldLookupValue).LookupValue ?? string.Empty;
                }
                else if (value is DateTime)
                {
                    // Times are normalized to the configured zone: with EnableLocalTime on, a Utc
                    // value becomes local; with it off, any non-Utc value, including Unspecified,
                    // which ToUniversalTime treats as local, becomes Utc. For example, 10:00 Utc
                    // on a UTC+2 machine with local time on is stored as 12:00.
                    DateTime local = (DateTime)value;

                    if (local.Kind == DateTimeKind.Utc         // value kind from server is 'Utc type'
                        && fConfig.EnableLocalTime)            // but local TimeZone is enabled
                    {
                        local = local.ToLocalTime();           // in this case, we convert this value to LocalTime
                    }

                    if (local.Kind != DateTimeKind.Utc          // value kind from server is 'Local type'
                        && !fConfig.EnableLocalTime)            // but local TimeZone is disabled
                    {
                        local = local.ToUniversalTime();        // in this case, we convert this value to UniversalTime
                    }

                    // Formatted with the current culture, so the stored text depends on the
                    // machine's culture settings.
                    spData[fieldName] = local.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    spData[fieldName] = _ToText(spListItem, fieldName);
                }
            }
            catch (Exception)
            {
                // Any failure while reading or converting a field is logged with the field name
                // and stored as empty text, so collection goes on with the next field.
                fLogger.Error("SpFactory._CollectSpData - " + fieldName);
                spData[fieldName] = string.Empty;
            }
        }

        private static void _PatchSpData(ListItem spListItem, SpData spData, Func<string, ListItem, SpData, XLockStatus> lockStatusConverter)
        {
            // DocIcon and LinkFilename are derived keys that copy the collected file type and leaf
            // name.
            spData["DocIcon"] = spData["File_x0020_Type"];
            spData["LinkFilename"] = spData["FileLeafRef"];

            if (spData.HasValueContent("File_x0020_Size"))
            {
                // The size text is parsed as a long and turned into byte-count display text by
                // ToByteCountString.
                spData["FileSizeDisplay"] = long.Parse(spData["File_x0020_Size"]).ToByteCountString();
            }

            // ActiveUserId exists only when CheckoutUser was requested and held a user value, so
            // the converter runs only for checked-out items; it receives the user id, the item and
            // the data collected so far.
            if (spData.Contains("ActiveUserId"))
            {
                spData["LockStatus"] = lockStatusConverter.Invoke(spData["ActiveUserId"], spListItem, spData).ToString();
            }
        }

        #endregion

        #region Private Methods

        private void _UpdateProfileManagers(IXId listId, List list)
        {
            // The fields profile is stored first, then a display and a fetch profile for each
            // visible view, then the meta profile; Fields, Views, EnableFolderCreation and the
            // versioning properties must all be loaded.
            fDisplayProfileManager.UpdateFieldsProfile(listId, fProfileFactory.CreateFieldsProfile(list.Fields));

            foreach (View view in list.Views)
            {
                _UpdateProfileFromView(listId, view);
            }

            fMetaProfileManager.AddOrUpdateDisplayProfile(listId, new SpMetaProfile()
            {
                VersionMode = list.QueryVersionMode(),
                EnableFolderCreation = list.EnableFolderCreation
            });
        }

        private void _UpdateProfileFromView(IXId listId, View view)
        {
            // Hidden views get no display or fetch profile.
            if (!view.Hidden)
            {
                fDisplayProfileManager.AddOrUpdateDisplayProfile(listId, fProfileFactory.CreateDisplayProfile(view));
                fFetchProfileManager.AddOrUpdateProfile(listId, fProfileFactory.CreateFetchProfile(view));
            }
        }

        private static ISpRecycledItem _CreateRecycledItem(RecycleBinItem rbItem)
        {
            bool itemIsFolder = false;

            // Only File and Folder entries become items; every other type returns null, which
            // CreateSpRecycleBin filters out.
            switch (rbItem.ItemType)
            {
                case RecycleBinItemType.File:
                    itemIsFolder = false;
                    break;

                case RecycleBinItemType.Folder:
                    itemIsFolder = true;
                    break;

                default:
                    return null;
            }

            // DeletedBy and Author must be loaded, since their titles are read directly.
            return (new SpRecycledItem()
            {
                HeadId = rbItem.Id,
                Name = rbItem.LeafName,
                Title = rbItem.Title,
                ParentContainerUrl = rbItem.DirName,
                DeletedBy = rbItem.DeletedBy.Title,
                DeletedDate = rbItem.DeletedDate,
                CreatedBy = rbItem.Author.Title,
                IsContainer = itemIsFolder,
                Size = rbItem.Size
            });
        }

        /// <summary>
        /// Returns empty text when the field is not loaded or reading it throws, and logs the field
        /// name with the exception; Convert.ToString turns a null value into empty text as well.
        /// </summary>
        private string _ToText(ListItem item, string fieldName)
        {
            try
            {
                if (item.FieldValues.ContainsKey(fieldName))
                {
                    return Convert.ToString(item[fieldName]);
                }
            }
            catch (Exception ex)
            {
                fLogger.Error("_ToText" + " - " + fieldName + " - " + ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// TryParse leaves 0 on failure, so empty, non-numeric or out-of-int-range text gives 0;
        /// "512" gives 512 and "" gives 0.
        /// </summary>
        private int _ToInt(ListItem item, string fieldName)
        {
            int value = 0;
            int.TryParse(_ToText(item, fieldName), out value);
            return value;
        }

        #endregion
    }

    #region End of File
    #endregion
}
