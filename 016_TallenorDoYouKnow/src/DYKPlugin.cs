/*
 * Start loads the settings and starts a one-second timer whose tick posts at most once per
 * configured hour. Each new hour advances and saves the rotation index, then sends that entry to
 * the chosen groups with a one-second pause between sends. Stop disposes and nulls the timer,
 * which the send loops check to end a round early.
 */
using System;
using System.Linq;
using System.Threading;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using ResourceStrings;

namespace Tallenor.DoYouKnow
{
	public class DYKPlugin : Plugin
	{
		public DYKConfig config;

		private Timer timer;

		private int lastHour;

		public DYKPlugin()
		{
			base.PluginName = StringTable.GetString(1118);
			base.Description = StringTable.GetString(1130);
		}

		public override bool Start()
		{
			lastHour = DateTime.Now.Hour;
			config = PluginConfig.Init<DYKConfig>("");
			timer = new Timer(OnTimer, null, 0, 1000);
			return base.Start();
		}

		public override bool Stop()
		{
			if (timer != null)
			{
				timer.Dispose();
			}
			timer = null;
			return base.Stop();
		}

		public override bool ShowForm()
		{
			using (var form = new FormConfig(config, StringTable.GetString(1118))) form.ShowDialog();
			return base.ShowForm();
		}

		private void OnTimer(object state)
		{
			int hour = DateTime.Now.Hour;
			if (config.Content.Count > 0 && config.Hours.Contains(hour) && lastHour != hour)
			{
				// Set before the slow send round, so overlapping timer ticks treat this hour as
				// handled.
				lastHour = hour;
				// Advanced before reading, e.g. with 2 entries and Index 1 it becomes 2 and wraps
				// to 0.
				config.Index++;
				if (config.Index >= config.Content.Count)
				{
					config.Index = 0;
				}
				config.Save();
				// Entries equal to this string-table value use up their turn in the rotation but
				// are not posted.
				if (!(config.Content[config.Index] == StringTable.GetString(1194)))
				{
					if (config.SendAll)
					{
						foreach (Cluster item in base.User.Clusters.OrderByDescending((Cluster c) => c.members.Count()).ToList())
						{
							if (!config.ExternalIds.Contains(item.ExternalId) && timer != null)
							{
								SendClusterMessage(item.ExternalId, config.Content[config.Index], null);
								Thread.Sleep(1000);
							}
						}
					}
					else
					{
						config.ExternalIds.ForEach(delegate(uint ext)
						{
							if (timer != null)
							{
								SendClusterMessage(ext, config.Content[config.Index], null);
								Thread.Sleep(1000);
							}
						});
					}
				}
			}
		}
	}
}
