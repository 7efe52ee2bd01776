/*
 * Holds one group member's record: number, names, gender, times, flags and scores, plus a status
 * byte and a role byte that LoadFrom fills from a packet buffer. Every non-blank name assigned to
 * a property goes through Util.EncodeUBB, and blank names are stored as empty strings, so the
 * getters return the encoded form. ToString and CardOrName prefer the card over the nickname.
 * IsAdmin and IsOwner each test bits of the role byte against a protocol constant.
 */
using System;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework.Entities
{
    /// <summary>
    /// 群成员实体
    /// </summary>
    public class ClusterMember
    {
        /// <summary>
        /// These backing fields are null until their property is first assigned. After any
        /// assignment they hold either an encoded string or string.Empty.
        /// </summary>
        string nick;
        string card;
        string oldCard;

        /// <summary>
        /// QQ号码
        /// </summary>
        public uint QQ
        {
            get;
            set;
        }

        /// <summary>
        /// 昵称,支持QQ秀表情
        /// </summary>
        public string Nick
        {
            get
            {
                return this.nick;
            }
            set
            {
                // Null, empty or whitespace-only input becomes string.Empty without reaching
                // EncodeUBB. Card and OldCard follow the same rule.
                this.nick = string.IsNullOrWhiteSpace(value) ? string.Empty : Util.EncodeUBB(value);
            }
        }

        /// <summary>
        /// 性别
        /// </summary>
        public Gender Gender
        {
            get;
            set;
        }

        /// <summary>
        /// 名片,支持QQ秀表情
        /// </summary>
        public string Card
        {
            get
            {
                return this.card;
            }
            set
            {
                this.card = string.IsNullOrWhiteSpace(value) ? string.Empty : Util.EncodeUBB(value);
            }
        }

        /// <summary>
        /// 旧名片,支持QQ秀表情
        /// </summary>
        public string OldCard
        {
            get
            {
                return this.oldCard;
            }
            set
            {
                this.oldCard = string.IsNullOrWhiteSpace(value) ? string.Empty : Util.EncodeUBB(value);
            }
        }

        /// <summary>
        /// 最后活动时间
        /// </summary>
        public DateTime? LastTime
        {
            get;
            set;
        }

        /// <summary>
        /// 加群时间
        /// </summary>
        public DateTime? JoinTime
        {
            get;
            set;
        }

        /// <summary>
        /// 是否黑名单用户
        /// </summary>
        public bool? Black
        {
            get;
            set;
        }

        /// <summary>
        /// 会员积分
        /// </summary>
        public int? Points
        {
            get;
            set;
        }

        /// <summary>
        /// 会员等级
        /// </summary>
        public int? Level
        {
            get;
            set;
        }

        /// <summary>
        /// 年龄
        /// </summary>
        public int QAge
        {
            get;
            set;
        }

        /// <summary>
        /// 返回名片或昵称,以及QQ号
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A blank card falls back to the nickname. For example, card "Tom" with QQ 10001 gives
            // "Tom(10001)". With no card and a nick that was never assigned, the result is
            // "(10001)", because Format prints null as empty.
            if (!string.IsNullOrWhiteSpace(this.Card))
            {
                return string.Format("{0}({1})", this.Card, this.QQ);
            }

            return string.Format("{0}({1})", this.Nick, this.QQ);
        }

        /// <summary>
        /// 返回显示名称:名片或者昵称
        /// </summary>
        public string CardOrName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(this.Card))
                {
                    return this.Card;
                }
                else
                {
                    return this.Nick;
                }
            }
        }

        /// <summary>
        /// 返回名称
        /// </summary>
        /// <returns></returns>
        [Obsolete("使用CardOrName代替")]
        public string GetName()
        {
            return this.CardOrName;
        }

        /// <summary>
        /// 判断是否管理员
        /// </summary>
        /// <returns></returns>
        public bool IsAdmin()
        {
            // A member counts as admin when the role byte shares at least one set bit with
            // Defaults.ProtocolConstants.AdminRoleBit. Before SetRole or LoadFrom runs, the role
            // is 0, so this returns false.
            return (this.GetRole() & Defaults.ProtocolConstants.AdminRoleBit) != 0;
        }

        /// <summary>
        /// Raw status and role bytes, read and written only through the internal Get/Set pairs
        /// below.
        /// </summary>
        byte status;
        byte role;

        #region 内部使用
        internal byte GetStatus() { return status; }
        internal void SetStatus(byte value) { status = value; }
        internal byte GetRole() { return role; }
        internal void SetRole(byte value) { role = value; }

        /// <summary>
        /// Reads in wire order: QQ from ReadUInt32, then the status byte and the role byte from two
        /// successive ReadByte calls. Swapping the two Set calls would swap the fields.
        /// </summary>
        internal void LoadFrom(Buffers.PacketBuffer buffer)
        {
            QQ = buffer.ReadUInt32();
            this.SetStatus(buffer.ReadByte());
            this.SetRole(buffer.ReadByte());
        }
        /// <summary>
        /// Same bit test as IsAdmin, but against OwnerRoleBit, on the same role byte.
        /// </summary>
        internal bool IsOwner() { return (this.GetRole() & Defaults.ProtocolConstants.OwnerRoleBit) != 0; }
        #endregion
    }
}
