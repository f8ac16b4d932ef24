/*
 * Two helpers for the listener process. resHlp's constructor hooks assembly resolution so that an
 * assembly the runtime cannot find is loaded from an embedded resource named "Listener.a.<simple
 * name>.dll", with StreamToBytes turning the resource into a byte array. Errors in that path are
 * appended to a fixed log file and swallowed. TcpPolicyServer listens on a port and answers every
 * connection with one fixed XML access policy, then closes it. Start must run first because it
 * creates the listener, after which a single reused SocketAsyncEventArgs drives an accept, send,
 * re-accept loop.
 */
using System;
using System.IO;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace infra
{
    // helper 
    public class resHlp
    {
        /// <summary>
        /// Only subscribes the handler here; the handler runs later, each time the runtime fails to
        /// locate an assembly.
        /// </summary>
        internal resHlp() {

            try
            {

                AppDomain.CurrentDomain.AssemblyResolve += (Object sender, ResolveEventArgs args) =>
                {
                    try
                    {
                        // args.Name is a full display name such as "SuperSocket.SocketBase,
                        // Version=..., Culture=...", so the text before the first comma gives
                        // "Listener.a.SuperSocket.SocketBase.dll".
                        string resName = "Listener.a." + args.Name.Split(',')[0] + ".dll";
                        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName))
                        {
                            // A missing resource returns null, which lets the runtime's normal
                            // load failure proceed.
                            return stream != null ? Assembly.Load(StreamToBytes(stream)) : null;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging errors are ignored so the handler still reaches its null return.
                        try
                        {
                            FileStream fs = new FileStream(@"C:\TEMP\BTNET.log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                            fs.Seek(0, SeekOrigin.End);
                            StreamWriter sw = new StreamWriter(fs);
                            sw.WriteLine(ex.ToString());
                            sw.Flush();
                            fs.Close();
                        }
                        catch { }

                    }
                    return null;
                };
            }
            catch (Exception ex)
            {
                // Covers a failure while subscribing the handler itself.
                try
                {
                    FileStream fs = new FileStream(@"C:\TEMP\BTNET.log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.End);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(ex.ToString());
                    sw.Flush();
                    fs.Close();
                }
                catch { }

            }



        }

        static byte[] StreamToBytes(Stream input)
        {
            // Pre-sizes the buffer from Length only when the stream can seek, otherwise it grows
            // as needed.
            int capacity = input.CanSeek ? (int)input.Length : 0;
            using (MemoryStream output = new MemoryStream(capacity))
            {
                int readLength;
                byte[] buffer = new byte[4096];

                do
                {
                    // Read returns 0 only at end of stream, which ends the loop after a harmless
                    // zero-byte write.
                    readLength = input.Read(buffer, 0, buffer.Length);
                    output.Write(buffer, 0, readLength);
                }
                while (readLength != 0);
                return output.ToArray();
            }
        }

        /// <summary>
        /// Eagerly loads the embedded SuperSocket.SocketBase resource; if it is absent the null
        /// stream makes StreamToBytes throw, which is caught and logged.
        /// </summary>
        internal void do_something_Stupid_so_the_release_optimizer_will_not_throw_you_away() {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();

                string name = "Listener.a.SuperSocket.SocketBase.dll";
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    Assembly.Load(StreamToBytes(stream));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    FileStream fs = new FileStream(@"C:\TEMP\BTNET.log", FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    fs.Seek(0, SeekOrigin.End);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(ex.ToString());
                    sw.Flush();
                    fs.Close();
                }
                catch { }

            }
        }
    }

    /// <summary>
    /// 跨域網域
    /// </summary>
    internal class TcpPolicyServer
    {
        Socket _listener;
        byte[] _policyBuffer;
        /// <summary>
        /// Holds only the most recently accepted socket; each send keeps its own socket as async
        /// state.
        /// </summary>
        Socket acSoc;
        public static readonly string PolicyFileName = "clientaccesspolicy.xml";
        /// <summary>
        /// One instance serves every accept, so at most one accept is pending at a time.
        /// </summary>
        SocketAsyncEventArgs _socketAcceptArgs = new SocketAsyncEventArgs();

        public TcpPolicyServer() {
            // Encoded once and only read afterwards, so all concurrent sends share it; it grants
            // any domain TCP access to port 4530.
            _policyBuffer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\" ?><access-policy><cross-domain-access><policy><allow-from><domain uri=\"*\"/></allow-from><grant-to><socket-resource port=\"4530\" protocol=\"tcp\"/></grant-to></policy></cross-domain-access></access-policy>");
            // Completed fires only for accepts that finish asynchronously; synchronous ones are
            // routed by AcceptAsync(SocketAsyncEventArgs).
            _socketAcceptArgs.Completed += AcceptAsyncCallback;
        }

        public void Start(int port) {

            System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer Start");

            // Listens on every IPv4 interface. If Bind or Listen fails, the error goes to the
            // debugger and on to the caller.
            IPEndPoint myEndpoint = new IPEndPoint(IPAddress.Any, port);
            _listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                _listener.Bind(myEndpoint);
                // Allows up to 50 connections to queue before being accepted.
                _listener.Listen(50);
                AcceptAsync();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer Start[EX]" + ex.ToString());
                throw;
            }
        }



        void AcceptAsync()
        {
            AcceptAsync(_socketAcceptArgs);
        }

        void AcceptAsync(SocketAsyncEventArgs socketAcceptArgs)
        {
            System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer AcceptAsync");
            Console.WriteLine("TcpPolicyServer AcceptAsync");
            // A false return means the accept already finished and Completed will not be raised,
            // so the callback is invoked directly.
            if (!_listener.AcceptAsync(socketAcceptArgs))
            {
                AcceptAsyncCallback(socketAcceptArgs.AcceptSocket, socketAcceptArgs);
            }
        }

        void AcceptAsyncCallback(object sender, SocketAsyncEventArgs e)
        {
            // A failed accept sends nothing but still falls through to re-arm the loop.
            if (e.SocketError == SocketError.Success)
            {
                System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer AcceptAsyncCallback: Success");
                Console.WriteLine("TcpPolicyServer AcceptAsyncCallback: Success");
                acSoc = e.AcceptSocket;
                // The socket is passed as state because the next accept overwrites acSoc before
                // this send may finish.
                // A client that closes or resets the connection early only loses its own socket.
                try
                {
                    acSoc.BeginSend(_policyBuffer, 0, _policyBuffer.Length, SocketFlags.None, (res) =>
                    {
                        System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer AcceptAsyncCallback:EndSend");
                        Console.WriteLine("TcpPolicyServer AcceptAsyncCallback:EndSend");
                        try
                        {
                            (res.AsyncState as Socket).EndSend(res);
                            (res.AsyncState as Socket).Disconnect(false);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer EndSend[EX]" + ex.ToString());
                        }
                        finally
                        {
                            (res.AsyncState as Socket).Close();
                        }
                    }, acSoc);
                }
                catch (Exception ex)
                {
                    // BeginSend threw before the callback was queued, so the socket is closed
                    // here.
                    System.Diagnostics.Debugger.Log(0, "", "TcpPolicyServer BeginSend[EX]" + ex.ToString());
                    acSoc.Close();
                }
            }

            // Cleared so the reused args create a fresh socket for the next accept instead of
            // reusing this one.
            e.AcceptSocket = null;
            // Re-arms the loop; a synchronous completion re-enters this callback from within this
            // call.
            AcceptAsync();
        }
    }
}
