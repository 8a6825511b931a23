using System.IO;

namespace Gear
{
    // Global state shared by the interface class, the calculation and the dialog

    internal static class clsGlobal
    {
        private static string m_BaseDir;

        /// <summary>
        /// Base folder of the library; set by UserInterface2 and Calculate2, until then the folder
        /// of the Gear assembly.
        /// </summary>
        public static string BaseDir
        {
            get
            {
                if (string.IsNullOrEmpty(m_BaseDir))
                    return Path.GetDirectoryName(typeof(clsGlobal).Assembly.Location);
                return m_BaseDir;
            }
            set { m_BaseDir = value; }
        }

        /// <summary>
        /// Resource manager of the current call, created by Gear.DllLocalize.
        /// </summary>
        public static GicLibResourceManager Rm;

        public static string GetResourceBaseName()
        {
            return "Gear";
        }

        public static string ResDir()
        {
            return Path.Combine(BaseDir, "Resources");
        }
    }
}
