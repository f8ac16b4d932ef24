// Stand-in for the SuperSocket.SocketBase assembly, which NuGet doesn't serve here. It holds only the two
// namespaces that the Listener's StringHelper.cs imports, each with one empty class so that it exists.
namespace SuperSocket.SocketBase.Protocol
{
    public class StringRequestInfo { }
}

namespace SuperSocket.SocketBase.Config
{
    public class ServerConfig { }
}
