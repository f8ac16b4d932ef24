/*
 * Checks that Listener.exe keeps serving the socket policy on port 943 after a client resets its
 * connection, that creating resHlp makes SuperSocket.SocketBase loadable with no dll on disk, and
 * how StringHelper splits words and lines, including empty input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using BTnet_BTplus_Start;
using Xunit;

namespace tests
{
    public class ListenerTests
    {
        [Fact]
        public void ListenerServesSocketPolicyToEveryClient()
        {
            using (var listener = Mono.Start("Listener.exe"))
            {
                try
                {
                    // Waits for the listener's first output line before any client connects.
                    Assert.Equal("TcpPolicyServer AcceptAsync", listener.StandardOutput.ReadLine());
                    // A client that resets its connection before the policy is sent.
                    Signal("STOP", listener);
                    // While the listener is stopped, the connection still completes in the kernel,
                    // and closing with linger on and a zero timeout sends a reset instead of a
                    // normal close.
                    using (var client = new TcpClient("localhost", 943))
                    {
                        client.LingerState = new LingerOption(true, 0);
                    }
                    Signal("CONT", listener);
                    // Two later clients must each still get the policy, which shows the reset did
                    // not end the accept loop.
                    for (var i = 0; i < 2; i++)
                    {
                        Assert.Contains("<socket-resource port=\"4530\" protocol=\"tcp\"/>", Policy());
                    }
                    // The listener also must not have exited within one second.
                    Assert.False(listener.WaitForExit(1000));
                }
                finally
                {
                    listener.Kill();
                }
            }
        }

        static void Signal(string signal, Process process)
        {
            // Uses the Unix kill command, so this test needs a Unix system.
            Process.Start("kill", "-" + signal + " " + process.Id).WaitForExit();
        }

        static string Policy()
        {
            using (var client = new TcpClient("localhost", 943))
            {
                var stream = client.GetStream();
                // A silent server makes Read throw after ten seconds instead of hanging the test.
                stream.ReadTimeout = 10000;
                var policy = "";
                var buffer = new byte[1024];
                int read;
                while (!policy.Contains("</access-policy>") && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    policy += Encoding.UTF8.GetString(buffer, 0, read);
                }
                return policy;
            }
        }

        [Fact]
        public void ResHlpLoadsSocketBaseFromTheListenersResource()
        {
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SuperSocket.SocketBase.dll")));
            // true allows a non-public constructor.
            Activator.CreateInstance(typeof(infra.resHlp), true);

            var assembly = Assembly.Load("SuperSocket.SocketBase");

            // An empty Location marks an assembly loaded from bytes, not from a file.
            Assert.Equal("", assembly.Location);
            Assert.NotNull(assembly.GetType("SuperSocket.SocketBase.Protocol.StringRequestInfo"));
        }

        [Fact]
        public void StringHelperSplitsFirstWordAndFirstLine()
        {
            Assert.Equal("GET", StringHelper.word1("GET /x y"));
            Assert.Equal("/x y", StringHelper.word1_a("GET /x y"));
            Assert.Equal("GET", StringHelper.word1("GET"));
            Assert.Equal("", StringHelper.word1_a("GET"));
            Assert.Equal("GET /x", StringHelper.line1("GET /x\r\nHost: y"));
            Assert.Equal("Host: y", StringHelper.line1_a("GET /x\r\nHost: y"));
            Assert.Equal("abc", StringHelper.line1("\r\rabc"));
            foreach (var split in new Func<string, string>[] { StringHelper.word1, StringHelper.word1_a, StringHelper.line1, StringHelper.line1_a })
            {
                Assert.Equal("", split(""));
            }
        }
    }
}
