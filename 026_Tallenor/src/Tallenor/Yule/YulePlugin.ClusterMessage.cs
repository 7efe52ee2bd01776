// 群消息分发: the group-message handler that Start hooks (ReceiveClusterIM) and the game steps the first commit
// lacks, written from the closures and helpers of YulePlugin.GameRounds.cs and YulePlugin.GameContexts.cs. A group seen for the first
// time gets every game on its function list (config.ClusterConfigs); a game answers where its name is on that list
// and its settings (GameDatabase.AllConfigs, edited in ConfigListForm) have Status on. Games whose settings carry
// no command answer to their settings name (骰宝, 三公, 成语接龙); the others to the words their reply texts name.
// Questions (一战到底) and fortune sticks (抽签) are game_config rows named "yizhandaodi" / "chouqian" of Data/yule.db.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Dapper;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using YuleStorage;

namespace Tallenor.Yule
{
  public partial class YulePlugin
  {
    void Send(long qq, string msg)
    {
      SendMessage((uint)qq, msg);
    }

    void OnReceiveClusterMessage(object sender, ReceiveClusterIMQQEventArgs e)
    {
      var ctx = new ClusterSessionContext { EventArgs = e, Owner = this };
      ctx.ClusterConfig = config.ClusterConfigs.FirstOrDefault(ctx.IsMatchingClusterA);
      if (ctx.ClusterConfig == null)
      {
        ctx.ClusterConfig = new ClusterConfig { ExternalId = e.Cluster.ExternalId, Functions = new List<string>() };
        GameDatabase.AllConfigs.ForEach(ctx.AddFunctionName);
        config.ClusterConfigs.Add(ctx.ClusterConfig);
        config.Save();
      }
      var msg = (e.Message ?? "").Trim();
      var cd = new CachedDelegates();
      Match m;

      // 一战到底: while a member's quiz runs, each of his messages is his answer.
      var yc = Game<YizhandaodiConfig>(ctx, cd.IsPrimaryConfig);
      var ys = yiZhanSessions.FirstOrDefault(ctx.IsYiZhanSessionInCluster);
      if (yc != null && ys != null) { YizhanAnswer(e, ys, yc, msg); return; }
      if (yc != null && msg == yc.Cmd && Enough(e, yc))
      {
        ys = new YiZhanSession { Cluster = e.Cluster, Member = e.ClusterMember, StartTime = DateTime.Now, Questions = GameDatabase.QueryNameList("yizhandaodi", yc.QuestionCount) };
        yiZhanSessions.Add(ys);
        SendClusterMessage(e.Cluster, e.ClusterMember, yc.BeginReply);
        HandleYizhanAnswer(ys, yc);
        return;
      }

      // 成语接龙
      var cc = Game<ChengyujielongConfig>(ctx, cd.IsQuaternaryConfig);
      var cs = chengyujielongSessions.FirstOrDefault(ctx.IsChengyuSessionInCluster);
      if (cc != null && cs == null && msg == cc.Name && Enough(e, cc))
      {
        cs = new ChengyujielongSession { Cluster = e.Cluster, Member = e.ClusterMember, Sort = "text", EndTime = DateTime.Now.AddSeconds(cc.Timeout) };
        GameDatabase.StartIdiomChain(cs);
        chengyujielongSessions.Add(cs);
        Task.Factory.StartNew(ctx.ExpireChengyuSessions, cs);
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, cc.BeginExtcreditsType, -cc.BeginExtcredits);
        Reply(e, cc.BeginReply.Replace("{$data}", cc.BeginExtcredits + Config.ExtcreditsType[cc.BeginExtcreditsType]) + "\n" + cs.Chengyu.Name);
        return;
      }
      if (cc != null && cs != null && msg.Length > 1 && msg[0] == cs.Chengyu.Name[cs.Chengyu.Name.Length - 1] && !cs.History.Contains(msg))
      {
        GameDatabase.AdvanceIdiomChain(msg, cs);
        if (cs.Chengyu.Name == msg)
        {
          TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, cc.AddExtcreditsType, cc.AddExtcredits);
          cs.EndTime = DateTime.Now.AddSeconds(cc.Timeout);
          var reply = cc.OKReply.Replace("{$data}", cc.AddExtcredits.ToString()).Replace("{$getname}", Config.ExtcreditsType[cc.AddExtcreditsType]);
          if (cs.Next == null)
          {
            // The bot has no idiom left to follow with: the chain ends.
            chengyujielongSessions.Remove(cs);
          }
          else
          {
            GameDatabase.AdvanceIdiomChain(cs.Next.Name, cs);
            reply += "\n" + cs.Chengyu.Name;
          }
          Reply(e, reply);
          return;
        }
      }

      // 骰宝: 做庄 (a member banks) or the game's name (the bot banks) opens a round; "买X 点数" bets in it.
      var tc = Game<ToubaoConfig>(ctx, x => x is ToubaoConfig);
      if (tc != null && (msg == TallenorLanguage.GetLang("做庄") || msg == tc.Name)) { tou(e, tc); return; }
      var round = toubaoGames.FirstOrDefault(new ToubaoBetContext { EventArgs = e }.IsToubaoInClusterE);
      if (tc != null && round != null && (m = Regex.Match(msg, @"^(买\S+)\s+(\d+)$")).Success)
      {
        ToubaoBet(e, ctx, round, m.Groups[1].Value, long.Parse(m.Groups[2].Value));
        return;
      }

      // 三公: "三公 [赌注]" opens a session or joins the open one.
      var sc = Game<SangongConfig>(ctx, x => x is SangongConfig);
      if (sc != null && (m = Regex.Match(msg, "^" + Regex.Escape(sc.Name) + @"\s*(\d*)$")).Success)
      {
        HandleSangongJoin(e, sc, m.Groups[1].Value == "" ? sc.BeginExtcredits : long.Parse(m.Groups[1].Value));
        return;
      }

      // 抢劫: "抢劫" shows one's own state, "抢劫 QQ" robs a member of the group.
      var rc = Game<RobConfig>(ctx, x => x is RobConfig);
      if (rc != null && (m = Regex.Match(msg, @"^抢劫\s*(\d*)$")).Success) { Rob(e, rc, m.Groups[1].Value); return; }

      // 红包: "发红包 类型 个数 金额", "抢红包", and "猜 金额" for the guessing packet (普通).
      var dc = Game<RedConfig>(ctx, cd.IsQuinaryConfig);
      Reds red;
      lock (reds) red = reds.FirstOrDefault(ctx.IsRedsInClusterA);
      if (dc != null && (m = Regex.Match(msg, @"^发红包\s*(\S+)\s+(\d+)\s+(\d+)$")).Success) { SendRed(e, ctx, dc, red, m.Groups[1].Value, int.Parse(m.Groups[2].Value), long.Parse(m.Groups[3].Value)); return; }
      if (dc != null && red != null && red.type != "普通" && msg == TallenorLanguage.GetLang("抢红包")) { GrabRed(e, ctx, dc, red); return; }
      if (dc != null && red != null && red.type == "普通" && (m = Regex.Match(msg, @"^猜\s*(\d+)$")).Success) { GuessRed(e, dc, red, long.Parse(m.Groups[1].Value)); return; }

      // 神猜数字: 猜猜 开始 / 猜猜 退出 / 猜猜 1234
      var bc = Game<BullsCowsConfig>(ctx, x => x is BullsCowsConfig);
      if (bc != null && (m = Regex.Match(msg, @"^猜猜\s+(\S+)$")).Success) { BullsCows(e, ctx, bc, m.Groups[1].Value); return; }

      // 抽签 (the reading, 解签, is asked for in private: BuildReply).
      var qc = Game<ChouqianConfig>(ctx, cd.IsSenaryConfig);
      if (qc != null && msg == TallenorLanguage.GetLang("抽签") && Enough(e, qc))
      {
        var row = GameDatabase.QueryFirstObject("chouqian") as IDictionary<string, object>;   // Dapper's row of "data"
        var text = row == null ? null : Convert.ToString(row["data"]);
        if (string.IsNullOrEmpty(text)) { Reply(e, qc.ReplyCmd); return; }
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, qc.ChouqianExtcreditsType, -qc.ChouqianExtcredits);
        chouqianSessions.RemoveAll(ctx.IsChouqianSessionInCluster);
        chouqianSessions.Add(new ChouqianSession { Cluster = e.Cluster, Member = e.ClusterMember, Type = (string)StickFields(text)[2], Text = text });
        Reply(e, string.Format(qc.ReplyChouqian, StickFields(text)));
        return;
      }

      // 小花: each call pays Extcredits.
      var xc = Game<XiaohuaConfig>(ctx, x => x is XiaohuaConfig);
      if (xc != null && (msg == xc.Cmd || msg == xc.Cmd1) && Enough(e, xc))
      {
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, xc.ExtcreditsType, xc.Extcredits);
        Reply(e, xc.Reply);
        return;
      }

      // 猜拳 石头|剪刀|布: the bot throws at random and answers with one line of the tie, loss or win text.
      var hands = new[] { "石头", "剪刀", "布" };
      var kc = Game<CaiquanConfig>(ctx, x => x is CaiquanConfig);
      if (kc != null && (m = Regex.Match(msg, @"^猜拳\s*(石头|剪刀|布)$")).Success && Enough(e, kc))
      {
        int me = Array.IndexOf(hands, m.Groups[1].Value), bot = Util.Random.Next(3);
        var lines = (me == bot ? kc.Reply : (me + 1) % 3 == bot ? kc.Reply2 : kc.Reply1).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        Reply(e, TallenorLanguage.GetLang("我出") + hands[bot] + "，" + lines[Util.Random.Next(lines.Length)]);
        return;
      }

      // 游玩乐园: an item's command; {0} is the member's points of the item's type, {1} a random throw.
      var pc = Game<PlayConfig>(ctx, x => x is PlayConfig);
      var item = pc == null ? null : pc.PlayItems.FirstOrDefault(i => !string.IsNullOrEmpty(i.Cmd) && msg == i.Cmd);
      if (item != null && (!item.Admin || Config.AdminQQs.Contains(e.ClusterMember.QQ)) && Enough(e, pc))
      {
        var points = TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ).Get(item.Type);
        Reply(e, string.Format(item.Reply, points, hands[Util.Random.Next(3)]) + (string.IsNullOrEmpty(item.Execute) ? "" : "\n" + item.Execute));
        return;
      }

      // 日常随机服务: a keygifs folder name answers with one of its files.
      var fc = Game<RandFileConfig>(ctx, x => x is RandFileConfig);
      var file = fc == null ? null : fileIndex.Get(msg);
      if (file != null) Reply(e, file);
    }

    // The game's settings when it is on in this group: Status on and its name on the group's function list.
    T Game<T>(ClusterSessionContext ctx, Func<BaseConfig, bool> pick) where T : BaseConfig
    {
      var c = GameDatabase.AllConfigs.FirstOrDefault(pick) as T;
      return c != null && c.Status && ctx.ClusterConfig.Functions.Contains(c.Name) ? c : null;
    }

    // A game takes a member only with MinExtcredits of MinExtcreditsType (BaseConfig); otherwise says what is needed.
    bool Enough(ReceiveClusterIMQQEventArgs e, BaseConfig c)
    {
      if (c.MinExtcredits <= 0 || TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ).Get(c.MinExtcreditsType) >= c.MinExtcredits) return true;
      Reply(e, TallenorLanguage.GetLang("余额不足，需要") + c.MinExtcredits + Config.ExtcreditsType[c.MinExtcreditsType]);
      return false;
    }

    // Fills each %s of a template in turn (ToubaoConfig's reply texts).
    static string FillPercentS(string text, params object[] args)
    {
      int i = 0;
      return Regex.Replace(text ?? "", "%s", x => i < args.Length ? Convert.ToString(args[i++]) : x.Value);
    }

    // A fortune stick row: 签结果|签文|吉凶|诗曰|大意|解签|公案 (seven fields, ChouqianConfig.ReplyJieqian).
    static object[] StickFields(string text)
    {
      var p = text.Split('|').Cast<object>().ToList();
      while (p.Count < 7) p.Add("");
      return p.ToArray();
    }

    // 解签 by private message: the member's last stick, at JieqianExtcredits.
    string Jieqian(uint qq)
    {
      var c = GameDatabase.AllConfigs.FirstOrDefault(new CachedDelegates().IsSenaryConfig) as ChouqianConfig;
      if (c == null || !c.Status) return null;
      var s = chouqianSessions.FirstOrDefault(x => x.Member.QQ == qq);
      if (s == null) return c.ReplyCmd;
      chouqianSessions.Remove(s);
      TallenorDb.UpdateExtcredits(s.Cluster.ExternalId, qq, c.JieqianExtcreditsType, -c.JieqianExtcredits);
      return string.Format(c.ReplyJieqian, StickFields(s.Text));
    }

    void ToubaoBet(ReceiveClusterIMQQEventArgs e, ClusterSessionContext ctx, Toubao t, string cmd, long point)
    {
      var p = new ToubaoPlayer { Member = e.ClusterMember, Cmd = cmd, Point = point, input = cmd + " " + point };
      string err = null;
      if (t.Winner(p) < 0) err = TallenorLanguage.GetLang("没有这种押法");
      else if (t.Player.Count(ctx.IsToubaoPlayerMember) >= t.config.MaxYa) err = TallenorLanguage.GetLang("下注次数已满");
      else if (t.Max > 0 && point > t.Max) err = TallenorLanguage.GetLang("下注不能超过") + t.Max;
      else if (TallenorDb.GetExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ).Get(t.config.MinExtcreditsType) < point) err = TallenorLanguage.GetLang("余额不足");
      if (err != null) { Reply(e, err); return; }
      // The stake is taken now; SettleToubaoPlayer pays it back with the win.
      TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, t.config.MinExtcreditsType, -point);
      t.Player.Add(p);
      Reply(e, FillPercentS(t.config.yaReply, e.ClusterMember, t.Zhuang, point, Config.ExtcreditsType[t.config.MinExtcreditsType]));
    }

    void Rob(ReceiveClusterIMQQEventArgs e, RobConfig c, string target)
    {
      var ext = e.Cluster.ExternalId;
      var me = GameDatabase.GetOrCreateUser(ext, e.ClusterMember.QQ);
      if (target == "") { Reply(e, string.Format(c.ReplyRob, e.ClusterMember.GetName(), me.Fengxian, me.Tili, 100, me.LockTime)); return; }
      uint qq;
      var victim = uint.TryParse(target, out qq) && e.Cluster.members != null ? e.Cluster.members.FirstOrDefault(new QqMatcherA { TargetQq = qq }.MatchesMemberQqA) : null;
      string err = null;
      if (!c.WorkTime.Contains(DateTime.Now.Hour)) err = TallenorLanguage.GetLang("现在不是抢劫时间");
      else if (victim == null) err = TallenorLanguage.GetLang("本群没有这个人");
      else if (me.Tili < c.MinTili) err = TallenorLanguage.GetLang("体力不足，需要") + c.MinTili;
      else if (TallenorDb.GetExtcredits(ext, me.QQ).Get(c.MinExtcreditsType) < c.MinExtcredits) err = TallenorLanguage.GetLang("余额不足，需要") + c.MinExtcredits + Config.ExtcreditsType[c.MinExtcreditsType];
      if (err != null) { Reply(e, err); return; }
      var locked = GameDatabase.GetActiveUsers(qq);
      if (locked.Count > 0)
      {
        var sb = new StringBuilder();
        locked.ForEach(new LockInfoAppender { OutputBuilder = sb }.AppendLockInfo);
        Reply(e, sb.ToString());
        return;
      }
      var other = GameDatabase.GetOrCreateUser(ext, qq);
      // Names, not ToString's "(QQ)", go into the text: a "(N)" in it is an effect tag. The reply's tags carry the effects on the robber (ApplyReplyEffects); the victim is locked for the day.
      var reply = PickRandomAlternative(string.Format(c.ReplyYueyu, e.ClusterMember.GetName(), victim.GetName(), other.Fengxian, other.Tili));
      ApplyReplyEffects(ext, me, ref reply);
      GameDatabase.SaveUser(me);
      other.LockTime = DateTime.Today.AddDays(1);
      GameDatabase.SaveUser(other);
      Reply(e, reply);
    }

    void YizhanAnswer(ReceiveClusterIMQQEventArgs e, YiZhanSession s, YizhandaodiConfig c, string msg)
    {
      // A question row is "题目，答案" (or "题目|答案"): the last part is the answer.
      var q = s.Questions[0].Split("，|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
      s.Questions.RemoveAt(0);
      string reply;
      if (string.Equals(msg, q[q.Length - 1].Trim(), StringComparison.OrdinalIgnoreCase))
      {
        s.OK++;
        s.Add += c.OkExtcredits;
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, c.OkExtcreditsType, c.OkExtcredits);
        reply = c.OkReply;
      }
      else
      {
        s.Error++;
        s.Sub += c.ErrorExtcredits;
        TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, e.ClusterMember.QQ, c.ErrorExtcreditsType, -c.ErrorExtcredits);
        if (c.ErrorExit) s.Questions.Clear();
        reply = c.ErrorReply;
      }
      Reply(e, reply);
      HandleYizhanAnswer(s, c);
    }

    void SendRed(ReceiveClusterIMQQEventArgs e, ClusterSessionContext ctx, RedConfig c, Reds red, string type, int count, long point)
    {
      if (red != null)
      {
        Reply(e, red.type == "普通" ? string.Format(c.GuessInProgressNotice, red.count, red.point, red.type) : string.Format(c.GrabInProgressNotice, red.type));
        return;
      }
      var ext = e.Cluster.ExternalId;
      var qq = e.ClusterMember.QQ;
      var cost = Reds.SumPoint(type, count, point);
      if (cost <= 0) { Reply(e, TallenorLanguage.GetLang("红包类型：普通(猜)、口令、拼手气、运气王；个数和金额须大于0")); return; }
      if (TallenorDb.GetExtcredits(ext, qq).Get(c.MinExtcreditsType) < cost) { Reply(e, TallenorLanguage.GetLang("余额不足，需要") + cost + Config.ExtcreditsType[c.MinExtcreditsType]); return; }
      red = new Reds(e, c, type, count, point);
      TallenorDb.UpdateExtcredits(ext, qq, c.MinExtcreditsType, -red.Sum);
      lock (reds) reds.Add(red);
      Task.Factory.StartNew(new RedPacketContext { RedSettings = c, ContextOwner = ctx }.RunRedTimer, red);
      Reply(e, type == "普通"
        ? string.Format(c.caiBegin, TallenorDb.GetExtcredits(ext, qq).Get(c.MinExtcreditsType), TallenorDb.GetQQPay(qq).Money, type, string.Format(c.GuessInProgressNotice, count, point, type))
        : c.begin);
    }

    void GrabRed(ReceiveClusterIMQQEventArgs e, ClusterSessionContext ctx, RedConfig c, Reds red)
    {
      var ext = e.Cluster.ExternalId;
      var qq = e.ClusterMember.QQ;
      if (red.items.Any(ctx.IsRedItemMember)) { Reply(e, TallenorLanguage.GetLang("你已经抢过这个红包了")); return; }
      var item = red.Get(e.ClusterMember);
      if (item == null) return;
      TallenorDb.UpdateExtcredits(ext, qq, c.MinExtcreditsType, item.Point);
      if (red.RedCount() == 0)
      {
        lock (reds) reds.Remove(red);
        Reply(e, string.Format(c.GrabFailReply, qq, item.Point, red.member.QQ));
        return;
      }
      Reply(e, string.Format(c.GrabSuccessReply, qq, item.Point, TallenorDb.GetExtcredits(ext, qq).Get(c.MinExtcreditsType), TallenorDb.GetQQPay(qq).Money));
    }

    void GuessRed(ReceiveClusterIMQQEventArgs e, RedConfig c, Reds red, long n)
    {
      var qq = e.ClusterMember.QQ;
      red.caiCount++;
      if (n < red.Sum) { Reply(e, string.Format(c.small, n).Replace("[QQ]", qq.ToString())); return; }
      if (n > red.Sum) { Reply(e, string.Format(c.GuessTooBigReply, n).Replace("[QQ]", qq.ToString())); return; }
      lock (reds) reds.Remove(red);
      TallenorDb.UpdateExtcredits(e.Cluster.ExternalId, qq, c.MinExtcreditsType, red.Sum);
      Reply(e, string.Format(c.GuessWinReply, red.Sum, qq, red.caiCount, (int)(DateTime.Now - red.beginTime).TotalSeconds,
        TallenorDb.GetExtcredits(e.Cluster.ExternalId, qq).Get(c.MinExtcreditsType), TallenorDb.GetQQPay(qq).Money).Replace("[QQ]", red.member.QQ.ToString()));
    }

    void BullsCows(ReceiveClusterIMQQEventArgs e, ClusterSessionContext ctx, BullsCowsConfig c, string arg)
    {
      var ext = e.Cluster.ExternalId;
      var qq = e.ClusterMember.QQ;
      var s = bullsCowsSessions.FirstOrDefault(ctx.IsBullsCowsSessionInCluster);
      if (arg == TallenorLanguage.GetLang("开始"))
      {
        if (s != null) { Reply(e, c.BeginReply1); return; }
        if (!Enough(e, c)) return;
        // Four different digits of 1..6 in ascending order (BeginReply).
        var shuffler = new DigitShuffler { arr = new[] { 1, 2, 3, 4, 5, 6 } };
        var digits = shuffler.arr.OrderBy(shuffler.PickRandomIndex).Take(4).OrderBy(x => x);
        bullsCowsSessions.Add(new BullsCowsSession { Cluster = e.Cluster, Creator = e.ClusterMember, Members = new List<Tallenor.Framework.Entities.ClusterMember>(), Numbers = new List<KeyValuePair<int, string>>(), StartTime = DateTime.Now, Number = int.Parse(string.Concat(digits)) });
        TallenorDb.UpdateExtcredits(ext, qq, c.BeginExtcreditsType, -c.BeginExtcredits);
        Reply(e, c.BeginReply);
        return;
      }
      if (s == null) return;
      if (arg == TallenorLanguage.GetLang("退出")) { bullsCowsSessions.Remove(s); Reply(e, TallenorLanguage.GetLang("游戏已退出")); return; }
      if (!Regex.IsMatch(arg, @"^\d{4}$")) return;
      if (!s.Members.Any(x => x.QQ == qq)) s.Members.Add(e.ClusterMember);
      var answer = s.Number.ToString();
      if (arg == answer)
      {
        bullsCowsSessions.Remove(s);
        TallenorDb.UpdateExtcredits(ext, qq, c.AddExtcreditsType, c.AddExtcredits);
        Reply(e, c.EndReply.Replace("{$data}", answer));
        return;
      }
      s.Sub += c.SubExtcredits;
      TallenorDb.UpdateExtcredits(ext, qq, c.SubExtcreditsType, -c.SubExtcredits);
      int a = Enumerable.Range(0, 4).Count(i => arg[i] == answer[i]);
      int b = Enumerable.Range(0, 4).Count(i => arg[i] != answer[i] && answer.Contains(arg[i]));
      var hint = arg + " " + a + "A" + b + "B";
      s.Numbers.Add(new KeyValuePair<int, string>(int.Parse(arg), hint));
      // 24 minus the digits' sum, times 2, guesses in all.
      int left = (24 - answer.Sum(ch => ch - '0')) * 2 - s.Numbers.Count;
      if (left <= 0) bullsCowsSessions.Remove(s);
      Reply(e, hint + (left > 0 ? TallenorLanguage.GetLang("，剩余次数：") + left : TallenorLanguage.GetLang("，次数用完，答案：") + answer));
    }
  }
}
