/*
 * Keeps the CMS web and list schemes in memory, reads them from the webs and lists files at
 * construction and keeps them current from pub-sub messages. Fetched web and container data
 * refresh list schemes, and container updates and SaveUserData write the lists file back. Field
 * and content type definitions are read from per-id JSON files on first request and cached for the
 * object's lifetime, so later edits to those files go unseen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Query.Messages;
namespace DalveRo.SPO.Query.Scheme {
    /// <summary>
    /// fAllFields and fContentTypes are caches filled by FindFields and _FindListContentTypes; this
    /// class never removes their entries.
    /// </summary>
    internal sealed class SchemeDepot:IDisposable,ISchemeDepot,IListSchemeDepot {IPubSub fPubSub;IXLogger2 fLogger;SchemePaths fPaths;string fListsPath;public WebSchemes fWebScheme=new WebSchemes();IList<ListScheme>
fListSchemes=new List<ListScheme>();IList<AllFields>fAllFields=new List<AllFields>();IList<ListContentTypes>fContentTypes=new List<ListContentTypes>();
public SchemeDepot(IPubSub pubsub,IXLogger2 logger,SchemePaths paths) {IPubSub pubSubArg=pubsub;IXLogger2 loggerArg=logger;SchemePaths pathsArg=paths;String listsPath=
paths.CmsListsPath;fPubSub=pubSubArg;fLogger=loggerArg;fPaths=pathsArg;fListsPath=listsPath;_Initialize(paths.CmsWebsPath,paths.CmsListsPath);_Subscribe();}
public void Dispose() {fPubSub?.Purge();fListSchemes?.Clear();this.Nullify();}public string FindRelativeWebUrl(string url,CmsSite site) {
return fWebScheme.FindRelativeWebUrl(url,site);}public IEnumerable<ListScheme>FindListSchemes(CmsSite site) {return fListSchemes.Where(s =>s.From(site)).ToArray();}
public ListScheme FindListScheme(string chronicleId) {return fListSchemes.FirstOrDefault(s =>s.Id.ChronicleId.MatchGuid(chronicleId));}
public ListScheme FindListScheme(CmsId cid) {return fListSchemes.FirstOrDefault(s =>s.Id==cid);}public AllFields FindFields(string listId) {
// On a miss, the list fields file is read, then the fields of its web and of each ancestor web; a
// result without a ListId is not cached, so the next call reads the disk again.
if(!listId.HasValue()) {return null;}AllFields fields=fAllFields.FirstOrDefault(fds =>fds.FromList(listId));if(fields==null) {
ListFields listFields=_LoadListFields(listId);if(listFields?.ListId==null) {return null;}string webId=listFields.ListId.WebId;
IEnumerable<WebFields>wfs=_LoadAllWebFields(webId);fields=new AllFields(listFields,wfs);fAllFields.Add(fields);}return fields;}
/// <summary>
/// Sets ContentType and ContentTypes on the shared cached AllFields instance, so they stay on it
/// for later FindFields(listId) callers until another call replaces them.
/// </summary>
public AllFields FindFields(string listId,string contentTypeId) {if(!listId.HasValue()) {return null;}AllFields fields=FindFields(listId);IContentType
ct=FindContentType(listId,contentTypeId);if(fields==null|| ct==null) {return null;}fields.ContentType=ct;fields.ContentTypes=FindContentTypes(listId,ct.BaseType);
return fields;}public IEnumerable<IContentType>FindContentTypes(string listId,CmsType baseType) {IContentType[]cts=Array.Empty<IContentType>();
ListContentTypes listCts=_FindListContentTypes(listId);if(listCts==null) {return cts;}
// File keeps file content types, Folder keeps folders and document sets, and any other base type
// returns all of them.
return cts=baseType==CmsType.File? listCts.ContentTypes.Where(ct =>ct.IsFile).ToArray():baseType==CmsType.Folder? listCts.ContentTypes.Where(ct =>ct.IsFolder||ct.IsDocSet).ToArray():listCts.ContentTypes.ToArray();
}public IContentType FindContentType(string listId,string contentTypeId) {
ListContentTypes listCts=_FindListContentTypes(listId);if(listCts==null) {return null;}

IEnumerable<ContentType>contentTypes=listCts.ContentTypes;if(contentTypes==null) {return null;}return contentTypes.FirstOrDefault(ct =>ct.Id==contentTypeId);}
/// <summary>
/// Looks the list up by chronicle id and falls back to MajorWithMinor when no scheme matches.
/// </summary>
public Kit.Cms.CmsVersionScheme FindVersionScheme(string listId) {ListScheme ls=FindListScheme(listId);return ls?.VersionScheme??Kit.Cms.CmsVersionScheme.MajorWithMinor;}
void _Subscribe() {fPubSub
.Subscribe<WebFetched>(_Handle)
.Subscribe<WebSchemeFetched>(_Handle)
.Subscribe<ContainerFetched>(_Handle)
.Subscribe<SaveUserData>(_Handle)
.Subscribe<Dump>(_Handle);
}
void _Handle(WebFetched e) {IEnumerable<ICmsData>listsData=e.ListsData;if(listsData==null) {return;}listsData.ForEach(data =>_UpdateListScheme(data));}
void _Handle(WebSchemeFetched e) {fWebScheme.Update(e.Site,e.Webs);}
/// <summary>
/// The ListData call sits left of || so it runs even when ContainerData already returned true; the
/// file is written once if either was list data.
/// </summary>
void _Handle(ContainerFetched e) {
bool updated=_UpdateListScheme(e.ContainerData);updated=_UpdateListScheme(e.ListData)||updated;if(updated) {_Save();}}void _Handle(SaveUserData _) {fWebScheme.Save();_Save();}
void _Handle(Dump _) {fLogger.SplitLine('-',80);fLogger.Info(nameof(SchemeDepot));fLogger.Info(Json.ToString(fWebScheme));
fLogger.Info(Json.ToString(fListSchemes));fLogger.SplitLine('-',80);}

void _Initialize(string websPath,string listsPath) {
fWebScheme.Load(websPath);
// Expects an object with a ListSchemes array, the shape _Save writes; without the file, the empty
// list from the field initializer stays.
if(File.Exists(listsPath)) {dynamic json=listsPath.Read();if(json!=null) {fListSchemes=json.ListSchemes.ToObject<List<ListScheme>>();}}}

ListContentTypes _FindListContentTypes(string listId) {
if(!listId.HasValue()) {return null;}ListContentTypes listCts=fContentTypes.FirstOrDefault(lcts =>lcts.FromList(listId));if(listCts==null) {
listCts=_LoadListContentTypes(listId);if(listCts?.ListId==null) {return null;}fContentTypes.Add(listCts);}return listCts;}
ListContentTypes _LoadListContentTypes(string listId) {string path=Directory.GetFiles(fPaths.CmsListCtsDir,"*"+listId+".json").FirstOrDefault();
return path.Read<ListContentTypes>();}ListFields _LoadListFields(string listId) {string path=Directory.GetFiles(fPaths.CmsListFieldsDir,$"*{listId}.json")
.FirstOrDefault();return path.Read<ListFields>();}
/// <summary>
/// Walks from the web to each parent, nearest first, until _LoadWebFields returns null, as it does
/// for an empty id, then drops webs with no fields.
/// </summary>
IEnumerable<WebFields>_LoadAllWebFields(string wid) {List<WebFields>webFields=new List<WebFields>();WebFields wf=_LoadWebFields(wid);while(wf!=null) {
webFields.Add(wf);string pid=wf.Id.ParentId;wf=_LoadWebFields(pid);}return webFields.Where(wfs =>!wfs.Fields.IsEmpty()).ToArray();
}WebFields _LoadWebFields(string webId) {if(!webId.HasValue()) {return null;}string path=Directory.GetFiles(fPaths.CmsWebFieldsDir,$"*{webId}.json")
.FirstOrDefault();return path.Read<WebFields>();
}bool _UpdateListScheme(ICmsData data) {if(!_IsListData(data)) {return false;}ListScheme s=FindListScheme(data.Id);if(s==null) {
// Returns true for any ListDef or DocLib data, whether added or merged into the scheme with the
// same CmsId, so callers save on list data, not on actual change.
fListSchemes.Add(new ListScheme(data));}else {s.Update(data);}return true;}static bool _IsListData(ICmsData data) {
return data!=null&&(data.BaseType==CmsType.ListDef||data.BaseType==CmsType.DocLib);}void _Save() {fListsPath.Write(new {ListSchemes=fListSchemes});}}}
