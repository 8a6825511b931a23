using System;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    internal static class ShownForm
    {
        /// <summary>
        /// Calls open, which shows a form of type T and returns when it closes; act works the form
        /// once it is shown, and what act leaves open is closed. A failing assertion in act closes
        /// the form and is thrown after it.
        /// </summary>
        public static void Work<T>(Action open, Action<T> act) where T : Form
        {
            Exception failure = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form == null || !form.Visible)
                    return;
                Application.Idle -= idle;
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
            };
            Application.Idle += idle;

            open();
            if (failure != null)
                throw new Xunit.Sdk.XunitException("In the dialog: " + failure);
        }
    }
}
