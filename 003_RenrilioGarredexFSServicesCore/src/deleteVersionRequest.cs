using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="deleteVersion", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class deleteVersionRequest
  {

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete;

    public deleteVersionRequest()
    {
    }

    public deleteVersionRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete)
    {
      this.objectsToDelete = objectsToDelete;
    }
  }
}
