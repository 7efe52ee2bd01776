/*
 * Answers a stock lookup. It takes the code captured by the command, downloads a quote line from a
 * public quote service, and turns that line's '~'-separated fields into a labelled multi-line
 * summary. If the reply is unusable, or any step throws, it falls back to base.Process.
 */
namespace Tallenor.Bianmin
{
    using System;
    using System.Text;

    public class StockConfig : BaseConfig
    {
        public StockConfig()
        {
            this.Name = "Stock";
            // As a regex, this needs exactly one word token after the keyword or its Chinese
            // alias. For example, "stock 1872" puts "1872" in group 2.
            this.Command = @"^(stock|股票)\s+(\w+)$";
            this.Description = @"stock 1872; 股票查询";
        }

        public override string Process(string Message)
        {
            try
            {

                var stock = m.Groups[2].Value.Trim();
                var fd = $"http://qt.gtimg.cn/q={stock}";

                var wc = new Tallenor.Framework.Utils.HttpWebClient();

                var result = Encoding.Default.GetString(wc.DownloadData(fd));

                if (!string.IsNullOrWhiteSpace(result) && result.StartsWith("v_"))
                {
                    // Fields are picked by position. A reply "v_x~N~C~P~..." gives results[1] = N,
                    // results[2] = C and results[3] = P. A reply with fewer than 47 fields throws
                    // IndexOutOfRangeException, and the catch turns that into the fallback.
                    var results = result.Split('~');
                    return $"{results[1]}({results[2]}): \n当前价格: {results[3]} \n涨跌: {results[31]} \n涨跌(%): {results[32]} \n昨收: {results[4]} \n今开: {results[5]} \n最高: {results[33]} \n最低: {results[34]} \n成交(百万手): {results[36]} \n成交额(万元): {results[37]} \n涨停: {results[45]} \n跌停: {results[44]} \n周转(%): {results[38]} \n外盘(百万手): {results[46]} \n内盘(百万手): {results[43]} \n行业: {results[39]}";
                }
                else if(!string.IsNullOrWhiteSpace(result) && result.Contains("没有查到记录！"))
                {
                    // The no-record reply gets the default answer plus a suggestion line.
                    return base.Process(Message) + " \n你是否要找\"语音助手\"";
                }

            }
            catch (Exception ex)
            {
            }
            return base.Process(Message);
        }
    }
}
