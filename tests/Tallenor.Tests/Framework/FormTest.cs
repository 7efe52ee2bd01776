/*
 * Opens a plugin's window as the main window's 插件设置 button does (ShowForm shows it modally), hands it to the
 * test to change, and closes it, with any window it opens in turn.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Tallenor.Tests
{
    public static class FormTest
    {
        /// <summary>
        /// Runs show (e.g. plugin.ShowForm); the first window it opens goes to change, then each open window is closed
        /// every wait ms until show returns. Returns that first window (null: none opened).
        /// </summary>
        public static Form ShowAndClose(Func<bool> show, Action<Form> change = null, int wait = 300)
        {
            Form shown = null;
            EventHandler idle = (s, e) => shown = shown ?? Application.OpenForms.Cast<Form>().LastOrDefault();
            var timer = new Timer { Interval = wait };
            timer.Tick += (s, e) =>
            {
                idle(s, e);
                var open = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (open != null && open == shown && change != null)
                {
                    change(open);
                    change = null;
                }
                open?.Close();
            };
            Application.Idle += idle;
            timer.Start();
            show();
            timer.Stop();
            Application.Idle -= idle;
            return shown;
        }
    }
}
