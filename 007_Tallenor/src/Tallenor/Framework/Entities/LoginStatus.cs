/*
 * Offers eight shared login states through static properties, each pairing a default display text
 * with an alternate one fetched from a string table. The static constructor builds all of them on
 * first use of the type. ToString chooses between the two texts on every call using the current
 * culture, so one instance can display differently on different threads or after the culture
 * changes.
 */
using System.Globalization;

namespace Tallenor.Framework.Entities
{
    public class LoginStatus
    {
        /// <summary>
        /// Assigned only in the static constructor, so each getter returns the same instance every
        /// time.
        /// </summary>
        private static LoginStatus logout;
        private static LoginStatus activated;
        private static LoginStatus needVerifyCode;
        private static LoginStatus logining;
        private static LoginStatus sendVerifyCode;
        private static LoginStatus login;
        private static LoginStatus failed;
        private static LoginStatus wrongPassword;

        /// <summary>
        /// 用户名或密码错误
        /// </summary>
        public static LoginStatus WrongPassword
        {
            get
            {
                return wrongPassword;
            }
        }

        /// <summary>
        /// Private, so code outside this class cannot change the texts after construction.
        /// </summary>
        private string Name { get; set; }
        private string CName { get; set; }

        public LoginStatus(string name, string cName)
        {
            Name = name;
            CName = cName;
        }

        /// <summary>
        /// 获取每种状态的显示文本
        /// </summary>
        public override string ToString()
        {
            // CurrentCulture belongs to the calling thread; a match with the table entry returns
            // CName, and any other language falls through to Name.
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == StringResources.StringTable.Get(560198))
            {
                return CName;
            }

            return Name;
        }

        /// <summary>
        /// 已下线
        /// </summary>
        public static LoginStatus Logout
        {
            get
            {
                return logout;
            }
        }

        public static LoginStatus Activated
        {
            get
            {
                return activated;
            }
        }

        public static LoginStatus Logining
        {
            get
            {
                return logining;
            }
        }
        public static LoginStatus NeedVerifyCode
        {
            get
            {
                return needVerifyCode;
            }
        }
        public static LoginStatus SendVerifyCode
        {
            get
            {
                return sendVerifyCode;
            }
        }
        public static LoginStatus Login
        {
            get
            {
                return login;
            }
        }
        public static LoginStatus Failed
        {
            get
            {
                return failed;
            }
        }
        /// <summary>
        /// Runs once before any static member is used; if a table lookup throws, the type
        /// initializer fails and every later use of LoginStatus throws TypeInitializationException.
        /// </summary>
        static LoginStatus()
        {
            // The first id gives Name and the second gives CName, following the constructor's
            // parameter order.
            logout = new LoginStatus(StringResources.StringTable.Get(19468), StringResources.StringTable.Get(560340));
            activated = new LoginStatus(StringResources.StringTable.Get(560206), StringResources.StringTable.Get(560220));
            needVerifyCode = new LoginStatus(StringResources.StringTable.Get(560350), StringResources.StringTable.Get(560382));
            logining = new LoginStatus(StringResources.StringTable.Get(560438), StringResources.StringTable.Get(560458));
            sendVerifyCode = new LoginStatus(StringResources.StringTable.Get(19682), StringResources.StringTable.Get(560396));
            login = new LoginStatus(StringResources.StringTable.Get(560410), StringResources.StringTable.Get(560424));
            failed = new LoginStatus(StringResources.StringTable.Get(560470), StringResources.StringTable.Get(560486));
            wrongPassword = new LoginStatus(StringResources.StringTable.Get(560498), StringResources.StringTable.Get(560530));
        }
    }
}
