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
            EldaTo eldaTo = new EldaTo();
            if (args.Length > 0) eldaTo.source = args[0];
            if (args.Length > 1) eldaTo.machine_settings_path = args[1];
            if (args.Length > 2) eldaTo.opticam_settings_path = args[2];
            if (args.Length > 3) eldaTo.message_path = args[3];
            eldaTo.SetupLoggerPaths(Path.GetTempPath(), "EldaTo");
            eldaTo.Run(0);
        }
    }
}
