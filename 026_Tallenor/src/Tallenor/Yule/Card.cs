/*
 * Represents a playing card of one suit and rank. It can print itself as the suit name followed by
 * a rank label, score points, and sort by rank and then by suit.
 */
using System;

namespace Tallenor.Yule
{
    public class Card : IComparable
    {
        public readonly Suit Suit;
        public readonly Rank Rank;
        public static string[] Number = {
            "A","2","3","4","5","6","7","8","9","10","J","Q","K"
        };

        public override string ToString()
        {
            return this.Suit + Card.Number[(int)this.Rank - 1];
        }

        public int Point
        {
            get
            {
                // Ranks 10 and above score 0 and lower ranks score their own value, so a 7 scores
                // 7 and a K scores 0.
                if ((int)this.Rank >= 10) return 0;
                return (int)this.Rank;
            }
        }

        public int CompareTo(object card)
        {
            var c = card as Card;
            // Rank decides first, and suit only breaks ties between equal ranks.
            if (this.Rank != c.Rank) return (int)this.Rank - (int)c.Rank;
            return (int)this.Suit - (int)c.Suit;
        }

        public Card(Suit newSuit, Rank NewRank)
        {
            this.Suit = newSuit;
            this.Rank = NewRank;
        }
    }
}
