/*
 * Wraps JavaScriptSerializer for parsing, writing and copying objects through JSON.
 */
namespace Tallenor.Framework.Utils {
    using System.Web.Script.Serialization;
    public static class JSON {
        public static T Deserialize<T>(string str) {
            // Null, empty or blank input returns default(T) without parsing.
            if (!string.IsNullOrWhiteSpace(str)) {
                var script = new JavaScriptSerializer();
                return script.Deserialize<T>(str);
            }
            return default (T);
        }
        public static string Serialize(object obj) {
            var script = new JavaScriptSerializer();
            return script.Serialize(obj);
        }
        /// <summary>
        /// Makes a deep copy by round-tripping through JSON; only what the serializer writes out is
        /// copied.
        /// </summary>
        public static T Clone<T>(this T t) {
            return Deserialize<T>(Serialize(t));
        }
    }
}
