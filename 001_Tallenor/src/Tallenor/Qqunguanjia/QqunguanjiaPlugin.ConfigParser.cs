/*
 * Reads name/value settings out of a block of text and copies them onto a ClusterConfig object.
 * ParseClusterConfig walks the regex matches in order, takes group 1 as the setting name and group
 * 2 as its raw value, and stores the trimmed value in the matching property as text, an integer, a
 * flag or a uint list. Setting names, the pattern and the token meaning true all come from
 * ResourceStrings.StringTable. The config is changed in place and nothing is returned, so any
 * property whose name never appears keeps the value it held before the call.
 */
using System;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using System.Windows.Forms;
using Tallenor.Framework.Utils;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
namespace Tallenor.Qqunguanjia
{
	public partial class QqunguanjiaPlugin : Plugin
	{
		/// <summary>
		/// Fills config from text, one match at a time; config must not be null, since every
		/// recognised name dereferences it. A setting that appears twice is applied twice, so the
		/// later occurrence in the text wins.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ParseClusterConfig(ClusterConfig config, string text)
		{
			// The pattern from the string table has to capture the setting name in group 1 and its
			// value in group 2, because every case below reads exactly those two groups.
			Match match = Regex.Match(text, ResourceStrings.StringTable.GetString(12968));
			while (match.Success)
			{
				string value = match.Groups[1].Value;
				// The hash only narrows the choice to one case; the string comparison inside each
				// case still has to match, so a name that merely shares a hash with a known
				// setting falls through and is ignored.
				switch (StringHasher.ComputeStringHash(value))
				{
				case 3128254724u:
					if (value == ResourceStrings.StringTable.GetString(8636))
					{
						// Flag settings are true only when the trimmed value equals the token from
						// entry 8420 exactly, with case counted; any other value, including an
						// empty one, sets the flag to false rather than leaving it unchanged.
						config.Status = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 668119256u:
					if (value == ResourceStrings.StringTable.GetString(13062))
					{
						// int.Parse throws on a value that is not a whole number or does not fit
						// in an int. The exception leaves this method, so properties from earlier
						// matches stay set and later matches are never applied.
						config.FirstTime = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 3482284749u:
					if (value == ResourceStrings.StringTable.GetString(13080))
					{
						config.HelloMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 3531735174u:
					if (value == ResourceStrings.StringTable.GetString(13094))
					{
						config.HelloEmail = match.Groups[2].Value.Trim();
					}
					break;
				case 2442217625u:
					if (value == ResourceStrings.StringTable.GetString(13110))
					{
						config.HelloTempMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 3535627266u:
					if (value == ResourceStrings.StringTable.GetString(5198))
					{
						config.ExitMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 2467654264u:
					if (value == ResourceStrings.StringTable.GetString(13128))
					{
						config.Admin0Msg = match.Groups[2].Value.Trim();
					}
					break;
				case 3495745652u:
					if (value == ResourceStrings.StringTable.GetString(13142))
					{
						config.Admin1Msg = match.Groups[2].Value.Trim();
					}
					break;
				case 840692298u:
					if (value == ResourceStrings.StringTable.GetString(13156))
					{
						config.ModifyCard = match.Groups[2].Value.Trim();
					}
					break;
				case 3800447530u:
					if (value == ResourceStrings.StringTable.GetString(13172))
					{
						config.ValidateCardTime = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 4207638838u:
					if (value == ResourceStrings.StringTable.GetString(13190))
					{
						config.CardPattern = match.Groups[2].Value.Trim();
					}
					break;
				case 3381277765u:
					if (value == ResourceStrings.StringTable.GetString(13202))
					{
						config.CardOK = match.Groups[2].Value.Trim();
					}
					break;
				case 2967926260u:
					if (value == ResourceStrings.StringTable.GetString(13218))
					{
						config.CardError = match.Groups[2].Value.Trim();
					}
					break;
				case 3449387037u:
					if (value == ResourceStrings.StringTable.GetString(13234))
					{
						config.KickoutBlack = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 3791204913u:
					if (value == ResourceStrings.StringTable.GetString(13256))
					{
						// Keyword lists are trimmed of whitespace first and then of leading and
						// trailing '|' characters, so " |a|b| " becomes "a|b"; separators inside
						// the list are kept.
						config.KeywordsKickout = match.Groups[2].Value.Trim().Trim(new char[]
						{
							'|'
						});
					}
					break;
				case 429537064u:
					if (value == ResourceStrings.StringTable.GetString(13270))
					{
						config.KeywordsSilence = match.Groups[2].Value.Trim().Trim(new char[]
						{
							'|'
						});
					}
					break;
				case 3124425098u:
					if (value == ResourceStrings.StringTable.GetString(13284))
					{
						config.KeywordsSilenceTime = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 3977393u:
					if (value == ResourceStrings.StringTable.GetString(13302))
					{
						config.ExitBlack = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 2700461941u:
					if (value == ResourceStrings.StringTable.GetString(13324))
					{
						config.KeywordsWarn = match.Groups[2].Value.Trim().Trim(new char[]
						{
							'|'
						});
					}
					break;
				case 2413719497u:
					if (value == ResourceStrings.StringTable.GetString(13338))
					{
						config.SleepKeywords = match.Groups[2].Value.Trim().Trim(new char[]
						{
							'|'
						});
					}
					break;
				case 2603039622u:
					if (value == ResourceStrings.StringTable.GetString(13356))
					{
						config.SleepMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 2452092327u:
					if (value == ResourceStrings.StringTable.GetString(13374))
					{
						config.SleepKickout = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 3512585397u:
					if (value == ResourceStrings.StringTable.GetString(13390))
					{
						config.SleepUserKick = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 270118808u:
					if (value == ResourceStrings.StringTable.GetString(13406))
					{
						config.SleepTimeout = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 1975706955u:
					if (value == ResourceStrings.StringTable.GetString(6084))
					{
						config.KeywordsWarnMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 3610228813u:
					if (value == ResourceStrings.StringTable.GetString(6188))
					{
						config.WarnCount = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 1612327937u:
					if (value == ResourceStrings.StringTable.GetString(6224))
					{
						config.KickoutMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 265028204u:
					if (value == ResourceStrings.StringTable.GetString(13420))
					{
						config.QQAge = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 2403461883u:
					if (value == ResourceStrings.StringTable.GetString(13436))
					{
						config.QQLevel = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 3987009143u:
					if (value == ResourceStrings.StringTable.GetString(13456))
					{
						config.Credit = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 2766581825u:
					if (value == ResourceStrings.StringTable.GetString(13476))
					{
						config.AutoAgree = match.Groups[2].Value.Trim();
					}
					break;
				case 3300054740u:
					if (value == ResourceStrings.StringTable.GetString(13496))
					{
						config.AutoAgreeMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 168414686u:
					if (value == ResourceStrings.StringTable.GetString(13512))
					{
						// The trimmed text is handed to Util.ToUintList and the list it returns
						// replaces Repeat as a whole.
						config.Repeat = Util.ToUintList(match.Groups[2].Value.Trim());
					}
					break;
				case 1983592632u:
					if (value == ResourceStrings.StringTable.GetString(6622))
					{
						config.RepeatMsg = match.Groups[2].Value.Trim();
					}
					break;
				case 3212722161u:
					if (value == ResourceStrings.StringTable.GetString(13528))
					{
						config.GenderCode = match.Groups[2].Value.Trim();
					}
					break;
				case 1691592411u:
					if (value == ResourceStrings.StringTable.GetString(13540))
					{
						config.Query = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 859058986u:
					if (value == ResourceStrings.StringTable.GetString(9998))
					{
						// This name and the one checked under the next case both write
						// DisableUpdateCard, so when both appear, whichever comes later in the
						// text decides the flag.
						config.DisableUpdateCard = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 3110483913u:
					if (value == ResourceStrings.StringTable.GetString(13552))
					{
						config.DisableUpdateCard = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 459670812u:
					if (value == ResourceStrings.StringTable.GetString(13568))
					{
						config.CardRestore = (match.Groups[2].Value.Trim() == ResourceStrings.StringTable.GetString(8420));
					}
					break;
				case 2099189520u:
					if (value == ResourceStrings.StringTable.GetString(13584))
					{
						config.CardSilence = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 2708174196u:
					if (value == ResourceStrings.StringTable.GetString(13600))
					{
						config.MsgCount = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				case 1638812242u:
					if (value == ResourceStrings.StringTable.GetString(13616))
					{
						config.SilenceTime = int.Parse(match.Groups[2].Value.Trim());
					}
					break;
				// Names this switch does not recognise are skipped without error, so text with
				// extra settings still parses.
				default:
					break;
				}
				// Moving to the next match is the loop's only step forward, and the loop ends when
				// no match remains. An input with no matches leaves config untouched.
				match = match.NextMatch();
			}
		}
	}
}
