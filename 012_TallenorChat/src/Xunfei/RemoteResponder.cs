// Stand-in for the obfuscated 讯飞聊天 client: its service address and protocol are not in the first commit,
// so it gives no reply and GetReply goes on to the next source.
namespace Xunfei
{
    public class RemoteResponder
    {
        public string Answer(string message) => null;
    }
}
