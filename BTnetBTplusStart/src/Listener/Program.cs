/*
 * Starts a TcpPolicyServer on port 943, then sleeps forever so the process keeps serving clients.
 */
using System.Threading;
using infra;

namespace Listener
{
    class Program
    {
        static void Main(string[] args)
        {
            new resHlp().do_something_Stupid_so_the_release_optimizer_will_not_throw_you_away();
            new TcpPolicyServer().Start(943);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
