/*
 * Runs the programs from the out folder under mono and waits on their side effects. Start launches
 * the process with its output redirected and with any extra environment variables. Run waits for
 * it to end, and WaitForLine polls a log that the program appends to. TempFolder gives each test
 * instance a directory of its own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    // Runs the built programs under mono, as a user would.
    internal static class Mono
    {
        /// <summary>
        /// Four directories above the folder of the test assembly.
        /// </summary>
        public static readonly string Out = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../out"));

        public static Process Start(string exe, string workingDirectory, IDictionary<string, string> environment, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono") { WorkingDirectory = workingDirectory, UseShellExecute = false, RedirectStandardOutput = true };
            // ArgumentList passes each argument as its own element, so spaces, empty strings and
            // quotes reach mono unchanged.
            info.ArgumentList.Add(exe);
            foreach (string arg in args)
            {
                info.ArgumentList.Add(arg);
            }

            // A null environment adds nothing; the child otherwise inherits this process's
            // variables.
            foreach (KeyValuePair<string, string> variable in environment ?? new Dictionary<string, string>())
            {
                info.Environment[variable.Key] = variable.Value;
            }

            return Process.Start(info);
        }

        public static void Run(string exe, string workingDirectory, IDictionary<string, string> environment, params string[] args)
        {
            using Process process = Start(exe, workingDirectory, environment, args);
            // Waits at most 60 seconds, then fails the test instead of blocking it.
            Assert.True(process.WaitForExit(60000), exe + " did not end by itself");
        }

        // Waits until the file has the given number of lines and returns the last.
        public static string WaitForLine(string path, int count)
        {
            // Polls up to 100 times, 100 ms apart, so it gives up after about 10 seconds.
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(path) && File.ReadAllLines(path).Length >= count)
                {
                    return File.ReadAllLines(path)[count - 1];
                }

                System.Threading.Thread.Sleep(100);
            }

            throw new TimeoutException(path + " did not reach " + count + " lines");
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "evsazo-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
