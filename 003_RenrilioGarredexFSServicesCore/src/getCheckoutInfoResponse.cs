using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="getCheckoutInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class getCheckoutInfoResponse
  {
    
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.CheckoutInfo[] @return;
    
    public getCheckoutInfoResponse()
    {
    }
    
    public getCheckoutInfoResponse(Renrilio.Garredex.FS.DataModel.Core.CheckoutInfo[] @return)
    {
      this.@return = @return;
    }
  }
}
