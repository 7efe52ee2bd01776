/*
 * Holds one draw's state as plain settable properties: a cluster, a member, a type, a number and a
 * text.
 */
using System;

namespace Tallenor.Yule
{
    public class ChouqianSession
    {
        public Tallenor.Framework.Entities.Cluster Cluster { get; set; }
        public Tallenor.Framework.Entities.ClusterMember Member { get; set; }
        public string Type { get; set; }
        public Int64 Number { get; set; }
        public string Text { get; set; }
    }
}
