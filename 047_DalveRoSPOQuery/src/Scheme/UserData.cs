/*
 * Holds the inputs for each operation, stored in JSON under the attribute names and each starting
 * from its Default. When built with a channel and path, it loads any existing file into itself and
 * cleans the work set input, then listens: SaveUserData writes the file and Shutdown disposes.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Copy;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.Export;
using DalveRo.SPO.Domain.Import;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Domain.Move;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.TaskSet;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Domain.WorkSet;
namespace DalveRo.SPO.Query.Scheme {
internal sealed class UserData:IDisposable,IUserData {IPubSub fPubSub;String fDataPath;[JsonProperty("import")]
public ImportInput ImportInput{get;set;}=ImportInput.Default;[JsonProperty("export")]public ExportInput ExportInput{get;set;}=ExportInput.Default;[JsonProperty("copy")]
public CopyInput CopyInput{get;set;}=CopyInput.Default;[JsonProperty("move")]public MoveInput MoveInput{get;set;}=MoveInput.Default;[JsonProperty("search")]public SearchInput SearchInput{get;set;}
=SearchInput.Default;[JsonProperty("taskset")]public TaskSetInput TaskSetInput{get;set;}=TaskSetInput.Default;[JsonProperty("workset")]public WorkSetInput WorkSetInput{get;set;}=WorkSetInput.Default;
[JsonProperty("properties")]public MetadataInput MetadataInput{get;set;}=MetadataInput.Default;[JsonProperty("create.folder")]public IList<CreateFolderInput> CreateFolderInputs{get;set;}=new List<CreateFolderInput>();
[JsonProperty("create.file")]public IList<CreateFileInput> CreateFileInputs{get;set;}=new List<CreateFileInput>();public UserData() {}public UserData(IPubSub pubsub,String dataPath) {IPubSub pubSubArg=pubsub;String dataPathArg=dataPath;fPubSub=pubSubArg;fDataPath=dataPathArg;_Initialize();_Subscribe();
}public void Dispose() {fPubSub?.Purge();this.Nullify();}[JsonIgnore]public CreateInput CreateInput=>new CreateInput(CreateFolderInputs,CreateFileInputs);
void _Subscribe() {fPubSub.Subscribe<SaveUserData>(_Handle).Subscribe<Shutdown>(_Handle);}
void _Handle(SaveUserData _) {_Save();}
void _Handle(Shutdown _) {Dispose();}
/// <summary>
/// The file is deserialized into a separate instance whose values CloneFrom copies onto this one;
/// without a file the defaults stay.
/// </summary>
void _Initialize() {if(fDataPath.FileExists()) {UserData loaded=fDataPath.Read<UserData>();this.CloneFrom(loaded);_Sanitize();}}
void _Sanitize() {WorkSetInput?.Sanitize();}
/// <summary>
/// Sanitizing before every write, as after loading, keeps the stored work set input sanitized.
/// </summary>
void _Save() {_Sanitize();fDataPath.Write(this);}}}
