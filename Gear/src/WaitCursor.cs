/*
 * Shows the wait cursor for as long as an instance lives: construction switches
 * Application.UseWaitCursor on and Dispose switches it off, so a using block covers busy work.
 */
using System;
using System.Windows.Forms;

namespace Gear
{
    internal class WaitCursor : IDisposable
    {
        public WaitCursor()
        {
            IsWaitCursor = true;
        }

        public void Dispose()
        {
           IsWaitCursor = false;
        }

        public bool IsWaitCursor
        {
            get { return Application.UseWaitCursor; }
            set
            {
                // Acts only on a change, so an inner instance's Dispose clears the cursor while an
                // outer one still lives.
                if (Application.UseWaitCursor != value)
                {
                    Application.UseWaitCursor = value;
                    Cursor.Current = value? Cursors.WaitCursor : Cursors.Default;
                    Cursor.Show();
                }
            }
        }
    }
}
