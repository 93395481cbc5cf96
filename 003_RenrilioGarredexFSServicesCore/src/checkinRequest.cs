using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="checkin", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class checkinRequest
  {
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
    public Renrilio.Garredex.FS.DataModel.Core.VersionStrategy versionStrategy;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=2)]
    public bool isRetainLock;
    
    [System.Xml.Serialization.XmlElementAttribute("symbolicLabels", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=3)]
    public string[] symbolicLabels;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=4)]
    public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
    
    public checkinRequest()
    {
    }
    
    public checkinRequest(Renrilio.Garredex.FS.DataModel.Core.DataPackage dataPackage, Renrilio.Garredex.FS.DataModel.Core.VersionStrategy versionStrategy, bool isRetainLock, string[] symbolicLabels, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      this.dataPackage = dataPackage;
      this.versionStrategy = versionStrategy;
      this.isRetainLock = isRetainLock;
      this.symbolicLabels = symbolicLabels;
      this.options = options;
    }
  }
}
