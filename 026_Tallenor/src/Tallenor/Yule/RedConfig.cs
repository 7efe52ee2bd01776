/*
 * Settings for the red-packet feature, covering sending, grabbing and guessing. The constructor
 * fills defaults, and the attributed properties appear in a PropertyGrid under the 设置 category,
 * with display names, descriptions and a rich-text editor for each reply text. Placeholders such
 * as {0} and tokens such as [@[QQ]] stay in the strings for other code to fill.
 */
using Tallenor.Framework.Utils;
using System.ComponentModel;

namespace Tallenor.Yule
{
    public class RedConfig : BaseConfig
    {
        public RedConfig()
        {
            Name = "红包功能";
            Status = true;
            Description = "发送红包与红包抢奖抽奖功能";

            // MinExtcreditsType is set to 1, but MinExtcredits is not assigned here, unlike in
            // ChouqianConfig and RobConfig.
            MinExtcreditsType = 1;
            // Its Description gives Time in seconds, settled automatically on expiry, so 180 means
            // a packet lasts three minutes by default.
            Time = 180;
            GrabSuccessReply = "【抢红包成功】\r\n[@{0}] 您抢到红包{1}。\r\n当前积分{2}，金钱{3}。\r\n已经累加到你的红包账户!";
            GrabFailReply = "[@{0}] 您抢到红包{1}。\r\n[@{2}]的红包已经抢完啦!";
            begin = "恭喜宝沓，金钱获得一枚，请抢红包，快快掏出你的积分抢红包！";
            GrabEndReply = "";
            SendToUserReply = "[@[QQ]]给[接收者]发[金额]红包，已经存入账户。";
            caiBegin = "猜红包开始啦，当前积分{0}，金钱{1}。本次猜的是【{2}】\r\n{3}";
            small = "[@[QQ]]，{0}小了，再接再厉!";
            GuessTooBigReply = "[@[QQ]]，{0}大了，再接再厉!";
            GuessWinReply = "[@[QQ]]您的红包{0}被[@{1}]猜中，历经{2}次，用时：{3}秒。\r\n当前积分{4}，金钱{5}。";
            caiErr = "猜红包结束，很遗憾无人猜中，红包是：{0}";
            // This notice uses {0} and {1} for the range and {2} inside the brackets, so three
            // arguments are expected. GrabInProgressNotice below needs only {0}.
            GuessInProgressNotice = "当前正在进行猜红包[{2}]，红包在{0}-{1}之间，请使用猜红包+金额，例如：猜 100，猜中者获得";
            GrabInProgressNotice = "当前正在进行抢红包[{0}]，请抢红包";
        }
        
        /// <summary>
        /// Category, Description and DisplayName affect only how a PropertyGrid groups and labels
        /// this property, not the stored value.
        /// </summary>
        [Category("设置"), Description("单位秒，到期自动结算"), DisplayName("红包有效期")]
        public int Time { get; set; }
        /// <summary>
        /// Editor binds PropertyGridRichText as the UITypeEditor for this multi-line text, and the
        /// Description asks for one reply per line.
        /// </summary>
        [Category("设置"), Description("随机回复一句，每行一条"), DisplayName("抢红包成功回复"), Editor(typeof(PropertyGridRichText),typeof(System.Drawing.Design.UITypeEditor))]
        public string GrabSuccessReply { get; set; }
        [Category("设置"), Description("随机回复一句，每行一条"), DisplayName("抢红包失败回复"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GrabFailReply { get; set; }
        [Category("设置"), Description(""), DisplayName("抢红包开始回复"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string begin { get; set; }
        [Category("设置"), Description(""), DisplayName("抢红包结束回复"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GrabEndReply { get; set; }
        [Category("设置"), Description(""), DisplayName("猜红包开始回复"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string caiBegin { get; set; }
        /// <summary>
        /// The Description warns that the {0} placeholder must not be changed.
        /// </summary>
        [Category("设置"), DisplayName("猜红包小了回复"), Description("默认：[@[QQ]]，{0}小了，再接再厉!，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string small { get; set; }
        [Category("设置"), DisplayName("猜红包大了回复"), Description("默认：[@[QQ]]，{0}大了，再接再厉!，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GuessTooBigReply { get; set; }
        [Category("设置"), DisplayName("猜红包中了回复"), Description("默认：[@[QQ]]您的红包{0}被[@{1}]猜中，历经{2}次，用时：{3}秒，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GuessWinReply { get; set; }
        [Category("设置"), DisplayName("猜红包无人中回复"), Description("默认：[@[QQ]]，猜红包结束，很遗憾无人猜中，红包是：{0}，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string caiErr { get; set; }
        [Category("设置"), DisplayName("猜红包正在进行提示语"), Description("默认：当前正在进行猜红包，红包在{0}-{1}之间，请使用猜红包+金额，例如：猜 100，猜中者获得，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GuessInProgressNotice { get; set; }
        [Category("设置"), DisplayName("抢红包正在进行提示语"), Description("默认：当前正在进行抢红包，请抢红包，变量禁止改动"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string GrabInProgressNotice { get; set; }
        /// <summary>
        /// SendToUserReply uses the bracket tokens [@[QQ]], [接收者] and [金额] instead of numbered
        /// placeholders.
        /// </summary>
        [Category("设置"), Description("[@[QQ]]给[接收者]发[金额]红包，已经存入账户。"), DisplayName("给某人发红包"), Editor(typeof(PropertyGridRichText), typeof(System.Drawing.Design.UITypeEditor))]
        public string SendToUserReply { get; set; }
    }
}
