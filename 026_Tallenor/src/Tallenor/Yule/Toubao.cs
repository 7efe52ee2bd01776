/*
 * Holds one dice round. The constructor records the event, banker, host flag and config, and rolls
 * three dice sorted from low to high. Winner reads a player's Cmd and returns the matching payout
 * value from config. The static CalCount counts how many of three picked numbers show on those
 * same dice.
 */
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tallenor.Framework.Utils;
namespace Tallenor.Yule
{
    public class Toubao
    {
        public ReceiveClusterIMQQEventArgs ClusterEvent { get; set; }

        public Cluster Cluster { get; set; }

        public List<ToubaoPlayer> Player { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public bool IsHost { get; set; }

        public ClusterMember Zhuang { get; set; }

        public long Max { get; set; }

        public long Sum { get; set; }

        public double Fee { get; set; }

        public int LowDie { get; set; }

        public int MidDie { get; set; }

        public int HighDie { get; set; }

        public bool 豹子 { get; set; }

        public int 点 { get; set; }

        public Toubao(ToubaoConfig config, ReceiveClusterIMQQEventArgs e, bool zuo, ClusterMember Zhuang)
        {
            this.ClusterEvent = e;
            this.IsHost = zuo;
            this.Zhuang = Zhuang;
            this.config = config;
            this.Cluster = e.Cluster;
            this.StartTime = DateTime.Now;
            this.Player = new List<ToubaoPlayer>();
            // Each Next(1, 7) yields 1 to 6. After the sort, LowDie ≤ MidDie ≤ HighDie, so a roll
            // of 5,2,5 is stored as 2,5,5.
            var list = new List<int>() { Util.Random.Next(1, 7), Util.Random.Next(1, 7), Util.Random.Next(1, 7) };
            list.Sort();
            this.LowDie = list[0];
            this.MidDie = list[1];
            this.HighDie = list[2];
        }

        /// <summary>
        /// Returns the config payout for the player's Cmd, 0 when a recognized bet loses, and -1
        /// when no bet form matches. Checks run in a fixed order, and the first form that matches
        /// decides the result.
        /// </summary>
        public int Winner(ToubaoPlayer player)
        {
            // Indexed by die value: faces 1 to 5 give D, Z, X, Y and F, and index 6 is a space. A
            // die showing 6 therefore never equals a letter in the bet patterns.
            var dic = " DZXYF ";
            bool bz = this.LowDie == this.MidDie && this.MidDie == this.HighDie;
            int sum = this.LowDie + this.MidDie + this.HighDie;
            var r = Regex.Match(player.Cmd, @"^买([DZXYF])$");
            if (r.Success)
            {
                // 豹子1 pays only when all three dice are equal and their shared face gives the
                // named letter, for example dice 3,3,3 with 买X.
                if (bz && dic[this.LowDie].ToString() == r.Groups[1].Value)
                {
                    return config.豹子1;
                }
                return 0;
            }
            if (player.Cmd == "买豹子")
            {
                if (bz)
                {
                    return config.豹子;
                }
                return 0;
            }
            // Sum bets share one payout key between mirrored totals, such as 4 with 17, and 9
            // through 12 share one key. A total of 3 or 18 has no bet here.
            if (player.Cmd == "买4") { if (sum == 4) { return config._4_17; } return 0; }
            if (player.Cmd == "买17") { if (sum == 17) { return config._4_17; } return 0; }
            if (player.Cmd == "买5") { if (sum == 5) { return config._5_16; } return 0; }
            if (player.Cmd == "买16") { if (sum == 16) { return config._5_16; } return 0; }
            if (player.Cmd == "买6") { if (sum == 6) { return config._6_15; } return 0; }
            if (player.Cmd == "买15") { if (sum == 15) { return config._6_15; } return 0; }
            if (player.Cmd == "买7") { if (sum == 7) { return config._7_14; } return 0; }
            if (player.Cmd == "买14") { if (sum == 14) { return config._7_14; } return 0; }
            if (player.Cmd == "买8") { if (sum == 8) { return config._8_13; } return 0; }
            if (player.Cmd == "买13") { if (sum == 13) { return config._8_13; } return 0; }
            if (player.Cmd == "买9") { if (sum == 9) { return config._9_10_11_12; } return 0; }
            if (player.Cmd == "买10") { if (sum == 10) { return config._9_10_11_12; } return 0; }
            if (player.Cmd == "买11") { if (sum == 11) { return config._9_10_11_12; } return 0; }
            if (player.Cmd == "买12") { if (sum == 12) { return config._9_10_11_12; } return 0; }
            r = Regex.Match(player.Cmd, @"^买([DZXYF])1$");
            if (r.Success)
            {
                // Wins if any die's face gives the letter. More matching dice do not raise the
                // payout.
                if (dic[this.LowDie].ToString() == r.Groups[1].Value || dic[this.MidDie].ToString() == r.Groups[1].Value || dic[this.HighDie].ToString() == r.Groups[1].Value)
                {
                    return config.单骰;
                }
                return 0;
            }
            r = Regex.Match(player.Cmd, @"^买([DZXYF])([DZXYF])2$");
            if (r.Success)
            {
                List<char> l = new List<char>();
                l.Add(dic[this.LowDie]);
                l.Add(dic[this.MidDie]);
                l.Add(dic[this.HighDie]);
                // Cmd[0] is 买, so Cmd[1] and Cmd[2] are the letters. Each is removed from a list
                // of the three faces, so a repeated letter needs two such dice: dice 2,2,5 win
                // 买ZZ2 and 买ZF2 but lose 买FF2.
                if (l.Remove(player.Cmd[1]) && l.Remove(player.Cmd[2]))
                {
                    return config.双骰;
                }
                return 0;
            }
            // This pattern has no end anchor and is tried after the 1 and 2 forms. It wins only if
            // all three letters match distinct dice.
            r = Regex.Match(player.Cmd, @"^买([DZXYF])([DZXYF])([DZXYF])");
            if (r.Success)
            {
                List<char> l = new List<char>();
                l.Add(dic[this.LowDie]);
                l.Add(dic[this.MidDie]);
                l.Add(dic[this.HighDie]);
                if (l.Remove(player.Cmd[1]) && l.Remove(player.Cmd[2]) && l.Remove(player.Cmd[3]))
                {
                    return config.全骰;
                }
                return 0;
            }
            // From here on a triple loses every remaining bet, and even an unknown command returns
            // 0 instead of -1.
            if (bz) { return 0; }
            // The sum range is stated as 4 to 10 and 11 to 17, and this point is reached only when
            // the dice are not a triple.
            if (player.Cmd == "买大") { if (sum >= 11 && sum <= 17) { return config.大小; } return 0; }
            if (player.Cmd == "买小") { if (sum >= 4 && sum <= 10) { return config.大小; } return 0; }
            if (player.Cmd == "买单") { if (sum % 2 == 1) { return config.单双; } return 0; }
            if (player.Cmd == "买双") { if (sum % 2 == 0) { return config.单双; } return 0; }
            if (player.Cmd == "买对子")
            {
                if (this.LowDie == this.MidDie || this.LowDie == this.HighDie || this.MidDie == this.HighDie) { return config.对子; }
                return 0;
            }
            return -1;
        }

        public ToubaoConfig config { get; set; }
    }

    /// <summary>
    /// 管理员改骰后重算: how many of the three numbers a, b, c show on the round's dice (each die counted once).
    /// </summary>
    public static class TouBao
    {
        /// <summary>
        /// With dice 2,2,5 and picks 2,5,5 the result is 2, because the first 5 removes the only 5
        /// and the second finds none left.
        /// </summary>
        public static int CalCount(Toubao t, int a, int b, int c)
        {
            var dice = new List<int> { t.LowDie, t.MidDie, t.HighDie };
            int count = 0;
            foreach (var n in new[] { a, b, c }) { if (dice.Remove(n)) count++; }
            return count;
        }
    }
}
