/*
 * Defines the SOAP contract for update, retrieve, createSnapshot and removeSnapshot, each taking
 * one request wrapper and returning one response wrapper. All four use XmlSerializer formatting,
 * an empty Action, the same two fault types and GroupingStrategy as a known type.
 */
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;
using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace Renrilio.Garredex.FS.Services.Core.Vdm
{
    /// <summary>
    /// ConfigurationName is the contract name a client endpoint in configuration must use to bind
    /// to this interface.
    /// </summary>
    [ServiceContract(Namespace = "http://vdm.core.services.fs.garredex.renrilio.com/", ConfigurationName = "VirtualDocumentServicePort")]
    public interface VirtualDocumentServicePort
    {
        /// <summary>
        /// Every operation declares the same empty Action, so requests carry no distinguishing SOAP
        /// action; the result here is serialized under an element named return.
        /// </summary>
        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        updateResponse update(updateRequest request);

        /// <summary>
        /// As with update, the result sits under a return element.
        /// </summary>
        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        retrieveResponse retrieve(retrieveRequest request);

        /// <summary>
        /// Same fault, serializer and known-type setup as update, with a return element.
        /// </summary>
        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        [return: MessageParameter(Name = "return")]
        createSnapshotResponse createSnapshot(createSnapshotRequest request);

        /// <summary>
        /// Of the four, only this one sets no return element name; the in-process RemoveSnapshot
        /// returns void.
        /// </summary>
        [FaultContract(typeof(CoreServiceException), Action = "", Name = "CoreServiceException")]
        [FaultContract(typeof(Renrilio.Garredex.FS.Runtime.ServiceException), Action = "", Name = "ServiceException", Namespace = "http://rt.fs.garredex.renrilio.com/")]
        [OperationContract(Action = "", ReplyAction = "*")]
        [XmlSerializerFormat]
        [ServiceKnownType(typeof(GroupingStrategy))]
        removeSnapshotResponse removeSnapshot(removeSnapshotRequest request);
    }
}
