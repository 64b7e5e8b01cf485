/*
 * Hosts the installer wizard. It adds the six page controls created by Program.Main to this
 * window, shows only the Welcome page at first, and darkens the pages and frame when desktop
 * composition is on. Closing asks for confirmation unless Program.bClosedMessage is already set,
 * and a confirmed close sets Program.Shutdown so downloads and mirror requests stop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MBInstaller
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
            LoadBlurEffect();
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // Composition needs Windows Vista or later (major version 6). Painting the client area
            // black lets the extended frame show through as glass.
            if (Environment.OSVersion.Version.Major >= 6 && DwmApi.DwmIsCompositionEnabled())
                e.Graphics.FillRectangle(Brushes.Black, ClientRectangle);
        }

        void LoadBlurEffect()
        {
            if (Environment.OSVersion.Version.Major >= 6 && DwmApi.DwmIsCompositionEnabled())
            {
                DwmApi.MARGINS margins = new DwmApi.MARGINS(0, 0, 0, 46);
                DwmApi.DwmExtendFrameIntoClientArea(Handle, margins);

                // The pages are also set to black so they match the painted background.
                Program.License.BackColor = Color.Black;
                Program.FolderSelect.BackColor = Color.Black;
                Program.ComponentsSelect.BackColor = Color.Black;
                Program.Download.BackColor = Color.Black;
                Program.Finished.BackColor = Color.Black;
                Program.Welcome.BackColor = Color.Black;
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Every page is added as a child control up front, and only Welcome stays visible at
            // the top-left corner.
            Controls.Add(Program.Welcome);
            Controls.Add(Program.License);
            Controls.Add(Program.FolderSelect);
            Controls.Add(Program.ComponentsSelect);
            Controls.Add(Program.Download);
            Controls.Add(Program.Finished);

            Program.License.Visible = false;
            Program.FolderSelect.Visible = false;
            Program.ComponentsSelect.Visible = false;
            Program.Download.Visible = false;
            Program.Finished.Visible = false;

            Program.Welcome.Location = new Point(0, 0);
            Program.Welcome.Visible = true;
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The sponsor image on the download page is disposed before the application exits.
            if (Program.Download.pbSponsor.Image != null)
            {
                Program.Download.pbSponsor.Image.Dispose();
                Program.Download.pbSponsor.Image = null;
            }
            Application.Exit();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!Program.bClosedMessage)
            {
                string sMessage = "Are you sure you wish to exit the installer?";
                // The message warns about losing progress while the download page is visible.
                if (Program.Download.Visible)
                    sMessage = "Are you sure you wish to exit the installer without saving?";
                if (MessageBox.Show(sMessage, "RenreBex Installer", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    Program.bClosedMessage = false;
                }
                else
                {
                    Program.bClosedMessage = true;
                    // Shutdown stops GetMirror and the download worker, and bClosedMessage keeps
                    // later closes from asking again.
                    Program.Shutdown = true;
                }
            }
        }
    }
}
