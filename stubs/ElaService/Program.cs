// Stand-in for the insurer's ELA service, which can't be had here: a console program that hosts SubmitData
// over BasicHttpBinding at the default address of EL Senden's setting svcendpoint. It accepts an
// application that names its number and its policyholder, and refuses one that lacks either.
using System;
using System.ServiceModel;
using System.Threading;
using BTnetElSendenWPF.ElaService;

namespace ElaService
{
    [ServiceContract(Namespace = "http://www.insurer.example/ElektraDotNet/WcfServices")]
    public interface ISubmitInsuranceApplicationService
    {
        [OperationContract]
        ServiceResultReply SubmitData(InsuranceApplicationDto data);
    }

    public class SubmitInsuranceApplicationService : ISubmitInsuranceApplicationService
    {
        public ServiceResultReply SubmitData(InsuranceApplicationDto data)
        {
            var fehlt = string.IsNullOrWhiteSpace(data.ApplicationNumber) ? "ApplicationNumber"
                : string.IsNullOrWhiteSpace(data.PolicyholderName) ? "PolicyholderName" : null;
            return fehlt == null
                ? new ServiceResultReply { Success = true, Message = "Antrag " + data.ApplicationNumber + " von " + data.PolicyholderName + " angenommen" }
                : new ServiceResultReply { Success = false, Message = fehlt + " fehlt" };
        }
    }

    static class Program
    {
        static void Main()
        {
            var address = "http://localhost:8733/ElaService";
            var host = new ServiceHost(typeof(SubmitInsuranceApplicationService));
            host.AddServiceEndpoint(typeof(ISubmitInsuranceApplicationService), new BasicHttpBinding(), address);
            host.Open();
            Console.WriteLine("ELA service stand-in listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
