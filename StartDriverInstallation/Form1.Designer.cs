namespace StartDriverInstallation
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container ();
            this.messageLabel = new System.Windows.Forms.Label ();
            this.exitCheckTimer = new System.Windows.Forms.Timer (this.components);
            this.SuspendLayout ();
            // 
            // messageLabel
            // 
            this.messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Text = "Completing the installation, please wait...";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // exitCheckTimer
            // 
            this.exitCheckTimer.Enabled = true;
            this.exitCheckTimer.Interval = 500;
            this.exitCheckTimer.Tick += new System.EventHandler (this.exitCheckTimer_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size (360, 90);
            this.Controls.Add (this.messageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Installation";
            this.ResumeLayout (false);
        }

        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Timer exitCheckTimer;
    }
}
