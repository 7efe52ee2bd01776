/*
 * Defines one forwarding rule: which groups and QQ accounts a message must come from, where it is
 * sent, an optional regex filter, an output template, and switches for keeping image, audio and
 * XML segments. In several list fields the value 1 is a wildcard meaning all. The plugin reads
 * these fields directly when deciding whether and where to forward. Attributes expose the fields
 * in a property grid for editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using System.Drawing.Design;

namespace Tallenor.ClusterJoin
{
    /// <summary>
    /// 一个转发规则
    /// </summary>
    public class ClusterJoin
    {
        /// <summary>
        /// 内部编号
        /// </summary>
        [Browsable(false)]
        public string Id { get; set; }

        /// <summary>
        /// 原群
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("1.原群号"), Description("1表示所有群都转发，其它群号表示转发对于群内的消息")]
        public List<uint> ExternalId1 { get; set; }

        /// <summary>
        /// 目标群
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("2.目标群号"), Description("发给这些群，1表示发给所有群")]
        public List<uint> ExternalId2 { get; set; }

        /// <summary>
        /// 原QQ
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("3.原QQ号"), Description("只转发指定QQ的消息，1表示所有好友，特别提示：如果希望转发好友发来的消息，原群号不要填写")]
        public List<uint> QQ1 { get; set; }

        /// <summary>
        /// 目标QQ
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("4.目标QQ号"), Description("转发给这些好友，1表示所有好友，需要加机器人为好友")]
        public List<uint> QQ2 { get; set; }

        /// <summary>
        /// 正则表达式
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("5.消息过滤器"), Description("可选择只转发匹配的消息，正则表达式，不懂不要填写")]
        public string Pattern { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [Category("设置"), DisplayName("6.转发格式"), Description("支持变量：[原群号][原群名][QQ][名片或昵称][名片][昵称][消息内容]")]
        public string Format { get; set; }

        /// <summary>
        /// 是否转发图片
        /// </summary>
        [Category("设置"), DisplayName("7.转发图片"), Description("true 转发 false不转发")]
        public bool Image { get; set; }

        /// <summary>
        /// 是否转发语音
        /// </summary>
        [Category("设置"), DisplayName("8.转发声音"), Description("true 转发 false不转发")]
        public bool Audio { get; set; }

        /// <summary>
        /// 是否转发XML
        /// </summary>
        [Category("设置"), DisplayName("9.转发XML"), Description("true 转发 false不转发")]
        public bool XML { get; set; }


        /// <summary>
        /// A fresh rule matches nothing: a group message needs 1 or its group in ExternalId1, and a
        /// private message needs 1 or the sender in QQ1.
        /// </summary>
        public ClusterJoin()
        {
            Id = System.Guid.NewGuid().ToString();
            // Default template; with group name A, number 123, card Bob and text hi it yields
            // "A(123)  Bob 说：\nhi".
            Format = "[原群名]([原群号])  [名片] 说：\n[消息内容]";
            // Lists start empty rather than null because the plugin calls Contains and Count on
            // them without null checks; Pattern stays null, which counts as no filter.
            ExternalId1 = new List<uint>();
            ExternalId2 = new List<uint>();
            QQ2 = new List<uint>();
            QQ1 = new List<uint>();
            // Media switches default to on, so nothing is stripped from a message unless a switch
            // is turned off.
            Image = true;
            Audio = true;
            XML = true;
        }
    }
}
