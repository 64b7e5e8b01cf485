/*
 * Lists the remote manifest's archives and free files, all checked. Next turns the choice into the
 * lists ctlDownload works through: what is checked is installed or updated, what is unchecked and
 * installed is removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MBInstaller
{
    public partial class ctlComponents : UserControl
    {
        public ctlComponents()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each time the page is shown, the list is rebuilt from Program.remArchives and
        /// Program.remfreeFiles and every item is checked again, so earlier choices are discarded.
        /// </summary>
        private void ctlComponents_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible) return;

            lvComponents.Items.Clear();
            foreach (ManMaker.Manifest.ManifestArchive arch in Program.remArchives)
                AddItem(arch.Name ?? arch.Path, arch.Category, arch.Description, arch);
            foreach (ManMaker.Manifest.FreeFile file in Program.remfreeFiles)
                AddItem(file.Name ?? file.Path, file.Category, file.Description, file);
        }

        private void AddItem(string name, string category, string description, object component)
        {
            // A null category or description becomes an empty subitem.
            ListViewItem item = new ListViewItem(new string[] { name, category ?? "", description ?? "" });
            // Tag keeps the manifest object so btnNext_Click can tell archives from free files by
            // its type.
            item.Tag = component;
            item.Checked = true;
            lvComponents.Items.Add(item);
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // The location is read before Hide and given to the page being shown, so the pages
            // swap in the same spot.
            Point ph = this.Location;
            this.Hide();
            Program.FolderSelect.Show();
            Program.FolderSelect.Location = ph;
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            List<ManMaker.Manifest.ManifestArchive> nuArchives = new List<ManMaker.Manifest.ManifestArchive>();
            List<ManMaker.Manifest.ManifestArchive> updArchives = new List<ManMaker.Manifest.ManifestArchive>();
            List<ManMaker.Manifest.ManifestArchive> delArchives = new List<ManMaker.Manifest.ManifestArchive>();
            List<ManMaker.Manifest.FreeFile> nuFreeFiles = new List<ManMaker.Manifest.FreeFile>();
            List<ManMaker.Manifest.FreeFile> delFreeFiles = new List<ManMaker.Manifest.FreeFile>();

            foreach (ListViewItem item in lvComponents.Items)
            {
                if (item.Tag is ManMaker.Manifest.ManifestArchive)
                {
                    ManMaker.Manifest.ManifestArchive arch = (ManMaker.Manifest.ManifestArchive)item.Tag;
                    // An archive counts as installed when its Path is a key in Program.htLocArch.
                    bool installed = Program.htLocArch.ContainsKey(arch.Path);
                    // Checked and installed goes to the update candidates, checked and new goes to
                    // nuArchives; unchecked and not installed is dropped.
                    if (item.Checked)
                        (installed ? updArchives : nuArchives).Add(arch);
                    else if (installed)
                        delArchives.Add(arch);
                }
                else
                {
                    ManMaker.Manifest.FreeFile file = (ManMaker.Manifest.FreeFile)item.Tag;
                    bool installed = Program.htLocFreeFiles.ContainsKey(file.Path);
                    // A checked free file is fetched when it is not installed or its installed CRC
                    // differs; for example, installed CRC 5 against remote 7 is fetched, while
                    // equal CRCs put it in neither list.
                    if (item.Checked && (!installed || ((ManMaker.Manifest.FreeFile)Program.htLocFreeFiles[file.Path]).CRC != file.CRC))
                        nuFreeFiles.Add(file);
                    else if (!item.Checked && installed)
                        delFreeFiles.Add(file);
                }
            }
            // an installed archive is fetched only where its files differ from the installed pk3
            nuArchives.AddRange(Program.GetDiffedArchives(Program.locArchives, updArchives.ToArray()));

            // The four arrays are stored on Program before the Download page is shown.
            Program.nuArchives = nuArchives.ToArray();
            Program.nuFreeFiles = nuFreeFiles.ToArray();
            Program.delArchives = delArchives.ToArray();
            Program.delFreeFiles = delFreeFiles.ToArray();

            Point ph = this.Location;
            this.Hide();
            Program.Download.Show();
            Program.Download.Location = ph;
        }
    }
}
