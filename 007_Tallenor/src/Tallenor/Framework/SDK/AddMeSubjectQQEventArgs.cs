using Tallenor.Framework.Entities;
using System;
using System.Collections.Generic;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 收到组成员列表的事件参数
    /// </summary>
    /// <remarks>复杂的数据请自行处理，并理解协议</remarks>
    public class AddMeSubjectQQEventArgs : QQEventArgs
    {
        /// <summary>
        /// 组ID
        /// </summary>
        public uint ClusterId { get; set; }
        /// <summary>
        /// 执行人QQ
        /// </summary>
        public uint QQ { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 所有人QQ列表
        /// </summary>
        public List<uint> Members { get; set; }
    }
}
