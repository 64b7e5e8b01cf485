/*
 * The first installer page: Next goes on to the licence.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MBInstaller
{
    public partial class ctlWelcome : UserControl
    {
        public ctlWelcome()
        {
            InitializeComponent();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            Point ph = this.Location;
            this.Hide();
            Program.License.Show();
            Program.License.Location = ph;
        }
    }
}
