/*
 * Starts vapp.exe from the launcher's own directory and passes the command-line arguments on to
 * it. If any argument ends in .vrep, the arguments go through as given; otherwise the designer
 * command is put in front of them. The arguments are joined into one command line, with quotes
 * added where needed. Any exception is shown in a message box and is not thrown again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace AlvaZa
{
    internal static class Program
    {
        private const string OpenReportDesignerCommand = "openreportdesigner.command";
        private const string ReportFileExtension = ".vrep";

        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                string baseDir = AppContext.BaseDirectory;
                string vapp = Path.Combine(baseDir, "vapp.exe");

                if (!File.Exists(vapp))
                {
                    MessageBox.Show(
                        "Could not find vapp.exe next to the launcher:\n" + vapp,
                        "Evsazo Report Editor",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }

                // For example, {"a.vrep"} is forwarded as a.vrep, while an empty args array
                // becomes just openreportdesigner.command.
                string forwardedArgs = args != null && args.Any(IsReportFile)
                    ? BuildArguments(args)
                    : BuildArguments(new[] { OpenReportDesignerCommand }.Concat(args ?? new string[0]).ToArray());

                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = vapp,
                    Arguments = forwardedArgs,
                    WorkingDirectory = baseDir,
                    UseShellExecute = false
                };

                // The launcher does not wait for vapp.exe; Main returns as soon as the process has
                // started.
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Failed to start the Evsazo Report Editor:\n" + ex.Message,
                    "Evsazo Report Editor",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private static bool IsReportFile(string arg)
        {
            if (string.IsNullOrWhiteSpace(arg))
            {
                return false;
            }

            // A trailing quote is trimmed first, so an argument such as C:\x.vrep" still counts as
            // a report file.
            return arg.TrimEnd('"').EndsWith(ReportFileExtension, StringComparison.OrdinalIgnoreCase);
        }

        private static string BuildArguments(string[] args)
        {
            StringBuilder builder = new StringBuilder();
            foreach (string arg in args)
            {
                // Null entries are skipped before the separator, so they leave no double space.
                if (arg == null)
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append(' ');
                }

                builder.Append(QuoteIfNeeded(arg));
            }

            return builder.ToString();
        }

        private static string QuoteIfNeeded(string arg)
        {
            if (arg.Length == 0)
            {
                // An empty argument becomes "" so it still takes its place in the command line.
                return "\"\"";
            }

            if (arg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return arg;
            }

            // An argument already wrapped in quotes is kept as it is; the length check stops a
            // lone " from counting as wrapped.
            if (arg.StartsWith("\"") && arg.EndsWith("\"") && arg.Length > 1)
            {
                return arg;
            }

            // Backslashes before a quote, inner or closing, are doubled so that they stay literal.
            string escaped = Regex.Replace(arg, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they do not escape the closing quote, so C:\my
            // dir\ becomes "C:\my dir\\".
            return "\"" + Regex.Replace(escaped, @"(\\+)$", "$1$1") + "\"";
        }
    }
}
