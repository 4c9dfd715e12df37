/*
 * Runs StartDriverInstallation.exe in a fresh folder laid out by stubs/layout.sh and checks its
 * side effects: the report URL it sends through an HTTP proxy, the vapp.exe call, the DPInst log
 * and the marker file. The constructor points http_proxy at a free loopback port and starts
 * monitor.exe there. Each line that monitor.exe prints is one requested URL, and those lines are
 * collected into reports. Each Start call runs the program once and expects exactly one more
 * report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    // StartDriverInstallation.exe in the layout of stubs/layout.sh, its report sent to the monitor stand-in.
    public class StartDriverInstallationTests : IDisposable
    {
        private readonly string folder = Mono.TempFolder();
        private readonly string app;
        private readonly string marker;
        private readonly Process monitor;
        private readonly List<string> reports = new List<string>();
        /// <summary>
        /// MONO_IOMAP=all lets mono resolve Windows-style paths, with backslashes and mismatched
        /// case.
        /// </summary>
        private readonly Dictionary<string, string> environment = new Dictionary<string, string> { ["MONO_IOMAP"] = "all" };

        public StartDriverInstallationTests()
        {
            // A unique version gives each test its own marker file, which lives in the
            // machine-wide common application data folder, outside folder.
            string driverVersion = "test-" + Guid.NewGuid().ToString("N");
            marker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EvsazoInstallInfo", driverVersion + ".dat");
            app = Path.Combine(folder, "app");
            Process.Start("bash", new[] { Path.Combine(Mono.Out, "../stubs/layout.sh"), folder, driverVersion }).WaitForExit();

            // Binding to port 0 lets the system pick a free port, which is then released so
            // monitor.exe can bind it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            environment["http_proxy"] = "http://127.0.0.1:" + port;
            monitor = Mono.Start(Path.Combine(Mono.Out, "monitor.exe"), folder, null, port.ToString());
            // Output lines arrive on another thread, so the list is locked; null Data marks the
            // end of the stream.
            monitor.OutputDataReceived += (sender, e) => { lock (reports) { if (e.Data != null) reports.Add(e.Data); } };
            monitor.BeginOutputReadLine();
            // Gives monitor.exe time to start listening before any report is sent.
            Thread.Sleep(1000);
        }

        public void Dispose()
        {
            monitor.Kill();
            // The marker is outside folder, so it is removed separately.
            File.Delete(marker);
            Directory.Delete(folder, true);
        }

        // Starts the program and returns the report that the monitor received from it.
        private string Start(int run)
        {
            Mono.Run(Path.Combine(app, "StartDriverInstallation.exe"), app, environment);
            // Waits about 10 seconds at most for the run-th report; the assert then needs the
            // exact count, so an extra report also fails.
            for (int i = 0; i < 100 && reports.Count < run; i++)
            {
                Thread.Sleep(100);
            }

            lock (reports)
            {
                Assert.Equal(run, reports.Count);
                return reports[run - 1];
            }
        }

        [Fact]
        public void OneStartReportsRunsThePostInstallStepAndInstallsTheDriver()
        {
            string report = Start(1);
            Assert.StartsWith("http://monitor.example/monitor/InstallMessage?check=", report);
            Assert.Contains("&ver=3.1.5&", report);
            Assert.EndsWith("&full_ver=3.1.5.0", report);
            Assert.Equal("[after_installation.command]", File.ReadAllText(Path.Combine(folder, "vapp.log")).Trim());
            Assert.Equal("/EL installed: sample.inf", File.ReadAllText(Path.Combine(app, "DPInst.log")).Trim());
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void VersionAndMarkerRules()
        {
            // The marker skips DPInst; a last line other than vapp.dll's version reports major.minor.
            Directory.CreateDirectory(Path.GetDirectoryName(marker));
            File.WriteAllText(marker, "");
            File.WriteAllLines(Path.Combine(folder, "install_version.txt"), new[] { "3.1.5", "3.1.4.0" });
            Assert.Contains("&ver=3.01&", Start(1));
            Assert.False(File.Exists(Path.Combine(app, "DPInst.log")));

            // Without vapp.dll the version is 0.0; DPInst installing no package leaves no marker.
            File.Delete(marker);
            File.Delete(Path.Combine(folder, "vapp.dll"));
            File.Delete(Path.Combine(app, "sample.inf"));
            string report = Start(2);
            Assert.Contains("&ver=0.0&", report);
            Assert.EndsWith("&full_ver=0.0", report);
            Assert.Equal("/EL installed:", File.ReadAllText(Path.Combine(app, "DPInst.log")).Trim());
            Assert.False(File.Exists(marker));
        }
    }
}
