/*
 * Runs after setup finishes. It reports the install to a monitoring endpoint, starts the main
 * application's post-install command, and then installs a driver unless a marker shows that driver
 * version is already in place. The report and the post-install launch each sit in a try block that
 * swallows every exception, so a failure in either still lets the driver step run. Version data
 * for the report comes from vapp.dll and install_version.txt in the parent of the executable's
 * folder. The driver step reads DriverVersion.txt beside the executable and records success as a
 * one-byte marker file named after that version.
 */
using System;

using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Text;

namespace StartDriverInstallation
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main ()
        {
            Application.EnableVisualStyles ();
            Application.SetCompatibleTextRenderingDefault (false);

            // Find App Path and Parent Path
            string appPath = Application.ExecutablePath;
            appPath = Path.GetDirectoryName (appPath);
            // The data files and vapp.exe are looked up one level above the folder that holds this
            // executable.
            string parentPath = Directory.GetParent (appPath).FullName;

            // Send Monitoring Data
            try
            {
                // Get OS data
                string osbit = "??bit";
                // IntPtr.Size gives the pointer size of this process, 4 or 8 bytes, so the label
                // reflects how this process runs.
                if (IntPtr.Size == 4)
                {
                    osbit = "32bit";
                }

                if (IntPtr.Size == 8)
                {
                    osbit = "64bit";
                }

                String osLanguage = CultureInfo.CurrentCulture.ToString ();
                String deviceName = "Windows Vista v" + Environment.OSVersion.Version.Major.ToString () + "." + Environment.OSVersion.Version.Minor.ToString () + " - " + osbit + " - " + osLanguage;

                // Get SYSIO data
                String sysioInfoPath = parentPath + "\\sysio.dat";
                String sysioInfoData = null;
                if (File.Exists (sysioInfoPath))
                {
                    sysioInfoData = File.ReadAllText (sysioInfoPath);
                }

                if (sysioInfoData != null)
                {
                    deviceName += " - " + sysioInfoData;
                }

                // Get App version
                FileVersionInfo fvi = null;
                String appDllPath = parentPath + "\\vapp.dll";
                if (File.Exists (appDllPath))
                {
                    fvi = FileVersionInfo.GetVersionInfo (appDllPath);
                }

                // Get install version
                String installationVersionTxtPath = parentPath + "\\install_version.txt";
                String installationVersion = null;

                if (!File.Exists (installationVersionTxtPath))
                {
                    installationVersion = null;
                }

                System.Version ver = null;

                try
                {
                    // If vapp.dll was missing, fvi is null and this line throws. The catch below
                    // then leaves ver null and installationVersion null, and the rest of the
                    // report falls back to "0.0".
                    ver = new Version (fvi.ProductMajorPart, fvi.ProductMinorPart, fvi.ProductBuildPart, fvi.ProductPrivatePart);

                    String verString = ver.ToString ();

                    // A missing install_version.txt also throws here, which sends control to the
                    // same catch.
                    String[] lineInstallVersion = File.ReadAllLines (installationVersionTxtPath);
                    if (lineInstallVersion.Length >= 2)
                    {
                        if (lineInstallVersion [lineInstallVersion.Length - 1] == verString)
                        {
                            String line1 = lineInstallVersion [0];
                            Version line1Version = new Version (line1);

                            Version prdVer = new Version (line1Version.Major, line1Version.Minor);

                            if (verString.StartsWith (prdVer.ToString ()))
                            {
                                installationVersion = line1;
                            }
                        }
                    }
                }
                catch
                {
                    installationVersion = null;
                }

                // Make data string
                StringBuilder sb = new StringBuilder ();
                if (fvi == null)
                {
                    sb.AppendLine ("0.0");
                }
                else if (installationVersion != null)
                {
                    sb.AppendLine (installationVersion);
                }
                else
                {
                    // With the dll present but no matching install file, only major.minor is
                    // written here, without zero padding.
                    sb.AppendLine (Convert.ToString (fvi.ProductMajorPart) + "." + Convert.ToString (fvi.ProductMinorPart));
                }
                sb.AppendLine (parentPath);
                sb.AppendLine ("Windows Installer");
                sb.AppendLine (Environment.Version.ToString ());
                sb.AppendLine (Environment.OSVersion.VersionString);

                if (ver != null)
                {
                    sb.AppendLine (ver.ToString ());
                }

                // Sending
                String fullVersion = "0.0";
                if (ver != null)
                {
                    fullVersion = ver.ToString ();
                }
                String checkCode = "CHECK_CODE";
                String appName = "Evsazo Light Inspector";
                String appVer = "0.0";
                if (fvi != null)
                {
                    if (installationVersion != null)
                    {
                        appVer = installationVersion;
                    }
                    else
                    {
                        // The minor part is padded to two digits, so product version 2.5 is sent
                        // as "2.05". The report line above would show "2.5" for the same version.
                        appVer = fvi.ProductMajorPart.ToString () + "." + fvi.ProductMinorPart.ToString ("00");
                    }
                }
                String os_name = Environment.OSVersion.VersionString;
                String os_ver = Environment.Version.ToString ();

                System.Net.WebClient client = new System.Net.WebClient ();
                // The query values are joined into the URL exactly as they are. The request is
                // only started here, and the method goes on without waiting for a reply.
                client.DownloadStringAsync (new Uri ("http://monitor.example/monitor/InstallMessage?check=" + checkCode + "&name=" + appName + "&ver=" + appVer + "&os_name=" + os_name + "&os_lang=" + osLanguage + "&os_ver=" + os_ver + "&os_bit=" + osbit + "&full_ver=" + fullVersion));
            }
            catch (Exception ex)
            {
            }

            // Shared install info folder
            String installInfoPath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.CommonApplicationData) + "\\EvsazoInstallInfo";

            // Run Post Install, Check Driver
            try
            {
                Process p = new Process ();
                p.StartInfo.FileName = parentPath + "\\vapp.exe";
                p.StartInfo.WorkingDirectory = parentPath;
                // vapp.exe is given a single command argument. It is started hidden through the
                // shell.
                p.StartInfo.Arguments = "after_installation.command";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.UseShellExecute = true;
                p.Start ();

                // The dialog is modal and receives the started process, so the driver step below
                // begins only after the dialog closes.
                Form1 form1 = new Form1 (p);
                form1.ShowDialog ();
                form1.TopMost = true;
                form1.Close ();

            }
            catch (Exception ex)
            {

            }

            // Install Driver
            bool isX64 = false;
            // The installer variant is chosen by this process's pointer size, with the 64-bit
            // installer used only when pointers are 8 bytes.
            if (IntPtr.Size == 8)
            {
                isX64 = true;
            }

            // if there is DriverVersion.txt and it can be reached
            String driverTxtPath = appPath + "\\DriverVersion.txt";
            // Without DriverVersion.txt, or if it has no lines, no driver install is attempted.
            if (File.Exists (driverTxtPath))
            {
                String[] drvVersion = File.ReadAllLines (driverTxtPath);
                if (drvVersion != null)
                {
                    if (drvVersion.Length >= 1)
                    {
                        // The first line of DriverVersion.txt names the marker file. If a marker
                        // for that version already exists, the installer is skipped, so each
                        // driver version is installed at most once per machine.
                        String markerPath = installInfoPath + "\\" + drvVersion [0] + ".dat";
                        if (!File.Exists (markerPath))
                        {
                            String programFullPath;
                            if (isX64)
                            {
                                programFullPath = appPath + "\\DPInst64.exe";
                            }
                            else
                            {
                                programFullPath = appPath + "\\DPInst.exe";
                            }

                            System.Diagnostics.Process pr = new System.Diagnostics.Process ();
                            pr.StartInfo.FileName = programFullPath;
                            pr.StartInfo.Arguments = "/EL";
                            pr.Start ();
                            // The program blocks here until the installer exits, because its exit
                            // code decides whether the marker is written.
                            pr.WaitForExit ();

                            // A marker is written only when the exit code is greater than zero. A
                            // zero or negative code leaves no marker, so the installer runs again
                            // on the next launch.
                            if (pr.ExitCode > 0)
                            {
                                if (!Directory.Exists (installInfoPath))
                                {
                                    Directory.CreateDirectory (installInfoPath);
                                }

                                // The content of the marker does not matter. Only its existence is
                                // checked on later runs.
                                FileStream fs = File.OpenWrite (markerPath);
                                fs.WriteByte (0);
                                fs.Close ();
                            }
                        }
                    }
                }
            }
        }
    }
}
