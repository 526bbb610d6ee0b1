using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Drives real forms: shows them, runs a step once they are up, answers message boxes.</summary>
    internal static class Dialogs
    {
        /// <summary>Calls show (which shows form modally), runs act once form is shown, closes it if act
        /// left it open, and returns what show returned. An exception inside act is thrown here.</summary>
        public static T Run<T>(Form form, Func<T> show, Action act)
        {
            Exception error = null;
            EventHandler shown = null;
            shown = (s, e) =>
            {
                form.Shown -= shown;
                form.BeginInvoke((Action)(() =>
                {
                    try { act(); }
                    catch (Exception ex) { error = ex; }
                    if (form.Visible) form.Close();
                }));
            };
            form.Shown += shown;
            T result = show();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Processes events until done holds or the time runs out; returns done's last answer.</summary>
        public static bool WaitFor(Func<bool> done, int milliseconds = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>Answers the next message box with answer; the function returned gives its caption.</summary>
        public static Func<string> AnswerMessageBox(DialogResult answer)
        {
            string text = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                timer.Stop();
                text = box.Text;
                box.DialogResult = answer;
            };
            timer.Start();
            return () => text;
        }
    }
}
