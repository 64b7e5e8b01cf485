/*
 * Drives the final installer page. Each time the control becomes visible it shows the version and
 * offers a shortcut check box only where that shortcut file is not already present. The Finish
 * button creates the shortcuts whose boxes are both visible and checked, then exits the
 * application. Both methods build the same two shortcut paths, so a change to a name or folder
 * must be made in both.
 */
using System;
using System.Windows.Forms;
using System.IO;


using IWshRuntimeLibrary;

namespace MBInstaller
{
    public partial class ctlComplete : UserControl
    {
        public ctlComplete()
        {
            InitializeComponent();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            #region "Create the desktop shortcut"
            // Requiring Visible as well as Checked means a box hidden because its shortcut exists,
            // or because the platform check failed, never creates one.
            if (cbDesktopShort.Checked && cbDesktopShort.Visible)
            {
                // Both shortcuts point at jamp.exe in Program.MBLoc, start in that folder and pass
                // the same arguments. A failure in either block is ignored, so the other shortcut
                // is still attempted and the application still exits.
                try
                {
                    string DesktopFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                    WshShell wshShell = new WshShellClass();

                    IWshRuntimeLibrary.IWshShortcut MyShortcut;
                    MyShortcut = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(Path.Combine(DesktopFolder, "Movie Battles II.lnk"));
                    MyShortcut.TargetPath = Path.Combine(Program.MBLoc, "jamp.exe");
                    MyShortcut.WorkingDirectory = Program.MBLoc;
                    MyShortcut.Arguments = "+set fs_game \"MBII\"";
                    MyShortcut.IconLocation = Path.Combine(Program.MBLoc,"MBII/MBII.ico");
                    MyShortcut.Save();
                }
                catch (Exception)
                {
                }
            }
            if (cbStartMenuShort.Checked && cbStartMenuShort.Visible)
            {
                try
                {
                    string StartFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.Programs);

                    // The subfolder is created first because Save writes the .lnk file inside it.
                    if (!Directory.Exists(Path.Combine(StartFolder, "Movie Battles II")))
                        Directory.CreateDirectory(Path.Combine(StartFolder, "Movie Battles II"));

                    WshShell wshShell = new WshShellClass();

                    IWshRuntimeLibrary.IWshShortcut MyShortcut;
                    MyShortcut = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(Path.Combine(StartFolder, "Movie Battles II/Movie Battles II.lnk"));
                    MyShortcut.TargetPath = Path.Combine(Program.MBLoc, "jamp.exe");
                    MyShortcut.WorkingDirectory = Program.MBLoc;
                    MyShortcut.Arguments = "+set fs_game \"MBII\"";
                    MyShortcut.IconLocation = Path.Combine(Program.MBLoc, "MBII/MBII.ico");
                    MyShortcut.Save();
                }
                catch (Exception)
                {
                }
            }
            #endregion

            Program.bClosedMessage = true;
            Application.Exit();
        }

        /// <summary>
        /// Wired to VisibleChanged, so it runs on both show and hide; the early return limits the
        /// work to the control becoming visible.
        /// </summary>
        private void ctlComplete_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible) return;

            lblCongrats.Text = "Congratulations! You are at version " + Program.remMBVersion.ToString();

            // PlatformID values below Unix are the Windows family (Win32S, Win32Windows, Win32NT,
            // WinCE), where Windows Script Host shortcuts apply.
            if (Environment.OSVersion.Platform < PlatformID.Unix)
            {
                //check if the startup shortcut is there or not
                try
                {
                    // Creating the shell object inside the try means that if it can't be created,
                    // the catch runs and hides both boxes.
                    WshShell wshShell = new WshShellClass();
                    // A box is shown, unchecked, only when its .lnk file is absent at the same
                    // path btnNext_Click would write. Otherwise the box is hidden and disabled.
                    if (!System.IO.File.Exists(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "Movie Battles II.lnk")))
                    {
                        cbDesktopShort.Visible = true;
                        cbDesktopShort.Checked = false;
                    }
                    else
                    {
                        cbDesktopShort.Visible = false;
                        cbDesktopShort.Checked = false;
                        cbDesktopShort.Enabled = false;
                    }
                    if (!System.IO.File.Exists(Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Programs), "Movie Battles II/Movie Battles II.lnk")))
                    {
                        cbStartMenuShort.Visible = true;
                        cbStartMenuShort.Checked = false;
                    }
                    else
                    {
                        cbStartMenuShort.Visible = false;
                        cbStartMenuShort.Checked = false;
                        cbStartMenuShort.Enabled = false;
                    }
                }
                catch
                {
                    cbDesktopShort.Visible = false;
                    cbDesktopShort.Checked = false;
                    cbDesktopShort.Enabled = false;
                    cbStartMenuShort.Visible = false;
                    cbStartMenuShort.Checked = false;
                    cbStartMenuShort.Enabled = false;
                }
            }
            else
            {
                cbDesktopShort.Visible = false;
                cbDesktopShort.Checked = false;
                cbDesktopShort.Enabled = false;
                cbStartMenuShort.Visible = false;
                cbStartMenuShort.Checked = false;
                cbStartMenuShort.Enabled = false;
            }
        }
    }
}
