/*
 * Runs three kinds of group game round: a dice betting round (Toubao), a card round (Sangong) and
 * a question sequence (Yizhan), plus helpers that turn tags in reply text into effects. Rounds are
 * kept per cluster in shared collections (toubaoGames, sangongSessions, yiZhanSessions). Start
 * methods register a round and may start a background task that sleeps until the deadline and then
 * settles or times it out. Settling takes the round out of its collection. Credits are read and
 * changed through TallenorDb, and output comes from config templates whose placeholders are
 * replaced one after another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using System.Text.RegularExpressions;

using Tallenor.Framework;
using Dapper;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Yule;

namespace Tallenor.Yule
{
  public partial class YulePlugin : Plugin
  {
    /// <summary>
    /// Settles a finished dice round: shows the three dice and the total, settles each bettor, and
    /// credits the banker's running Sum when the round has one.
    /// </summary>
    void SettleToubao(Toubao Toubao)
    {
      // Removing first makes a second call for the same round do nothing. It also makes a call do
      // nothing if the round was never registered in toubaoGames.
      if (!toubaoGames.Remove(Toubao)) return;
      var config = Toubao.config;
      var e = Toubao.ClusterEvent;

      if (Toubao.Player.Count == 0)
      {
        Reply(e, TallenorLanguage.GetLang("无人下注"));
        return;
      }


      var sb = new StringBuilder();
      // Each die indexes the numeral string, so die values must lie in 0..6. For example, dice 2,
      // 4 and 6 give Point 12, which is over 10 and reads as big; dice 1, 4 and 5 give 10, which
      // reads as small.
      int Point = Toubao.LowDie + Toubao.MidDie + Toubao.HighDie;
      string s = "〇一二三四五六";
      sb.AppendFormat(TallenorLanguage.GetLang("{0}{1}{2}\n总点数:{3} {4}\n"),
        s[Toubao.LowDie],
        s[Toubao.MidDie],
        s[Toubao.HighDie],
        Point,
        Point > 10 ? "开大" : "开小"
      );
      // Sum is reset here so that SettleToubaoPlayer can accumulate the banker's net result from
      // zero.
      Toubao.Sum = 0;

      // Players are listed in order of member number so the result text does not depend on join
      // order. Each is paid or booked into Sum by SettleToubaoPlayer.
      var settle = new ToubaoSettleContext { Toubao = Toubao, EventArgs = e, ToubaoConfig = config, OutputBuilder = sb, Plugin = this };
      Toubao.Player.OrderBy(p => p.Member.QQ)
        .ToList()
        .ForEach(t =>
        {
          t.Winner = Toubao.Winner(t);
          sb.AppendFormat(TallenorLanguage.GetLang("{0}:{1} {2} [{3}]\n"), t.Member, t.Cmd, t.Point, t.Winner);
          settle.SettleToubaoPlayer(t);

        });

      if (Toubao.IsHost)
      {
        // Sum is booked to the banker in the MinExtcreditsType currency. A negative Sum lowers the
        // banker's balance.
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, Toubao.Zhuang.QQ, config.MinExtcreditsType, Toubao.Sum);
        sb.AppendFormat(TallenorLanguage.GetLang("恭喜{0},了{1}个{2}"), Toubao.Zhuang.QQ, Toubao.Sum, Config.ExtcreditsType[config.MinExtcreditsType]);
      }
      sb.AppendFormat(config.EndMsg);
      Reply(e, sb.ToString());
    }

    /// <summary>
    /// Opens a dice round in a cluster, either banked by the sender ("做庄") or by the member whose
    /// QQ equals User.QQ. The bracket tags in the reply template set the round's timer, fee, cap
    /// and percentage.
    /// </summary>
    void tou(ReceiveClusterIMQQEventArgs e, ToubaoConfig config)
    {

      Toubao round = toubaoGames.FirstOrDefault(t => t.Cluster.ExternalId == e.Cluster.ExternalId);
      if (round != null)
      {
        Reply(e, TallenorLanguage.GetLang("本群Toubao未结束"));
        return;
      }

      // The banker balance check applies only to a sender-banked round, and only when
      // MinExtcredits is positive.
      bool zuo = e.Message == TallenorLanguage.GetLang("做庄");
      if (zuo && config.MinExtcredits > 0 &&
        TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ)
        .Get(config.MinExtcreditsType) < config.MinExtcredits)
      {
        Reply(e, string.Format(TallenorLanguage.GetLang("本群做庄运气币要求不低于{0}{1}"), config.MinExtcredits, Config.ExtcreditsType[config.MinExtcreditsType]));
        return;
      }


      var reply = zuo ? config.zuozhuangReply : config.kaizhuangReply;
      var member = zuo ? e.ClusterMember :
        e.Cluster.members.FirstOrDefault(t => t.QQ == User.QQ);
      round = new Toubao(config, e, zuo, member);

      // The lookbehind and lookahead leave the brackets out of the match, so "[time.30]" becomes
      // "[30]" in the reply. If the tag is absent, no timer is started and this method never
      // settles the round.
      var match = Regex.Match(reply, @"(?<=\[)time.([\d]+)(?=\])");
      if (match.Success)
      {
        round.EndTime = round.StartTime.AddSeconds(int.Parse(match.Groups[1].Value));
        reply = reply.Replace(match.Value, match.Groups[1].Value);
        Task.Factory.StartNew(state =>
        {
          var game = state as Toubao;
          // The state object is the round itself, so the task sleeps for the configured number of
          // seconds and then settles that same round.
          Thread.Sleep(game.EndTime - game.StartTime);
          SettleToubao(game);
        }, round);
      }


      if (zuo)
      {
        //扣除庄家的金币
        match = Regex.Match(reply, @"(?<=\[)fee\.([\d]+)(?=\])");
        if (match.Success)
        {
          // The fee is taken only from a sender who banks. For example, "[fee.50]" deducts 50 and
          // shows as "[50" followed by the currency name and "]".
          var fee = long.Parse(match.Groups[1].Value);
          TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, config.MinExtcreditsType, -1 * fee);
          reply = reply.Replace(match.Value, fee.ToString() + Config.ExtcreditsType[config.MinExtcreditsType]);
        }
      }

      // max
      match = Regex.Match(reply, @"(?<=\[)max\.([\d]+)(?=\])");
      if (match.Success)
      {
        // Max holds the number from "[max.N]".
        round.Max = long.Parse(match.Groups[1].Value);
        reply = reply.Replace(match.Value, match.Groups[1].Value + Config.ExtcreditsType[config.MinExtcreditsType]);
      }

      // fee
      match = Regex.Match(reply, @"(?<=\[)percent\.([\d]+)(?=\])");
      if (match.Success)
      {
        // The percentage is stored as a fraction: "[percent.5]" gives Fee 0.05 and shows "[5%]".
        round.Fee = (double.Parse(match.Groups[1].Value) / 100);
        reply = reply.Replace(match.Value, match.Groups[1].Value + "%");
      }

      // The round is registered only after every tag is processed. Any error in the parsing above
      // leaves the cluster without a round.
      toubaoGames.Add(round);
      reply = reply.Replace(@"[member]", member.ToString()).Replace("%s", member.ToString());
      Reply(e, reply);
    }

    /// <summary>
    /// Joins the sender to the cluster's card session, or opens a new one with the given stakes.
    /// The message is always marked handled with e.Cancel.
    /// </summary>
    void HandleSangongJoin(ReceiveClusterIMQQEventArgs e, SangongConfig c, long stakes)
    {
      var msg = string.Empty;
      var session = sangongSessions.FirstOrDefault(t => t.Cluster.ExternalId == e.Cluster.ExternalId);

      if (c.MinExtcredits > 0)
      {
        var extcredits = TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ);
        // The required balance is the larger of the fixed minimum and the stakes times MinRate.
        // With stakes 100, MinRate 3 and MinExtcredits 200, need is 300, so min is 300. An
        // existing session's stakes override the requested ones.
        long need = (session == null ? stakes : session.Stakes) * c.MinRate;
        long min = c.MinExtcredits > need ? c.MinExtcredits : need;
        if (extcredits.Get(c.MinExtcreditsType) < min)
        {
          msg = TallenorLanguage.GetLang("余额不足，需要") + min.ToString() + Config.ExtcreditsType[c.MinExtcreditsType];
          SendClusterMessage(e.Cluster, e.ClusterMember, msg);
          e.Cancel = true;
          return;
        }
      }

      if (session != null)
      {
        // With Repeat on, the same member can be added more than once, and the fee is charged each
        // time.
        if (!c.Repeat && session.Player.FirstOrDefault(t => t.Member.QQ == e.ClusterMember.QQ) != null)
        {
          msg = TallenorLanguage.GetLang("你已经参加了");
        }
        else
        {
          session.Player.Add(new Player() { Member = e.ClusterMember });
          TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, c.FeeExtcreditsType, -1 * c.FeeExtcredits);
          msg = c.JoinMsg
            .Replace("[fee]", c.FeeExtcredits.ToString() + Config.ExtcreditsType[c.FeeExtcreditsType])
            .Replace("[min]", c.MinExtcredits.ToString() + Config.ExtcreditsType[c.MinExtcreditsType])
            .Replace("[stakes]", session.Stakes.ToString() + Config.ExtcreditsType[c.BeginExtcreditsType])
            .Replace("[timeout]", ((int)(session.EndTime - DateTime.Now).TotalSeconds).ToString());
        }
        SendClusterMessage(e.Cluster, e.ClusterMember, msg);
        e.Cancel = true;
        // Reaching PlayNum2 players plays the round at once instead of waiting for the timeout
        // task.
        if (session.Player.Count >= c.PlayNum2)
        {
          RunSangongRound(session, c);
        }
        return;
      }

      // The stakes cap applies only when opening a session. Joiners take the session's stakes.
      if (stakes > c.BeginExtcredits)
      {
        msg = TallenorLanguage.GetLang("赌注不能超过") + c.BeginExtcredits.ToString() + Config.ExtcreditsType[c.BeginExtcreditsType];
        SendClusterMessage(e.Cluster, e.ClusterMember, msg);
        e.Cancel = true;
        return;
      }

      var now = DateTime.Now;
      session = new SangongSession()
      {
        Cluster = e.Cluster,
        StartTime = now,
        EndTime = now.AddSeconds(c.Timeout),
        Stakes = stakes
      };
      session.Player.Add(new Player() { Member = e.ClusterMember });
      sangongSessions.Add(session);
      // The timeout task gets the session as its state and handles the case where PlayNum2 is not
      // reached in time.
      Task.Factory.StartNew(new SangongJoinContext { EventArgs = e, SangongConfig = c, Session = session, Plugin = this }.TimeoutSangongSession, session);

      // The opener pays the same entry fee as each joiner, in FeeExtcreditsType.
      TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, c.FeeExtcreditsType, -1 * c.FeeExtcredits);
      msg = c.BeginMsg
        .Replace("[fee]", c.FeeExtcredits.ToString() + Config.ExtcreditsType[c.FeeExtcreditsType])
        .Replace("[count]", c.PlayNum1.ToString() + "-" + c.PlayNum2.ToString())
        .Replace("[min]", c.MinExtcredits.ToString() + Config.ExtcreditsType[c.MinExtcreditsType])
        .Replace("[stakes]", session.Stakes.ToString() + Config.ExtcreditsType[c.BeginExtcreditsType])
        .Replace("[timeout]", c.Timeout.ToString());
      SendClusterMessage(e.Cluster, e.ClusterMember, msg);
      e.Cancel = true;
    }

    /// <summary>
    /// Applies the effect tags in a reply to the user and rewrites the tags into display text. Only
    /// the first match of each pattern is acted on, but Replace rewrites every identical copy of
    /// that text.
    /// </summary>
    void ApplyReplyEffects(uint i, RobUser User, ref string msg)
    {
      // The digits are captured inside the lookahead, so "扣除30)" adds 30 to Fengxian and the text
      // stays unchanged.
      var match = Regex.Match(msg, @"扣除(?=([\d]+)\))");
      if (match.Success)
      {
        User.Fengxian += int.Parse(match.Groups[1].Value);
      }

      match = Regex.Match(msg, @"\(\+([\d]+)\)");
      if (match.Success)
      {
        // "(+N)" lowers Fengxian by N and is shown as "+N".
        User.Fengxian -= int.Parse(match.Groups[1].Value);
        msg = msg.Replace(match.Value, "+" + match.Groups[1].Value);
      }


      match = Regex.Match(msg, @"\[tili\-([\d]+[%]?)\]");
      if (match.Success)
      {
        // A percent value is taken from the current Tili and truncated. For example, Tili 250 with
        // "[tili-10%]" gives 25.
        long value = match.Value.Contains("%")
          ? (long)(User.Tili * (float.Parse(match.Groups[1].Value.TrimEnd('%')) / 100d))
          : long.Parse(match.Groups[1].Value);
        // Any tag that applies always moves Tili by at least 1, even when the percentage rounds
        // down to 0.
        if (value == 0) value = 1;

        User.Tili -= value;
        msg = msg.Replace(match.Value, @"(-" + value.ToString() + ")");
      }


      match = Regex.Match(msg, @"\[tili\+([\d]+[%]?)\]");
      if (match.Success)
      {
        long value = match.Value.Contains("%")
          ? (long)(User.Tili * (float.Parse(match.Groups[1].Value.TrimEnd('%')) / 100d))
          : long.Parse(match.Groups[1].Value);
        if (value == 0) value = 1;
        User.Tili += value;
        msg = msg.Replace(match.Value, @"(+" + value.ToString() + ")");
      }


      match = Regex.Match(msg, @"\<shut\.([\d]+)\>");
      if (match.Success)
      {
        // The number in "<shut.N>" is passed to Silenced together with i and the user's QQ. The
        // tag is replaced by a notice that includes N.
        Silenced(i, (uint)User.QQ, uint.Parse(match.Groups[1].Value));
        msg = msg.Replace(match.Value, "[闭嘴" + match.Groups[1].Value + "秒]");

      }

    }

    /// <summary>
    /// Replaces each "#{a,b,c}" group with one option chosen at random. Options are split on an
    /// ASCII or full-width comma.
    /// </summary>
    static string PickRandomAlternative(string reply)
    {
      var m = Regex.Matches(reply, @"#\{([^\}]+)\}");
      for (var i = 0; i < m.Count; i++)
      {
        var replies = m[i].Groups[1].Value.Split(@",，".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        // A group with only one option is left in the text as written, braces included.
        if (replies.Length > 1)
        {
          reply = reply.Replace(m[i].Value, replies[Util.Random.Next(replies.Length)]);
        }
      }
      return reply;
    }
    /// <summary>
    /// Plays a card session: the session is unregistered, filled up to PlayNum1 players and written
    /// out as one message.
    /// </summary>
    void RunSangongRound(SangongSession s, SangongConfig c)
    {
      sangongSessions.Remove(s);
      var playNum = 1;

      // Filler players have QQ 0 and numbered nicknames, for example "神秘人1" and "神秘人2" when two
      // seats are short.
      while (s.Player.Count < c.PlayNum1)
      {
        s.Player.Add(new Player()
        {
          Member = new ClusterMember() { QQ = 0, Nick = "神秘人" + playNum++ }
        });
      }

      var Poker = new Poker(c, s.Player);
      var sb = new StringBuilder("");
      // Each player's line is appended to sb by the result writer, and the text is placed into
      // EndMsg at "[session]".
      s.Player.ForEach(new SangongResultWriter { Session = s, SangongConfig = c, OutputBuilder = sb, Plugin = this }.AppendSangongResult);

      var msg = c.EndMsg.Replace("[session]", sb.ToString());
      SendClusterMessage(s.Cluster, null, msg);
    }


    /// <summary>
    /// Sends the next question of a Yizhan session, or the summary once no questions remain, and
    /// then restarts the per-question timer.
    /// </summary>
    void HandleYizhanAnswer(YiZhanSession session, YizhandaodiConfig c)
    {
      var cluster = session.Cluster;
      var member = session.Member;
      var Questions = session.Questions;

      if (Questions.Count == 0)
      {
        var msg = c.EndReply.Replace("[add]", session.Add + Config.ExtcreditsType[c.OkExtcreditsType])
            .Replace("[sub]", session.Sub + Config.ExtcreditsType[c.ErrorExtcreditsType])
            .Replace("[okCount]", session.OK.ToString())
            .Replace("[errorCount]", session.Error.ToString())
            .Replace(@"[count.current]", (c.QuestionCount - Questions.Count + 1).ToString()
            + "/" + c.QuestionCount);

        SendClusterMessage(cluster, member, msg);
        // Removing the session ends it. The timeout task then finds nothing to act on.
        yiZhanSessions.Remove(session);
        session = null;
        return;
      }

      // Only the text before the first full-width comma or "|" of the current question is shown.
      var tmp = Questions[0].Split("，|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      var result = (c.Reply)
        .Replace(@"[response]", tmp[0])
        .Replace(@"[count.current]", (c.QuestionCount - Questions.Count + 1).ToString()
            + "/" + c.QuestionCount)
        .Replace(@"[time]", c.ReplyTimeout.ToString());


      SendClusterMessage(cluster, member, result);
      // EndTime is pushed forward on every question; the timer penalises only if it is still past.
      session.EndTime = DateTime.Now.AddSeconds(c.ReplyTimeout);

      Task.Factory.StartNew(new AnswerReplyContext { Context = new YizhanAnswerContext { YizhanConfig = c, cluster = cluster, member = member, Owner = this } }.HandleYizhanTimeout, session);
    }
  }
}
