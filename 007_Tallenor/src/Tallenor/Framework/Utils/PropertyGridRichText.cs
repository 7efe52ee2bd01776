/*
 * A drop-down editor for a PropertyGrid that shows a value in a multiline text box. It handles
 * strings and lists of uint, int, long, double, string and string[]. Lists are turned into text,
 * edited, then parsed back by the matching Util helper. Any other type, or a failure, leaves the
 * property's value unchanged.
 */
namespace Tallenor.Framework.Utils {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using Tallenor.Framework.Properties;
    public class PropertyGridRichText : System.Drawing.Design.UITypeEditor {
        /// <summary>
        /// DropDown makes the grid show an arrow button that opens the editor below the property.
        /// </summary>
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            try {
                // The service is absent when no PropertyGrid hosts the edit; the method then
                // returns the value unchanged.
                var edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (edSvc != null) {
                    // Word wrap is off and both scroll bars are on, so each list entry stays on
                    // its own unbroken line.
                    using (var str_style = new TextBox {
                        Multiline = true,
                        WordWrap = false,
                        AcceptsReturn = true,
                        ScrollBars = ScrollBars.Both,
                        Height = 200
                    }) {
                    // A null value matches none of these type checks and is returned as it is.
                    if (value is string) {
                        str_style.Text = value.ToString();
                        // DropDownControl blocks until the drop-down closes, so Text read
                        // afterwards holds the user's edit.
                        edSvc.DropDownControl(str_style);
                        return str_style.Text;
                    }
                    if (value is List<uint>) {
                        var int_list = value as List<uint>;
                        if (int_list != null) {
                            // Numbers are comma-separated, e.g. 1, 2, 3 becomes "1,2,3"; how
                            // invalid entries in the edited text are handled is decided by
                            // Util.ToUintList.
                            str_style.Text = string.Join(",", int_list);
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToUintList(str_style.Text);
                    }
                    if (value is List<int>) {
                        var int_list = value as List<int>;
                        if (int_list != null) {
                            str_style.Text = string.Join(",", int_list);
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToIntList(str_style.Text);
                    }
                    if (value is List<long>) {
                        var int_list = value as List<long>;
                        if (int_list != null) {
                            str_style.Text = string.Join(",", int_list);
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToLongList(str_style.Text);
                    }
                    if (value is List<double>) {
                        var int_list = value as List<double>;
                        if (int_list != null) {
                            str_style.Text = string.Join(",", int_list);
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToDoubleList(str_style.Text);
                    }
                    if (value is List<string>) {
                        var int_list = value as List<string>;
                        if (int_list != null) {
                            // Strings are joined with a separator taken from the resources instead
                            // of the comma used for number lists.
                            str_style.Text = string.Join(Resources.PropertyGridRichText_EditValue_n, int_list);
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToStringList(str_style.Text);
                    }
                    if (value is List<string[]>) {
                        var int_list = value as List<string[]>;
                        if (int_list != null) {
                            var sb = new StringBuilder();
                            // Each array becomes one line of tab-joined items, as ToStringArrList
                            // reads them back, e.g. {"a","b"} and {"c"} become "a\tb" and "c" on two
                            // lines; Trim drops the final line break.
                            int_list.ForEach(t => { sb.AppendFormat("{0}{1}", string.Join("\t", t), Environment.NewLine); });
                            str_style.Text = sb.ToString().Trim();
                        }
                        edSvc.DropDownControl(str_style);
                        return Util.ToStringArrList(str_style.Text);
                    }
                    }
                }
            } catch (Exception ex) {
                // Exceptions are written to the console and the original value is kept, so the
                // grid's property does not change.
                Console.WriteLine(Resources.PropertyGridRichText_EditValue_编辑框错误__ + ex.Message);
                return value;
            }
            return value; // can't edit, return current value
        }
    }
}
