/*
 * Holds the result of an account level query and has no behavior of its own: a result code (ret), the
 * user's id and nickname, the level both as a string and as an int, and three int flags.
 */
namespace Tallenor.Framework.Entities
{
    public class QQLevel
    {
        public int ret
        {
            get;
            set;
        }
        public string UserId
        {
            get;
            set;
        }
        public string nick_name
        {
            get;
            set;
        }
        public string qq_level
        {
            get;
            set;
        }
        /// <summary>
        /// These flags are plain ints rather than bools, so any stored value is kept as is, and the
        /// class never reads meaning into zero or nonzero.
        /// </summary>
        public int is_club
        {
            get;
            set;
        }
        public int is_superclub
        {
            get;
            set;
        }
        public int is_year_club
        {
            get;
            set;
        }
        public int level
        {
            get;
            set;
        }
    }
}
