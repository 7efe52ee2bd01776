/*
 * Stand-in routes for 006_TallenorBianmin: the weather forecast api.pc.zol.com.cn/Forecast/city_details/?city_name
 * answers {desc: "OK", data: {city, wendu, ganmao, forecast[{date, type, low, high, fengxiang, fengli}],
 * yesterday{date, type, low, high, fx, fl}}}, fixed by the city; the plugin asks for gzip and unzips the body.
 */
using System;
using System.Linq;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Bianmin()
        {
            Add("api.pc.zol.com.cn/Forecast/city_details/", r =>
            {
                var city = r.Query["city_name"];
                if (string.IsNullOrWhiteSpace(city))
                    return Json(new { desc = "invilad-citykey" });
                var random = new Random(Seed(city));
                var types = new[] { "晴", "多云", "阴", "小雨", "阵雨" };
                var winds = new[] { "北风", "南风", "东风", "西风" };
                var days = Enumerable.Range(-1, 6).Select(i =>
                {
                    var low = random.Next(-5, 20);
                    return new { date = DateTime.Today.AddDays(i).ToString("d日dddd", new System.Globalization.CultureInfo("zh-CN")), type = types[random.Next(types.Length)], low = "低温 " + low + "℃", high = "高温 " + (low + random.Next(3, 12)) + "℃", wind = winds[random.Next(winds.Length)], force = random.Next(1, 5) + "级" };
                }).ToArray();
                return Json(new
                {
                    desc = "OK",
                    data = new
                    {
                        city,
                        wendu = random.Next(-5, 30).ToString(),
                        ganmao = "各项气象条件适宜，发生感冒机率较低",
                        forecast = days.Skip(1).Select(d => new { d.date, d.type, d.low, d.high, fengxiang = d.wind, fengli = d.force }).ToArray(),
                        yesterday = new { days[0].date, days[0].type, days[0].low, days[0].high, fx = days[0].wind, fl = days[0].force },
                    },
                });
            });
        }
    }
}
