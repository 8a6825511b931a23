using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EldaTo
{
    /// <summary>
    /// Opens the help file "EldaTo(language).chm" of the messages folder at a topic
    /// </summary>
    [ComVisible(false)]
    public class HelpManager
    {
        private readonly string m_helpFile;

        public HelpManager(string path, string language)
        {
            // Built like MessageManager's file names
            m_helpFile = path + "\\" + "EldaTo(" + language + ").chm";
        }

        public void ShowHelp(Control parent, int topic)
        {
            Help.ShowHelp(parent, m_helpFile, HelpNavigator.TopicId, topic.ToString());
        }
    }
}
