using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="getVersionInfoResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class getVersionInfoResponse
  {
    
    [System.Xml.Serialization.XmlElementAttribute("return", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.VersionInfo[] @return;
    
    public getVersionInfoResponse()
    {
    }
    
    public getVersionInfoResponse(Renrilio.Garredex.FS.DataModel.Core.VersionInfo[] @return)
    {
      this.@return = @return;
    }
  }
}
