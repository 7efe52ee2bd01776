/*
 * Nested helper classes of the plugin that carry state into per-item callbacks. Two notifier
 * classes read members of a dynamic item by names taken from the resource string table. When one
 * member is greater than zero, they append a localized text and two member values to a
 * StringBuilder. Four key-filter classes sort incoming strings: keys already in `keys` are
 * counted, and the rest are collected into `newks`. AdminRemovalContext checks a dynamic member
 * against the current group's cluster id and then against an expected id. Each dynamic operation
 * is bound once into a shared CallSiteCache field and reused on later calls, and callers must fill
 * the public fields before calling the methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tallenor.Framework.SDK;

using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;

namespace Tallenor.Qqunguanjia {
    #pragma warning disable 1591

    public partial class QqunguanjiaPlugin : Plugin {
        private sealed partial class CountNotifier {
            /// <summary>
            /// Runs the check at runtime. It reads the member named by table entry 20294 from
            /// `item`, compares it with 0, and turns the result into a bool through the IsTrue
            /// site. For example, a value of 3 gives 3 &gt; 0, so text is appended, while 0 or -2
            /// appends nothing. If `item` has no such member, the C# runtime binder throws
            /// RuntimeBinderException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void NotifyIfCountPositive(object item) {
                // The call site is created only on the first call and stored in a static cache
                // field, so later calls skip rebinding.
                if (CallSiteCache.IsTrueSite == null) {
                    CallSiteCache.IsTrueSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }
                // The `? :` chains create the GreaterThan site and the member-read site if they
                // are still null, then invoke them. The constant 0 is bound with its compile-time
                // int type.
                if (CallSiteCache.IsTrueSite.Target(CallSiteCache.IsTrueSite, (CallSiteCache.IndexGetSite == null ? (CallSiteCache.IndexGetSite = CallSite<Func<CallSite, object, int, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.GreaterThan, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null) }))) : CallSiteCache.IndexGetSite).Target(CallSiteCache.IndexGetSite, (CallSiteCache.ToStringSite == null ? (CallSiteCache.ToStringSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20294), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.ToStringSite).Target(CallSiteCache.ToStringSite, item), 0))) {
                    // Gets the localized text for key entry 20328. It then calls the method named
                    // by entry 20300 on the Builder field, passing that text, the member from
                    // entry 9228 and the member from entry 20294. The entry 20294 member is read a
                    // second time here, after the test.
                    string lang = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(20328));
                    (CallSiteCache.AppendStringSite == null ? (CallSiteCache.AppendStringSite = CallSite<Action<CallSite, StringBuilder, string, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, ResourceStrings.StringTable.GetString(20300), null, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.AppendStringSite).Target(CallSiteCache.AppendStringSite, this.Builder, lang, (CallSiteCache.GetPropertySite == null ? (CallSiteCache.GetPropertySite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(9228), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.GetPropertySite).Target(CallSiteCache.GetPropertySite, item), (CallSiteCache.SetPropertySite == null ? (CallSiteCache.SetPropertySite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20294), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.SetPropertySite).Target(CallSiteCache.SetPropertySite, item));
                }
            }
        }

        /// <summary>
        /// Repeats the CountNotifier check but writes into its own Output field, which the caller
        /// must assign before AppendLocalizedIfAny runs.
        /// </summary>
        private sealed class GroupCountNotifier {
            public StringBuilder Output;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void AppendLocalizedIfAny(object item) {
                // Although the field is called IsFalseSite, the site is bound to
                // ExpressionType.IsTrue. The branch below therefore runs when the comparison is
                // true, as in CountNotifier.
                if (CallSiteCache.IsFalseSite == null) {
                    CallSiteCache.IsFalseSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsTrue, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }
                // Reads member entry 20294 from `item` and tests it against 0. A value of 1
                // passes, and 0 or a negative value skips the append.
                if (CallSiteCache.IsFalseSite.Target(CallSiteCache.IsFalseSite, (CallSiteCache.IntIndexSite == null ? (CallSiteCache.IntIndexSite = CallSite<Func<CallSite, object, int, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.GreaterThan, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null) }))) : CallSiteCache.IntIndexSite).Target(CallSiteCache.IntIndexSite, (CallSiteCache.ConvertSite == null ? (CallSiteCache.ConvertSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20294), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.ConvertSite).Target(CallSiteCache.ConvertSite, item), 0))) {
                    // Appends with the same text key and arguments as CountNotifier. The
                    // differences are the target (Output) and the separate cache fields.
                    string lang = TallenorLanguage.GetLang(ResourceStrings.StringTable.GetString(20328));
                    (CallSiteCache.AppendFormatSite == null ? (CallSiteCache.AppendFormatSite = CallSite<Action<CallSite, StringBuilder, string, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, ResourceStrings.StringTable.GetString(20300), null, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.AppendFormatSite).Target(CallSiteCache.AppendFormatSite, this.Output, lang, (CallSiteCache.GetLengthSite == null ? (CallSiteCache.GetLengthSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(9228), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.GetLengthSite).Target(CallSiteCache.GetLengthSite, item), (CallSiteCache.InvokeSite == null ? (CallSiteCache.InvokeSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20294), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }))) : CallSiteCache.InvokeSite).Target(CallSiteCache.InvokeSite, item));
                }
            }
        }

        /// <summary>
        /// Per-element callback state for splitting a key list. `keys` and `newks` must be non-null
        /// before Collect is called, and `count` starts at whatever value the caller leaves in it.
        /// </summary>
        private sealed class MemberKeyFilter {
            public string[] keys;
            public int count;
            public List<string> newks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Collect(string k) {
                // Enumerable.Contains uses default string equality, which is ordinal and
                // case-sensitive. For example, with keys {"a","b"} and inputs "a", "c", "a", count
                // ends at 2 and newks holds ["c"]. A repeated new key is added to newks once per
                // occurrence.
                if (keys.Contains(k)) {
                    this.count++;
                    return;
                }
                newks.Add(k);
            }
        }

        /// <summary>
        /// Has the same fields and Collect logic as MemberKeyFilter, so changes to one are not
        /// reflected in the other.
        /// </summary>
        private sealed class KickoutKeywordEditor {
            public string[] keys;
            public int count;
            public List<string> newks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Collect(string k) {
                // A match only raises count and returns early, so matched keys never reach newks.
                if (keys.Contains(k)) {
                    this.count++;
                    return;
                }
                newks.Add(k);
            }
        }

        /// <summary>
        /// Has the same split-and-count behaviour as the other filters. Input "x" with keys {"x"}
        /// increments count, and input "y" adds "y" to newks.
        /// </summary>
        private sealed class GroupKeyFilter {
            public string[] keys;
            public int count;
            public List<string> newks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Collect(string k) {
                if (keys.Contains(k)) {
                    this.count++;
                    return;
                }
                newks.Add(k);
            }
        }

        /// <summary>
        /// Another copy of the same filter, with separate fields for its own caller.
        /// </summary>
        private sealed class SleepKeywordEditor {
            public string[] keys;
            public int count;
            public List<string> newks;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Collect(string k) {
                if (keys.Contains(k)) {
                    this.count++;
                    return;
                }
                // Reached only for keys not in `keys`, and order of arrival is kept in newks.
                newks.Add(k);
            }
        }

        /// <summary>
        /// ExpectedId and Context must both be set before MatchesCluster runs, because the method
        /// dereferences Context.Group.cluster.
        /// </summary>
        private sealed class AdminRemovalContext {
            public uint ExpectedId;
            public CommandState Context;

            /// <summary>
            /// Reads member entry 20354 from `member` and compares it with the group's cluster
            /// ExternalId. Only if that comparison is not false does it read member entry 20360 and
            /// compare it with ExpectedId. The two results are joined with a logical And, and the
            /// outcome is returned as a bool.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool MatchesCluster(object member) {
                if (CallSiteCache.IsNullSite == null) {
                    CallSiteCache.IsNullSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.Convert(CSharpBinderFlags.None, typeof(bool), typeof(QqunguanjiaPlugin)));
                }
                if (CallSiteCache.UintEqualSite == null) {
                    CallSiteCache.UintEqualSite = CallSite<Func<CallSite, object, uint, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
                }
                if (CallSiteCache.GetItemSite == null) {
                    CallSiteCache.GetItemSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20354), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }
                // The uint operand is bound with its compile-time type, so the comparison runs
                // against the dynamic value's runtime type. A null Context, Group or cluster
                // throws before any binding happens.
                object sameCluster = CallSiteCache.UintEqualSite.Target(CallSiteCache.UintEqualSite, CallSiteCache.GetItemSite.Target(CallSiteCache.GetItemSite, member), this.Context.Group.cluster.ExternalId);
                if (CallSiteCache.NotSite == null) {
                    CallSiteCache.NotSite = CallSite<Func<CallSite, object, bool>>.Create(Binder.UnaryOperation(CSharpBinderFlags.None, ExpressionType.IsFalse, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }
                object result = sameCluster;
                // Gives the same short-circuit as `&&`: when the cluster test is false, member
                // 20360 is never read, and `result` stays false.
                if (!CallSiteCache.NotSite.Target(CallSiteCache.NotSite, sameCluster)) {
                    if (CallSiteCache.AddSite == null) {
                        CallSiteCache.AddSite = CallSite<Func<CallSite, object, object, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.BinaryOperationLogical, ExpressionType.And, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                    }
                    if (CallSiteCache.UintCompareSite == null) {
                        CallSiteCache.UintCompareSite = CallSite<Func<CallSite, object, uint, object>>.Create(Binder.BinaryOperation(CSharpBinderFlags.None, ExpressionType.Equal, typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null) }));
                    }
                    if (CallSiteCache.GetValueSite == null) {
                        CallSiteCache.GetValueSite = CallSite<Func<CallSite, object, object>>.Create(Binder.GetMember(CSharpBinderFlags.None, ResourceStrings.StringTable.GetString(20360), typeof(QqunguanjiaPlugin), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                    }
                    // Example: cluster matches, the member value is 7 and ExpectedId is 7, so
                    // sameId is true. If ExpectedId is 8, sameId is false.
                    object sameId = CallSiteCache.UintCompareSite.Target(CallSiteCache.UintCompareSite, CallSiteCache.GetValueSite.Target(CallSiteCache.GetValueSite, member), this.ExpectedId);
                    // The site uses BinaryOperationLogical with And, which combines both dynamic
                    // results into the final truth value.
                    result = CallSiteCache.AddSite.Target(CallSiteCache.AddSite, sameCluster, sameId);
                }
                // Although the field is called IsNullSite, the site is a Convert-to-bool binding,
                // so the dynamic result becomes the method's bool return value.
                return CallSiteCache.IsNullSite.Target(CallSiteCache.IsNullSite, result);
            }
        }

        private sealed partial class ClusterHolder {
            /// <summary>
            /// Holds the same pair of values as AdminRemovalContext: an expected id and the command
            /// state it is checked against.
            /// </summary>
            public uint ExpectedId;
            public CommandState Context;
        }
    }

    #pragma warning restore 1591
}
