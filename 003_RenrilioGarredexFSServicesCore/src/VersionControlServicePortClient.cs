using System;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.Runtime.Context;
using System.ServiceModel.Channels;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  public class VersionControlServicePortClient : System.ServiceModel.ClientBase<Renrilio.Garredex.FS.Services.Core.VersionControlServicePort>, IVersionControlService, IContextHolder, Renrilio.Garredex.FS.Services.Core.VersionControlServicePort
  {
    public VersionControlServicePortClient()
    {
    }

    public VersionControlServicePortClient(string endpointConfigurationName)
        : base(endpointConfigurationName)
    {
    }

    public VersionControlServicePortClient(string endpointConfigurationName, string remoteAddress)
        : base(endpointConfigurationName, remoteAddress)
    {
    }

    public VersionControlServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
        : base(endpointConfigurationName, remoteAddress)
    {
    }

    public VersionControlServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {
    }

    getCurrentResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.getCurrent(getCurrentRequest request)
    {
      return base.Channel.getCurrent(request);
    }

    [System.CLSCompliant(false)]
    public Renrilio.Garredex.FS.DataModel.Core.DataPackage getCurrent(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      getCurrentRequest inValue = new getCurrentRequest();
      inValue.forObjects = forObjects;
      inValue.options = options;
      getCurrentResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getCurrent(inValue);
      return retVal.@return;
    }

    checkinResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.checkin(checkinRequest request)
    {
      return base.Channel.checkin(request);
    }

    [System.CLSCompliant(false)]
    public Renrilio.Garredex.FS.DataModel.Core.DataPackage checkin(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.VersionStrategy versionStrategy, bool isRetainLock, string[] symbolicLabels, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      checkinRequest inValue = new checkinRequest();
      inValue.dataPackage = dataPackage;
      inValue.versionStrategy = versionStrategy;
      inValue.isRetainLock = isRetainLock;
      inValue.symbolicLabels = symbolicLabels;
      inValue.options = options;
      checkinResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).checkin(inValue);
      return retVal.@return;
    }

    checkoutResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.checkout(checkoutRequest request)
    {
      return base.Channel.checkout(request);
    }

    [System.CLSCompliant(false)]
    public Renrilio.Garredex.FS.DataModel.Core.DataPackage checkout(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      checkoutRequest inValue = new checkoutRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      inValue.options = options;
      checkoutResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).checkout(inValue);
      return retVal.@return;
    }

    cancelCheckoutResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.cancelCheckout(cancelCheckoutRequest request)
    {
      return base.Channel.cancelCheckout(request);
    }

    [System.CLSCompliant(false)]
    public void cancelCheckout(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      cancelCheckoutRequest inValue = new cancelCheckoutRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      cancelCheckoutResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).cancelCheckout(inValue);
    }

    getCheckoutInfoResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.getCheckoutInfo(getCheckoutInfoRequest request)
    {
      return base.Channel.getCheckoutInfo(request);
    }

    [System.CLSCompliant(false)]
    public Renrilio.Garredex.FS.DataModel.Core.CheckoutInfo[] getCheckoutInfo(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      getCheckoutInfoRequest inValue = new getCheckoutInfoRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      getCheckoutInfoResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getCheckoutInfo(inValue);
      return retVal.@return;
    }

    getVersionInfoResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.getVersionInfo(getVersionInfoRequest request)
    {
      return base.Channel.getVersionInfo(request);
    }

    [System.CLSCompliant(false)]
    public Renrilio.Garredex.FS.DataModel.Core.VersionInfo[] getVersionInfo(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      getVersionInfoRequest inValue = new getVersionInfoRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      getVersionInfoResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getVersionInfo(inValue);
      return retVal.@return;
    }

    deleteVersionResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.deleteVersion(deleteVersionRequest request)
    {
      return base.Channel.deleteVersion(request);
    }

    [System.CLSCompliant(false)]
    public void deleteVersion(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete)
    {
      deleteVersionRequest inValue = new deleteVersionRequest();
      inValue.objectsToDelete = objectsToDelete;
      deleteVersionResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).deleteVersion(inValue);
    }

    deleteAllVersionsResponse Renrilio.Garredex.FS.Services.Core.VersionControlServicePort.deleteAllVersions(deleteAllVersionsRequest request)
    {
      return base.Channel.deleteAllVersions(request);
    }

    [System.CLSCompliant(false)]
    public void deleteAllVersions(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      deleteAllVersionsRequest inValue = new deleteAllVersionsRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      deleteAllVersionsResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).deleteAllVersions(inValue);
    }

    public Renrilio.Garredex.FS.DataModel.Core.DataPackage GetCurrent(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      getCurrentRequest inValue = new getCurrentRequest();
      inValue.forObjects = forObjects;
      inValue.options = options;
      getCurrentResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getCurrent(inValue);
      return retVal.@return;
    }

    public Renrilio.Garredex.FS.DataModel.Core.DataPackage Checkin(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.VersionStrategy versionStrategy, bool isRetainLock, System.Collections.Generic.List<string> symbolicLabels, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      checkinRequest inValue = new checkinRequest();
      inValue.dataPackage = dataPackage;
      inValue.versionStrategy = versionStrategy;
      if (symbolicLabels != null)
      {
        inValue.symbolicLabels = symbolicLabels.ToArray();
      }
      inValue.isRetainLock = isRetainLock;
      inValue.options = options;
      checkinResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).checkin(inValue);
      return retVal.@return;
    }

    public Renrilio.Garredex.FS.DataModel.Core.DataPackage Checkout(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      checkoutRequest inValue = new checkoutRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      inValue.options = options;
      checkoutResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).checkout(inValue);
      return retVal.@return;
    }

    public void CancelCheckout(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      cancelCheckoutRequest inValue = new cancelCheckoutRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      cancelCheckoutResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).cancelCheckout(inValue);
    }

    public System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.CheckoutInfo> GetCheckoutInfo(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      getCheckoutInfoRequest inValue = new getCheckoutInfoRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      getCheckoutInfoResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getCheckoutInfo(inValue);
      return ((retVal.@return != null) ?
              new System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.CheckoutInfo>(retVal.@return) :
              null);
    }

    public System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.VersionInfo> GetVersionInfo(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      getVersionInfoRequest inValue = new getVersionInfoRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      getVersionInfoResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).getVersionInfo(inValue);
      return ((retVal.@return != null) ?
              new System.Collections.Generic.List<Renrilio.Garredex.FS.DataModel.Core.VersionInfo>(retVal.@return) :
              null);
    }

    public void DeleteVersion(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete)
    {
      deleteVersionRequest inValue = new deleteVersionRequest();
      inValue.objectsToDelete = objectsToDelete;
      deleteVersionResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).deleteVersion(inValue);
    }

    public void DeleteAllVersions(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      deleteAllVersionsRequest inValue = new deleteAllVersionsRequest();
      inValue.objectIdentitySet = objectIdentitySet;
      deleteAllVersionsResponse retVal = ((Renrilio.Garredex.FS.Services.Core.VersionControlServicePort)(this)).deleteAllVersions(inValue);
    }

  }
}
