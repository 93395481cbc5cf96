using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [MessageContractAttribute(IsWrapped=true, WrapperName="getCurrent", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class getCurrentRequest
  {
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects;
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
    public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;
    
    public getCurrentRequest()
    {
    }
    
    public getCurrentRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet forObjects, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      this.forObjects = forObjects;
      this.options = options;
    }
  }
}
