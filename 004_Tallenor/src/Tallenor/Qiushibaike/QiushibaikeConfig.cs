/*
 * Settings edited by ConfigForm, which shows SendSleep in a box limited to 1–1000 and DownSleep in
 * one limited to 1–60.
 */
using System;
using System.Collections.Generic;
using Tallenor.Framework.SDK;

namespace Tallenor.Qiushibaike
{
    public class QiushibaikeConfig : PluginConfig
    {
        /// <summary>
        /// 圈ID
        /// </summary>
        public List<UInt32> ExternalIds { get; set; }

        public List<UInt32> Times { get; set; }

        public decimal SendSleep { get; set; }
        public decimal DownSleep { get; set; }

        public QiushibaikeConfig()
        {
            ExternalIds = new List<UInt32>();
            // Defaults to hours 9 through 20, twelve entries, with no ids selected.
            Times = new List<UInt32>(new UInt32[] { 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 });
            SendSleep = 10;
            DownSleep = 3;
        }
    }
}
