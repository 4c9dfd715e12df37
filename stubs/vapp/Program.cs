// Stand-in for vapp.exe, the main application (a host program, not rebuilt here).
// Each start appends one line to vapp.log in its working directory with the arguments it
// received, each in brackets so that its bounds and quotes show, then exits.
using System;
using System.IO;
using System.Linq;

namespace Vapp
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            File.AppendAllText("vapp.log", string.Concat(args.Select(a => "[" + a + "]")) + Environment.NewLine);
        }
    }
}
