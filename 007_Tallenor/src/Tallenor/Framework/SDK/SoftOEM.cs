/*
 * Holds the branding and licence text shown by the program, exposed through a single shared
 * Instance that PluginConfig.Init<SoftOEM> creates when the class is first used. The constructor
 * supplies the starting values for every property.
 */
namespace Tallenor.Framework.SDK
{
    /// <summary>
    /// OEM配置
    /// </summary>
    public sealed class SoftOEM : PluginConfig
    {
        public static readonly SoftOEM Instance = PluginConfig.Init<SoftOEM> ("");
        /// <summary>
        /// 构造函数
        /// </summary>
        public SoftOEM()
        {
            // These assignments are the defaults a freshly constructed instance starts with. Skin,
            // SoftName, ICON and the licence text can be changed through the public setters.
            this.Skin = "Tallenor";
            this.Author = "Sample Workshop";
            this.SoftName = "SAMPLEBOT-DX";
            this.HomeUrl = "http://www.samplebot.example:8008";
            // With ShowLicence true, the Licenece text starts as the trial-version label.
            this.ShowLicence = true;
            this.Licenece = "试用版";
            this.ICON = null;
        }
        /// <summary>
        /// 皮肤
        /// </summary>
        public string Skin { get; set; }
        /// <summary>
        /// 开发者
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// 软件名称
        /// </summary>
        public string SoftName { get; set; }
        /// <summary>
        /// 官方网址
        /// </summary>
        public string HomeUrl { get; set; }
        /// <summary>
        /// 图标
        /// </summary>
        public string ICON { get; set; }
        /// <summary>
        /// 是否显示授权
        /// </summary>
        public bool ShowLicence { get; set; }
        /// <summary>
        /// 授权文本
        /// </summary>
        public string Licenece { get; set; }
    }
}
