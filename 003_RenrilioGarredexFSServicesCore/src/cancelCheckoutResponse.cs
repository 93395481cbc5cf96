using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="cancelCheckoutResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class cancelCheckoutResponse
  {

    public cancelCheckoutResponse()
    {
    }
  }
}
