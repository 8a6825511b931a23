// Example host: does the part of the host CAM program, which calls the EldaTo class through COM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace EldaToExample
{
    internal static class Program
    {
        // Arguments name=value, all optional:
        //   InitValues: db, scheme_table, machine_table, model, settings, layout, messages,
        //               message_file, language, units (0 mm, 1 inch)
        //   Activate:   mode (0 load, 1 save, 2 search), tech, diameter, height, clearance, material,
        //               wire, material_key, wire_key, color (filter as 0x00BBGGRR, none: 0xFF000000),
        //               tolerance; pocket (a pocket technology name: ActivateACVision)
        //   set_color=transp,r,g,b,shin   calls set_color_info once while the dialog is open
        [STAThread]
        private static void Main(string[] args)
        {
            var a = new Dictionary<string, string>();
            foreach (string arg in args)
            {
                int pos = arg.IndexOf('=');
                a[arg.Substring(0, pos)] = arg.Substring(pos + 1);
            }
            Func<string, string, string> get = (name, fallback) => a.ContainsKey(name) ? a[name] : fallback;
            Func<string, string, double> num = (name, fallback) => double.Parse(get(name, fallback), CultureInfo.InvariantCulture);

            Application.EnableVisualStyles();
            var elda = new EldaTo.EldaTo();
            elda.SetupLoggerPaths(Path.GetTempPath(), "EldaToExample");
            elda.InitValues(get("db", "wire.db"), get("scheme_table", "tech_scheme_standard"), get("machine_table", "std_standard"),
                            get("model", "Classic"), get("settings", "settings.xml"), get("layout", ""), get("messages", ""),
                            get("message_file", "EldaTo"), get("language", "eng English"), (int)num("units", "0"));

            if (a.ContainsKey("set_color"))
            {
                // As the host's colour dialog would, once the dialog is open
                string[] c = a["set_color"].Split(',');
                var timer = new Timer { Interval = 1500 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    elda.set_color_info(int.Parse(c[0]), int.Parse(c[1]), int.Parse(c[2]), int.Parse(c[3]), int.Parse(c[4]));
                };
                timer.Start();
            }

            int state = 0;
            string scheme = "";
            string user_tech_name = get("tech", "DEF");
            string pocket_tech_name = get("pocket", "");
            string color = get("color", "0xFF000000");
            int colorFilter = color.StartsWith("0x") ? (int)uint.Parse(color.Substring(2), NumberStyles.HexNumber) : int.Parse(color);
            int mode = (int)num("mode", "0");
            string diameter = get("diameter", ""), height = get("height", ""), material = get("material", ""), wire = get("wire", "");
            double clearance = num("clearance", "0"), tolerance = num("tolerance", "0");
            int material_key = (int)num("material_key", "0"), wire_key = (int)num("wire_key", "0");

            if (pocket_tech_name == "")
            {
                elda.Activate(ref state, ref scheme, mode, ref user_tech_name, diameter, height, clearance, material, wire,
                              material_key, wire_key, colorFilter, tolerance);
            }
            else
            {
                elda.ActivateACVision(ref state, ref scheme, mode, ref user_tech_name, ref pocket_tech_name, diameter, height, clearance,
                                      material, wire, material_key, wire_key, colorFilter, tolerance);
            }

            Console.WriteLine("state: " + state);
            Console.WriteLine("scheme: " + scheme);
            Console.WriteLine("user_tech_name: " + user_tech_name);
            Console.WriteLine("pocket_tech_name: " + pocket_tech_name);
        }
    }
}
