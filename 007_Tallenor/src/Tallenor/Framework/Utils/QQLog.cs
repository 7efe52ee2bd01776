/*
 * Appends timestamped messages and exception reports to one text file per day. Both entry points
 * share a lock, the current day and the file path. The first call on a new day builds a new path
 * and writes a header line before its entry. A failure while writing a message is passed to Error,
 * which does not catch its own failures.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Ionic.Zip;
using StringResources;
namespace Tallenor.Framework.Utils
{
	public static class QQLog
	{
		private static readonly object syncRoot = new object();
		/// <summary>
		/// It starts at 0, which no day of the month equals, so the first call always picks a file.
		/// </summary>
		private static int currentDay = 0;
		private static string logFile = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Write(string format, params object[] p)
		{
			try
			{
				lock (syncRoot)
				{
					DateTime now = DateTime.Now;
					if (now.Day != currentDay)
					{
						currentDay = now.Day;
						logFile = Path.Combine(Util.MapPath(StringTable.GetString(15686), true), now.ToString(StringTable.GetString(15696)) + StringTable.GetString(15716));
						File.AppendAllText(logFile, now.ToString() + StringTable.GetString(15728));
					}
					// Without arguments the text is written as is, so braces in a plain message
					// cannot make string.Format throw.
					if (p.Length > 0)
					{
						File.AppendAllText(logFile, now.ToString() + StringTable.GetString(3802) + string.Format(format, p) + StringTable.GetString(3838));
					}
					else
					{
						File.AppendAllText(logFile, now.ToString() + StringTable.GetString(3802) + format + StringTable.GetString(3838));
					}
				}
			}
			catch (Exception ex)
			{
				Error(StringTable.GetString(15816), ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Error(Exception ex, string format, params object[] args)
		{
			if (args.Length > 0)
			{
				Error(string.Format(format, args), ex);
				return;
			}
			Error(format, ex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Error(object source, Exception ex)
		{
			lock (syncRoot)
			{
				DateTime now = DateTime.Now;
				if (now.Day != currentDay)
				{
					currentDay = now.Day;
					logFile = Path.Combine(Util.MapPath(StringTable.GetString(15686), true), now.ToString(StringTable.GetString(15696)) + StringTable.GetString(15716));
					File.AppendAllText(logFile, now.ToString() + StringTable.GetString(15728));
				}
				// One entry holds the time, the source's text, the exception message and its stack
				// trace.
				File.AppendAllText(logFile, string.Format(StringTable.GetString(15830), new object[] { now, source, ex.Message, ex.StackTrace }));
			}
		}
	}
}
