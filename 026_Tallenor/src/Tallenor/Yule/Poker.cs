/*
 * Plays one round for a list of players. The constructor builds a deck, shuffles it and deals
 * three cards to each player. It then settles every pair of players by stake, writing each
 * player's net result to SumPoints and the sign-by-sign record to SumPointsStr.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tallenor.Yule
{
    public class Poker
    {
        private static Random r = new Random();
        public List<Card> Cards { get; set; }

        public Poker(SangongConfig c, List<Player> ps)
        {
            this.Cards = new List<Card>();
            // The deck is four suits times ranks MinCard to 13: MinCard 1 gives 52 cards, and
            // MinCard 9 gives 20.
            for (var i = 4; i > 0; i--)
            {
                for (var j = c.MinCard; j <= 13; j++)
                {
                    this.Cards.Add(new Card((Suit)i, (Rank)j));
                }
            }
            for (int i = 0; i < 3; i++)
            {
                // Each pass reorders the cards by a fresh random key, and the list is reshuffled
                // three times.
                this.Cards = Cards.OrderByDescending(a => r.Next(this.Cards.Count)).ToList();
            }

            var queue = new Queue<Card>(this.Cards);
            for (var i = 0; i < 3; i++)
            {
                for (var j = 0; j < ps.Count; j++)
                {
                    // Cards go out round-robin, one per player per pass. The deck must hold at
                    // least three cards per player, or Dequeue throws.
                    ps[j].AddCard(queue.Dequeue());
                }
            }
            ps.ForEach(p => p.Desc());

            for (var i = 0; i < ps.Count; i++)
            {
                var point = 0;
                for (var j = 0; j < ps.Count; j++)
                {
                    if (i == j) continue;
                    // A tie goes to the else branch, so player i pays j's stake unless i strictly
                    // wins.
                    if (ps[i].CompareTo(ps[j]) > 0)
                    {
                        point += ps[i].Stake;
                        ps[i].SumPointsStr += "+" + ps[i].Stake.ToString();
                    }
                    else
                    {
                        point -= ps[j].Stake;
                        ps[i].SumPointsStr += "-" + ps[j].Stake.ToString();
                    }
                }
                ps[i].SumPoints = point;
            }
        }
    }
}
