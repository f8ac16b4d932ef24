using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

namespace BTnetElSendenWPF.ElaService {
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(Namespace="http://www.insurer.example/ElektraDotNet/WcfServices", ConfigurationName="ElaService.ISubmitInsuranceApplicationService")]
    public interface ISubmitInsuranceApplicationService {
        
        [OperationContract(Action="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/SubmitData", ReplyAction="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/" +
            "SubmitDataResponse")]
        ServiceResultReply SubmitData(InsuranceApplicationDto data);
        
        [OperationContract(AsyncPattern=true, Action="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/SubmitData", ReplyAction="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/" +
            "SubmitDataResponse")]
        System.IAsyncResult BeginSubmitData(InsuranceApplicationDto data, System.AsyncCallback callback, object asyncState);
        
        ServiceResultReply EndSubmitData(System.IAsyncResult result);
        
        [OperationContract(Action="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/IsValid", ReplyAction="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationServi" +
            "ce/IsValidResponse")]
        string IsValid();
        
        [OperationContract(AsyncPattern=true, Action="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationService/IsValid", ReplyAction="http://www.insurer.example/ElektraDotNet/WcfServices/ISubmitInsuranceApplicationServi" +
            "ce/IsValidResponse")]
        System.IAsyncResult BeginIsValid(System.AsyncCallback callback, object asyncState);
        
        string EndIsValid(System.IAsyncResult result);
    }
}
