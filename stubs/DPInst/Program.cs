// Stand-in for DPInst.exe and DPInst64.exe, the driver package installer (a device host, not
// rebuilt here). It takes each *.inf driver package in its own folder as installed, appends its
// arguments and those packages to DPInst.log there, and exits with their count, as the real
// tool reports the packages installed in the low byte of its exit code.
using System;
using System.IO;
using System.Linq;

namespace DPInst
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Started by a path with "\" under Mono, the program's own path keeps the backslash.
            string folder = Path.GetDirectoryName(Path.GetFullPath(Environment.GetCommandLineArgs()[0].Replace('\\', '/')));
            string[] packages = Directory.GetFiles(folder, "*.inf").Select(Path.GetFileName).ToArray();
            File.AppendAllText(Path.Combine(folder, "DPInst.log"), string.Join(" ", args) + " installed: " + string.Join(" ", packages) + Environment.NewLine);
            return packages.Length;
        }
    }
}
