// Plain stand-in for the Windows Script Host (a COM server, absent here) that ctlComplete uses to
// make shortcuts. The shortcut boxes are Windows only, so on this platform nothing calls it; Save
// writes nothing.
namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string Arguments { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new Shortcut();
        }

        private class Shortcut : IWshShortcut
        {
            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }
            public string Arguments { get; set; }
            public string IconLocation { get; set; }
            public void Save() { }
        }
    }
}
