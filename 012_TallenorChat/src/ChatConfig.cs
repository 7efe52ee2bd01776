/*
 * Looks up or creates the chat settings for one numeric id, keeping all entries in one list with
 * five global entries. Ids below 10000 always get their own entry. For larger ids, the global
 * entry with id 0 is shared while it is switched on; otherwise each id gets its own copy of the id
 * 1 entry, which is saved at once.
 */
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Drawing.Design;
namespace Tallenor.Chat
{
    public class ChatConfig : PluginConfig
    {
        /// <summary>
        /// 根据ExternalId获取对应的配置
        /// </summary>
        /// <param name="ExternalId"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ClusterConfig GetClusterConfig(uint ExternalId)
        {
            // The five global entries are added on the first lookup, all switched off, so the
            // fallbacks below can find ids 0 and 1.
            if (Clusters.Count == 0)//初始化全局配置
            {
                Clusters.AddRange(new ClusterConfig[] { 
                    new ClusterConfig(){ExternalId=0,Status=false},//全局QQ
                    new ClusterConfig(){ExternalId=1,Status=false},//全局群
                    new ClusterConfig(){ExternalId=2,Status=false},//全局讨论组
                    new ClusterConfig(){ExternalId=3,Status=false},//全局私聊
                    new ClusterConfig(){ExternalId=4,Status=false},//全局微信
                });
            }

            ClusterConfig cc = null;

            if (ExternalId < 10000)//如果是QQ、群、讨论组、私聊
            {
                cc = Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);
                if (cc == null)//当对QQ、群开启了聊天，但是还没修改过例如聊天关键字、词库的时候，就会诞生一个新对象并加入配置列表
                {
                    // A new entry takes the constructor defaults, so it starts switched on; it is
                    // added to the list but not saved here.
                    cc = new ClusterConfig() { ExternalId = ExternalId };
                    Clusters.Add(cc);
                }
                return cc;
            }
            else//其他集群，例如微信群、微信会议
            {
                cc = Clusters.FirstOrDefault(t => t.ExternalId == 0);//全局QQ配置
                if (cc.Status)//如果全局QQ配置已开启，就使用全局QQ配置
                {
                    return cc;
                }
                else
                {
                    cc = Clusters.FirstOrDefault(t => t.ExternalId == ExternalId);
                    if (cc == null)
                    {
                        cc = Clusters.FirstOrDefault(t => t.ExternalId == 1);//先找到全局群作为底稿，克隆出来一份，用函数传进来的ExternalId作为key
                        // Cloning through JSON gives a separate copy, so later edits to this id
                        // leave the id 1 entry unchanged. Example: for id 20000, with entry 0 off
                        // and no entry yet, a copy of entry 1 gets ExternalId 20000 and is stored.
                        cc = JSON.Clone<ClusterConfig>(cc);
                        cc.ExternalId = ExternalId;
                        Clusters.Add(cc);
                        Save();
                    }
                    return cc;
                }
            }
        }
        public List<ClusterConfig> Clusters { get; set; }
        public ChatConfig()
        {
            Clusters = new List<ClusterConfig>();
        }
    }
}
