using System.Collections.Generic;

namespace Tallenor.Qqunguanjia
{
    /// <summary>
    /// Plain settings holder: every property is a bare get/set with no validation, so ranges and
    /// null checks are left to whoever reads or writes these values.
    /// </summary>
    public class ClusterConfig
    {
        private long id;

        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        private uint externalId;

        public uint ExternalId
        {
            get { return externalId; }
            set { externalId = value; }
        }

        private bool status;

        public bool Status
        {
            get { return status; }
            set { status = value; }
        }

        private string helloMsg;

        public string HelloMsg
        {
            get { return helloMsg; }
            set { helloMsg = value; }
        }

        private string helloEmail;

        public string HelloEmail
        {
            get { return helloEmail; }
            set { helloEmail = value; }
        }

        /// <summary>
        /// The constructor overwrites this empty initializer with the welcome text.
        /// </summary>
        private string helloTempMsg = "";

        public string HelloTempMsg
        {
            get { return helloTempMsg; }
            set { helloTempMsg = value; }
        }

        private string exitMsg;

        public string ExitMsg
        {
            get { return exitMsg; }
            set { exitMsg = value; }
        }

        /// <summary>
        /// Admin0Msg and Admin1Msg default to empty, so no notice is sent until one is set.
        /// </summary>
        private string admin0Msg;

        public string Admin0Msg
        {
            get { return admin0Msg; }
            set { admin0Msg = value; }
        }

        private string admin1Msg;

        public string Admin1Msg
        {
            get { return admin1Msg; }
            set { admin1Msg = value; }
        }

        /// <summary>
        /// FirstTime and ValidateCardTime both default to 180. The unit is not fixed by this class.
        /// </summary>
        private int firstTime;

        public int FirstTime
        {
            get { return firstTime; }
            set { firstTime = value; }
        }

        private string modifyCard;

        public string ModifyCard
        {
            get { return modifyCard; }
            set { modifyCard = value; }
        }

        private int validateCardTime;

        public int ValidateCardTime
        {
            get { return validateCardTime; }
            set { validateCardTime = value; }
        }

        private string cardPattern;

        public string CardPattern
        {
            get { return cardPattern; }
            set { cardPattern = value; }
        }

        private string cardOK;

        public string CardOK
        {
            get { return cardOK; }
            set { cardOK = value; }
        }

        private string cardError;

        public string CardError
        {
            get { return cardError; }
            set { cardError = value; }
        }

        private bool kickoutBlack;

        public bool KickoutBlack
        {
            get { return kickoutBlack; }
            set { kickoutBlack = value; }
        }


        private string sleepKeywords;

        public string SleepKeywords
        {
            get { return sleepKeywords; }
            set { sleepKeywords = value; }
        }

        private string sleepMsg;

        public string SleepMsg
        {
            get { return sleepMsg; }
            set { sleepMsg = value; }
        }

        /// <summary>
        /// The constructor assigns 30 again, and that assignment runs last, so changing only this
        /// initializer has no effect on a new instance.
        /// </summary>
        private int sleepKickout = 30;

        public int SleepKickout
        {
            get { return sleepKickout; }
            set { sleepKickout = value; }
        }

        private bool sleepUserKick;

        public bool SleepUserKick
        {
            get { return sleepUserKick; }
            set { sleepUserKick = value; }
        }

        private bool sleepTimeout;

        public bool SleepTimeout
        {
            get { return sleepTimeout; }
            set { sleepTimeout = value; }
        }


        private string keywordsKickout;

        public string KeywordsKickout
        {
            get { return keywordsKickout; }
            set { keywordsKickout = value; }
        }

        /// <summary>
        /// Unlike KeywordsKickout, KeywordsWarn and SleepKeywords, which the constructor sets to
        /// empty strings, KeywordsSilence is never assigned there and stays null. Readers must
        /// handle null here. KeywordsSilenceTime likewise starts at 0.
        /// </summary>
        private string keywordsSilence;

        public string KeywordsSilence
        {
            get { return keywordsSilence; }
            set { keywordsSilence = value; }
        }

        private int keywordsSilenceTime;

        public int KeywordsSilenceTime
        {
            get { return keywordsSilenceTime; }
            set { keywordsSilenceTime = value; }
        }

        private string keywordsWarn;

        public string KeywordsWarn
        {
            get { return keywordsWarn; }
            set { keywordsWarn = value; }
        }

        private string keywordsWarnMsg;

        public string KeywordsWarnMsg
        {
            get { return keywordsWarnMsg; }
            set { keywordsWarnMsg = value; }
        }

        private int warnCount;

        public int WarnCount
        {
            get { return warnCount; }
            set { warnCount = value; }
        }

        private string kickoutMsg;

        public string KickoutMsg
        {
            get { return kickoutMsg; }
            set { kickoutMsg = value; }
        }

        

        private int qQAge;

        public int QQAge
        {
            get { return qQAge; }
            set { qQAge = value; }
        }

        private int qQLevel;

        public int QQLevel
        {
            get { return qQLevel; }
            set { qQLevel = value; }
        }

        private bool credit;

        public bool Credit
        {
            get { return credit; }
            set { credit = value; }
        }


        private string autoAgree;

        public string AutoAgree
        {
            get { return autoAgree; }
            set { autoAgree = value; }
        }
		
        private string autoAgreeMsg;

        public string AutoAgreeMsg
        {
            get { return autoAgreeMsg; }
            set { autoAgreeMsg = value; }
        }

        private string repeatMsg;

        public string RepeatMsg
        {
            get { return repeatMsg; }
            set { repeatMsg = value; }
        }

        private string genderCode;

        public string GenderCode
        {
            get { return genderCode; }
            set { genderCode = value; }
        }

        private bool query;

        public bool Query
        {
            get { return query; }
            set { query = value; }
        }

        private bool disableUpdateCard;

        public bool DisableUpdateCard
        {
            get { return disableUpdateCard; }
            set { disableUpdateCard = value; }
        }
        

        private bool cardRestore;

        public bool CardRestore
        {
            get { return cardRestore; }
            set { cardRestore = value; }
        }

        private int cardSilence;

        public int CardSilence
        {
            get { return cardSilence; }
            set { cardSilence = value; }
        }

        private bool exitBlack;

        public bool ExitBlack
        {
            get { return exitBlack; }
            set { exitBlack = value; }
        }

        /// <summary>
        /// MemberIndex, MsgCount, SilenceTime, Id and ExternalId are not touched by the constructor
        /// and start at 0.
        /// </summary>
        private int memberIndex;

        public int MemberIndex
        {
            get { return memberIndex; }
            set { memberIndex = value; }
        }

        /// <summary>
        /// The constructor creates all four member lists empty, but the setters accept null, so a
        /// null list can only come from a later assignment.
        /// </summary>
        private List<uint> repeat;

        public List<uint> Repeat
        {
            get { return repeat; }
            set { repeat = value; }
        }

        private List<uint> admin;

        public List<uint> Admin
        {
            get { return admin; }
            set { admin = value; }
        }

        private List<uint> black;

        public List<uint> Black
        {
            get { return black; }
            set { black = value; }
        }

        private List<uint> white;

        public List<uint> White
        {
            get { return white; }
            set { white = value; }
        }

        private int msgCount;

        public int MsgCount
        {
            get { return msgCount; }
            set { msgCount = value; }
        }

        private int silenceTime;

        public int SilenceTime
        {
            get { return silenceTime; }
            set { silenceTime = value; }
        }
        
        
        
        /// <summary>
        /// Field initializers run before this body, so the values assigned here win. CardSilence is
        /// 30 * 24 * 60 * 60 = 2,592,000, which is 30 days if counted in seconds and fits easily in
        /// an int.
        /// </summary>
        public ClusterConfig()
        {
            // A new config starts with Status off, and KickoutBlack and Credit off as well, until
            // they are set explicitly.
            Status = false;
            HelloMsg = "欢迎{昵称}加入本群";
            HelloEmail = "欢迎{昵称}加入本群";
            HelloTempMsg = "欢迎{昵称}加入本群";
            ExitMsg = "{昵称}退出了本群";
            Admin0Msg = "";
            Admin1Msg = "";
            ModifyCard = "";
            FirstTime = 180;
            ValidateCardTime = 180;
            CardPattern = "";
            CardOK = "欢迎{昵称}的加入";
            CardError = "请修改群名片为 {格式}";
            KickoutBlack = false;
            KeywordsKickout = "";
            KeywordsWarn = "";
            SleepKeywords = "";
            SleepKickout = 30;
            SleepMsg = "恭喜 {昵称} 睡着了";
            SleepTimeout = true;
            SleepUserKick = true;
            KeywordsWarnMsg = "违反群规";
            WarnCount = 5;
            KickoutMsg = "{昵称} 被请出去了";
            AutoAgree = "";
            AutoAgreeMsg = "";
            RepeatMsg = "";
            GenderCode = "";
            QQAge = 0;
            QQLevel = 0;
            Credit = false;
            DisableUpdateCard = false;
            CardRestore = true;
			// 默认禁言1个月
            CardSilence = 30 * 24 * 60 * 60;
            Query = true;
            Repeat = new List<uint>();
            Admin = new List<uint>();
            Black = new List<uint>();
            White = new List<uint>();
        }
    }
}
