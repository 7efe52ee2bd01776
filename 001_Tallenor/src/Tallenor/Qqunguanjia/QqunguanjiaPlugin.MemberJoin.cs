/*
 * Handles text commands sent in a group, builds and sends the messages for a member who joins,
 * queues a background check of a new member's card, and answers blacklist and own-account checks.
 * HandleGroupCommand tests one regex after another and returns the first reply it produces, or
 * null when nothing applies. SendWelcomeMessages fills each configured template through
 * ExpandTemplate, which uses ReplaceVAL and then substitutes its own # placeholders. The sender's
 * rights are judged from the global admin list, the group creator, the group admin flag, the bot's
 * own account and the group's Admin and White lists.
 */
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using ClusterData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Tallenor.Qqunguanjia
{
    /// <summary>
    /// 群管家插件
    /// </summary>
    public partial class QqunguanjiaPlugin : Plugin
    {
        #region 编辑财富值
        /// <summary>
        /// Returns a reply text for the group, or null when no command matched or a matched command
        /// found nothing to act on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string HandleGroupCommand(Cluster cluster, ClusterMember ClusterMember, ClusterConfig cc, string message)
        {
            ClusterContext context = new ClusterContext();
            context.cluster = cluster;
            Match M = null;

            // The captured signed integer is passed to ModifyMemberCard as the new card of the
            // sender, not of some other member.
            M = Regex.Match(message, TallenorLanguage.GetLang("^修改财富\\s?(-?\\d+)$"), RegexOptions.IgnoreCase);
            if (M.Success)
            {
                //如果触发修改名片的用户，不是管理员，不是 群主 ，不是机器人，不是管理员名单成员，不是白名单成员 则不允许
                if (!Config.AdminQQs.Contains(ClusterMember.QQ) && ClusterMember.QQ != cluster.Creator && !ClusterMember.IsAdmin() && ClusterMember.QQ != User.QQ && !cc.Admin.Contains(ClusterMember.QQ) && !cc.White.Contains(ClusterMember.QQ))
                {
                    // 如果禁止修改名片或设置为恢复名片 则回应更改无效
                    if (cc.DisableUpdateCard || cc.CardRestore)
                    {
                        // Privileged senders skip this check, so they can always set the value.
                        return TallenorLanguage.GetLang("改财富失败>权限不足"); //修改名片只能管理员
                    }
                }
                // Reached by any privileged sender, or by any sender when neither
                // DisableUpdateCard nor CardRestore is set.
                ModifyMemberCard(cluster.ExternalId, ClusterMember.QQ, M.Groups[1].Value.Trim());
                return TallenorLanguage.GetLang("已为你修改财富值");
            }

            // The kick and no-kick commands only work on PendingMembers, and only when
            // SleepUserKick is on.
            if (cc.SleepUserKick)
            {
                //踢出用户
                M = Regex.Match(message, TallenorLanguage.GetLang("^(致歉\\s*)?踢([^\\s]+\\s*)+(致歉(吧)?)?"), RegexOptions.IgnoreCase);
                // The number must follow 踢 with no space in between, because the repeated group
                // needs a non-space character at once. Group 2 keeps only its last repetition, so
                // "踢111 222" targets 222.
                if (M.Success)
                {
                    ClusterFilter filter = new ClusterFilter();
                    filter.Holder = context;
                    // uint.Parse accepts the trailing whitespace that the group may capture, but
                    // it throws on any text that is not a number.
                    uint qq = uint.Parse(M.Groups[2].Value);
                    filter.QQ = qq;
                    dynamic sleeper = PendingMembers.FirstOrDefault(filter.Matches);
                    if (sleeper != null)
                    {
                        PendingMembers.Remove(sleeper);
                        // The member is taken off the pending list before RemoveMember is called,
                        // so a repeated command finds no match and returns null.
                        RemoveMember(cluster.ExternalId, qq, false, true);
                        return TallenorLanguage.GetLang("已向其发送道歉请求.");
                    }
                    return null;
                }

                //阻止踢出用户
                M = Regex.Match(message, TallenorLanguage.GetLang("^(拒绝道歉\\s*)?不踢([^\\s]+\\s*)+(拒绝道歉(吧)?)?"), RegexOptions.IgnoreCase);
                // This does not clash with the kick pattern above, because that pattern must begin
                // with 踢 or 致歉, never with 不.
                if (M.Success)
                {
                    ClusterMemberFilter memberFilter = new ClusterMemberFilter();
                    memberFilter.Context = context;
                    uint qq = uint.Parse(M.Groups[2].Value);
                    memberFilter.QQ = qq;
                    // A sender cannot use this command on their own account; that case returns
                    // null without touching the list.
                    if (qq != ClusterMember.QQ)
                    {
                        // Only removes the pending entry, so the member stays in the group.
                        dynamic sleeper = PendingMembers.FirstOrDefault(memberFilter.MatchesMember);
                        if (sleeper != null)
                        {
                            PendingMembers.Remove(sleeper);
                            return TallenorLanguage.GetLang("已向其发送道歉请求.");
                        }
                    }
                    return null;
                }
            }

            //查询财富
            if (cc.Query && message == TallenorLanguage.GetLang("查询财富"))
            {
                // Only an exact message matches; there is no trimming and no case folding.
                long cardVal = ClusterRepository.QueryFirstLong(cluster.ExternalId, ClusterMember.QQ);
                return string.Format(TallenorLanguage.GetLang("你的财富不足 {0}"), cardVal);
            }
            return null;
        }
        #endregion

        #region memberjoin

        /// <summary>
        /// 替换各参数值
        /// </summary>
        /// <param name="config">群配置</param>
        /// <param name="text">要修改的文字</param>
        /// <param name="cluster">群</param>
        /// <param name="member">新加入用户</param>
        /// <param name="welcomer">欢迎者</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ExpandTemplate(ClusterConfig config, string text, Cluster cluster = null, ClusterMember member = null, ClusterMember welcomer = null)
        {
            try
            {
                // Blank input gives an empty string, while an exception gives null, so callers can
                // tell the two apart.
                if (string.IsNullOrWhiteSpace(text))
                    return string.Empty;
                text = ReplaceVAL(text, cluster, member);
                // ReplaceVAL runs first, then #自动编号 becomes the group's MemberIndex.
                text = text.Replace("#自动编号", config.MemberIndex.ToString());
                if (member != null && text.Contains("#性别"))
                {
                    Friend f = GetFriend(member.QQ);
                    if (f != null && !string.IsNullOrWhiteSpace(config.GenderCode))
                    {
                        // GenderCode must split on '|' into exactly three non-empty parts in the
                        // order female|male|secret. For example "她|他|TA" with a male friend gives
                        // 他. In any other case #性别 stays in the text.
                        string[] gender = config.GenderCode.Split("|".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                        if (gender != null && gender.Length == 3)
                        {
                            // The placeholder is also left unchanged when the friend lookup
                            // returns null or the gender has another value.
                            switch (f.Gender)
                            {
                                case Gender.保密:
                                    text = text.Replace("#性别", gender[2]);
                                    break;
                                case Gender.女:
                                    text = text.Replace("#性别", gender[0]);
                                    break;
                                case Gender.男:
                                    text = text.Replace("#性别", gender[1]);
                                    break;
                            }
                        }
                    }
                }
                // With no welcomer, as with automatic welcomes, the welcomer placeholders are left
                // as literal text.
                if (welcomer != null)
                {
                    text = text.Replace("#欢迎者QQ", welcomer.QQ.ToString()).
                               Replace("#欢迎者昵称", welcomer.Nick).
                               Replace("#欢迎者名片", welcomer.Card).
                               Replace("#欢迎者ID", welcomer.GetName());
                    text = text.Replace("#welcomerQQ", welcomer.QQ.ToString()).
                               Replace("#welcomernick", welcomer.Nick).
                               Replace("#welcomerCard", welcomer.Card).
                               Replace("#welcomerName", welcomer.GetName());
                }
                return text;
            }
            catch (Exception ex)
            {
                // The error is logged and the method falls through to return null.
                OnLog("编译欢迎新人的消息或私信,发生错误.~0 ~1", ex.Message, ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// 新人入群欢迎
        /// </summary>
        /// <param name="config">群配置</param>
        /// <param name="cluster">群</param>
        /// <param name="member">群成员</param>
        /// <param name="welcomer">欢迎者，如果是自动欢迎则为null</param>
        /// <returns>如果欢迎了则返回true,否则返回false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SendWelcomeMessages(ClusterConfig config, Cluster cluster, ClusterMember member, ClusterMember welcomer)
        {
            try
            {
                // Joins by the bot's own account are ignored and return false.
                if (member.QQ != User.QQ)
                {
                    // Each non-blank template is expanded separately and sent through its own
                    // channel.
                    string hello = null;
                    //群内欢迎
                    if (!string.IsNullOrWhiteSpace(config.HelloMsg))
                    {
                        hello = ExpandTemplate(config, config.HelloMsg, cluster, member, welcomer);
                        SendClusterMessage(cluster, member, hello, null, true, true);
                    }
                    //临时会话欢迎
                    if (!string.IsNullOrWhiteSpace(config.HelloTempMsg))
                    {
                        hello = ExpandTemplate(config, config.HelloTempMsg, cluster, member, welcomer);
                        SendTempMessage(cluster.ExternalId, member.QQ, hello, null);
                    }
                    //发送邮件
                    if (!string.IsNullOrWhiteSpace(config.HelloEmail))
                    {
                        //邮件第一行为标题,第二行开始为正文
                        try
                        {
                            // If ExpandTemplate returned null, the StringReader constructor
                            // throws, and the inner catch logs this as a mail failure.
                            StringReader sr = new StringReader(ExpandTemplate(config, config.HelloEmail, cluster, member, welcomer));
                            // The first line is the subject and the rest is the body. ReplaceVAL
                            // is applied again to both parts.
                            string title = sr.ReadLine();
                            string body = sr.ReadToEnd();
                            title = ReplaceVAL(title, cluster, member);
                            body = ReplaceVAL(body, cluster, member);
                            SendMail(
                                member.QQ + "@qq.com",
                                title,
                                body,
                                null
                                );
                        }
                        catch (Exception ex)
                        {
                            OnLog("发送邮件失败. 请检查邮件设置是否正确.~0", ex.Message);
                        }
                    }
                    //修改名片
                    if (!string.IsNullOrWhiteSpace(config.ModifyCard))
                    {
                        // A mail failure is caught above, so the card change still runs.
                        string card = ExpandTemplate(config, config.ModifyCard, cluster, member, welcomer);
                        ModifyMemberCard(cluster.ExternalId, member.QQ, card);
                    }
                    // True means the member was processed, even when no template was configured.
                    return true;
                }
            }
            catch (Exception ex)
            {
                OnLog("发生错误:~0 ~1", ex.Message, ex.StackTrace);
            }
            // False covers both the bot's own join and any exception that reaches the outer catch.
            return false;
        }


        #endregion

        /// <summary>
        /// Starts ValidateCard on a background task for an ordinary member. Privileged members, a
        /// ValidateCardTime of 0 and a blank CardPattern all skip the check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ScheduleCardCheck(ClusterConfig config, Cluster cluster, ClusterMember member)
        {
            CardValidationContext context = new CardValidationContext();
            context.Plugin = this;
            context.Config = config;
            context.ClusterMember = member;
            context.Cluster = cluster;

            //判断不是特殊人员
            try
            {
                if (Config.AdminQQs.Contains(member.QQ) ||
                    member.QQ == cluster.Creator || member.IsAdmin() ||
                    member.QQ == User.QQ || config.Admin.Contains(member.QQ) || config.White.Contains(member.QQ) || config.ValidateCardTime == 0 || string.IsNullOrWhiteSpace(config.CardPattern))
                    return;
                // The task is not awaited, so exceptions thrown inside ValidateCard are not caught
                // by this try block.
                Task.Factory.StartNew(context.ValidateCard);
            }
            catch (Exception ex)
            {
                OnLog("成员名片验证 发生错误:~0 ~1", ex.Message, ex.StackTrace);
            }
        }


        /// <summary>
        /// 是否是黑名单用户
        /// </summary>
        /// <param name="config"></param>
        /// <param name="qq"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsBlacklisted(ClusterConfig config, uint qq)
        {
            // The Admin and White lists override Black, so a number found in both White and Black
            // is not blacklisted.
            if (config.Admin.Contains(qq) || config.White.Contains(qq))
                return false;
            if (config.Black.Contains(qq))
                return true;
            return false;
        }


        /// <summary>
        /// True when the member's number equals the logged-in account's number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsOwnAccount(ClusterMember member)
        {
            return member.QQ == User.QQ;
        }

        /// <summary>
        /// Uses the same comparison as IsOwnAccount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsBotAccount(ClusterMember member)
        {
            return member.QQ == User.QQ;
        }

    }
}
