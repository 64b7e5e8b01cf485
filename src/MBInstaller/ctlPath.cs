/*
 * Takes the game folder (typed or browsed) and the download method. Next refuses a folder without
 * a GameData folder, then fetches the manifests and goes on to Components, or straight to Download
 * where GetManifests loaded saved resume data.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MBInstaller
{
    public partial class ctlPath : UserControl
    {
        public ctlPath()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only an OK result replaces the text box; a cancelled dialog leaves the typed path as it
        /// was.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.Description = "Choose the game folder, the one that holds GameData.";
                if (dlg.ShowDialog() == DialogResult.OK)
                    txtPath.Text = dlg.SelectedPath;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // The location is read before hiding, so the licence page is shown at the same screen
            // spot. Going forward uses the same hand-off.
            Point ph = this.Location;
            this.Hide();
            Program.License.Show();
            Program.License.Location = ph;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // The empty check comes first because Path.Combine("", "GameData") gives a path
            // relative to the working directory, which could exist by chance. Either refusal keeps
            // this page shown.
            if (txtPath.Text.Length == 0 || !Directory.Exists(Path.Combine(txtPath.Text, "GameData")))
            {
                MessageBox.Show("Please choose the game folder, the one that holds the GameData folder.", "RenreBex Installer");
                return;
            }
            Program.JKAPath = txtPath.Text;
            // Any state other than rbFtp checked means Http.
            Program.dmMethod = rbFtp.Checked ? DownloadMethod.FTP : DownloadMethod.Http;
            if (!Program.GetManifests())
            {
                // When Program.Shutdown is set, no message is shown. Either way the page stays
                // shown and Next can be tried again.
                if (!Program.Shutdown)
                    MessageBox.Show("Could not get the manifest from the mirror. Please try again later.", "RenreBex Installer");
                return;
            }

            Point ph = this.Location;
            this.Hide();
            // Both null and empty count as no saved version; only a non-empty MBVersion jumps past
            // the component choice.
            if (Program.resData.MBVersion != "" && Program.resData.MBVersion != null)
            {
                Program.Download.Show();
                Program.Download.Location = ph;
            }
            else
            {
                Program.ComponentsSelect.Show();
                Program.ComponentsSelect.Location = ph;
            }
        }
    }
}
