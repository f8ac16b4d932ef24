using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace BTnetElSendenWPF.ElaService {
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public partial class SubmitInsuranceApplicationServiceClient : ClientBase<ISubmitInsuranceApplicationService>, ISubmitInsuranceApplicationService {
        
        public SubmitInsuranceApplicationServiceClient(Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ServiceResultReply SubmitData(InsuranceApplicationDto data) {
            return base.Channel.SubmitData(data);
        }
        
        public IAsyncResult BeginSubmitData(InsuranceApplicationDto data, AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSubmitData(data, callback, asyncState);
        }
        
        public ServiceResultReply EndSubmitData(IAsyncResult result) {
            return base.Channel.EndSubmitData(result);
        }
        
        public string IsValid() {
            return base.Channel.IsValid();
        }
        
        public IAsyncResult BeginIsValid(AsyncCallback callback, object asyncState) {
            return base.Channel.BeginIsValid(callback, asyncState);
        }
        
        public string EndIsValid(IAsyncResult result) {
            return base.Channel.EndIsValid(result);
        }
    }
}
