/*
 * Converts a List<uint> to comma-separated text for display and parses edited text back with
 * Util.ToUintList.
 */
namespace Tallenor.Framework.Utils {
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System;
    public class ListUintConverter : System.ComponentModel.TypeConverter {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            // A value that is not a string reaches Util.ToUintList as null.
            return Util.ToUintList(value as string);
        }
        /// <summary>
        /// Ignores destinationType and always returns a string; a value that is not a
        /// List&lt;uint&gt; reaches string.Join as null, which throws ArgumentNullException.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
            return string.Join(",", value as List<uint>);
        }
        /// <summary>
        /// Claims every destination type, so every conversion request comes to ConvertTo.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
            return true;
        }
        /// <summary>
        /// Always throws, with a message telling the user to restart, save and reload the object
        /// after changing its structure.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
            throw new Exception("如果你修改了对象的结构，请重启保存，然后重新加载对象");
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            return true;
        }
    }
}
