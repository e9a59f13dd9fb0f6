// Stand-in for the Windows Script Host's COM library (IWshRuntimeLibrary), which these machines
// lack: only what the main window uses to write shortcuts. A shortcut is saved as plain text, a
// line for each of its values:
//   TargetPath=<program>
//   Arguments=<arguments>
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        void Save();
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    class WshShortcut : IWshShortcut
    {
        readonly string m_PathLink;

        public WshShortcut(string pathLink)
        {
            m_PathLink = pathLink;
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }

        public void Save()
        {
            File.WriteAllText(m_PathLink, "TargetPath=" + TargetPath + "\nArguments=" + Arguments + "\n");
        }
    }
}
