/*
 * Locks each member's display card within a group. Per-group settings and each member's locked
 * card are kept in a SQLite file in the plugin folder, and the settings rows are also cached in
 * configs. Start loads that cache and then subscribes to group messages and card changes. The
 * message handler lets admins view or edit settings and lock a member's card; the card-change
 * handler compares a new card with the stored one and warns or kicks. The constructor sets the
 * connection string, so it must run before any database call, and every call opens a fresh DbBase
 * inside DbBase.LockDb.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;
using Dapper;
namespace Tallenor.ChangeCard
{
    public class ChangeCardPlugin : Plugin
    {
        /// <summary>
        /// Cached settings rows, searched by GetConfig; LoadConfig replaces the whole list and
        /// Insert appends to it.
        /// </summary>
        public List<ClusterConfig> configs;
        public ChangeCardPlugin()
        {
            Id = "68";
            PluginName = "群名片锁定";
            Description = "作者:TalleNor";
            // Sets the static connection string that every later DbBase uses, pooled at most 10
            // connections.
            DbBase.DataSource = string.Format(@"Data Source={0};Version=3;Pooling=True;Max Pool Size=10",
                Path.Combine(PluginPath, "changecard.db"));
        }

        /// <summary>
        /// Creates each table only when absent, so repeated installs keep data; Cmd defaults to
        /// "#名片锁定" for rows that omit it.
        /// </summary>
        public override bool Install()
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    if (!db.Conn.TableExists("ClusterConfig"))
                    {
                        db.Conn.Execute(
@"CREATE TABLE ClusterConfig (
""Id"" INTEGER NOT NULL,
""ExternalId"" INTEGER NOT NULL,
""Off"" INTEGER NOT NULL DEFAULT 0,
""Cmd"" TEXT default ""#名片锁定"",
""DefaultCard"" TEXT,
""Warn"" TEXT,
""Kickout"" TEXT,
""WhiteList"" TEXT, PRIMARY KEY(""Id""));"
);
                    }
                    if (!db.Conn.TableExists("Cards"))
                    {
                        db.Conn.Execute(@"CREATE TABLE Cards (""Id"" INTEGER NOT NULL PRIMARY KEY, ""ExternalId"" INTEGER NOT NULL, ""OwnerId"" INTEGER NOT NULL, ""Card"" TEXT);");
                    }
                }
            }
            return base.Install();
        }
        public override bool ShowForm()
        {
            var f = new FormMain(this);
            f.ShowDialog();
            // Reloads after the modal dialog closes so the handlers see what it saved; this
            // replaces the list and its objects.
            LoadConfig();
            return base.ShowForm();
        }

        public override bool Start()
        {
            // The cache is loaded before the handlers are attached because both call GetConfig.
            LoadConfig();
            ReceiveClusterIM += OnReceiveClusterIMReceived;
            CardChanged += ChangeCardPlugin_CardChanged;
            return base.Start();
        }

        /// <summary>
        /// Ignores groups with no settings or switched off, and exempts the bot, global admins,
        /// group admins, the creator and whitelisted members. An equal stored card ends it;
        /// otherwise, including when no card is stored, a set warning is sent and a set kick
        /// message is sent before removal, so both can fire.
        /// </summary>
        void ChangeCardPlugin_CardChanged(object sender, CardChangedQQEventArgs e)
        {
            var c = GetConfig(e.Cluster.ExternalId);
            if (c == null || c.Off)
            {
                return;
            }
            if (e.ClusterMember.QQ == User.QQ || Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.ClusterMember.IsAdmin() || e.ClusterMember.QQ == e.Cluster.Creator || c.White.Contains(e.ClusterMember.QQ))
            {
                return;
            }
            var cards = QueryCardsById(e.Cluster.ExternalId, e.ClusterMember.QQ);
            if (cards != null && cards.Card.Equals(e.ClusterMember.Card))
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(c.Warn))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, FormatLogMsg(c.Warn, e.ClusterMember));
            }
            if (!string.IsNullOrWhiteSpace(c.Kickout))
            {
                SendClusterMessage(e.Cluster, e.ClusterMember, FormatLogMsg(c.Kickout, e.ClusterMember));
                RemoveMember(e.Cluster.ExternalId, e.ClusterMember.QQ, false);
            }
        }

        /// <summary>
        /// Acts only for global admins, group admins and the creator in a group whose settings
        /// exist and are on: the exact prefix replies with settings, a longer message with it edits
        /// settings, and a message starting with Cmd locks a card.
        /// </summary>
        void OnReceiveClusterIMReceived(object sender, ReceiveClusterIMQQEventArgs e)
        {
            string res = String.Empty;
            var c = GetConfig(e.Cluster.ExternalId);
            if (c == null || c.Off)
            {
                return;
            }
            if (Config.AdminQQs.Contains(e.ClusterMember.QQ) || e.ClusterMember.IsAdmin() || e.ClusterMember.QQ == e.Cluster.Creator)
            {
                if (e.Message == "#名片锁定")
                {
                    res = string.Format(@"指令:{0}
默认名片:{1}
警告消息:{2}
踢出消息:{3}
白名单:{4}", c.Cmd, c.DefaultCard, c.Warn, c.Kickout, c.WhiteList);
                }
                else if (e.Message.StartsWith("#名片锁定"))
                {
                    // Substring(5) drops the five-character prefix; each line is key=value, split
                    // once so later '=' stay in the value. For example 警告消息=Hi\nbye stores two
                    // lines, and 白名单="" clears the whitelist; unknown keys are ignored.
                    e.Message.Substring(5).Trim().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(line =>
                    {
                        if (!string.IsNullOrWhiteSpace(line))
                        {
                            var table = line.Trim().Split(new[] { '=' }, 2);
                            if (table != null && table.Length == 2)
                            {
                                var key = table[0].Trim();
                                var value = table[1].Trim().Replace("\\n", "\n");
                                if (value == "\"\"")
                                {
                                    value = string.Empty;
                                }
                                switch (key)
                                {
                                    case "指令":
                                        c.Cmd = value;
                                        break;
                                    case "默认名片":
                                        c.DefaultCard = value;
                                        break;
                                    case "警告消息":
                                        c.Warn = value;
                                        break;
                                    case "踢出消息":
                                        c.Kickout = value;
                                        break;
                                    case "白名单":
                                        c.WhiteList = value;
                                        c.White = Util.StrToHashSet(value);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    });
                    // The edited object is the cached one, so only its row needs writing.
                    Update(c);
                    res = "设置完成";
                }
                else if (e.Message.StartsWith(c.Cmd))
                {
                    // Splits at the first space: "<Cmd> 12345 Ann" locks member 12345 to "Ann",
                    // while "<Cmd> 12345" uses DefaultCard.
                    var table = e.Message.Substring(c.Cmd.Length).Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (table.Length == 2)
                    {
                        // Storing before the rename means the card-change check compares against
                        // the new card.
                        SetCard(e.Cluster.ExternalId, uint.Parse(table[0]), table[1]);
                        ModifyMemberCard(e.Cluster.ExternalId, uint.Parse(table[0]), table[1]);
                    }
                    else if (table.Length == 1)
                    {
                        SetCard(e.Cluster.ExternalId, uint.Parse(table[0]), c.DefaultCard);
                        ModifyMemberCard(e.Cluster.ExternalId, uint.Parse(table[0]), c.DefaultCard);
                    }
                }
            }
            // Only the status and settings commands fill res, so only they are logged, answered
            // and cancelled; locking replies nothing.
            if (!string.IsNullOrWhiteSpace(res))
            {
                OnLog("锁定指令", e.Cluster, res);
                SendClusterMessage(e.Cluster.ExternalId, res);
                e.Cancel = true;
            }
        }

        void LoadConfig()
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    configs = db.Conn.GetAll<ClusterConfig>().ToList();
                }
            }
            // The handlers test White, so it is rebuilt from WhiteList for every loaded row.
            configs.ForEach(c => c.White = Util.StrToHashSet(c.WhiteList));
        }

        ClusterConfig GetConfig(uint ExternalId)
        {
            // Null when the group has no row, which makes both handlers ignore it.
            return configs.FirstOrDefault(c => c.ExternalId == ExternalId);
        }
        public void Update(ClusterConfig cc)
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    db.Conn.Update(cc);
                }
            }
        }
        /// <summary>
        /// Stores the generated key in Id so a later Update targets this row, and caches the object
        /// so GetConfig finds it without a reload.
        /// </summary>
        public void Insert(ClusterConfig cc)
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    cc.Id = db.Conn.Insert(cc);
                    configs.Add(cc);
                }
            }
        }
        Cards QueryCardsById(uint ExternalId, uint QQ)
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    // The ids are passed as long; null means no locked card for this member.
                    return db.Conn.Query<Cards>("select * from Cards where OwnerId=@QQ and ExternalId=@ExternalId", new { ExternalId = (long)ExternalId, QQ = (long)QQ }).FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// Updates the stored row when one exists, otherwise inserts, with read and write under one
        /// lock.
        /// </summary>
        void SetCard(uint ExternalId, uint QQ, string Card)
        {
            lock (DbBase.LockDb)
            {
                using (var db = new DbBase())
                {
                    Cards cards = db.Conn.Query<Cards>("select * from Cards where OwnerId=@QQ and ExternalId=@ExternalId", new { ExternalId = (long)ExternalId, QQ = (long)QQ }).FirstOrDefault();
                    if (cards == null)
                    {
                        db.Conn.Insert(new Cards { ExternalId = ExternalId, OwnerId = QQ, Card = Card });
                    }
                    else
                    {
                        cards.Card = Card;
                        db.Conn.Update(cards);
                    }
                }
            }
        }
        /// <summary>
        /// Fills [QQ], [QQ_NICK] and [QQ_CARD]: with QQ 12345 and nick Ann, "[QQ_NICK]([QQ])"
        /// becomes "Ann(12345)". Blank input returns empty; an exception is logged and returns
        /// null.
        /// </summary>
        string FormatLogMsg(string msg, ClusterMember cm = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(msg))
                {
                    return string.Empty;
                }
                if (cm != null)
                {
                    msg = msg.Replace("[QQ]", cm.QQ.ToString()).Replace("[QQ_NICK]", cm.Nick).Replace(@"[QQ_CARD]", cm.Card);
                }
                return msg;
            }
            catch (Exception err)
            {
                OnLog("FormatError", err.Message, err.StackTrace);
            }
            return null;
        }
    }
}
