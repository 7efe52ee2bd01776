/*
 * Keeps a string-to-string table of display text that is loaded once from Language.ini, read
 * through the GetLang extension methods and written back to that file on every change. A lookup
 * that misses adds an entry through SetLang, which rewrites the whole file as JSON, so the file
 * collects every string the program has asked for.
 */
using System.Collections.Generic;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 多语言支持
    /// </summary>
    public static class TallenorLanguage
    {
        #region Property

        /// <summary>
        /// 语言存储
        /// </summary>
        public static Dictionary<string, string> Langs;

        #endregion
        #region Field

        /// <summary>
        /// 语言文件
        /// </summary>
        private static string LanguageFile = Tallenor.Framework.Utils.Util.MapFile("Language.ini");

        #endregion
        #region Constructor

        /// <summary>
        /// Runs once before first use, so Langs is never null afterwards, whether the file is
        /// missing or its text deserializes to null.
        /// </summary>
        static TallenorLanguage()
        {
            if (System.IO.File.Exists (LanguageFile)) {
                Langs = Tallenor.Framework.Utils.JSON.Deserialize<Dictionary<string, string>> (System.IO.File.ReadAllText (LanguageFile, System.Text.Encoding.UTF8));
            }
            if (Langs == null) {
                Langs = new Dictionary<string, string>();
            }
        }

        #endregion
        #region Method
        
        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void SetLang(string key, string value)
        {
            // Remove then Add works as an upsert: Remove returns false on a missing key, while Add
            // alone would throw on an existing one.
            lock (Langs) {
                Langs.Remove (key);
                Langs.Add (key, value);
                Save ();
            }
        }

        /// <summary>
        /// 保存语言配置
        /// </summary>
        public static void Save()
        {
            // Save takes no lock itself; only calls made through SetLang hold the lock on Langs
            // while it serializes.
            var data = Tallenor.Framework.Utils.JSON.Serialize(Langs);
            System.IO.File.WriteAllText (LanguageFile, data, System.Text.Encoding.UTF8);
        }

        #endregion
        #region Extentions

        /// <summary>
        /// 客户端语言显示为本地语言
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetLang(this string value)
        {
            // A blank key is not stored: Mono's JSON reader refuses it, and the next start could not load the file.
            if (string.IsNullOrWhiteSpace (value)) {
                return value;
            }
            lock (Langs) {
                if (Langs.ContainsKey (value)) {
                    return Langs[value];
                } else {
                    // On a miss the text becomes its own translation: "Login".GetLang() returns
                    // "Login" and saves "Login":"Login".
                    SetLang(value, value);
                    return value;
                }
            }
        }

        /// <summary>
        /// 将value值用key重新设置
        /// </summary>
        /// <param name="value"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetLang(this string value, string key)
        {
            // Tries key, then value's translation copied under key, then value itself; with
            // "OK"->"确定", "OK".GetLang("btn_ok") saves btn_ok->确定.
            lock (Langs) {
                if (Langs.ContainsKey (key)) {
                    return Langs[key];
                } else {
                    if (Langs.ContainsKey (value)) {
                        SetLang(key, Langs[value]);
                        return Langs[value];
                    } else {
                        SetLang(key, value);
                        return value;
                    }
                }
            }
        }

        #endregion

    }
}
