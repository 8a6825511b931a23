// Example host: does the part of the host CAD program, which calls the Gear class through COM.
using System;
using System.IO;

namespace GearExample
{
    internal static class Program
    {
        // GearExample.exe <parameter file> [country]       calls Calculate2
        // GearExample.exe --ui <parameter file> [country]  calls UserInterface2
        // GearExample.exe --test                           calls Test
        [STAThread]
        private static int Main(string[] args)
        {
            var gear = new Gear.Gear();
            if (args.Length == 0 || args[0] == "--test")
            {
                gear.Test();
                return 0;
            }

            bool ui = args[0] == "--ui";
            int first = ui ? 1 : 0;
            string xmlParameter = File.ReadAllText(args[first]);
            string country = args.Length > first + 1 ? args[first + 1] : "US";
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            string xmlLayout = "", xmlGeometry = "", error = "";

            bool result = ui
                ? gear.UserInterface2(baseDir, country, ref xmlParameter, ref xmlLayout, ref xmlGeometry, ref error)
                : gear.Calculate2(baseDir, country, ref xmlParameter, ref xmlGeometry, ref error);

            Console.WriteLine("Result: " + result);
            Console.WriteLine("S_Error: " + error);
            Console.WriteLine("Parameters:\n" + xmlParameter);
            if (ui)
                Console.WriteLine("Layout:\n" + xmlLayout);
            Console.WriteLine("Geometry:\n" + xmlGeometry);
            return result ? 0 : 1;
        }
    }
}
