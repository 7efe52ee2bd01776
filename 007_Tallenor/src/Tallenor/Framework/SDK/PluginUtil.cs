/*
 * Loads plugin libraries from disk and creates their plugin object. LoadAssembly turns a file into
 * an Assembly, and CreatePluginInstance takes that Assembly and creates the first Plugin subclass
 * in it. Both log any exception and return null instead of throwing.
 */
using System;
using System.Reflection;
using System.IO;
using Tallenor.Framework.Utils;

namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// 插件的工具方法
    /// </summary>
    public class PluginUtil
    {
        /// <summary>
        /// 加载程序集文件
        /// </summary>
        /// <param name="file"></param>
        public static Assembly LoadAssembly(string file)
        {
            Assembly asm = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(file))
                {
                    // Returns null without logging when the file is missing or its name does not
                    // end with the expected string-table suffix (case-insensitive).
                    if (File.Exists(file) && file.EndsWith(StringResources.StringTable.GetString(21274), StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Loading from the bytes rather than the path leaves the file itself
                        // unlocked.
                        asm = Assembly.Load(File.ReadAllBytes(file));
                    }
                }
            }
            catch (Exception e)
            {
                QQLog.Error(StringResources.StringTable.GetString(21286), e);
            }

            return asm;
        }

        /// <summary>
        /// 创建插件实例
        /// </summary>
        /// <param name="asm"></param>
        /// <returns></returns>
        public static Plugin CreatePluginInstance(Assembly asm)
        {
            try
            {
                if (asm != null)
                {
                    // Order follows GetTypes, so only the first matching class is created even if
                    // the library holds several.
                    foreach (Type type in asm.GetTypes())
                    {
                        // Matches subclasses at any depth but never Plugin itself.
                        if (!type.IsAbstract && type.IsSubclassOf(typeof(Plugin)))
                        {
                            // Needs a public parameterless constructor; otherwise the exception is
                            // logged below and null is returned.
                            return Activator.CreateInstance(type) as Plugin;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QQLog.Error(StringResources.StringTable.GetString(21314), e);
            }

            return null;
        }
    }

}
