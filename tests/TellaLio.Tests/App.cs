using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TellaLio.Tests
{
    /// <summary>
    /// Starts the program once, through Program.Main, on a UI thread of its own, and runs the
    /// tests' steps on that thread. A click that opens a modal dialog is given the answer to make
    /// in it, so that no dialog is left open.
    /// </summary>
    static class App
    {
        public static readonly Form1 Form = start();

        static Form1 start()
        {
            Form1 form = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    Application.Idle -= idle;
                    form = Application.OpenForms.OfType<Form1>().First();
                    shown.Set();
                };
                Application.Idle += idle;
                typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            if (!shown.WaitOne(TimeSpan.FromSeconds(60))) throw new TimeoutException("the main window did not open");
            return form;
        }

        /// <summary>
        /// Runs the step on the UI thread; what it throws is thrown here, and the program runs on.
        /// </summary>
        public static T Run<T>(Func<T> step)
        {
            Exception error = null;
            IAsyncResult result = Form.BeginInvoke((Func<T>)(() =>
            {
                try { return step(); }
                catch (Exception e) { error = e; return default(T); }
            }));
            if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(60))) throw new TimeoutException("a step did not end");
            T value = (T)Form.EndInvoke(result);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            return value;
        }

        public static void Run(Action step)
        {
            Run<object>(() => { step(); return null; });
        }

        public static T Find<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Clicks a button of the main window; answer, if given, acts in the dialog it opens. A
        /// dialog that does not open is not waited for: the answer goes when the click ends.
        /// </summary>
        public static void Click(string button, Action<Form> answer = null)
        {
            Exception error = null;
            Run(() =>
            {
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    timer.Tick += (s, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible);
                        if (dialog == null) return;
                        timer.Stop();
                        try { answer(dialog); }
                        catch (Exception failure) { error = failure; dialog.Close(); }
                    };
                    timer.Enabled = answer != null;
                    Find<Button>(button).PerformClick();
                }
            });
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Answers an open or save file dialog (Mono's own form) with the path.
        /// </summary>
        public static void ChooseFile(Form fileDialog, string path)
        {
            fileDialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)fileDialog.AcceptButton).PerformClick();
        }

        public static void Accept(Form dialog)
        {
            ((Button)dialog.AcceptButton).PerformClick();
        }

        /// <summary>
        /// A new path in the temporary folder with the given extension; the file holds the text
        /// if one is given, and does not exist otherwise.
        /// </summary>
        public static string TempFile(string extension, string text = null)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            if (text != null) File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Opens a readings file with the open-file button, as the user does.
        /// </summary>
        public static void OpenPlate(string path)
        {
            Click("addPlateButton", d => ChooseFile(d, path));
        }
    }
}
