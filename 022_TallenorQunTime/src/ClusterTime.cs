/*
 * Holds one group's record: id, name, end time, member count, admin QQ and notes. `ToString` gives
 * "Name[Id]", e.g. "abc[123]". `JavaScriptSerializer` skips `LastTime` because of `ScriptIgnore`.
 */
using System;
using System.Web.Script.Serialization;

namespace Tallenor.QunTime
{
   public class ClusterTime
    {
       public uint ExternalId { get; set; }
       public string ClusterName { get; set; }
       public DateTime EndTime { get; set; }
       public int gMaxMem { get; set; }
       public uint AdminQQ { get; set; }
       public string Comments { get; set; }

       [ScriptIgnore]
       public DateTime LastTime { get; set; }
       public override string ToString()
         {
             return string.Format("{0}[{1}]",ClusterName,ExternalId);
         }


    }
}
