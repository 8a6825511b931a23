/*
 * Exposes a gear module through two entry points that exchange data as XML strings passed by
 * reference: an interactive edit in a dialog and a non-interactive calculation. Each entry point
 * replaces null inputs with empty strings, then calls DllLocalize to set the thread culture and
 * the shared resource manager in clsGlobal from the country code. The "2" variants first store a
 * base directory in clsGlobal and then delegate. Any exception is caught, copied into S_Error,
 * shown in a critical message box, and reported as a false result.
 */
using System;

namespace Gear
{
    // Interface Class

    public class Gear : _Gear
    {
        public Gear()
        {
        }

        public void Test()
        {
            // Shows a modal "Gear" box with only an OK button.
            Microsoft.VisualBasic.Interaction.MsgBox("Gear", Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
        }

        public bool UserInterface(string S_Country, ref string xmlParameter, ref string xmlLayout, ref string xmlGeometry, ref string S_Error)
        {
            try
            {
                if (string.IsNullOrEmpty(S_Country))
                    S_Country = string.Empty;
                if (string.IsNullOrEmpty(xmlParameter))
                    xmlParameter = "";
                if (string.IsNullOrEmpty(xmlLayout))
                    xmlLayout = "";
                if (string.IsNullOrEmpty(xmlGeometry))
                    xmlGeometry = "";
                // Localization runs before the dialog is built, so the dialog is created under the
                // new thread culture and resource manager.
                DllLocalize(S_Country);

                var dlg = new dlgGear();
                {
                    // The dialog receives copies of the strings; they are passed back below.
                    dlg.xmlParameter = xmlParameter;
                    dlg.xmlLayout = xmlLayout;
                    dlg.xmlGeometry = xmlGeometry;
                    dlg.S_Error = S_Error;
                }

                // Blocks until the user closes the modal dialog.
                dlg.ShowDialog();
                // The results are read before Dispose: after OK the edited strings, after Cancel
                // the strings as they came.
                bool ret = dlg.B_RetVal;
                xmlParameter = dlg.xmlParameter;
                xmlLayout = dlg.xmlLayout;
                xmlGeometry = dlg.xmlGeometry;
                S_Error = dlg.S_Error;
                dlg.Dispose();

                // The return value is the dialog's B_RetVal flag; a false result here does not set
                // S_Error in this method.
                return ret;
            }
            catch (Exception ex)
            {
                S_Error = ex.Message;
                Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.Critical, null);
                return false;
            }
        }

        public bool Calculate(string S_Country, ref string xmlParameter, ref string xmlGeometry, ref string S_Error)
        {
            try
            {
                if (string.IsNullOrEmpty(S_Country))
                    S_Country = string.Empty;
                if (string.IsNullOrEmpty(xmlParameter))
                    xmlParameter = "";
                if (string.IsNullOrEmpty(xmlGeometry))
                    xmlGeometry = "";
                DllLocalize(S_Country);

                bool ret = false;

                // Berechnung ausfuehren

                var gearcal = new clsGear();

                // Reset Module

                gearcal.GearReset(0);

                // The calculation runs in a fixed order: module reset, parameter load, ParaCal,
                // geometry calculation, then entity drawing.
                gearcal.XmlParameterLoad(ref xmlParameter);
                // Leitwerte berechnen

                gearcal.ParaCal("");

                // Getriebe berechnen

                var gear = new gears_obj();
                ret = gearcal.GearGeoCal(ref gear, 0);
                // If geometry fails, S_Error becomes "errval: errdes" from the calculator's
                // values. If drawing fails, both save steps are skipped, ret is false and S_Error
                // is not set here.
                if (ret)
                {
                    ret = gearcal.GearDrawEntities(ref gear);
                    if (ret)
                    {
                        gearcal.XmlParameterSave(ref xmlParameter);  // update parameters if auto-calculation was performed
                        gearcal.XmlGeometrySave(ref gear, ref xmlGeometry);
                    }
                }
                else
                {
                    // For example, values "5" and "bad module" produce "5: bad module".
                    S_Error = gearcal.ValGetStdStr("errval") + ": " + gearcal.ValGetStdStr("errdes");
                }

                return ret;
            }
            catch (Exception ex)
            {
                S_Error = ex.Message;
                Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.Critical, null);
                return false;
            }
        }

        /// <summary>
        /// Sets clsGlobal.BaseDir before delegating to UserInterface, so that shared value is in
        /// place for the rest of the call.
        /// </summary>
        public bool UserInterface2(string BaseDir, string S_Country, ref string xmlParameter, ref string xmlLayout, ref string xmlGeometry, ref string S_Error)
        {
            // Merken
            clsGlobal.BaseDir = BaseDir;
            // Aufruf des Userinterface
            return UserInterface(S_Country, ref xmlParameter, ref xmlLayout, ref xmlGeometry, ref S_Error);
        }

        /// <summary>
        /// Same as UserInterface2, but delegates to Calculate.
        /// </summary>
        public bool Calculate2(string BaseDir, string S_Country, ref string xmlParameter, ref string xmlGeometry, ref string S_Error)
        {
            // Merken
            clsGlobal.BaseDir = BaseDir;
            // Aufruf der Berechnung
            return Calculate(S_Country, ref xmlParameter, ref xmlGeometry, ref S_Error);
        }

        private static void DllLocalize(string S_Country)
        {
            // The country is mapped to a language name, with "en-US" passed as the second
            // argument. The CultureInfo constructor throws if that name is unknown; the caller's
            // catch then reports the error.
            string language = GicLibResourceManager.GetLanguageFromCountry(S_Country, "en-US");

            // Thread current language 
            var language_culture = new System.Globalization.CultureInfo(language);
            // Fixing the separators keeps number text the same in every language. For example,
            // 1234.5 formats as "1,234.5" even under a culture whose own decimal mark is a comma.
            language_culture.NumberFormat.NumberDecimalSeparator = ".";
            language_culture.NumberFormat.NumberGroupSeparator = ",";
            // Both cultures stay set on the calling thread after this method returns.
            System.Threading.Thread.CurrentThread.CurrentCulture = language_culture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = language_culture;

            // get resource manager based on selected language
            clsGlobal.Rm = new GicLibResourceManager(clsGlobal.GetResourceBaseName(), clsGlobal.ResDir(), false);
        }
    }
}
