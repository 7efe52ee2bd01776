/*
 * Builds the outgoing body of a request whose layout depends on a command code that must be set
 * through SetCommandCode before ReceiveData runs; the constructor only fixes the base command and
 * defaults Signature to empty. ReceiveData writes the code byte first, then either a flag for
 * whether the user already has a non-blank signature followed by the UTF-8 Signature with two
 * length fields, or a count of QQ entries each padded with four zero bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Protocol;
namespace ProfilePackets
{
    internal class ProfileUpdatePacket : PendingRequest
    {
        private Commands.CommandCode commandCode;

        public ProfileUpdatePacket(QQClient client)
            : base(client, CommandId.CommandCode.QQFriendSignature)
        {
            this.Signature = String.Empty;
        }
        public Commands.CommandCode GetCommandCode()
        {
            return commandCode;
        }
        public void SetCommandCode(Commands.CommandCode code)
        {
            commandCode = code;
        }
        public String Signature { get; set; }
        public List<UInt32> QQ { get; set; }

        public override Byte[] ReceiveData()
        {
            Buffers.PacketBuffer buf = new Buffers.PacketBuffer();
            // With no SetCommandCode call, the field keeps its zero value and that byte is
            // written.
            buf.WriteUInt8((byte)this.GetCommandCode());
            switch (this.GetCommandCode())
            {
                case Commands.CommandCode.ChangeQQSignature:
                    {
                        if (User().Signature != null && !String.IsNullOrWhiteSpace(User().Signature.Sig))
                            buf.WriteUInt8(0x01);
                        else
                            buf.WriteUInt8(0x00);
                        var data = Encoding.UTF8.GetBytes(this.Signature);
                        // The outer length also counts the 0x03 byte and the inner length byte, so
                        // a 5-byte signature gives 7 here and 5 below.
                        buf.WriteUInt16((ushort)(data.Length + 2));
                        buf.WriteUInt8(0x03);
                        buf.WriteUInt8((byte)data.Length);
                        buf.Write(data);
                        break;
                    }
                case Commands.CommandCode.MultipleFriendSignature:
                    buf.WriteUInt8(0x00);
                    // QQ must be non-null for this branch, and each entry adds eight bytes to the
                    // body.
                    buf.WriteUInt8((byte)QQ.Count());
                    this.QQ.ForEach(q =>
                    {
                        buf.WriteUInt32(q);
                        buf.WriteUInt32(00);
                    });
                    break;

                // This code writes only the leading code byte.
                case Commands.CommandCode.ChangeQQStatus:
                    break;
            }
            return buf.ToPacket();
        }
    }
}
