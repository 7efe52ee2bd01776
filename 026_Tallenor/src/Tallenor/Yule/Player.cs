/*
 * Holds one player's three-card hand and scores it. The hand can be three of a rank above Ten,
 * three of a rank at or below Ten, or three cards all above Ten. Otherwise it has a 0–9 point
 * value. Stake turns that category into a bet multiplier, and CompareTo orders hands by category,
 * then points, then face count, then first card. Cards[0] is the top card only after Desc sorts
 * the hand. The scoring members index Cards[0] to Cards[2], so they need at least three cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tallenor.Yule
{
    public class Player : IComparable
    {
        /// <summary>
        /// 玩家
        /// </summary>
        public Tallenor.Framework.Entities.ClusterMember Member { get; set; }
        /// <summary>
        /// 牌
        /// </summary>
        public List<Card> Cards { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public Player()
        {
            // Starts empty rather than null so it can be used before anything is assigned.
            this.SumPointsStr = string.Empty;
            this.Cards = new List<Card>();
        }
        /// <summary>
        /// 添加牌
        /// </summary>
        /// <param name="c"></param>
        public void AddCard(Card c)
        {
            Cards.Add(c);
        }
        /// <summary>
        /// 是否是大三公
        /// </summary>
        public bool IsDaSangong
        {
            get
            {
                return this.Cards[0].Rank == this.Cards[1].Rank && this.Cards[1].Rank == this.Cards[2].Rank && this.Cards[0].Rank > Rank.Ten;
            }
        }
        /// <summary>
        /// 是否是小三公
        /// </summary>
        public bool IsXiaoSangong
        {
            get
            {
                return this.Cards[0].Rank == this.Cards[1].Rank && this.Cards[1].Rank == this.Cards[2].Rank && this.Cards[0].Rank <= Rank.Ten;
            }
        }
        /// <summary>
        /// 是否是混三公
        /// </summary>
        public bool IsHunSangong
        {
            get
            {
                // Also true for every hand that passes IsDaSangong, which is why Stake and
                // ToString test IsDaSangong first.
                return this.Cards[0].Rank > Rank.Ten && this.Cards[1].Rank > Rank.Ten && this.Cards[2].Rank > Rank.Ten;
            }
        }
        /// <summary>
        /// 公牌数量
        /// </summary>
        public int GongCount
        {
            get
            {
                int count = 0;
                Cards.ForEach(
                    c =>
                    {
                        if (c.Rank > Rank.Ten)
                        {
                            count++;
                        }
                    });
                return count;
            }
        }
        /// <summary>
        /// 点
        /// </summary>
        public int Points
        {
            get
            {
                int count = 0;
                // Cards of rank Ten or higher add nothing. Cards with Point 7 and 6 sum to 13,
                // giving 3.
                Cards.Where(c => c.Rank < Rank.Ten).ToList().ForEach(c => { count += c.Point; });

                return count % 10;
            }
        }
        /// <summary>
        /// 倒序
        /// </summary>
        public void Desc()
        {
            // A new sorted list replaces Cards: highest rank first, with suit breaking ties within
            // a rank.
            this.Cards = this.Cards.OrderByDescending(c => c.Rank).ThenByDescending(c => c.Suit).ToList();
        }
        /// <summary>
        /// 赌注
        /// </summary>
        public int Stake
        {
            get
            {
                // The order of checks decides overlaps. A triple above Ten is also all above Ten,
                // so it must be caught here before IsHunSangong.
                if (this.IsDaSangong)
                {
                    return 9;
                }
                else if (this.IsXiaoSangong)
                {
                    return 7;
                }
                else if (this.IsHunSangong)
                {
                    return 5;
                }
                else if (this.Points > 7)
                {
                    return 3;
                }
                return 1;
            }
        }
        public string SumPointsStr { get; set; }
        public long SumPoints { get; set; }
        public override string ToString()
        {
            string format = "[{0}][{1}][{2}][{3}][下注倍率:{4}]";
            if (this.IsDaSangong)
            {
                return string.Format(format, this.Cards[0], this.Cards[1], this.Cards[2], "大三公", this.Stake);
            }
            else if (IsXiaoSangong)
            {
                return string.Format(format, this.Cards[0], this.Cards[1], this.Cards[2], "小三公", this.Stake);
            }
            else if (this.IsHunSangong)
            {
                return string.Format(format, this.Cards[0], this.Cards[1], this.Cards[2], "混三公", this.Stake);
            }
            else if (this.Points >= 8)
            {
                return string.Format(format, this.Cards[0], this.Cards[1], this.Cards[2], "牌点:" + this.Points.ToString() + "。买飞机", this.Stake);
            }
            else
            {
                return string.Format(format, this.Cards[0], this.Cards[1], this.Cards[2], "牌点:" + this.Points.ToString() + "", this.Stake);
            }
        }

        public int CompareTo(object player)
        {
            Player p = player as Player;

            // The last clause holds only when both hands are all above Ten and neither is a
            // triple. When one of them is a triple, the checks below rank it first.
            if ((this.IsDaSangong && p.IsDaSangong) || (this.IsXiaoSangong && p.IsXiaoSangong) || (IsHunSangong && p.IsHunSangong && this.IsDaSangong == p.IsDaSangong))
            {
                return this.Cards[0].CompareTo(p.Cards[0]);
            }
            // Categories rank triple above Ten, then triple at or below Ten, then all above Ten.
            // Each pair of checks returns as soon as one side has the higher category.
            if (this.IsDaSangong)
            {
                return 1;
            }
            if (p.IsDaSangong)
            {
                return -1;
            }
            if (this.IsXiaoSangong)
            {
                return 1;
            }
            if (p.IsXiaoSangong)
            {
                return -1;
            }
            if (this.IsHunSangong)
            {
                return 1;
            }
            if (p.IsHunSangong)
            {
                return -1;
            }

            // Returns the raw difference, not just its sign: 9 points against 4 gives 5.
            int source = this.Points - p.Points;
            if (source != 0)
            {
                return source;
            }            
            // Equal points are broken by the number of cards above Ten.
            source = this.GongCount - p.GongCount;
            if (source != 0)
            {
                return source;
            }

            // The final tie-break is the first card, which is the highest card once Desc has run.
            return this.Cards[0].CompareTo(p.Cards[0]);
        }
    }
}
