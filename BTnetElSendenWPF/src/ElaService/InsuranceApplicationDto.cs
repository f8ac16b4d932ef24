using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace BTnetElSendenWPF.ElaService {
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="InsuranceApplicationDto", Namespace="http://www.insurer.example/ElektraDotNet/WcfServices")]
    public partial class InsuranceApplicationDto {
        
        [DataMember]
        public string ApplicationNumber { get; set; }
        
        [DataMember]
        public string PolicyholderName { get; set; }
    }
    
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="ServiceResultReply", Namespace="http://www.insurer.example/ElektraDotNet/WcfServices")]
    public partial class ServiceResultReply {
        
        [DataMember]
        public bool Success { get; set; }
        
        [DataMember]
        public string Message { get; set; }
    }
}
