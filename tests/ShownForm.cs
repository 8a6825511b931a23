using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    internal static class ShownForm
    {
        /// <summary>
        /// Calls open, which shows a form of type T and returns when it closes; act works the form
        /// once it is shown, and what act leaves open is closed (or, failing, disposed). A failing
        /// assertion in act closes the form and is thrown after it, and so does a message box shown
        /// meanwhile, which is closed, unless answers still holds an answer for it.
        /// </summary>
        public static void Work<T>(Action open, Action<T> act, params DialogResult[] answers) where T : Form
        {
            Exception failure = null;
            string messageBox = null;
            var expected = new Queue<DialogResult>(answers);
            EventHandler answer = (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box != null && expected.Count > 0)
                {
                    box.DialogResult = expected.Dequeue();
                }
                else if (box != null)
                {
                    messageBox = messageBox ?? box.Text;
                    box.Close();
                }
            };
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                Application.Idle -= idle;
                Application.Idle += answer;
                try
                {
                    act(form);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                if (!form.IsDisposed && form.Visible)
                    form.Close();
                if (!form.IsDisposed && form.Visible)
                {
                    failure = failure ?? new Exception("The form did not close");
                    form.Dispose();
                }
                Application.Idle -= answer;
                if (failure == null && messageBox != null)
                    failure = new Exception("A message box was shown: " + messageBox);
                if (failure == null && expected.Count > 0)
                    failure = new Exception("Message boxes not shown: " + expected.Count);
            };
            Application.Idle += idle;

            open();
            if (failure != null)
                throw new Xunit.Sdk.XunitException("In the dialog: " + failure);
        }
    }
}
