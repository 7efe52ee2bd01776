// Defaults of a new chat entry (ClusterConfig's constructor); the resource class is not in the first commit,
// so the values are taken from the examples in ClusterConfig's descriptions and the sources GetReply accepts.
namespace Tallenor.Chat
{
    internal static class ChatConfigRes
    {
        internal const string DefaultRobotName = "小二";
        internal const string DefaultPrefix = "#";
        internal const string DefaultChatDatabase = "AIML语料库|银行问题|完全匹配|正则匹配|讯飞聊天|图灵聊天|智能回复";
        internal const string DefaultReplyTemplate = "{msg}";
    }
}
