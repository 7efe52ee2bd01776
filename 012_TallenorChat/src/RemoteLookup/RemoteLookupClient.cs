// Stand-in for the 图灵聊天 source: its client (service address and protocol) is not in the first commit,
// so it gives no reply and GetReply goes on to the next source.
namespace RemoteLookup
{
    public static class RemoteLookupClient
    {
        public static string FetchRemoteValue(string message) => null;
    }
}
