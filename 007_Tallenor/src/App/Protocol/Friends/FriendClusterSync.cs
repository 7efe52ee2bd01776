/*
 * Parses the friend and group list reply from Payload() into the signed-in user's collections.
 * OnSend reads a result code first. Only a zero code goes on to read a session id, a time, a
 * number, a flag and two counts, and then loops over the entries. Each entry starts with a uint id
 * and a type byte: type 1 becomes a Friend added to User().Friends, and type 4 becomes a Cluster
 * added to User().Clusters unless one with that id is already there. A nonzero code only sets the
 * enabled flag to true and leaves both lists unchanged.
 */
namespace App.Protocol.Friends
{
    using Buffers;
    using Packets;
    using global::Protocol;
    using Tallenor.Framework;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;

    internal class FriendClusterSync : Packet
    {
        private uint qqNumber;
        private byte resultCode;
        private ushort sessionId;
        private bool enabled;
        private ushort groupCount;
        /// <summary>
        /// Sets how many times the entry loop in OnSend runs, so an entry count of 0 reads no
        /// entries and adds nothing.
        /// </summary>
        private ushort entryCount;
        private DateTime time;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte GetResultCode()
        {
            return 
resultCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetResultCode(byte value)
        {
            
resultCode=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetSessionId()
        {
            return 
sessionId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSessionId(ushort value)
        {
            
sessionId=value;
        }

        public DateTime Time
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 
time;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                
time=value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetQqNumber()
        {
            return 
qqNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetQqNumber(uint value)
        {
            
qqNumber=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEnabled()
        {
            return 
enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEnabled(bool value)
        {
            
enabled=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetGroupCount()
        {
            return 
groupCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGroupCount(ushort value)
        {
            
groupCount=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort GetEntryCount()
        {
            return 
entryCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEntryCount(ushort value)
        {
            
entryCount=value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FriendClusterSync(QQClient client, PendingRequest b, byte[] c) : base(client, b, c)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnSend()
        {
            PacketBuffer tipUnpacker = new PacketBuffer(Payload());
            this.SetResultCode(tipUnpacker.ReadByte());

            // A result code of 0 means a list follows; any other value skips all further reads and
            // only sets the enabled flag.
            if (this.GetResultCode() == 0)
            {
                // Every value is read one after another from the same buffer, so these calls must
                // stay in this order or every later field is read from the wrong place.
                this.SetSessionId(tipUnpacker.ReadUInt16());
                tipUnpacker.ReadBytes(4);
                this.Time = tipUnpacker.ReadTime();
                this.SetQqNumber(tipUnpacker.ReadUInt32());
                this.SetEnabled(tipUnpacker.ReadBoolean());
                this.SetGroupCount(tipUnpacker.ReadUInt16());
                this.SetEntryCount(tipUnpacker.ReadUInt16());

                for (int i = 0; i < this.GetEntryCount(); i++)
                {
                    // tmp is declared inside the loop because the lambda in the duplicate check
                    // captures it, so each pass compares against its own entry id.
                    uint tmp = tipUnpacker.ReadUInt32();
                    byte entryType = tipUnpacker.ReadByte();
                    switch (entryType)
                    {
                        case 1:
                        {
                            tipUnpacker.ReadBytes(7);
                            Tallenor.Framework.Entities.Friend item = new Tallenor.Framework.Entities.Friend();
                            item.QQ = tmp;
                            item.GroupId = tipUnpacker.ReadByte();
                            // A friend whose number is 0 is still read through, so the buffer
                            // moves past it, but it is not added. Friends are added with no lock
                            // and no duplicate check, unlike clusters.
                            if (item.QQ > 0)
                            {
                                base.User().Friends.Add(item);
                            }
                            continue;
                        }
                        case 4:
                        {
                            tipUnpacker.ReadBytes(5);
                            Tallenor.Framework.Entities.Cluster item = null;
                            // This byte picks the entry layout. A value of 0 ends the entry with
                            // no group id. Any other value means one more byte is read and
                            // discarded, and the byte after it becomes GroupId.
                            if (tipUnpacker.ReadByte() == 0)
                            {
                                item = new Tallenor.Framework.Entities.Cluster();
                                item.ClusterId = tmp;
                            }
                            else
                            {
                                tipUnpacker.ReadByte();
                                item = new Tallenor.Framework.Entities.Cluster();
                                item.ClusterId = tmp;
                                item.GroupId = tipUnpacker.ReadByte();
                            }
                            // The lock covers both the check and the add, so they happen as one
                            // step. A later entry with the same ClusterId is read but dropped, and
                            // the first one is kept.
                            lock (base.User().Clusters)
                            {
                                if (base.User().Clusters.FirstOrDefault<Tallenor.Framework.Entities.Cluster>(t => t.ClusterId == tmp) == null)
                                {
                                    base.User().Clusters.Add(item);
                                }
                            }
                            continue;
                        }
                    }
                    // Reached only for entry types other than 1 and 4, because both of those cases
                    // end in continue.
                    Tallenor.Framework.Utils.QQLog.Write("Emb{#,#}edd{##}s ", new object[0]);
                }
                // The value from this last ReadUInt16 call after the entries is discarded.
                tipUnpacker.ReadUInt16();
            }
            else
            {
                // A failed reply reads nothing beyond the result code, so sessionId, time and the
                // counts keep their earlier values.
                this.SetEnabled(true);
            }
        }
    }
}
