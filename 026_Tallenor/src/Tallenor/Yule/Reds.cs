/*
 * Holds one red packet sent in a group: it records who sent it and with what settings, splits the
 * amount into a queue of shares by type, and hands those shares out one per Get call. SumPoint
 * checks a request ahead of construction and returns the total it costs, or 0 when the count and
 * amount don't fit the type. The constructor fills Red in the order shares will be claimed. Get
 * and RedCount share a lock on the instance, and each successful Get records the claimant as a
 * RedItem in items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tallenor.Framework;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Entities;
using Tallenor.Framework.Utils;

namespace Tallenor.Yule
{
    /// <summary>
    /// 每一个红包的保存单元.
    /// </summary>
    public class Reds
    {
        /// <summary>
        /// 发红包当时的群.
        /// </summary>
        public Cluster cluster { get; set; }
        /// <summary>
        /// 发红包时群的成员.
        /// </summary>
        public ClusterMember member { get; set; }
        /// <summary>
        /// 具体的红包队列保存.
        /// </summary>
        public Queue<Int64> Red { get; set; }
        /// <summary>
        /// 红包总金额.
        /// </summary>
        public Int64 Sum { get; private set; }
        public int caiCount { get; set; }

        /// <summary>
        /// 计算红包金额的具体计算方法.
        /// </summary>
        /// <param name="type">红包的类型.</param>
        /// <param name="count">红包的数量.</param>
        /// <param name="point">红包金额.</param>
        /// <returns>红包金额.</returns>
        public static Int64 SumPoint(string type, int count, Int64 point)
        {
            // A zero or negative count or amount, or any type not listed below, yields 0.
            if (count > 0 && point > 0)
            {
                if (type == "普通")
                {
                    // "普通" needs the amount strictly above the count, so count 5 with amount 5
                    // gives 0.
                    if (count > 0 && point > count)
                        return point;
                    else
                        return 0;
                }
                else if (type == "口令")
                {
                    // "口令" gives every share the full amount, so count 5 with amount 20 costs 100.
                    return point * count;
                }
                else if (type == "拼手气" || type == "运气王")
                {
                    // Here equal values pass: count 5 with amount 5 returns 5.
                    if (point >= count)
                        return point;
                    else
                        return 0;
                }
            }
            return 0;
        }
        /// <summary>
        /// 方法初始化.
        /// </summary>
        /// <param name="e">事件基类.</param>
        /// <param name="c">红包配置.</param>
        /// <param name="type">红包类型.</param>
        /// <param name="count">红包数量.</param>
        /// <param name="point">红包金额.</param>
        public Reds(ReceiveClusterIMQQEventArgs e, RedConfig c, string type, int count, Int64 point)
        {
            this.ReceiveArgs = e;
            this.Config = c;
            this.cluster = e.Cluster;
            this.member = e.ClusterMember;
            this.type = type;
            this.count = count;
            this.point = point;
            this.beginTime = DateTime.Now;

            //红包队列初始化.
            this.items = new List<RedItem>();
            //拿数据(红包)初始化.
            List<Int64> re = new List<long>();
            //根据不同的红包类型分别分配.
            if (type == "普通")
            {
                // This branch adds nothing to re, so Red starts empty and Get returns null at
                // once.
                this.Sum = Util.Random.Next(count, (int)point);
            }
            else if (type == "口令")
            {
                this.Sum = point * count;
                for (int m = 0; m < count; m++)
                {
                    re.Add(point);
                }
            }
            else if (type == "拼手气")
            {
                this.Sum = point;
                long TotalSum = 0;
                //分配红包.
                Random r = new Random();
                for (int i = 1; i <= count; i++)
                {
                    // The last share takes whatever is left, so the shares add up exactly to
                    // point.
                    if (i == count)
                    {
                        long a = point - TotalSum;
                        re.Add(a);
                        TotalSum += a;
                    }
                    else
                    {
                        int divisor = count - i;
                        // Halving the divisor once more than two shares remain raises the cap,
                        // letting early shares grow larger than an even split.
                        if (divisor > 2)
                        {
                            divisor = divisor / 2;
                        }
                        // Reserves count - i units for the shares still to come, then caps this
                        // share at that remainder divided by divisor; e.g. count 3, amount 10: i=1
                        // gives divisor 2, mc 1 + 8/2 = 5 and a share in 1..4, say 3; i=2 gives
                        // divisor 1, mc 1 + (10-3-1) = 7 and a share in 1..6, say 4; the last
                        // share is 10-7 = 3.
                        Int64 mc = point - TotalSum - (count - i);
                        mc = 1 + (mc / divisor);
                        int rr = r.Next(1, (int)mc);
                        re.Add(rr);
                        TotalSum += rr;
                    }
                }
                // Ordering by a fresh random key shuffles the shares, so claim order doesn't
                // follow generation order.
                re = re.OrderBy(res => r.Next()).ToList();
            }
            else if (type == "运气王")
            {
                this.Sum = point;
                long TotalSum = 0;
                //分配红包.
                Random r = new Random();
                for (int i = 1; i <= count; i++)
                {
                    if (i == count)
                    {
                        long a = point - TotalSum;
                        re.Add(a);
                        TotalSum += a;
                    }
                    else
                    {
                        int divisor = count - i;
                        if (divisor > 2)
                        {
                            divisor = divisor / 2;
                        }
                        // Same split as the "拼手气" branch above; only the final ordering differs.
                        Int64 mc = point - TotalSum - (count - i);
                        mc = 1 + (mc / divisor);
                        int rr = r.Next(1, (int)mc);
                        re.Add(rr);
                        TotalSum += rr;
                    }
                }
                // Sorted largest first, so the first claimant gets the biggest share.
                re = re.OrderByDescending(res => res).ToList();
            }
            else
            {
                // Any other type string aborts construction with an exception.
                throw new Exception("未知的红包类型.");
            }
            //现在队列数据为从响应时间对着的红包数据.
            this.Red = new Queue<Int64>(re);
        }

        /// <summary>
        /// 给出一个红包.
        /// </summary>
        /// <returns></returns>
        public RedItem Get(ClusterMember member)
        {
            // The lock keeps two claimants from dequeuing the same share and guards the shared
            // items list.
            lock (this)
            {
                if (this.Red.Count > 0)
                {
                    RedItem ri = new RedItem { member = member, Point = this.Red.Dequeue(), time = DateTime.Now };
                    this.items.Add(ri);
                    return ri;
                }
            }
            // Null means the packet has no shares left.
            return null;
        }
        /// <summary>
        /// 还剩下多少红包.
        /// </summary>
        /// <returns></returns>
        public int RedCount()
        {
            // Takes the same lock as Get, so the count is never read in the middle of a dequeue.
            lock (this)
            {
                return this.Red.Count;
            }
        }

        /// <summary>
        /// 红包当时的配置参数.
        /// </summary>
        public RedConfig Config { get; set; }
        /// <summary>
        /// 事件参数.
        /// </summary>
        public ReceiveClusterIMQQEventArgs ReceiveArgs { get; set; }
        /// <summary>
        /// 红包类型.
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 红包数量.
        /// </summary>
        public int count { get; set; }
        /// <summary>
        /// 红包金额.
        /// </summary>
        public Int64 point { get; set; }
        /// <summary>
        /// 红包开始时间.
        /// </summary>
        public DateTime beginTime { get; set; }
        /// <summary>
        /// 领取红包的人的队列.
        /// </summary>
        public List<RedItem> items { get; set; }
    }
    /// <summary>
    /// 红包子项.
    /// </summary>
    public class RedItem
    {
        public ClusterMember member { get; set; }
        public DateTime time { get; set; }
        public long Point { get; set; }
    }
}
