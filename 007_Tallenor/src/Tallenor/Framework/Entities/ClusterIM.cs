/*
 * One group message, received or to be sent. A received one is read from the body of a push: the
 * sender, the message id and time, then the message elements in the layout MessageHandler.ParseContent
 * reads ([tag][u16 length][data]; tag 1 is text). One to be sent carries the element blocks that
 * MessageHandler.BuildMessageData built, and ClusterInfoPacket writes it out.
 */
using System;
using Messaging;
using Buffers;

namespace Tallenor.Framework.Entities
{
    internal class ClusterIM
    {
        private readonly QQClient client;

        public ClusterIM(QQClient client)
        {
            this.client = client;
        }

        /// <summary>群的内部号</summary>
        public uint ClusterId { get; set; }
        /// <summary>发送者QQ</summary>
        public uint Sender { get; set; }
        public uint MessageId { get; set; }
        public DateTime SendTime { get; set; }
        public string Message { get; set; }

        /// <summary>发送时：消息类型、分片和内容</summary>
        public byte ContentType { get; set; } = 1;
        public byte Fragment { get; set; }
        public byte[] Payload { get; set; }

        public byte GetContentType() => ContentType;
        public byte[] GetPayload() => Payload;

        /// <summary>
        /// 群消息：发送者、消息号、时间，然后是消息元素
        /// </summary>
        public void ParseRichMessage(PacketBuffer buffer)
        {
            Sender = buffer.ReadUInt32();
            MessageId = buffer.ReadUInt32();
            SendTime = buffer.ReadTime();
            Message = new MessageHandler(client).ParseContent(Sender, buffer);
        }

        /// <summary>
        /// 群临时会话消息，与群消息同样的格式
        /// </summary>
        public void ParseTextMessage(PacketBuffer buffer) => ParseRichMessage(buffer);

        /// <summary>
        /// 群系统消息：群内部号，然后是文字
        /// </summary>
        public void ParseClusterMessage(PacketBuffer buffer)
        {
            ClusterId = buffer.ReadUInt32();
            Message = System.Text.Encoding.UTF8.GetString(buffer.ReadBlock());
        }
    }
}
