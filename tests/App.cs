// Runs the program's main form as Program.Main does (Application.Run on an STA thread with its own message
// loop) on the balance stand-in, and lets a test read and drive it from outside.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrameTia;

namespace BrameTia.Tests
{
    public sealed class App : IDisposable
    {
        /// <summary>
        /// Named by user so that test runs of different users on one machine don't share the file.
        /// </summary>
        public static readonly string LoadFile = Path.Combine(Path.GetTempPath(), "brametia-load-" + Environment.UserName + ".txt");

        public AppForm Form;
        private readonly Thread Ui;

        /// <summary>Starts the program with this many stand-in balances and these loads on their pans (grams).</summary>
        public App(int Balances, params double[] Loads) : this(null, Balances, Loads)
        {
        }

        /// <summary>The same, with Prepare done to the form before it loads.</summary>
        public App(Action<AppForm> Prepare, int Balances, params double[] Loads)
        {
            Environment.SetEnvironmentVariable("BRAMETIA_BALANCES", Balances.ToString());
            Environment.SetEnvironmentVariable("BRAMETIA_LOAD", LoadFile);
            // With no loads given, one pan at 0 g.
            Load(Loads.Length == 0 ? new[] { 0.0 } : Loads);
            Ui = new Thread(() =>
            {
                var form = new AppForm();
                Prepare?.Invoke(form);
                Form = form;
                Application.Run(Form);
            });
            // Windows Forms needs a single-threaded apartment, as Program.Main gives it.
            Ui.SetApartmentState(ApartmentState.STA);
            Ui.Start();
            // The order of the && matters: Field invokes on the form, so it may run only once the
            // form exists and has a handle.
            Until(() => Form != null && Form.IsHandleCreated && Form.Visible && Field<Thread>("ThreadAppUser") != null);
        }

        public static void Load(params double[] Grams)
        {
            // Invariant culture keeps the decimal point a dot in any locale; one load a line.
            File.WriteAllLines(LoadFile, Array.ConvertAll(Grams, g => g.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        public T Do<T>(Func<T> Read) => (T)Form.Invoke(Read);

        public void Do(Action Act) => Form.Invoke(Act);

        /// <summary>A private member of the form, read on its thread.</summary>
        public T Field<T>(string Name) => Do(() => (T)typeof(AppForm).GetField(Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form));

        public string Text(string Control) => Do(() => Field<Control>(Control).Text);

        public string Item(string MenuItem) => Do(() => Field<ToolStripItem>(MenuItem).Text);

        public void Click(string MenuItemOrButton) => Do(() =>
        {
            object control = Field<object>(MenuItemOrButton);
            if (control is ToolStripItem item) item.PerformClick();
            else ((Button)control).PerformClick();
        });

        /// <summary>Clicks, waits for the message that the click shows and closes it.</summary>
        public void ClickAndCloseMessage(string MenuItemOrButton)
        {
            // BeginInvoke, not Invoke, because the click shows a modal message that holds the UI
            // thread until it closes, so Invoke would wait forever.
            Form.BeginInvoke(new Action(() => Click(MenuItemOrButton)));
            Form message = null;
            Until(() => (message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Visible)) != null);
            Do(() => message.Close());
        }

        /// <summary>Raises a protected event method (OnMouseUp, OnMouseClick, OnKeyDown...) of a control, as a user's action does.</summary>
        public void Raise(string Control, string Method, EventArgs Args) => Do(() =>
        {
            object control = Field<object>(Control);
            // The method is found by the exact type of Args, for example MouseEventArgs for
            // OnMouseUp.
            control.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { Args.GetType() }, null).Invoke(control, new object[] { Args });
        });

        public static MouseEventArgs Mouse(MouseButtons Button) => new MouseEventArgs(Button, 1, 5, 5, 0);

        public void Until(Func<bool> Condition, int Seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(Seconds);
            // Before the form has a handle, Invoke cannot run, so the condition is checked on this
            // thread.
            while (!(Form != null && Form.IsHandleCreated ? Do(Condition) : Condition()))
            {
                if (DateTime.Now > end) throw new TimeoutException("the program did not come to the expected state");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            if (Form.IsHandleCreated) Do(() => Form.Close());
            Ui.Join();
        }
    }
}
