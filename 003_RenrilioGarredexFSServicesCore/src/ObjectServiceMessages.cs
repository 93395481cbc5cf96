using System.ServiceModel;

namespace Renrilio.Garredex.FS.Services.Core
{
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="delete", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class deleteRequest
  {

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete;

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=1)]
    public Renrilio.Garredex.FS.DataModel.Core.OperationOptions options;

    public deleteRequest()
    {
    }

    public deleteRequest(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentitySet objectsToDelete, Renrilio.Garredex.FS.DataModel.Core.OperationOptions options)
    {
      this.objectsToDelete = objectsToDelete;
      this.options = options;
    }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="deleteResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class deleteResponse
  {

    public deleteResponse()
    {
    }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="validateResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class validateResponse
  {

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ValidationInfoSet @return;

    public validateResponse()
    {
    }

    public validateResponse(Renrilio.Garredex.FS.DataModel.Core.ValidationInfoSet @return)
    {
      this.@return = @return;
    }
  }

  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [MessageContractAttribute(IsWrapped=true, WrapperName="createPathResponse", WrapperNamespace = "http://core.services.fs.garredex.renrilio.com/")]
  public class createPathResponse
  {

    [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
    [MessageBodyMemberAttribute(Namespace="http://core.services.fs.garredex.renrilio.com/", Order=0)]
    public Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity @return;

    public createPathResponse()
    {
    }

    public createPathResponse(Renrilio.Garredex.FS.DataModel.Core.ObjectIdentity @return)
    {
      this.@return = @return;
    }
  }
}
