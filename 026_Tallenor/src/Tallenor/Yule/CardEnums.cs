// 花色与点数: the suit and rank enums that Card, Poker and Player use (defined nowhere else).
// Rank runs 1..13 (Card.Number[Rank - 1], Ten = 10); Suit runs 1..4 (Poker deals (Suit)4..1).
namespace Tallenor.Yule
{
    public enum Suit
    {
        方块 = 1,
        梅花 = 2,
        红桃 = 3,
        黑桃 = 4
    }

    public enum Rank
    {
        Ace = 1, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten, Jack, Queen, King
    }
}
