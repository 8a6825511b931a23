using System;
using System.IO;
using System.Windows.Forms;

namespace EldaTo {
    static class Program {
        /// <summary>
        /// Главная точка входа для приложения.
        /// Command line: [database [machine settings file [layout file [messages folder]]]]
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            EldaTo test = new EldaTo();
            if (args.Length > 0) test.source = args[0];
            if (args.Length > 1) test.machine_settings_path = args[1];
            if (args.Length > 2) test.opticam_settings_path = args[2];
            if (args.Length > 3) test.message_path = args[3];
            test.SetupLoggerPaths(Path.GetTempPath(), "EldaTo");
            test.Run(0);
        }
    }
}
