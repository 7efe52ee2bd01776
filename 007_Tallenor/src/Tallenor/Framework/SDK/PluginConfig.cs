/*
 * Gives plugin settings classes a shared base that reads them from JSON, builds them from text and
 * writes them back to disk. FromFile resolves a path, deserializes the file or falls back to a new
 * instance, and records that path in FilePath. Save later serializes the object and writes it to
 * the recorded path. When no path was recorded, Save builds a default one from the runtime type.
 * Init builds an instance from text or a default file without recording a path.
 */
using System.Web.Script.Serialization;
using System.ComponentModel;
using Tallenor.Framework.Utils;
using System.IO;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 插件参数配置基
    /// </summary>
    public class PluginConfig
    {
        /// <summary>
        /// 插件参数配置对应的文件
        /// </summary>
        [ScriptIgnore]
        [Browsable(false)]
        internal string FilePath { get; set; }

        #region 静态方法

        /// <summary>
        /// Static, so one lock is shared by every instance of every subclass, and all saves run one
        /// at a time.
        /// </summary>
        private static readonly object SYNC_LOCK = new object();

        /// <summary>
        /// 从文件读取参数并转换为T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_FileName"></param>
        /// <returns></returns>
        public static T FromFile<T>(string _FileName = "") where T : PluginConfig, new()
        {
            // Only a placeholder, since both branches below replace it.
            var inst = default(T);

            //生成文件名
            if (string.IsNullOrWhiteSpace(_FileName))
            {
                Util.MapPath(StringResources.StringTable.GetString(21194), true);
                // The default name is built from the same string-table format as Init and Save, filled with the full name
                // of T.
                _FileName = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(T).ToString()));
            }
            else if (!Path.IsPathRooted(_FileName))
            {
                _FileName = Util.MapFile(_FileName);
            }

            if (File.Exists(_FileName))
            {
                var content = File.ReadAllText(_FileName);              
                JavaScriptSerializer serial = new JavaScriptSerializer();
                inst = serial.Deserialize<T>(content) ?? new T();
            }
            else
            {
                // A missing file is not an error, and the new instance still gets FilePath, so a
                // later Save creates that file.
                inst = new T();
            }

            // Remembered so that Save writes back to the file the settings came from.
            inst.FilePath = _FileName;

            return inst;
        }

        /// <summary>
        /// 根据传入的内容得到json对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content"></param>
        /// <returns></returns>
        public static T Init<T>(string content = "") where T : PluginConfig, new()
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                var filepath = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), typeof(T).ToString()));
                if (File.Exists(filepath))
                {
                    content = File.ReadAllText(filepath);
                }
            }

            if (!string.IsNullOrWhiteSpace(content))
            {
                // FilePath is not set here, so Save on this result falls back to the default path
                // built from its runtime type.
                return JSON.Deserialize<T>(content);
            }

            return new T();
        }

        /// <summary>
        /// 序列化为json字符串
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            JavaScriptSerializer serial = new JavaScriptSerializer();
            return serial.Serialize(this);
        }

        /// <summary>
        /// 保存配置参数到文件
        /// </summary>
        public void Save()
        {
            // Serialization runs before the lock is taken, so only the file work is serialized.
            string content = Serialize();
            lock (SYNC_LOCK)
            {
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    // GetType() gives the runtime subclass, not PluginConfig.
                    FilePath = Util.MapFile(string.Format(StringResources.StringTable.GetString(21242), GetType().ToString()));
                }

                var path = Path.GetDirectoryName(FilePath);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // Overwrites any existing file in full.
                File.WriteAllText(FilePath, content);
            }
        }

        #endregion
    }

}
