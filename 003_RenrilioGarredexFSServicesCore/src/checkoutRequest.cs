using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="checkout", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class checkoutRequest
  {

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet;

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
    public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

    public checkoutRequest()
    {
    }

    public checkoutRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectIdentitySet, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      this.objectIdentitySet = objectIdentitySet;
      this.options = options;
    }
  }
}
