/*
 * String has value zero, so an unset SortType field sorts as strings.
 */
namespace Tallenor.Framework.Utils
{
    /// <summary>
    /// ListView排序类型
    /// </summary>
    public enum SortType
    {
        String = 0x00, //默认，字符串排序
        Value = 0x01, //数字排序
        DateTime = 0x02, //时间排序
    }
}
