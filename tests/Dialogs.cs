using System;
using System.Linq;
using System.Reflection;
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
        /// <summary>Calls show (which shows form modally), runs act once form is shown (with afterIdle, once
        /// the form's own idle work is done too), closes it if act left it open, and returns what show
        /// returned. An exception inside act is thrown here.</summary>
        public static T Run<T>(Form form, Func<T> show, Action act, bool afterIdle = false)
        {
            Exception error = null;
            Action step = () =>
            {
                try { act(); }
                catch (Exception ex) { error = ex; }
                if (form.Visible) form.Close();
            };
            EventHandler shown = null;
            shown = (s, e) =>
            {
                form.Shown -= shown;
                form.BeginInvoke((Action)(() =>
                {
                    if (!afterIdle) { step(); return; }
                    EventHandler idle = null;
                    idle = (s2, e2) => { Application.Idle -= idle; step(); };
                    Application.Idle += idle;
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
                Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>Answers the next message box with answer; the function returned gives its caption.</summary>
        public static Func<string> AnswerMessageBox(DialogResult answer)
        {
            string caption = null;
            Answer("MessageBoxForm", box => { caption = box.Text; box.DialogResult = answer; });
            return () => caption;
        }

        /// <summary>Answers the next open or save file dialog with fileNames, as typed in its file name box.</summary>
        public static void AnswerFileDialog(string fileNames)
        {
            Answer("DialogForm", dialog =>
            {
                dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileNames;
                ((Button)dialog.AcceptButton).PerformClick();
            });
        }

        /// <summary>Runs answer on the next form of type formType to open, from within its modal loop.</summary>
        public static void Answer(string formType, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == formType && f.Visible);
                if (form == null) return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>Clicks a control that has no PerformClick, such as a label.</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
