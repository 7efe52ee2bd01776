/*
 * Holds one chat group's details and its member list, which are filled from server replies through
 * a PacketReader. Each Read method consumes the reader in a fixed field order and writes what it
 * reads into the properties or into members. Members are matched by QQ, and the list lookups are
 * made while holding a lock on members. If a read throws, the method logs the error and stops
 * there, so anything read before the failure stays applied. ReadCardUpdates also returns the
 * members whose card text changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework.Entities
{
    // QQ群
    public class Cluster
    {   
        /// <summary>
        /// All the Read methods search and extend this list, and they lock on the list object
        /// itself, so other code that touches it should lock the same object.
        /// </summary>
        public List<ClusterMember> members; // 群成员
        /// <summary>
        /// Starting with an empty list means members is never null, so the Read methods can lock on
        /// it and search it straight away.
        /// </summary>
        public Cluster()
        { members = new List<ClusterMember>(); }
        public uint ExternalId { get; set; } // 外部号
        public byte GroupId { get; set; }

        public uint Creator { get; set; } // 创建者
        public string Name { get; set; } // 群名
        public string Notice { get; set; } // 群公告
        public string Description { get; set; } // 群简介
        /// <summary>
        /// ScriptIgnore keeps Tag out of JavaScriptSerializer output.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public object Tag { get; set; }
        public DateTime gCrtTime { get; set; } // 创建时间
        public int gLevel { get; set; } // 等级
        public int gMaxMem { get; set; } // 最大成员数
        public int gMemNum { get; set; } // 当前成员数
        public int AdminMax { get; set; } // 最大管理数
        public int AdminNum { get; set; } // 当前管理数
        public DateTime? LastMembersTime { get; set; }
        public Dictionary<string, object> levelname { get; set; } // 等级名称

        /// <summary>
        /// These values are reached only through the internal Get and Set methods below, not
        /// through public properties.
        /// </summary>
        private uint flags;

        private ClusterRole role;
        internal uint ClusterId { get; set; }
        private uint syncVersion;
        private byte[] extData;

        internal uint GetFlags()
        {
            return flags;
        }

        internal void SetFlags(uint value)
        {
            flags = value;
        }

        internal ClusterRole GetRole()
        {
            return role;
        }

        internal void SetRole(ClusterRole value)
        {
            role = value;
        }

        internal uint GetSyncVersion()
        {
            return syncVersion;
        }

        internal void SetSyncVersion(uint value)
        {
            syncVersion = value;
        }

        /// <summary>
        /// This returns the stored array itself, so a caller who changes its contents changes the
        /// data this object holds.
        /// </summary>
        internal byte[] GetProfileData()
        {
            return extData;
        }

        internal void SetProfileData(byte[] value)
        {
            extData = value;
        }

        /// <summary>
        /// For example, Name "Test" with ExternalId 123 gives 群名:[Test],群号:[123].
        /// </summary>
        public override string ToString()
        {
            return string.Format("群名:[{0}],群号:[{1}]", Name, ExternalId);
        }

        /// <summary>
        /// Each length byte is read just before the string that uses it, and it is passed as the
        /// count to ReadString; moving any read out of order shifts every field after it.
        /// </summary>
        internal void ReadClusterInfo(Buffers.PacketBuffer buffer)
        {
            try
            {
                buffer.ReadBytes(9);
                Creator = buffer.ReadUInt32();      // 创建者
                // The enum cast does no range check, so a value that no ClusterRole member names
                // is stored unchanged.
                SetRole((ClusterRole)(buffer.ReadByte()));
                buffer.ReadBytes(21);
                byte len = buffer.ReadByte();   // 长度
                Name = buffer.ReadString(len); // 群名
                buffer.ReadBytes(2);
                len = buffer.ReadByte();    // 长度
                Notice = buffer.ReadString(len); // 群公告
                len = buffer.ReadByte();      // 长度
                Description = buffer.ReadString(len); // 群简介
                buffer.ReadBlock();
            }
            catch (Exception ex)
            {
                // Properties assigned before the exception keep their new values, and the rest
                // keep their old ones.
                QQLog.Write("解包失败[Cluster.SetClusterInfoCode()]！可能服务器返回数据包有变化！", ex.Message);
            }
        }

        internal void ReadNewMembers(Buffers.PacketBuffer buffer)
        {
            try
            {
                // A member is added only if no entry has the same QQ, so for a repeated QQ the
                // first entry stays and the later data is dropped.
                while (buffer.HasRemaining())
                {
                    ClusterMember cm = new ClusterMember();
                    cm.LoadFrom(buffer);
                    lock (members)
                    {
                        if (members.FirstOrDefault(m => m.QQ == cm.QQ) == null)
                            members.Add(cm);
                    }
                }
            }
            catch (Exception ex)
            {
                QQLog.Write("解包失败[ParseClusterMember()][{0}]！可能服务器返回数据包有变化！", ex.Message);
            }
        }

        internal List<ClusterMember> ReadCardUpdates(Buffers.PacketBuffer buffer)
        {
            List<ClusterMember> changed = new List<ClusterMember>();
            try
            {
                while (buffer.Remaining() > 4)
                {
                    uint curQQ = buffer.ReadUInt32();    // 群成员ID

                    ClusterMember m = null;
                    lock (members)
                    {
                        m = members.FirstOrDefault(m1 => m1.QQ == curQQ);

                        // An unknown QQ gets a new entry that holds only the QQ, so its OldCard is
                        // null.
                        if (m == null)
                        {
                            m = new ClusterMember() { QQ = curQQ };
                            members.Add(m);
                        }
                    }

                    byte length = buffer.ReadByte();   // 名片长度
                    // The old card is saved before it is overwritten, so the comparison below and
                    // later callers can see the previous value.
                    m.OldCard = m.Card;
                    m.Card = buffer.ReadString(length); // 名片

                    // The != test compares string values. For example, "A" becoming "B" is counted
                    // as a change, "A" staying "A" is not, and a new entry with a non-null card is
                    // counted because its OldCard is null.
                    if (m.Card != m.OldCard)
                        changed.Add(m);
                }
            }
            catch (Exception ex)
            {
                QQLog.Error(ex, "解包失败[SetMemerCard()][{0}]！可能服务器返回数据包有变化！", buffer);
            }

            // After an exception, the list holds only the members changed before the failure.
            return changed;
        }

        /// <summary>
        /// Uses the same find-or-add step by QQ as ReadCardUpdates, but it overwrites Nick without
        /// recording any change.
        /// </summary>
        internal void ReadNickUpdates(Buffers.PacketBuffer buffer)
        {
            try
            {
                while (buffer.Remaining() > 8)
                {
                    uint curQQ = buffer.ReadUInt32();    // 群成员ID
                    ClusterMember m = null;
                    lock (members)
                    {
                        m = members.FirstOrDefault(m1 => m1.QQ == curQQ);

                        if (m == null)
                        {
                            m = new ClusterMember() { QQ = curQQ };
                            members.Add(m);
                        }
                    }

                    // The two ReadBytes(4) calls around the nickname reads must stay in place, or
                    // the next record's QQ is read from the wrong position.
                    buffer.ReadBytes(4);
                    byte length = buffer.ReadByte();   // 昵称长度
                    m.Nick = buffer.ReadString(length); // 昵称
                    buffer.ReadBytes(4);
                }
            }
            catch (Exception ex)
            {
                QQLog.Error(ex, "解包失败[SetMemerNick()][{0}]！可能服务器返回数据包有变化！", buffer);
            }
        }
    }
}
