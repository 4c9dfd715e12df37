/*
 * Holds the process passed in at construction so the timer handler can poll it, keeping this form
 * open only while that process runs.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace StartDriverInstallation
{
    public partial class Form1 : Form
    {
        private Process process;

        public Form1 (Process process)
        {
            InitializeComponent ();
            this.process = process;
        }

        // The wait window closes itself once the post-install process has exited.
        private void exitCheckTimer_Tick (object sender, EventArgs e)
        {
            // A null process from the constructor would throw here on the first tick.
            if (process.HasExited)
            {
                exitCheckTimer.Stop ();
                Close ();
            }
        }
    }
}
