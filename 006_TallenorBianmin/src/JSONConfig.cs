/*
 * Name and value pair, with the attached config excluded from serialization.
 */
using System.Web.Script.Serialization;

namespace Tallenor.Bianmin
{
    public class JSONConfig
    {
        public string Name { get; set; }
        public string Value { get; set; }

        [ScriptIgnore]
        public BaseConfig Config { get; set; }
    }
}
