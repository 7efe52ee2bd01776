/*
 * Base for each chat function: IsMatch runs the function's Command pattern against a message and
 * keeps the match, and Process overrides read that match to build a reply.
 */
using System.Text.RegularExpressions;
using Tallenor.Framework.SDK;
using System.Web.Script.Serialization;

namespace Tallenor.Bianmin
{
    public class BaseConfig : PluginConfig
    {
        /// <summary>
        /// Left out of serialization and set only by IsMatch, so Process must run after a
        /// successful IsMatch on the same instance.
        /// </summary>
        [ScriptIgnore]
        public Match m { get; set; }

        public string Name { get; set; }

        public bool Status { get; set; }

        public string Command { get; set; }

        public string Description { get; set; }

        public string data { get; set; }

        public BaseConfig()
        {
            Status = true;
        }

        public bool IsMatch(string Message)
        {
            // Command is used as a raw regular expression, and a null message or pattern throws
            // ArgumentNullException.
            m = Regex.Match(Message, Command, RegexOptions.IgnoreCase);
            return m.Success;
        }
        public virtual string Process(string Message)
        {
            return "Not implemented";
        }
    }
}
