/*
 * Shows the licence. Next is enabled only while the accept box is checked; Back returns to Welcome.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MBInstaller
{
    public partial class ctlLicense : UserControl
    {
        public ctlLicense()
        {
            InitializeComponent();
        }

        private void cbAccept_CheckedChanged(object sender, EventArgs e)
        {
            // The designer starts Next disabled, and this handler is the only other place here
            // that sets it.
            btnNext.Enabled = cbAccept.Checked;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // The location is read before Hide and copied to the page being shown, so the pages
            // swap in place.
            Point ph = this.Location;
            this.Hide();
            Program.Welcome.Show();
            Program.Welcome.Location = ph;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next leads to FolderSelect, the page that ctlComponents' Back also returns to.
            Point ph = this.Location;
            this.Hide();
            Program.FolderSelect.Show();
            Program.FolderSelect.Location = ph;
        }
    }
}
