/*
 * The client of one QQ account: it holds the signed-in user (QQUser), the one QQClientSDK whose events
 * the plugins hear, and the actions that the Plugin base hands on. The actions go to the server over the
 * protocol code; an action that cannot reach a server says so by an exception and fakes no result.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;

namespace Tallenor.Framework
{
    public partial class QQClient
    {
        public QQClient(uint qq, string password)
        {
            User = new QQUser(qq, MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
            SDK = new QQClientSDK();
        }

        /// <summary>
        /// 当前登录的QQ
        /// </summary>
        public QQUser User { get; private set; }

        /// <summary>
        /// 插件听的事件都在这一个实例上
        /// </summary>
        public QQClientSDK SDK { get; private set; }

        #region 查询已知的好友、群、成员
        public Friend GetFriend(uint qq)
        {
            lock (User.Friends)
            {
                return User.Friends.FirstOrDefault(f => f.QQ == qq) ?? new Friend { QQ = qq };
            }
        }

        public Cluster GetCluster(uint externalId)
        {
            lock (User.Clusters)
            {
                return User.Clusters.FirstOrDefault(c => c.ExternalId == externalId);
            }
        }

        public ClusterMember GetClusterMemberInfo(uint externalId, uint qq)
        {
            var cluster = GetCluster(externalId);
            if (cluster == null)
            {
                return null;
            }
            lock (cluster.members)
            {
                return cluster.members.FirstOrDefault(m => m.QQ == qq);
            }
        }

        public Cluster GetGroupInfoEn(uint externalId) => GetCluster(externalId);
        #endregion
    }
}
