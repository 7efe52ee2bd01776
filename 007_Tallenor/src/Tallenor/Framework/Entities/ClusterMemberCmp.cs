/*
 * Orders group members by a field chosen at construction, for any consumer of IComparer such as
 * List.Sort. Key names the field without regard to case, and Sort set to true reverses the order.
 */
using System;
using System.Collections.Generic;

namespace Tallenor.Framework.Entities
{
    public class ClusterMemberCmp : IComparer<ClusterMember>
    {
        public string Key { get; set; }
        public bool Sort { get; set; }

        public ClusterMemberCmp(string Key, bool Sort)
        {
            this.Key = Key;
            this.Sort = Sort;
        }
        public int Compare(ClusterMember m1, ClusterMember m2)
        {
            // Swapping the arguments, instead of negating the result, gives descending order.
            if (this.Sort)
            {
                ClusterMember a = m1;
                m1 = m2;
                m2 = a;
            }
            // Key is upper-cased before matching, so "nick" selects NICK. A null Key throws
            // NullReferenceException. An unknown key falls back to comparing QQ numbers.
            switch (this.Key.ToUpper())
            {
                case "NICK":
                    return string.Compare(m1.Nick, m2.Nick);
                case "GENDER":
                    // Gender compares by the text of the enum name, not by its numeric value.
                    return m1.Gender.ToString().CompareTo(m2.Gender.ToString());
                case "CARD":
                    return string.Compare(m1.Card, m2.Card);
                case "LASTTIME":
                    // Missing values count as the type's default: a null LastTime sorts as
                    // DateTime.MinValue and a null Points as 0. For BLACK and ADMIN, false sorts
                    // before true.
                    return m1.LastTime.GetValueOrDefault().CompareTo(m2.LastTime.GetValueOrDefault());
                case "JOINTIME":
                    return m1.JoinTime.GetValueOrDefault().CompareTo(m2.JoinTime.GetValueOrDefault());
                case "BLACK":
                    return m1.Black.GetValueOrDefault().CompareTo(m2.Black.GetValueOrDefault());
                case "POINTS":
                    return m1.Points.GetValueOrDefault().CompareTo(m2.Points.GetValueOrDefault());
                case "LEVEL":
                    return m1.Level.GetValueOrDefault().CompareTo(m2.Level.GetValueOrDefault());
                case "ADMIN":
                    return m1.IsAdmin().CompareTo(m2.IsAdmin());
                case "AGE":
                    return m1.QAge.CompareTo(m2.QAge);
                default:
                    return m1.QQ.CompareTo(m2.QQ);
            }
        }
    }
}
