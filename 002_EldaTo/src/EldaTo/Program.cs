using System;
using System.Windows.Forms;

namespace EldaTo {
    static class Program {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run calls InitValues, which writes to the logger, and no logger is set up here, so
            // this entry point depends on the logger being created first.
            EldaTo test = new EldaTo();
            test.Run(0);
        }
    }
}
