using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="deleteAllVersions", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class deleteAllVersionsRequest
  {
    
    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet;
    
    public deleteAllVersionsRequest()
    {
    }
    
    public deleteAllVersionsRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet)
    {
      this.objectIdentitySet = objectIdentitySet;
    }
  }
}
