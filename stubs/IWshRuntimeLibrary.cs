// Stand-in for the Windows Script Host's object library (IWshRuntimeLibrary): the host does not run here
// and no registry serves its interop types. A shortcut is kept as a text file of "Name=Value" lines:
// Save writes its fields, and CreateShortcut reads them back from an existing file.

using System;
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Hotkey { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            var shortcut = new Shortcut { FullName = PathLink };
            if (File.Exists(PathLink))
            {
                var fields = File.ReadAllLines(PathLink).Select(l => l.Split(new[] { '=' }, 2)).Where(f => f.Length == 2).ToDictionary(f => f[0], f => f[1]);
                fields.TryGetValue(nameof(IWshShortcut.TargetPath), out var target);
                shortcut.TargetPath = target ?? "";
            }
            return shortcut;
        }

        private class Shortcut : IWshShortcut
        {
            public string FullName;
            public string TargetPath { get; set; } = "";
            public string Hotkey { get; set; } = "";
            public string Description { get; set; } = "";
            public string WorkingDirectory { get; set; } = "";
            public int WindowStyle { get; set; }
            public string IconLocation { get; set; } = "";

            public void Save()
            {
                File.WriteAllLines(FullName, new[]
                {
                    nameof(TargetPath) + "=" + TargetPath,
                    nameof(Hotkey) + "=" + Hotkey,
                    nameof(Description) + "=" + Description,
                    nameof(WorkingDirectory) + "=" + WorkingDirectory,
                    nameof(WindowStyle) + "=" + WindowStyle,
                    nameof(IconLocation) + "=" + IconLocation,
                });
            }
        }
    }
}
