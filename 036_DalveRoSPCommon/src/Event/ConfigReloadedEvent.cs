/*
 * Declares message classes that hold values and have no logic of their own. Five of them
 * (AlertBoardCancelled, ConfigReloaded, ConfigUpdated, DataConfigUpdated, LoginExecuted) are empty
 * and carry meaning only by their type. Values fixed at creation are passed to constructors and
 * kept behind private setters. Public setters such as Completed, AlertResult, NewNodeId and
 * NewNodeUrl let any holder of an instance write results onto the same object the sender created.
 * Some classes store Action delegates, but nothing here invokes them.
 */
namespace DalveRo.SP.Common.Event
{
    using System;
    using Library.X;
    using Message;
    using Model;


    // AdapterActivationRequestedEvent
    //
    public sealed class AdapterActivationRequestedEvent
    {
        /// <summary>
        /// The setter is public, unlike the private setters elsewhere, so any holder of the
        /// instance can flag completion; the same applies to the deactivation event below.
        /// </summary>
        public bool Completed { get; set; }
    }


    // AdapterDeactivationRequestedEvent
    //
    public sealed class AdapterDeactivationRequestedEvent
    {
        public bool Completed { get; set; }
    }


    // AdapterInstanceIdAcquiredEvent
    //
    public sealed class AdapterInstanceIdAcquiredEvent
    {
        /// <summary>
        /// The id is fixed at construction and is read-only from outside.
        /// </summary>
        public AdapterInstanceIdAcquiredEvent(int adapterId)
        {
            AdapterId = adapterId;
        }

        public int AdapterId { get; private set; }
    }


    // AlertBoardCancelledEvent
    // - Cancel an existing Progress Board request
    //
    public sealed class AlertBoardCancelledEvent
    {
    }


    // ConfigReloadedEvent
    //
    public sealed class ConfigReloadedEvent
    {
    }


    // ConnectionRequestedEvent
    //
    public sealed class ConnectionRequestedEvent
    {
        /// <summary>
        /// These callbacks take an ActionResult; this class only stores them.
        /// </summary>
        public Action<Library.Work.ActionResult> PreLoginCallback  { get; set; }
        public Action<Library.Work.ActionResult> PostLoginCallback { get; set; }

        /// <summary>
        /// Both flags start false and can be raised only through the Mark methods below; nothing
        /// resets them, so an instance records a one-way outcome.
        /// </summary>
        public bool NotConfigured { get; private set; }
        public bool Completed     { get; private set; }

        public void MarkNotConfigured() { NotConfigured = true; }
        public void MarkCompleted()     { Completed = true; }
    }


    // ConfigUpdatedEvent
    //
    public sealed class ConfigUpdatedEvent
    {
    }


    // DataConfigUpdatedEvent
    //
    public sealed class DataConfigUpdatedEvent
    {
    }


    // NodeDescendentsSyncRequestedEvent
    //
    public sealed class NodeDescendentsSyncRequestedEvent
    {
        public int ActionKey                        { get; set; }
        /// <summary>
        /// All three members are settable, so a sync result can be attached to the same instance
        /// after the request is built.
        /// </summary>
        public IXNode RootNode                      { get; set; }
        public Library.Model.INodeCollectionSyncResult SyncInfo { get; set; }
    }


    // ExecuteSearchPlanRequestedEvent
    //
    public class ExecuteSearchPlanRequestedEvent
    {
        /// <summary>
        /// hostId is optional and becomes SearchResultHostId.None when omitted; none of the
        /// arguments is checked for null.
        /// </summary>
        public ExecuteSearchPlanRequestedEvent(IXId listId, IXId xid, string planId, object source, SearchResultHostId hostId = SearchResultHostId.None)
        {
            ListId   = listId;
            Id       = xid;
            PlanId   = planId;
            Source   = source;
            //
            HostId = hostId;
        }

        public IXId ListId     { get; private set; }
        public IXId Id         { get; private set; }
        public string PlanId   { get; private set; }
        public object Source   { get; private set; }

        public SearchResultHostId HostId { get; private set; }
    }


    // LoginExecutedEvent
    //
    public sealed class LoginExecutedEvent
    {
    }


    // NodeFetchedEvent
    //   - Container events help communicating non-scalar values
    //
    public sealed class NodeFetchedEvent
    {
        // NodeFetchedEvent
        // - .ctor
        //
        public NodeFetchedEvent(IFetchItemResponse response, IXIdPath parentIdPath)
        {
            ParentIdPath = parentIdPath;
            Response = response;
        }


        // NodeFetchedEvent
        // - NodeFetchedEvent.ParentIdPath
        // - NodeFetchedEvent.Response
        //
        public IXIdPath ParentIdPath { get; private set; }
        public IFetchItemResponse Response { get; private set; }
    }


    // ProgressCancelledEvent
    // - This event has no further information for the requestee
    //
    public sealed class ProgressCancelledEvent
    {
        public ProgressCancelledEvent(int actionKey)
        {
            ActionKey = actionKey;
        }

        public int ActionKey { get; private set; }
    }


    // CommandCompletedEvent
    // - This event closes an existing Progress Board with new information
    //
    public sealed class CommandCompletedEvent
    {
        public CommandCompletedEvent(int actionKey)
        {
            ActionKey = actionKey;
        }

        /// <summary>
        /// ActionKey is fixed at construction, while NewNodeUrl and NewNode below are settable and
        /// stay null unless assigned.
        /// </summary>
        public int ActionKey { get; private set; }

        public string NewNodeUrl        { get; set; }
        public IXNode NewNode           { get; set; }
    }


    // CommandFailedEvent
    // - This event closes an existing Progress Board with detailed error information
    public sealed class CommandFailedEvent
    {
        public CommandFailedEvent(Library.Model.ErrorInfo errorInfo)
        {
            ErrorInfo = errorInfo;
        }

        public Library.Model.ErrorInfo ErrorInfo { get; private set; }
    }


    // AlertBoardRequestedEvent
    // - Call the Yes/No/Cancel alert for user confirmation.
    //
    public sealed class AlertBoardRequestedEvent
    {
        public string Message           { get; set; }
        public string ButtonYesText     { get; set; }
        public string ButtonNoText      { get; set; }
        public string ButtonCancelText  { get; set; }
        //
        public Library.Model.AlertResult AlertResult        { get; set; }
        //
        public Action<Library.Model.AlertResult> ResultAction   { get; set; }
        /// <summary>
        /// ExitAction takes no argument, unlike ResultAction, which receives an AlertResult; this
        /// class calls neither, and AlertResult is settable so a chosen answer can be recorded on
        /// the instance.
        /// </summary>
        public Action ExitAction                                { get; set; }
    }


    // DocumentCreationRequestedEvent
    // - request a new document through Document Creation wizard
    //
    public sealed class DocumentCreationRequestedEvent
    {
        public string DialogTitle           { get; set; }
        public string SelectedContainerPath { get; set; }

        /// <summary>
        /// Null at creation and settable, so the id of the created document can be written back
        /// onto the request.
        /// </summary>
        public IXId NewNodeId   { get; set; }
    }


    // DocumentImportRequestedEvent
    // - request a new document through Open Local File
    //
    public sealed class DocumentImportRequestedEvent
    {
        public string DialogTitle   { get; set; }
        public string LocalFilePath { get; set; }

        /// <summary>
        /// Null until assigned, so the URL of the imported document can be written back onto the
        /// request.
        /// </summary>
        public string NewNodeUrl    { get; set; } 
    }
}
