/*
 * Typed access to Resources.resx, the two strings of the rich-text settings editor.
 */
namespace Tallenor.Framework.Properties
{
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Tallenor.Framework.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>编辑框里列表项之间的分隔符（换行）</summary>
        internal static string PropertyGridRichText_EditValue_n => ResourceManager.GetString("PropertyGridRichText_EditValue_n", Culture);

        /// <summary>编辑框错误：</summary>
        internal static string PropertyGridRichText_EditValue_编辑框错误__ => ResourceManager.GetString("PropertyGridRichText_EditValue_编辑框错误__", Culture);
    }
}
