/*
 * Runs an install or update once the control becomes visible. It extracts existing local archives
 * into a temporary folder and drops files the remote manifest no longer lists. It then downloads
 * each listed file on a worker thread with a CRC check and retries, repacks each temporary folder
 * into a .pk3 under the install location, fetches loose support files, and deletes old files and
 * the temporary folder. The UI thread waits on each worker with DoEvents/Sleep polling loops that
 * read the static flags Program.Shutdown, Program.PauseDownload and Program.bSave. Small helper
 * classes carry each worker's inputs and its success flag. A failed download fetches another
 * mirror and reruns the whole method recursively.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;

using ion = ionic.utils.zip;
using fz = ICSharpCode.SharpZipLib.Zip;
using static ManMaker.Manifest;


namespace MBInstaller
{
	/// <summary>
	/// Downloads MBII updates from a mirror.
	/// </summary>
	public class ctlDownload : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Enabled and shown only when Program.SponsorImage is non-empty on a non-Unix platform; a
		/// click opens Program.SponsorLink.
		/// </summary>
		public System.Windows.Forms.PictureBox pbSponsor;
		/// <summary>
		/// Gets its text from SponsorName and its first link's data from SponsorLink; hidden when
		/// an image is shown or on Unix, Xbox or MacOSX platform IDs.
		/// </summary>
		private System.Windows.Forms.LinkLabel llSponsor;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// The button's text doubles as its state: btnPause_Click compares it against "Pause",
		/// "Pausing..." and "Resume".
		/// </summary>
		private System.Windows.Forms.Button btnPause;
		/// <summary>
		/// Shows the current download rate in KB/s, refreshed by the download polling loops.
		/// </summary>
		private System.Windows.Forms.Label lblSpeed;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Shows the phase, then the archive name and the current file on further lines.
		/// </summary>
		private System.Windows.Forms.Label lblCurrentOperation;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Percent through the current phase only.
		/// </summary>
		private System.Windows.Forms.ProgressBar pbOperation;
		/// <summary>
		/// Overall progress; the extract, download, pack and support-file phases add 15, 45, 30 and
		/// 10 points from their starting value.
		/// </summary>
		private System.Windows.Forms.ProgressBar pbTotal;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        // filename to keep track of during unzip, just for display
        private string FileName = "";
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Enabled only while a download is paused; it sets Program.bSave, which only the archive
        /// pause loop reads.
        /// </summary>
        private Button btnSave;
        /// <summary>
        /// Shown during the archive download phase and hidden again once packing starts.
        /// </summary>
        private Label lblSave;
        private Panel panel2;

		public ctlDownload()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        #region Unzipping

        // callback for fastzip
        private void ProcessFile(object sender, ICSharpCode.SharpZipLib.Core.ScanEventArgs e)
        {
            // Written on the zip worker thread and read by the UI polling loops to show the
            // current entry.
            FileName = e.Name;
            // Setting ContinueRunning to false makes FastZip stop scanning, which ends the extract
            // or pack worker.
            if (Program.Shutdown == true)
            {
                // stop unzipping, I guess
                e.ContinueRunning = false;
            }
        }

        // true when path resolves to a location under baseDir
        private static bool IsWithin(string baseDir, string path)
        {
            // Compares fully resolved paths, so ".." segments are collapsed before the
            // case-insensitive prefix test; an empty baseDir means the current directory. Example:
            // baseDir "C:/tmp/", path "C:/tmp/../x" resolves to "C:\x", which fails against root
            // "C:\tmp\".
            string root = Path.GetFullPath(baseDir.Length == 0 ? "." : baseDir);
            // Only an empty baseDir or one ending in a slash gets a single trailing separator on
            // the root; otherwise the root is the resolved path as is.
            if (baseDir.Length == 0 || baseDir.EndsWith("/") || baseDir.EndsWith("\\"))
                root = root.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only when the folder has neither subfolders nor files.
        /// </summary>
        private bool IsFolderEmpty(string path)
        {
            if (Directory.GetDirectories(path).Length == 0 && Directory.GetFiles(path).Length == 0)
                return true;
            else
                return false;
        }

        // utility to clean up the temp directory after file copying, before archving
        private void DeleteEmptyFolders(string path)
        {
            // Walks upward: an empty folder is deleted, then its parent is tested the same way,
            // stopping at the first non-empty folder or the first exception.
            if (IsFolderEmpty(path))
            {
                try
                {
                    // delete this, recurse into the next dir
                    DirectoryInfo parent = Directory.GetParent(path);
                    Directory.Delete(path);
                    DeleteEmptyFolders(parent.FullName);
                }
                catch (Exception)
                {
                    // should always fail eventually, just ignore any errors
                }
            }
        }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout. It also wires the click handlers and VisibleChanged, which starts the
		/// whole update. label3 and pbSponsor sit inside panel2.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ctlDownload));
            this.pbSponsor = new System.Windows.Forms.PictureBox();
            this.llSponsor = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.btnPause = new System.Windows.Forms.Button();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblCurrentOperation = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pbOperation = new System.Windows.Forms.ProgressBar();
            this.pbTotal = new System.Windows.Forms.ProgressBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblSave = new System.Windows.Forms.Label();
            this.btnSave = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbSponsor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbSponsor
            // 
            this.pbSponsor.BackColor = System.Drawing.SystemColors.Control;
            this.pbSponsor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbSponsor.Enabled = false;
            this.pbSponsor.Location = new System.Drawing.Point(343, 268);
            this.pbSponsor.Name = "pbSponsor";
            this.pbSponsor.Size = new System.Drawing.Size(138, 30);
            this.pbSponsor.TabIndex = 31;
            this.pbSponsor.TabStop = false;
            this.pbSponsor.Visible = false;
            this.pbSponsor.Click += new System.EventHandler(this.pbSponsor_Click);
            // 
            // llSponsor
            // 
            this.llSponsor.AutoSize = true;
            this.llSponsor.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llSponsor.Location = new System.Drawing.Point(188, 282);
            this.llSponsor.Name = "llSponsor";
            this.llSponsor.Size = new System.Drawing.Size(0, 22);
            this.llSponsor.TabIndex = 30;
            this.llSponsor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSponsor_LinkClicked);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.SystemColors.Control;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(327, 241);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(174, 22);
            this.label3.TabIndex = 29;
            this.label3.Text = "Mirror sponsored by:";
            // 
            // btnPause
            // 
            this.btnPause.Enabled = false;
            this.btnPause.Location = new System.Drawing.Point(426, 326);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(75, 23);
            this.btnPause.TabIndex = 28;
            this.btnPause.Text = "Pause";
            this.btnPause.UseVisualStyleBackColor = true;
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // lblSpeed
            // 
            this.lblSpeed.AutoSize = true;
            this.lblSpeed.BackColor = System.Drawing.SystemColors.Control;
            this.lblSpeed.Location = new System.Drawing.Point(463, 141);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(38, 13);
            this.lblSpeed.TabIndex = 27;
            this.lblSpeed.Text = "Speed";
            this.lblSpeed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.SystemColors.Control;
            this.label4.Location = new System.Drawing.Point(13, 184);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 13);
            this.label4.TabIndex = 26;
            this.label4.Text = "Total Progress:";
            // 
            // lblCurrentOperation
            // 
            this.lblCurrentOperation.AutoSize = true;
            this.lblCurrentOperation.BackColor = System.Drawing.SystemColors.Control;
            this.lblCurrentOperation.Location = new System.Drawing.Point(13, 70);
            this.lblCurrentOperation.Name = "lblCurrentOperation";
            this.lblCurrentOperation.Size = new System.Drawing.Size(93, 39);
            this.lblCurrentOperation.TabIndex = 25;
            this.lblCurrentOperation.Text = "Current Operation:\r\nPackage\r\nFile";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(156, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(346, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Please wait while the components you selected are installed or updated.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(156, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Installing";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(150, 57);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pbOperation
            // 
            this.pbOperation.Location = new System.Drawing.Point(13, 112);
            this.pbOperation.Name = "pbOperation";
            this.pbOperation.Size = new System.Drawing.Size(491, 23);
            this.pbOperation.TabIndex = 24;
            // 
            // pbTotal
            // 
            this.pbTotal.Location = new System.Drawing.Point(13, 201);
            this.pbTotal.Name = "pbTotal";
            this.pbTotal.Size = new System.Drawing.Size(491, 23);
            this.pbTotal.TabIndex = 23;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(518, 57);
            this.panel1.TabIndex = 22;
            // 
            // lblSave
            // 
            this.lblSave.AutoSize = true;
            this.lblSave.BackColor = System.Drawing.SystemColors.Control;
            this.lblSave.Location = new System.Drawing.Point(10, 268);
            this.lblSave.Name = "lblSave";
            this.lblSave.Size = new System.Drawing.Size(307, 26);
            this.lblSave.TabIndex = 6;
            this.lblSave.Text = "If you wish to stop updating for now, and resume at a later time, \r\nplease hit the" +
                " Pause button, then the Save and Quit button.";
            this.lblSave.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.Enabled = false;
            this.btnSave.Location = new System.Drawing.Point(320, 326);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(100, 23);
            this.btnSave.TabIndex = 32;
            this.btnSave.Text = "Save and Quit";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.pbSponsor);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(518, 314);
            this.panel2.TabIndex = 33;
            // 
            // ctlDownload
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblSave);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.llSponsor);
            this.Controls.Add(this.btnPause);
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblCurrentOperation);
            this.Controls.Add(this.pbOperation);
            this.Controls.Add(this.pbTotal);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "ctlDownload";
            this.Size = new System.Drawing.Size(518, 349);
            this.VisibleChanged += new System.EventHandler(this.ctlDownload_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbSponsor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        // where the real work is started.
		private void ctlDownload_VisibleChanged(object sender, System.EventArgs e)
		{
            // don't do this multiple times
            if (this.Visible == false)
                return;

            // The speed label stays blank until a download has run for at least a second.
            lblSpeed.Text = "";

            lblCurrentOperation.Text = "Initializing...";

            // On these platform IDs the sponsor text link and its caption are hidden; pbSponsor
            // keeps its designer state of hidden and disabled.
            if (Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.Xbox || Environment.OSVersion.Platform == PlatformID.MacOSX)
            {
                llSponsor.Visible = false;
                llSponsor.Enabled = false;
                label3.Visible = false;
            }
            else
            {
                llSponsor.Text = Program.SponsorName;
                // llSponsor_LinkClicked reads this LinkData back when the link is clicked.
                llSponsor.Links[0].LinkData = Program.SponsorLink;

                // A sponsor image replaces the text link.
                if (Program.SponsorImage.Length > 0)
                {
                    llSponsor.Visible = false;
                    llSponsor.Enabled = false;
                    pbSponsor.Enabled = true;
                    pbSponsor.Visible = true;

                    // The image file is only fetched and loaded when its path resolves under
                    // TempLoc.
                    if (IsWithin(Program.TempLoc, Program.TempLoc + Program.SponsorImage))
                    {
                        // The image is downloaded without credentials, and only when it isn't
                        // already cached in the temporary folder.
                        if (!File.Exists(Program.TempLoc + Program.SponsorImage))
                            Program.DownloadFile("http://www.sponsors.example/source/images/" + Program.SponsorImage, Program.TempLoc + Program.SponsorImage, null);
                        // Image.FromFile keeps the file open until the image is disposed, which is
                        // why the image is disposed before the temporary folder is deleted.
                        pbSponsor.Image = Image.FromFile(Program.TempLoc + Program.SponsorImage);
                    }
                }
            }

            // Setup the FastZip
            fz.FastZipEvents events = new ICSharpCode.SharpZipLib.Zip.FastZipEvents();
            // Hooks ProcessFile so each zip entry updates FileName and a shutdown can stop the
            // scan.
            events.ProcessFile = new ICSharpCode.SharpZipLib.Core.ProcessFileHandler(this.ProcessFile);
            fz.FastZip fastZip = new fz.FastZip(events);
            // Keeps empty folders when extracting and packing.
            fastZip.CreateEmptyDirectories = true;

            AssetOverride AOver = new AssetOverride();
            // One FastZip, held by AOver, serves the extraction and packing workers; AOver.arch is
            // reassigned before each extraction thread starts.
            AOver.fz = fastZip;

			// Total file count used as the download-phase denominator; float so the percent
			// division isn't integer division.
			float AllWeNeedToDownload = 0;
			float cPercent = 0;
            // Each phase adds its share of progress to the value pbTotal had when the phase began.
            int curBar = pbTotal.Value;

            // if we resumed, use the passed info
            if (Program.resData.MBVersion != "" && Program.resData.MBVersion != null)
            {
                // A resume reuses the saved archive list and skips the reorder and extraction
                // phase.
                Program.nuArchives = Program.resData.Archives;
            }
            else
            {
                //This whole block is just to put a particular file last, because SOMETIMES MB has issues if it isn't. Makes me sad.

                // parse into a List<> so we can change the order of parsing more easily
                List<ManifestArchive> arcs = new List<ManifestArchive>(Program.nuArchives);
                // Placeholder that is only used when ba_found becomes true.
                ManifestArchive base_archive = new ManifestArchive();
                bool ba_found = false;

                foreach (ManifestArchive ma in arcs)
                {
                    // Substring match, so the first archive whose path contains "base" anywhere is
                    // picked.
                    if(ma.Path.Contains("base"))
                    {
                        base_archive = ma;
                        ba_found = true;
                        break;
                    }
                    Application.DoEvents();
                }

                // remove the base.pk3 from within the list (shouldn't do anything if it doesn't exist),add it back in at the end
                if (ba_found == true)
                {
                    // Removing it and then appending it moves that archive to the end; the
                    // reordered list replaces Program.nuArchives.
                    arcs.Remove(base_archive);
                    arcs.Add(base_archive);
                    Program.nuArchives = arcs.ToArray();
                }

                // download and process files
                int counter = 0;

                // Extraction phase: existing local archives are unpacked into their temporary
                // folders before any download.
                for(int i = 0; i < Program.nuArchives.Length; i++)
                {
                    ManifestArchive arch = Program.nuArchives[i];
                    lblCurrentOperation.Text = "Initializing...\n" + Path.GetFileNameWithoutExtension(arch.Path);

                    // Example: with 3 archives and counter 1, cPercent is 33.3 and pbTotal gets
                    // curBar + int(33.3/100*15) = curBar + 4.
                    cPercent = counter / (float)Program.nuArchives.Length * 100F;
                    pbTotal.Value = curBar + (int)(cPercent / 100F * 15F);
                    pbOperation.Value = (int)cPercent;

                    {
                        // Extraction happens only when the installed archive exists and both it
                        // and its temporary folder (directory + "/" + name without extension)
                        // resolve under their roots.
                        if (File.Exists(Program.MBLoc + arch.Path) && IsWithin(Program.MBLoc, Program.MBLoc + arch.Path) && IsWithin(Program.TempLoc, Program.TempLoc + Path.GetDirectoryName(arch.Path) + "/" + Path.GetFileNameWithoutExtension(arch.Path)))
                        {
                            // delete files that aren't being used anymore
                            try
                            {
                                // Set before the thread starts, because Extract reads arch on the
                                // worker thread.
                                AOver.arch = arch;
                                ThreadStart s = new ThreadStart(AOver.Extract);
                                Thread zipt = new Thread(s);
                                zipt.Start();

                                // Polls until the extraction thread ends, showing the entry name
                                // that ProcessFile reports.
                                while (zipt.IsAlive)
                                {
                                    lblCurrentOperation.Text = "Initializing...\n" + Path.GetFileNameWithoutExtension(AOver.arch.Path) + "\n" + FileName;
                                    if (Program.Shutdown == true)
                                    {
                                        // On shutdown the worker is aborted and the method returns
                                        // without finishing the update.
                                        zipt.Abort();
                                        Application.Exit();
                                        return;
                                    }
                                    Application.DoEvents();
                                    Thread.Sleep(1);
                                }
                            }
                            catch (Exception)
                            {
                                // couldn't extract. skip
                            }

                            // Delete unneeded files
                            Hashtable RemFiles = (Hashtable)Program.htRemArchFiles[arch.Path];
                            // htLocArch gives the local manifest for this archive path; RemFiles
                            // is keyed by "\"-prefixed, backslash-separated names.
                            ManifestArchive temp_arch = (ManifestArchive)Program.htLocArch[arch.Path];
                            // Example: a local entry "models/a.md3" is looked up in RemFiles as
                            // "\models\a.md3"; when it is missing, the extracted copy is deleted.
                            foreach (ManifestFile file in temp_arch.ArchiveFiles)
                            {
                                // the remote archive doesn't have this file anymore, so remove the extracted version
                                if (!RemFiles.Contains("\\" + file.Name.Replace('/', '\\')) && IsWithin(Program.TempLoc, Program.TempLoc + Path.GetDirectoryName(arch.Path) + "/" + Path.GetFileNameWithoutExtension(arch.Path) + "/" + file.Name))
                                {
                                    // The deleted file's parent folders are then pruned upward
                                    // while they are empty.
                                    File.Delete(Program.TempLoc + Path.GetDirectoryName(arch.Path) + "/" + Path.GetFileNameWithoutExtension(arch.Path) + "/" + file.Name);
                                    DeleteEmptyFolders(Path.GetDirectoryName(Program.TempLoc + Path.GetDirectoryName(arch.Path) + "/" + Path.GetFileNameWithoutExtension(arch.Path) + "/" + file.Name));
                                  
                                }
                                Application.DoEvents();
                                Thread.Sleep(1);
                            }
                        }
                    }

                    // Every archive's file count is added, whether or not it was extracted.
                    AllWeNeedToDownload += arch.ArchiveFiles.Length;
                    counter++;

                    // Force exit
                    Application.DoEvents();
                    // A shutdown is checked once per archive.
                    if (Program.Shutdown == true)
                    {
                        Application.Exit();
                        return;
                    }
                    Thread.Sleep(1);
                }
            }

            // count # of files that need to be downloaded 
            int startArchive = 0;
			// The resume indexes point at the first file not yet downloaded; a fresh run starts at
			// archive 0, file 0.
			int startFile = 0;
            if (Program.resData.MBVersion != "" && Program.resData.MBVersion != null)
            {
                startArchive = Program.resData.CurrentArchive;
                startFile = Program.resData.CurrentFile;

                // On a resume the extraction loop did not run, so the total is counted here from
                // the saved archives.
                foreach (ManifestArchive arch in Program.resData.Archives)
                {
                    AllWeNeedToDownload += arch.ArchiveFiles.Length;
                }
            }

            // And start the downloading.
            lblCurrentOperation.Text = "Downloading Latest Components:";

            // Pausing becomes available only from the download phase onward.
            btnPause.Enabled = true;
            lblSave.Show();
			// On a resume this counts only the skipped files of the resumed archive, not the
			// archives before it.
			float filesDone = startFile;
            
			curBar = pbTotal.Value;
			for(int archIndex = startArchive; archIndex < Program.nuArchives.Length; archIndex++)
            {
				DownloadObj2 archiveDownload = new DownloadObj2();
				archiveDownload.Arch = Program.nuArchives[archIndex];

				// startFile applies only to the first archive; it is reset to 0 after that
				// archive.
				for(int fileIndex = startFile; fileIndex < archiveDownload.Arch.ArchiveFiles.Length; fileIndex++)
				{
					DownLoadManifestFile target = new DownLoadManifestFile();
					target.file = archiveDownload.Arch.ArchiveFiles[fileIndex];

					// Entries with empty names are skipped and never counted in filesDone.
					if (target.file.Name != "")
					{
						lblCurrentOperation.Text = "Downloading Latest Components: \n" + Path.GetFileNameWithoutExtension(archiveDownload.Arch.Path) + "\n" + target.file.Name;

						// Example: 20 files done of 200 gives cPercent 10 and pbTotal = curBar +
						// int(10/100*45) = curBar + 4.
						cPercent = filesDone / AllWeNeedToDownload * 100F;
						pbTotal.Value = curBar + (int)(cPercent / 100F * 45F);
						pbOperation.Value = (int)cPercent;

						// Thumbs.db entries are neither downloaded nor counted.
						if (!target.file.Name.EndsWith("Thumbs.db"))
						{
							DownloadFileAndCRC fileDownload = new DownloadFileAndCRC();
							fileDownload.Target = target;
							fileDownload.Owner = archiveDownload;
							fileDownload.Zipper = AOver;
							// The relative remote path; Download drops its first character before
							// appending it to FileLoc.
							fileDownload.temppath = Path.GetDirectoryName(archiveDownload.Arch.Path) + "/" + Path.GetFileNameWithoutExtension(archiveDownload.Arch.Path) + "/" + target.file.Name;
							
							// Pausing takes effect only between files; this loop spins on the UI
							// thread until PauseDownload is cleared or a save or shutdown ends it.
							while (Program.PauseDownload == true)
							{
								if (Program.bSave == true)
								{
									// File.Create overwrites any previous ResumeData.xml.
									System.IO.FileStream fs = System.IO.File.Create(Program.TempLoc + "ResumeData.xml");
									XmlSerializer serializer = new XmlSerializer(typeof(ResumeData));

									// Kindof ghetto but it works.
									Program.resData = new ResumeData();
									// The whole archive list is saved along with the current
									// indexes, so a resumed run restarts at this same, not yet
									// downloaded, file.
									Program.resData.Archives = Program.nuArchives;
									Program.resData.CurrentArchive = archIndex;
									Program.resData.CurrentFile = fileIndex;
									// A non-empty MBVersion is what marks resData as a resume on
									// the next run.
									Program.resData.MBVersion = Program.remMBVersion;
									serializer.Serialize(fs, Program.resData);
									fs.Close();

									// Just so there's no shutdown notice.
									Program.bClosedMessage = true;
									
									// Kill people
									Program.Shutdown = true;

									// fine, exit.
									Application.Exit();
									return;
								}
								else
								{
									// While paused the button reads "Resume", which btnPause_Click
									// uses to unpause, and saving is allowed.
									btnPause.Text = "Resume";
									btnSave.Enabled = true;
								}
								Thread.Sleep(1);
								Application.DoEvents();
								if (Program.Shutdown == true)
								{
									Application.Exit();
									return;
								}
							}

							// Reset before the worker starts; the worker writes it and the UI
							// reads it after the thread has ended.
							fileDownload.DownloadSuccess = false;
							ThreadStart r = new ThreadStart(fileDownload.Download);
							Thread downt = new Thread(r);
							downt.Start();


							// keep track of download speed - update it every 300ms
							DateTime started = System.DateTime.Now;
							DateTime updatetime = System.DateTime.Now;
							// IsAlive already covers the Running state, so the loop simply waits
							// for the thread to end.
							while (downt.ThreadState == System.Threading.ThreadState.Running || downt.IsAlive == true)
							{
                                DateTime now = System.DateTime.Now;
								TimeSpan elapsed = now - started;
								TimeSpan sinceUpdate = now - updatetime;
								if (elapsed.TotalSeconds >= 1 && sinceUpdate.TotalMilliseconds > 300)
								{
									// The one-second guard keeps the truncated seconds above zero.
									// Example: 3,000,000 bytes after 2.4 s gives 3000000 / 2 /
									// 1000 = 1500 KB/s.
									lblSpeed.Text = Convert.ToString(Program.BytesRecieved / (long)elapsed.TotalSeconds / 1000L) +  " KB/s";
									updatetime = System.DateTime.Now;
								}
								Application.DoEvents();
								if (Program.Shutdown == true)
								{
									downt.Abort();
									Application.Exit();
									return;
								}
								Thread.Sleep(1);
							}


							// what could go wrong, right?
							if (fileDownload.DownloadSuccess == false)
							{
								// The failure path swaps in a mirror from Program.GetMirror and
								// restarts the whole update.
								MessageBox.Show("Error while downloading. Trying a new mirror...");

								// load a new mirror
								Program.MirrorInfo mirror = Program.GetMirror(Program.SID);
								// Any null field from GetMirror is treated as no mirror being
								// available.
								if (mirror.mbversion == null || mirror.DownloadURL == null || mirror.login == null || mirror.password == null)
								{
									// Mono's message loop never ends once a message box follows GetMirror's Application.Exit
									if (Environment.OSVersion.Platform < PlatformID.Unix)
										MessageBox.Show("Could not acquire another mirror.");
                                    Application.Exit();
									return;
								}

								// An empty mbversion keeps the current remote version.
								if (mirror.mbversion != "")
									Program.remMBVersion = mirror.mbversion;

								// File URLs are built by appending relative paths, hence the
								// trailing slash.
								Program.FileLoc = mirror.DownloadURL + "/";
								Program.SID = mirror.SID;
								Program.SponsorLink = mirror.SponsorLink;
								Program.SponsorName = mirror.SponsorName;
								Program.SponsorImage = mirror.SponsorImage;

								// Credentials are cleared and set again only if the mirror gives a
								// login or a password.
								Program.NetCreds = null;
								if (mirror.login != "" || mirror.password != "")
                                {
									Program.NetCreds = new System.Net.NetworkCredential(mirror.login, mirror.password);
                                }

								// Try again
								ctlDownload_VisibleChanged(sender, e);
								// The recursive call above restarts at the first archive, or at
								// the saved resume indexes, and runs to the end before this frame
								// unwinds; each further failure adds another frame.
								return;
							}

							// Reached only after a successful download.
							filesDone++;
						}

						Application.DoEvents();
					}
				}

				// only the resumed archive starts part way through
				startFile = 0;
             
                Application.DoEvents();
			}

			// Packing
            pbTotal.Value = 55;
			// The pause button is disabled for the packing phase.
			btnPause.Enabled = false;
            lblSave.Hide();
			lblSpeed.Visible = false;
			lblCurrentOperation.Text = "Packing PK3's:";
			// The packing list comes from the temporary folders on disk, not from the manifest.
			ManifestArchive[] Archives = EnumerateTempArchives(Program.TempLoc);

			float itemsDone = 0;
			curBar = pbTotal.Value;

			// pack in .pk3's
			foreach (ManifestArchive arch in Archives)
			{
				OverridePacking a = new OverridePacking();
                a.Zipper = AOver;

				lblCurrentOperation.Text = "Packing PK3's: \n" + (Path.GetFileNameWithoutExtension(arch.Path));

                // arch.Path begins with TempLoc, so cutting that prefix gives the relative path.
                // Example: "C:/tmp/MBII/assets1" becomes MBLoc + "MBII/assets1.pk3".
                a.path = Program.MBLoc + arch.Path.Substring(Program.TempLoc.Length) + ".pk3";
				a.path = a.path.Replace('\\', '/');

                // The temporary folder is zipped recursively as the archive's contents.
                a.inpath = arch.Path.Replace('\\', '/');

				// Example: the 2nd of 4 archives gives cPercent 25 and pbTotal = curBar + 7.
				cPercent = itemsDone / Archives.Length * 100F;
				pbTotal.Value = curBar + (int)(cPercent / 100F * 30F);
				pbOperation.Value = (int)cPercent;
				
                // make sure the archive directory exists
                if (!Directory.Exists(Path.GetDirectoryName(a.path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(a.path));
                }

                // delete the old archive if there is one
                if (File.Exists(a.path))
                {
                    // The old archive is removed first so CreateZip writes a fresh file.
                    File.Delete(a.path);
                }

                ThreadStart s = new ThreadStart(a.Pack);
				Thread zipt = new Thread(s);
				zipt.Start();

				// Same polling pattern as extraction: update the label, honour shutdown, pump
				// messages.
				while (zipt.ThreadState == System.Threading.ThreadState.Running || zipt.IsAlive == true)
				{
					lblCurrentOperation.Text = "Packing PK3's: \n" + (Path.GetFileNameWithoutExtension(arch.Path) + "\n" + FileName);
					if (Program.Shutdown == true)
					{
						zipt.Abort();
						Application.Exit();
						return;
					}
					Application.DoEvents();
					Thread.Sleep(1);
				}

				itemsDone++;
				Application.DoEvents();
			}


			// Copying extra files
            pbTotal.Value = 85;
			// Support-file phase: loose files are downloaded and copied into the install folder.
			lblCurrentOperation.Text = "Updating Support Files:";
			itemsDone = 0;
			curBar = pbTotal.Value;

			// pack the loose files last
			foreach (FreeFile f1 in Program.nuFreeFiles)
			{
				DownloadFreeFileCRC dfcrc = new DownloadFreeFileCRC();
				dfcrc.f = f1;

				dfcrc.Zipper = AOver;
				// Reset before the worker starts; it stays false if the path checks fail.
				dfcrc.bDownloadSuccess = false;

				lblCurrentOperation.Text = "Updating Support Files: " + dfcrc.f.Name;

				// With no support files this loop never runs, so the divide here never sees zero.
				cPercent = itemsDone / Program.nuFreeFiles.Length * 100F;
				pbTotal.Value = curBar + (int)(cPercent / 100F * 10F);
				pbOperation.Value = (int)cPercent;

				// This pause wait has no save branch; it only waits for resume or shutdown.
				while(Program.PauseDownload == true)
				{
					btnPause.Text = "Resume";
					Thread.Sleep(1);
					Application.DoEvents();
					if(Program.Shutdown == true)
					{
						Application.Exit();
						return;
					}
				}
				

				ThreadStart o = new ThreadStart(dfcrc.Download);
				Thread downt = new Thread(o);
				downt.Start();


                // keep track of download speed - update it every 300ms
                DateTime started = System.DateTime.Now;
                DateTime updatetime = System.DateTime.Now;
                while (downt.ThreadState == System.Threading.ThreadState.Running || downt.IsAlive == true)
                {
                    DateTime now = System.DateTime.Now;
                    TimeSpan elapsed = now - started;
                    TimeSpan sinceUpdate = now - updatetime;
                    if (elapsed.TotalSeconds >= 1 && sinceUpdate.TotalMilliseconds > 300)
                    {
                        // Same rate formula as the archive download loop.
                        lblSpeed.Text = Convert.ToString(Program.BytesRecieved / (long)elapsed.TotalSeconds / 1000L) + " KB/s";
                        updatetime = System.DateTime.Now;
                    }
                    Application.DoEvents();
                    if (Program.Shutdown == true)
                    {
                        downt.Abort();
                        Application.Exit();
                        return;
                    }

                    Thread.Sleep(1);
                }


                if (dfcrc.bDownloadSuccess == true)
                {
                    // copy the download to its rightful place, making its folder where no archive did
                    if (!Directory.Exists(Path.GetDirectoryName(Program.MBLoc + dfcrc.f.Path)))
                        Directory.CreateDirectory(Path.GetDirectoryName(Program.MBLoc + dfcrc.f.Path));
                    // The verified temporary copy overwrites any existing file in the install
                    // folder.
                    File.Copy(Program.TempLoc + dfcrc.f.Path, Program.MBLoc + dfcrc.f.Path, true);
                }
                else
                {
                    MessageBox.Show("Error while downloading. Trying a new mirror...");

                    // load a new mirror
                    Program.MirrorInfo mirror = Program.GetMirror(Program.SID);
                    // As in the archive phase, any null field from GetMirror ends the update.
                    if (mirror.mbversion == null || mirror.DownloadURL == null || mirror.login == null || mirror.password == null)
                    {
                        // Mono's message loop never ends once a message box follows GetMirror's Application.Exit
                        if (Environment.OSVersion.Platform < PlatformID.Unix)
                            MessageBox.Show("Could not acquire another mirror.");
                        Application.Exit();
                        return;
                    }

                    if (mirror.mbversion != "")
                        Program.remMBVersion = mirror.mbversion;

                    Program.FileLoc = mirror.DownloadURL + "/";
                    Program.SID = mirror.SID;
                    Program.SponsorLink = mirror.SponsorLink;
                    Program.SponsorName = mirror.SponsorName;
                    Program.SponsorImage = mirror.SponsorImage;

                    Program.NetCreds = null;
                    if (mirror.login != "" || mirror.password != "")
                    {
                        Program.NetCreds = new System.Net.NetworkCredential(mirror.login, mirror.password);
                    }

                    // Try again; the archives are packed by now, so only the support files are fetched
                    Program.nuArchives = new ManifestArchive[0];
                    // Outside a resumed run, the empty list leaves the extraction and
                    // archive-download loops nothing to iterate in the rerun.
                    ctlDownload_VisibleChanged(sender, e);
                    return;
                }

				itemsDone++;
			}

			// Cleaning Up
            pbTotal.Value = 95;
			lblCurrentOperation.Text = "Cleaning Temporary Directories:";

            // so apparently this is needed or we something not get unloaded in time/something
            // according to stackoverflow
            if (pbSponsor.Image != null)
                pbSponsor.Image.Dispose();
            // Disposing the sponsor image releases its open file before the temporary folder is
            // deleted.
            pbSponsor.Image = null;

            // cleanup
            try
            {
                // Listed archives are deleted only when they resolve under MBLoc; each failure is
                // ignored on its own.
                foreach (ManifestArchive del in Program.delArchives)
                {
                    try
                    {
                        if (IsWithin(Program.MBLoc, Program.MBLoc + del.Path))
                            File.Delete(Program.MBLoc + del.Path);
                    }
                    catch
                    { }
                }
                foreach (FreeFile del in Program.delFreeFiles)
                {
                    try
                    {
                        if (IsWithin(Program.MBLoc, Program.MBLoc + del.Path))
                            File.Delete(Program.MBLoc + del.Path);
                    }
                    catch
                    { }
                }

                // Recursive delete of the whole temporary folder; any failure here is caught below
                // and ignored.
                Directory.Delete(Program.TempLoc, true);
            }
            catch (Exception)
            {
                
            }

            try
            {
                // we've finished! cleanup base install
                Point ph = this.Location;
                // The finished screen takes this control's place at the same location.
                this.Hide();
                Program.Finished.Show();
                Program.Finished.Location = ph;
            }
            catch (Exception ex)
            {

                // Shows the error and its inner message, if any, then exits.
                MessageBox.Show(ex.Message + "\n" + (ex.InnerException != null ? ex.InnerException.Message : ""));
                Application.Exit();
            }
        }

        /// <summary>
        /// Carries the shared FastZip and the current archive into a ThreadStart, which takes no
        /// arguments.
        /// </summary>
        private class AssetOverride
        {
            public ICSharpCode.SharpZipLib.Zip.FastZip fz;
            public ManifestArchive arch;

            public void Extract()
            {
                // Unpacks the installed archive into TempLoc + its directory + its name without
                // extension, with an empty file filter.
                fz.ExtractZip(Program.MBLoc + arch.Path, Program.TempLoc + Path.GetDirectoryName(arch.Path) + "/" + Path.GetFileNameWithoutExtension(arch.Path), "");
            }
        }

        #region Misc files

        // removes downloaded files that the server doesn't have
        private static void TrimTheTempFat(string LocalLoc, ManifestArchive[] UpdateArchs)
        {
            // For each archive's temporary folder, deletes top-level files whose bare name matches
            // no remote file name; directories inside entry names are ignored and subfolders are
            // not scanned.
            foreach (ManifestArchive arch in UpdateArchs)
            {
                // only files with sub directories need to be cared about, because unlike sp, the base dir isn't removed
                // so here, the files that were in those .pk3's are removed.

                // check if this folder exists
                if (Directory.Exists(LocalLoc + Path.GetDirectoryName(arch.Path) + "\\" + Path.GetFileNameWithoutExtension(arch.Path)))
                {
                    // get all the files, go through them, check if they are supposed to be there.
                    string[] Current = Directory.GetFiles(LocalLoc + Path.GetDirectoryName(arch.Path) + "\\" + Path.GetFileNameWithoutExtension(arch.Path));
                    foreach (string local in Current)
                    {
                        // assume it isn't there
                        bool Found = false;
                        // Found only ever changes from false to true, so one match anywhere keeps
                        // the file.
                        foreach (ManifestFile remote in arch.ArchiveFiles)
                        {
                            if (Path.GetFileName(remote.Name) == Path.GetFileName(local))
                            {
                                // found match!
                                Found = true;
                            }
                        }
                        if (!Found)
                        {
                            File.Delete(local);
                        }
                    }
                }
            }
        }

        // Download and unpack .pk3's
        private static bool DownloadCRCAndUnpack(string Source, string Destination, uint CRC, int retries, System.Net.NetworkCredential nc)
        {
            // Fetches Source + ".zip" and extracts it beside Destination, then passes only if
            // Destination's CRC32 equals CRC. Any exception or a mismatch uses up one try, and
            // retries of 0 returns false at once.
            ion.CRC32 crcCalculator = new ionic.utils.zip.CRC32();
            fz.FastZip fastZip = new fz.FastZip();

            // give it up to the given number of tries
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    // download the .pk3 to a .zip for its own protection!!!
                    Program.DownloadFile(Source + ".zip", Destination + ".zip", nc);

                    // erase the old .pk3
                    if (File.Exists(Destination))
                        File.Delete(Destination);

                    // unpack the .pk3 from the zip
                    fastZip.ExtractZip(Destination + ".zip", Path.GetDirectoryName(Destination), "");

                    // The zip is deleted before the CRC check, so only the extracted file remains.
                    File.Delete(Destination + ".zip");

                    // calculate CRC of the pk3 on the disk
                    System.IO.FileStream fs = System.IO.File.OpenRead(Destination);
                    UInt32 fileCrc = crcCalculator.GetCrc32(fs);
                    fs.Close();

                    // if crc's match, success!
                    if (fileCrc == CRC)
                        return true;
                }
                catch (Exception)
                {
                }
            }

            // failed multiple times
            return false;
        }

        // enumerates archives in temporary download path
        private static ManifestArchive[] EnumerateTempArchives(string TempLoc)
        {
            // Every top-level subfolder of TempLoc's MBII and base folders becomes one archive;
            // files lying directly in MBII or base are not included.
            List<ManifestArchive> FinalMabs = new List<ManifestArchive>();

            // first, look for MB archives
            if (Directory.Exists(TempLoc + "MBII"))
            {
                string[] MBDir = Directory.GetDirectories(TempLoc + "MBII", "*.*", SearchOption.TopDirectoryOnly);

                foreach (string dir in MBDir)
                {
                    // find all files to add
                    List<ManifestFile> files = new List<ManifestFile>();
                    ManifestArchive man = new ManifestArchive();
                    // The full temporary path, which the packing loop relies on to start with
                    // TempLoc.
                    man.Path = dir;

                    string[] fil = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                    foreach (string f in fil)
                    {
                        ManifestFile file = new ManifestFile();
                        // Names keep their leading separator. Example: folder "C:/tmp/base/a0"
                        // with file "C:/tmp/base/a0\x.md3" gives "\x.md3".
                        file.Name = f.Substring(dir.Length);
                        files.Add(file);
                    }

                    // Only names are filled in; the CRCs are left at their defaults.
                    man.ArchiveFiles = files.ToArray();
                    FinalMabs.Add(man);
                }
            }

            // base assets
            if (Directory.Exists(TempLoc + "base"))
            {
                string[] BaseDir = Directory.GetDirectories(TempLoc + "base", "*.*", SearchOption.TopDirectoryOnly);

                foreach (string dir in BaseDir)
                {
                    // find all files to add
                    List<ManifestFile> files = new List<ManifestFile>();
                    ManifestArchive man = new ManifestArchive();
                    man.Path = dir;

                    string[] fil = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                    foreach (string f in fil)
                    {
                        ManifestFile file = new ManifestFile();
                        file.Name = f.Substring(dir.Length);
                        files.Add(file);
                    }

                    man.ArchiveFiles = files.ToArray();
                    FinalMabs.Add(man);
                }
            }

            return FinalMabs.ToArray();
        }

        #endregion

        // pause button
        private void btnPause_Click(object sender, System.EventArgs e)
		{
			// Clicking again while the text is "Pausing..." cancels the pause before the download
			// loop has seen it.
			if(btnPause.Text=="Pause")
			{
				Program.PauseDownload = true;
				btnPause.Text = "Pausing...";
			}
			else if(btnPause.Text=="Resume"||btnPause.Text=="Pausing...")
			{
				Program.PauseDownload = false;
				btnPause.Text = "Pause";
			}
		}

		// sponsor link
		private void llSponsor_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// LinkData that isn't a string becomes null, which OpenLink then ignores.
			OpenLink(e.Link.LinkData as string);
		}

        // save button
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Read only inside the paused archive-download loop, which then saves and exits.
			Program.bSave = true;
		}

		// bring click to the point!
		private void pbSponsor_Click(object sender, System.EventArgs e)
		{
			OpenLink(Program.SponsorLink);
		}

		// only web links are handed to the shell
		private static void OpenLink(string link)
		{
			Uri uri;
			// Only absolute http or https URIs are handed to Process.Start.
			if (Uri.TryCreate(link, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
				Process.Start(uri.AbsoluteUri);
		}

        /// <summary>
        /// Wraps the archive that is currently being downloaded.
        /// </summary>
        private class DownloadObj2
        {
            public ManifestArchive Arch;
        }

        private class DownLoadManifestFile
        {
            public ManifestFile file;
        }

        /// <summary>
        /// Worker payload for one archive entry; the UI reads DownloadSuccess after the thread has
        /// ended.
        /// </summary>
        private class DownloadFileAndCRC
        {
            public DownLoadManifestFile Target;
            public DownloadObj2 Owner;
            public AssetOverride Zipper;
            public string temppath;
            public bool DownloadSuccess;

            public void Download()
            {
                // A destination outside TempLoc counts as a failed download, which sends the
                // caller down the mirror-switch path.
                if (!IsWithin(Program.TempLoc, Program.TempLoc + Path.GetDirectoryName(Owner.Arch.Path) + "/" + Path.GetFileNameWithoutExtension(Owner.Arch.Path) + "/" + Target.file.Name))
                {
                    DownloadSuccess = false;
                    return;
                }
                // The URL is FileLoc plus temppath without its first character, with backslashes
                // turned into forward slashes; 5 tries, using the current mirror's credentials.
                DownloadSuccess = DownloadCRCAndUnpack(Program.FileLoc + temppath.Substring(1).Replace('\\', '/'), Program.TempLoc + Path.GetDirectoryName(Owner.Arch.Path) + "/" + Path.GetFileNameWithoutExtension(Owner.Arch.Path) + "/" + Target.file.Name, Target.file.CRC, 5, Program.NetCreds);
            }
        }

        private class OverridePacking
        {
            public AssetOverride Zipper;
            public string path;
            public string inpath;

            public void Pack()
            {
                // Zips inpath recursively into path with an empty file filter, using the shared
                // FastZip and its ProcessFile callback.
                Zipper.fz.CreateZip(path, inpath, true, "");
            }
        }

        private class DownloadFreeFileCRC
        {
            public FreeFile f;
            public AssetOverride Zipper;
            public bool bDownloadSuccess;

            public void Download()
            {
                // The file must resolve under both TempLoc and MBLoc, because it is later copied
                // from one to the other.
                if (!IsWithin(Program.TempLoc, Program.TempLoc + f.Path) || !IsWithin(Program.MBLoc, Program.MBLoc + f.Path))
                {
                    bDownloadSuccess = false;
                    return;
                }
                // Downloads straight to TempLoc + f.Path, with 5 tries and the current mirror's
                // credentials.
                bDownloadSuccess = DownloadCRCAndUnpack(Program.FileLoc + f.Path, Program.TempLoc + f.Path, f.CRC, 5, Program.NetCreds);
            }
        }
    }
}
