/*
 * Sets only the inherited name, enabled status and description for a daily random-content service.
 */
using Tallenor.Framework.Utils;
using System.ComponentModel;

namespace Tallenor.Yule
{
    public class RandFileConfig : BaseConfig
    {
        public RandFileConfig()
        {
            Name = "日常随机服务";
            Status = true;
            Description = "此功能提供一些日常随机服务，背单词、美文等";
        }
    }
}
