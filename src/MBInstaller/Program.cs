/*
 * Runs an installer wizard and compares the installed game data with a server manifest. Main
 * creates six page controls in static fields and runs frmMain. GetManifests, which needs JKAPath
 * set first, asks GetMirror for a download location and fetches a zipped manifest into a temp
 * folder under the game path. It then fills hashtables describing remote and on-disk archives and
 * free files. DownloadFile retries GetFileFromServer and writes the bytes to disk, while the diff
 * helpers compare archives by file name and CRC. Shared flags such as Shutdown, bClosedMessage and
 * bSave connect this code with the forms, and fatal errors go through WriteLogFile, which reports
 * and exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections;
using System.Resources;
using ICSharpCode.SharpZipLib.Zip;
using System.Globalization;
using System.Reflection;
using System.Text;
using Lanrolix.Net;
using TestBase64;

namespace MBInstaller
{
    static class Program
    {
        /// <summary>
        /// Wizard pages, created in Main before frmMain is built, because the form's constructor
        /// and Load handler use them; CleanUp disposes them.
        /// </summary>
        public static ctlWelcome Welcome;
        public static ctlLicense License;
        public static ctlPath FolderSelect;
        public static ctlComponents ComponentsSelect;
        public static ctlDownload Download;
        public static ctlComplete Finished;
        /// <summary>
        /// Becomes true once exit has been confirmed or forced, so frmMain_FormClosing closes
        /// without asking again.
        /// </summary>
        public static bool bClosedMessage = false;
        public static bool bCancelNextForm = false;
        /// <summary>
        /// Game install folder; WriteLogFile puts logs under it when it is set, and GetManifests
        /// derives MBLoc and TempLoc from it.
        /// </summary>
        public static string JKAPath;
        /// <summary>
        /// Chooses which flag GetMirror posts to the server; a value other than FTP or Http posts
        /// neither.
        /// </summary>
        public static DownloadMethod dmMethod;
        public static ManMaker.Manifest remoteman;
        public static ManMaker.Manifest.FreeFile[] remfreeFiles;
        public static ManMaker.Manifest.ManifestArchive[] remArchives;
        public static string remMBVersion;
        public static int remNumArchives;
        public static ManMaker.Manifest.FreeFile[] locfreeFiles;
        public static ManMaker.Manifest.ManifestArchive[] locArchives;
        public static ManMaker.Manifest.ManifestArchive[] nuArchives;
        public static ManMaker.Manifest.FreeFile[] nuFreeFiles = new ManMaker.Manifest.FreeFile[0];
        public static ManMaker.Manifest.ManifestArchive[] delArchives = new ManMaker.Manifest.ManifestArchive[0];
        public static ManMaker.Manifest.FreeFile[] delFreeFiles = new ManMaker.Manifest.FreeFile[0];
        /// <summary>
        /// Stays null when the mirror gives neither a login nor a password.
        /// </summary>
        public static NetworkCredential NetCreds;
        /// <summary>
        /// Built with forward slashes and a trailing slash, so manifest paths are appended by plain
        /// concatenation.
        /// </summary>
        public static string MBLoc;
        public static string TempLoc;
        /// <summary>
        /// Mirror base URL plus "/", prefixed to remote file names such as "Manifest.zip".
        /// </summary>
        public static string FileLoc;
        public static string SID;
        public static string SponsorName;
        public static string SponsorLink;
        public static string SponsorImage;
        /// <summary>
        /// When true, CleanUp keeps TempLoc on disk instead of deleting it.
        /// </summary>
        public static bool bSave;
        /// <summary>
        /// Replaced by the contents of ResumeData.xml when GetManifests finds and reads that file.
        /// </summary>
        public static ResumeData resData = new ResumeData();
        /// <summary>
        /// Filled by GetManifests. Archive tables are keyed by archive path, the *ArchFiles tables
        /// map an archive path to a table of its files by name, and free file tables are keyed by
        /// file path.
        /// </summary>
        public static Hashtable htLocArch;
        public static Hashtable htRemArch;
        public static Hashtable htRemArchFiles;
        public static Hashtable htLocArchFiles;
        public static Hashtable htRemFreeFiles;
        public static Hashtable htLocFreeFiles;
        /// <summary>
        /// Byte count of the current download, updated after each byte by the GetFileFromServer
        /// worker and by DownloadStatusHandler.
        /// </summary>
        public static long BytesRecieved = 0;
        public static long TotalBytes = 0;
        /// <summary>
        /// Shared with the download worker: it ends the read loops when set, and GetFileFromServer
        /// resets it at the start of each call.
        /// </summary>
        public static bool FileComplete = false;
        public static bool PauseDownload = false;
        static byte[] newFileData;
        /// <summary>
        /// Set when CleanUp fails, so a later call enters its cleanup block even if TempLoc no
        /// longer exists.
        /// </summary>
        private static bool TriedDelete;

        /// <summary>
        /// Once true, GetMirror returns an empty MirrorInfo and the download worker stops after its
        /// next byte.
        /// </summary>
        public static bool Shutdown;

        /// <summary>
        /// Filled by GetMirror; fields left null tell GetManifests that no usable mirror was
        /// obtained.
        /// </summary>
        public struct MirrorInfo
        {
            public string mbversion;
            public string DownloadURL;
            public string login;
            public string password;
            public string SID;
            public string SponsorName;
            public string SponsorLink;
            public string SponsorImage;
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Registered before anything else so that any exception that goes unhandled from here
            // on is logged through WriteLogFile.
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;
            AppDomain.CurrentDomain.ProcessExit += ProcessExit;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);

            // Pages must exist before frmMain is constructed, because LoadBlurEffect sets their
            // BackColor.
            Welcome = new ctlWelcome();
            License = new ctlLicense();
            FolderSelect = new ctlPath();
            ComponentsSelect = new ctlComponents();
            Download = new ctlDownload();
            Finished = new ctlComplete();

            // Both ApplicationExit and ProcessExit call CleanUp, so it can run more than once;
            // TriedDelete and the directory check cover the repeat.
            Application.ApplicationExit += CleanUp;
            TriedDelete = false;
            Shutdown = false;
            PauseDownload = false;
            // An empty SID makes the first GetMirror call send no "sid" value.
            SID = "";
            try
            {
                Application.Run(new frmMain());
            }
            catch (Exception e)
            {
                // An exception escaping the message loop is logged, which also shows the fatal
                // error box and exits.
                WriteLogFile(e);
            }
            Application.Exit();
        }

        private static void ProcessExit(object sender, EventArgs e)
        {
            CleanUp(sender, e);
        }

        private static void WriteLogFile(Exception e)
        {
            try
            {
                FileStream f;
                // Without a game path the log goes beside the executable. The name comes from
                // DateTime.Today, so every error on the same day is appended to one file.
                if (JKAPath == null)
                    f = File.Open(Path.Combine(Application.StartupPath, DateTime.Today.ToFileTimeUtc().ToString() + ".txt"), FileMode.Append);
                else
                {
                    if (!Directory.Exists(Path.Combine(JKAPath, "MBInstallerLogs")))
                        Directory.CreateDirectory(Path.Combine(JKAPath, "MBInstallerLogs"));
                    f = File.Open(Path.Combine(JKAPath, "MBInstallerLogs/" + DateTime.Today.ToFileTimeUtc().ToString() + ".txt"), FileMode.Append);
                }
                StreamWriter s = new StreamWriter(f);
                s.WriteLine();
                s.WriteLine();
                s.WriteLine("Installer Log: ");
                s.WriteLine();
                // Walks the InnerException chain, writing source, message and stack trace for each
                // level.
                for (Exception ex = e; ex != null; ex = ex.InnerException)
                {
                    s.WriteLine("Source: " + ex.Source);
                    s.WriteLine();
                    s.WriteLine("Message: " + ex.Message);
                    s.WriteLine();
                    s.WriteLine("Stack Trace: " + ex.StackTrace);
                    s.WriteLine();
                }
                s.WriteLine("End of Log");
                s.Flush();
                s.Close();
            }
            catch (Exception) { /* Probably unable to write to the active directory */
                MessageBox.Show("Error while writing error log. :(");
            }
            // Shown even when writing the log failed; bClosedMessage is set so the form closes
            // without the exit prompt.
            MessageBox.Show("Fatal error. Check the log for details.");
            bClosedMessage = true;
            Application.Exit();
        }

        private static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteLogFile((Exception)e.ExceptionObject);
        }

        private static Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {
            string[] arrResourceNames = Assembly.GetExecutingAssembly().GetManifestResourceNames();

            foreach (string strResourceName in arrResourceNames)
            {
                String strFilename = strResourceName.Substring(0, strResourceName.LastIndexOf('.'));

                var manager = new ResourceManager(strFilename, Assembly.GetExecutingAssembly());

                var resourceSet = manager.GetResourceSet(CultureInfo.CurrentCulture, true, true);
                
                System.Collections.IDictionaryEnumerator en = resourceSet.GetEnumerator();
                while (en.MoveNext())
                {
                    object value = en.Value;

                    if (value is byte[])
                    {
                        try
                        {
                            Assembly a = Assembly.Load((byte[])value);

                            if (args.Name == a.GetName().FullName)
                            {
                                return a;
                            }
                        }
                        catch
                        {
                        }
                    }

                } // while
            } // foreach

            MessageBox.Show("Could not find the assembly " + args.Name + ".");
            return null;
        }


        /// <summary>
        /// Deletes all the temp files used by the installer
        /// </summary>
        public static void CleanUp(object sender, EventArgs e)
        {
            // Runs when the temp folder exists or when an earlier attempt failed.
            if (Directory.Exists(TempLoc) || TriedDelete)
            {
                try
                {
                    Welcome.Dispose();
                    License.Dispose();
                    FolderSelect.Dispose();
                    ComponentsSelect.Dispose();
                    Download.Dispose();
                    Finished.Dispose();
                    // bSave keeps the temp folder, which holds the downloads and the
                    // ResumeData.xml that GetManifests looks for.
                    if (!bSave)
                    {
                        Directory.Delete(TempLoc, true);
                    }
                }
                catch (Exception)
                {
                    // A failure while disposing or deleting is recorded so the next call tries
                    // again, and then the application exits.
                    TriedDelete = true;
                    Application.Exit();
                }
            }
        }

        public static MirrorInfo GetMirror(string badSID)
        {
            MirrorInfo mi = new MirrorInfo();
            // After shutdown the default struct, with all fields null, is returned, and
            // GetManifests treats that as failure.
            if (Shutdown)
                return mi;
            DownloadRequest req = new DownloadRequest(new Uri("http://www.mod-downloads.example/source/index.php"));
            // POST tells the server which DownloadMethod to use
            // Note:  If we move this source file, we'll need to change this URL
            try
            {
                if (dmMethod == DownloadMethod.FTP)
                    req.PostValues.Add("ftp", "1");
                else if (dmMethod == DownloadMethod.Http)
                    req.PostValues.Add("http", "1");

                req.PostValues.Add("hash", "YOUR_SERVICE_HASH");
                // A non-empty badSID is sent as "sid"; GetManifests passes the SID stored from the
                // previous mirror.
                if (badSID.Length > 0)
                    req.PostValues.Add("sid", badSID);

                // Only response headers are used. Get returns null for a missing header, so
                // calling .Length on it throws and control moves to the catch block.
                WebHeaderCollection values = DownloadManager.DownloadHeaders(req);

                // mbversion, url, login and password are base64 and decoded to ASCII text (login
                // and password only when non-empty); sid, sponsor, link and image are used as
                // sent.
                Base64Decoder decoder = new Base64Decoder(values.Get("mbversion").ToCharArray());
                mi.mbversion = new string(Encoding.ASCII.GetChars(decoder.GetDecoded()));

                decoder = new Base64Decoder(values.Get("url").ToCharArray());
                mi.DownloadURL = new string(Encoding.ASCII.GetChars(decoder.GetDecoded()));

                if (values.Get("login").Length > 0)
                {
                    decoder = new Base64Decoder(values.Get("login").ToCharArray());
                    mi.login = new string(Encoding.ASCII.GetChars(decoder.GetDecoded()));
                }
                else
                {
                    mi.login = "";
                }

                if (values.Get("password").Length > 0)
                {
                    decoder = new Base64Decoder(values.Get("password").ToCharArray());
                    mi.password = new string(Encoding.ASCII.GetChars(decoder.GetDecoded()));
                }
                else
                {
                    mi.password = "";
                }

                if(values.Get("sid").Length > 0)
                    mi.SID = values.Get("sid");
                else
                    mi.SID = "";

                if(values.Get("sponsor").Length > 0)
                    mi.SponsorName = values.Get("sponsor");
                else
                    mi.SponsorName = "";

                if(values.Get("link").Length > 0)
                    mi.SponsorLink = values.Get("link");
                else
                    mi.SponsorLink = "";
                if(values.Get("image").Length > 0)
                    mi.SponsorImage = values.Get("image");
                else
                    mi.SponsorImage = "";

                return mi;
            }
            catch (Exception)
            {
                // Any failure while contacting or parsing is reported as an outdated installer.
                DialogResult res = MessageBox.Show("Your version of the RenreBex Installer is out of date. Please acquire the latest version.\nIf you continue to see this message after obtaining the latest version, please report the problem on our forums.\nShould the Installer launch the files page now?", "RenreBex Installer", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (res == DialogResult.Yes)
                    Process.Start("http://www.mod-downloads.example/files_application");
                MessageBox.Show("The Installer will now exit.", "RenreBex Installer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Shutdown stops later mirror requests and downloads, and bClosedMessage lets the
                // main form close without the confirmation prompt.
                Shutdown = true;
                bClosedMessage = true;
                Application.Exit();
                return mi;
            }
        }

        public static bool GetManifests()
        {
            // Details:
            // First, download the manifest and make the manifest class objects
            // Extract all information to hashtables for easier access
            // Build the local archive and free file lists from what is on disk

            MBLoc = JKAPath.Replace('\\', '/') + "/GameData/";
            TempLoc = JKAPath.Replace('\\', '/') + "/MBInstallerTemp/";
            MirrorInfo mi = GetMirror(SID);


            // the variables will be null if the installer was unable to contact the server list
            if (mi.mbversion == null || mi.DownloadURL == null || mi.login == null || mi.password == null)
                return false;

            // An empty version keeps the current remMBVersion; a downloaded manifest overwrites it
            // further down.
            if (mi.mbversion != "")
                remMBVersion = mi.mbversion;
            FileLoc = mi.DownloadURL + "/";
            SID = mi.SID;
            SponsorLink = mi.SponsorLink;
            SponsorName = mi.SponsorName;
            SponsorImage = mi.SponsorImage;
            NetCreds = null;
            // Credentials are used only when the mirror supplied a login or a password.
            if (mi.login != "" || mi.password != "")
                NetCreds = new NetworkCredential(mi.login, mi.password);

            // A readable ResumeData.xml ends the method with true. In that case the manifest is
            // not downloaded and the hashtables are not built; an unreadable file falls through to
            // a fresh start.
            if (File.Exists(TempLoc + "ResumeData.xml"))
            {
                FileStream f = null;
                try
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ResumeData));
                    f = File.Open(TempLoc + "ResumeData.xml", FileMode.Open);
                    resData = (ResumeData)xs.Deserialize(f);
                    f.Close();

                    return true;
                }
                catch (Exception)
                {
                    if (f != null)
                        f.Close();
                }
            }

            // Any old temp contents are wiped, which happens only when no resume data was loaded.
            if (!Directory.Exists(TempLoc))
            {
                Directory.CreateDirectory(TempLoc);
            }
            else // in case some old files were left there
            {
                Directory.Delete(TempLoc, true);
                Directory.CreateDirectory(TempLoc);
            }

            try
            {
                // DownloadFile throws FileNotFoundException after its last failed attempt; every
                // exception here makes the method return false.
                DownloadFile(FileLoc + "Manifest.zip", TempLoc + "Manifest.zip", NetCreds);
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            // The zip is expected to contain Manifest.xml, which is opened next.
            ExtractArchive(TempLoc + "Manifest.zip", TempLoc);
            remoteman = ManMaker.Manifest.Open(TempLoc + "Manifest.xml", ManMaker.Manifest.ManifestMode.Read);
            remMBVersion = remoteman.MBVersion;
            remNumArchives = remoteman.NumberOfArchives;
            remfreeFiles = remoteman.GetFreeFiles();
            remArchives = remoteman.GetArchives();
            remoteman.Close();
            htRemArch = new Hashtable();       // remote archives.     archtitle-archive
            htRemArchFiles = new Hashtable();  // rem arch files.      archtitle-filetable
            htRemFreeFiles = new Hashtable();  // rem free files.      filepath-file
            htLocArch = new Hashtable();       // local archives.      archtitle-archive
            htLocArchFiles = new Hashtable();  // loc arch files.      archtitle-filetable
            htLocFreeFiles = new Hashtable();  // loc free files.      filepath-file
            // Collects a rebuilt local copy of each remote archive that exists on disk, in remote
            // order.
            List<ManMaker.Manifest.ManifestArchive> lOriginalArchives = new List<ManMaker.Manifest.ManifestArchive>();

            // Iterate archives to build current archives in the RenreBex folder
            foreach (ManMaker.Manifest.ManifestArchive arch in remArchives)
            {
                // Hashtable.Add throws on a duplicate key, so two remote archives with the same
                // path abort the method.
                htRemArch.Add(arch.Path, arch);
                if (File.Exists(MBLoc + arch.Path))
                {
                    Hashtable htLocalArch = new Hashtable();
                    FileStream fs;
                    // Remote paths begin with a separator, so backslashes become "/" and the first
                    // character is dropped. For example, "\base\a.pk3" opens "<MBLoc>base/a.pk3".
                    fs = File.Open(MBLoc + arch.Path.Replace('\\', '/').Substring(1), FileMode.Open, FileAccess.Read);
                    ZipFile zf = new ZipFile(fs);
                    ManMaker.Manifest.ManifestArchive localArch = new ManMaker.Manifest.ManifestArchive();
                    List<ManMaker.Manifest.ManifestFile> lLocalFiles = new List<ManMaker.Manifest.ManifestFile>();
                    localArch.Path = arch.Path;
                    foreach (ZipEntry entry in zf)
                    {
                        // Only entries with a positive CRC are recorded, which leaves out
                        // directory entries and entries whose CRC is unknown.
                        if (entry.Crc > 0)
                        {
                            ManMaker.Manifest.ManifestFile locFil = new ManMaker.Manifest.ManifestFile();
                            locFil.Name = entry.Name;
                            locFil.CRC = (UInt32)entry.Crc;
                            lLocalFiles.Add(locFil);
                            // Keys are zip entry names such as "models/a.md3", while the remote
                            // tables use manifest names such as "\models\a.md3"; a repeated entry
                            // name throws here.
                            htLocalArch.Add(locFil.Name, locFil);
                        }
                    }
                    zf.Close();
                    localArch.ArchiveFiles = lLocalFiles.ToArray();
                    lOriginalArchives.Add(localArch);
                    htLocArch.Add(localArch.Path, localArch);
                    htLocArchFiles.Add(localArch.Path, htLocalArch);
                }
                Hashtable htTemp = new Hashtable();
                foreach (ManMaker.Manifest.ManifestFile tf in arch.ArchiveFiles)
                {
                    // Unlike the local pass, zero-CRC files and repeated names are skipped
                    // quietly.
                    if(tf.CRC > 0 && !htTemp.ContainsKey(tf.Name))
                        htTemp.Add(tf.Name, tf);
                }
                htRemArchFiles.Add(arch.Path, htTemp);
            }
            locArchives = lOriginalArchives.ToArray();


            {
                List<ManMaker.Manifest.FreeFile> lLocalFreeFiles = new List<ManMaker.Manifest.FreeFile>();
            
                foreach (ManMaker.Manifest.FreeFile inf in remfreeFiles)
                {
                    htRemFreeFiles.Add(inf.Path, inf);
                    // Only free files that exist on disk get a local record, with the CRC computed
                    // from the file's current contents.
                    if (File.Exists(MBLoc + inf.Path))
                    {
                        ionic.utils.zip.CRC32 crc = new ionic.utils.zip.CRC32();
                        ManMaker.Manifest.FreeFile temp = new ManMaker.Manifest.FreeFile();
                        FileStream fs;
                        fs = File.Open(MBLoc + inf.Path, FileMode.Open, FileAccess.Read);
                        temp.Path = inf.Path;
                        temp.Name = inf.Name;
                        temp.Description = inf.Description;
                        temp.CRC = crc.GetCrc32(fs);
                        fs.Close();
                        lLocalFreeFiles.Add(temp);
                        htLocFreeFiles.Add(temp.Path, temp);
                    }
                }
                locfreeFiles = lLocalFreeFiles.ToArray();
                return true;
            }
        }

        private static void ExtractArchive(string zipPath, string targetDir)
        {
            // The root gets a trailing separator so the prefix test below cannot match a sibling
            // folder. For example, root "C:\t\" does not prefix "C:\t2\x".
            string root = Path.GetFullPath(targetDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            using (ZipFile zf = new ZipFile(zipPath))
            {
                foreach (ZipEntry entry in zf)
                {
                    string dest = Path.GetFullPath(Path.Combine(root, entry.Name));
                    // An entry that resolves outside targetDir, for example through "..", stops
                    // extraction with an IOException.
                    if (!dest.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        throw new IOException("Invalid entry path in " + zipPath + ": " + entry.Name);
                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(dest);
                        continue;
                    }
                    // Entries that are neither a directory nor a file are skipped.
                    if (!entry.IsFile)
                        continue;
                    // Parent folders are created because a zip need not contain directory entries.
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    using (Stream input = zf.GetInputStream(entry))
                    using (FileStream output = File.Create(dest))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        public static void DownloadFile(string RemoteLoc, string LocalLoc, NetworkCredential nc)
        {
            bool b = false;
            // The loop runs for i = 0 through 3, which gives up to four attempts; a thrown read
            // error or an empty result moves on to the next attempt.
            for (int i = 0; i <= 3; i++)
            {
                Uri u = new Uri(RemoteLoc);
                byte[] result = null;
                // file: URIs are read from the local path, so a mirror can point at a folder on
                // disk.
                if (u.Scheme == Uri.UriSchemeFile)
                {
                    try
                    {
                        result = File.ReadAllBytes(u.LocalPath);
                    }
                    catch
                    {
                        continue;
                    }
                }
                else
                {
                    try
                    {
                        result = GetFileFromServer(u, nc);
                    }
                    catch
                    {
                        continue;
                    }
                }
                if (result != null && result.Length > 0)
                {
                    if (!Directory.Exists(Path.GetDirectoryName(LocalLoc)))
                        Directory.CreateDirectory(Path.GetDirectoryName(LocalLoc));
                    // The old file is deleted first, so a shorter download cannot leave stale
                    // bytes at the end.
                    if (File.Exists(LocalLoc))
                        File.Delete(LocalLoc);
                    var fs = File.Open(LocalLoc, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    fs.Write(result, 0, result.Length);
                    fs.Close();
                    b = true;
                    break;
                }
            }
            if (!b)
            {
                // Reached only after all four attempts failed; GetManifests catches this and
                // returns false.
                throw new FileNotFoundException();
            }
        }

        public static byte[] GetFileFromServer(Uri serverUri, NetworkCredential nc)
        {
            // Resets the flag that ends the worker's loops; a stale true from an earlier download
            // would end the read at once.
            FileComplete = false;
            try
            {
                // Written by the worker and read here after it ends; it is cleared on failure or
                // shutdown, so an empty array tells DownloadFile to try again.
                List<byte> lBuff = new List<byte>();

                ThreadStart work = delegate()
                {
                    while (!FileComplete)
                    {
                        Stream stream;
                        WebResponse response;
                        try
                        {
                            WebRequest req = WebRequest.Create(serverUri);
                            req.Timeout = 10000;
                            req.Credentials = nc;

                            response = req.GetResponse();

                            stream = response.GetResponseStream();
                        }
                        catch (Exception) { break; }
                        while (!FileComplete)
                        {
                            int data;
                            try
                            {
                                // The response is read one byte at a time, which lets progress and
                                // the Shutdown check be updated after every byte.
                                data = stream.ReadByte();
                            }
                            catch (Exception)
                            {
                                // a dropped connection fails this try, and DownloadFile tries again
                                response.Close();
                                lBuff.Clear();
                                return;
                            }

                            if (data > -1)
                            {
                                lBuff.Add((byte)data);
                            }
                            else
                            {
                                // ReadByte returns -1 at the end of the stream; the flag then ends
                                // both loops.
                                FileComplete = true;
                                stream.Close();
                                response.Close();
                                break;
                            }

                            BytesRecieved = lBuff.Count;
                            if (Program.Shutdown)
                            {
                                stream.Close();
                                response.Close();
                                lBuff.Clear();
                                return;
                            }
                        }
                    }
                    return;
                };

                Thread newthread = new Thread(work);
                newthread.Start();
                // The calling thread waits here while pumping window messages, so the UI thread
                // blocks in this call until the worker ends.
                while (newthread.IsAlive)
                {
                    Thread.Sleep(1);
                    Application.DoEvents(); // keep the UI responsive while downloading
                }

                return lBuff.ToArray();
            }
            catch (WebException e)
            {
                Console.Write(e.ToString());
            }
            return null;
        }

        public static void DownloadStatusHandler(object sender, DownloadProgressChangedEventArgs e)
        {
            BytesRecieved = e.BytesReceived;
        }

        /// <summary>
        /// Expects the async call's UserState to be an EventWaitHandle; it stores the data and sets
        /// FileComplete before signalling the waiter.
        /// </summary>
        public static void DownloadDataCompleteHandler(object sender, DownloadDataCompletedEventArgs e)
        {
            newFileData = e.Result;
            TotalBytes = e.Result.Length;
            FileComplete = true;
            EventWaitHandle wait = (EventWaitHandle)e.UserState;
            wait.Set();
            return;
        }

        /// <summary>
        /// Checks to see if an archive contains a file
        /// </summary>
        /// <param name="Archive">The archive to look in</param>
        /// <param name="FileToFind">The file to look for</param>
        public static bool FileInArchive(ManMaker.Manifest.ManifestArchive Archive, ManMaker.Manifest.ManifestFile FileToFind)
        {
            // A linear scan that needs an exact match on both name and CRC; names are compared as
            // stored, with no separator conversion.
            foreach (ManMaker.Manifest.ManifestFile temp in Archive.ArchiveFiles)
            {
                if (temp.Name == FileToFind.Name
                   && temp.CRC == FileToFind.CRC)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the files of remArchive that are not present in locArchive
        /// with the same name and CRC. A local name is the pk3's entry name (folder/file), a remote
        /// one the manifest's (\folder\file).
        /// </summary>
        /// <param name="locArchive">Archive with files present on the hard drive</param>
        /// <param name="remArchive">Archive with files present on the server</param>
        public static ManMaker.Manifest.ManifestFile[] GetDifFiles(ManMaker.Manifest.ManifestArchive locArchive, ManMaker.Manifest.ManifestArchive remArchive)
        {
            List<ManMaker.Manifest.ManifestFile> lTemp = new List<ManMaker.Manifest.ManifestFile>();
            bool bFound = false;
            // Loop through remote files to find the ones that aren't present locally
            foreach (ManMaker.Manifest.ManifestFile rem in remArchive.ArchiveFiles)
            {
                foreach (ManMaker.Manifest.ManifestFile loc in locArchive.ArchiveFiles)
                {
                    // The local name is converted to manifest form, so "models/a.md3" becomes
                    // "\models\a.md3" before both name and CRC are compared.
                    if (rem.Name == "\\" + loc.Name.Replace('/', '\\')
                        && rem.CRC == loc.CRC)
                    {
                        bFound = true;
                    }
                }
                if (!bFound)
                {
                    lTemp.Add(rem);
                }
                else
                { bFound = false; }
            }
            return lTemp.ToArray();
        }

        /// <summary>
        /// Returns an array of manifest archives holding the files
        /// that differ between the local and the remote archives
        /// </summary>
        /// <param name="oldArchs">Array of Archives that exist locally</param>
        /// <param name="newArchs">Array of Archives that exist remotely</param>
        /// <returns></returns>
        public static ManMaker.Manifest.ManifestArchive[] GetDiffedArchives(ManMaker.Manifest.ManifestArchive[] oldArchs, ManMaker.Manifest.ManifestArchive[] newArchs)
        {
            List<ManMaker.Manifest.ManifestArchive> lTemp = new List<ManMaker.Manifest.ManifestArchive>();
            // As we just want to know what to download, this method prepares ManifestArchives for the return
            ManMaker.Manifest.ManifestArchive temp;
            // Iterate over the remote archives
            foreach (ManMaker.Manifest.ManifestArchive newi in newArchs)
            {
                // Loop through the local archives
                foreach (ManMaker.Manifest.ManifestArchive oldi in oldArchs)
                {
                    // If our remote archive is also local
                    if (newi.Path == oldi.Path
                        && newi.ArchiveFiles != oldi.ArchiveFiles)
                    {
                        // Add the difference in files to the temporary array
                        temp = new ManMaker.Manifest.ManifestArchive();
                        temp.ArchiveFiles = GetDifFiles(oldi, newi);
                        temp.Path = newi.Path;
                        lTemp.Add(temp);
                    }
                }
            }
            return lTemp.ToArray();
        }

        /// <summary>
        /// Compares two archives, for differences in files.
        /// </summary>
        /// <param name="oldArchs">Old archives to compare</param>
        /// <param name="newArchs">New archives to compare</param>
        /// <returns></returns>
        public static string[] GetDifArchiveNames(ManMaker.Manifest.ManifestArchive[] oldArchs, ManMaker.Manifest.ManifestArchive[] newArchs)
        {
            List<string> lTemp = new List<string>();
            // Iterate over the remote archives
            foreach (ManMaker.Manifest.ManifestArchive newi in newArchs)
            {
                // Loop through the local archives
                foreach (ManMaker.Manifest.ManifestArchive oldi in oldArchs)
                {
                    // If our remote archive is also local
                    if (newi.Path == oldi.Path)
                    {
                        // Files are compared by position. For example, with three remote files and
                        // two local ones, index 2 is past the local array, so the archive is
                        // listed.
                        for (int i = 0; i < newi.ArchiveFiles.Length; i++)
                        {
                            if (i >= oldi.ArchiveFiles.Length
                                || newi.ArchiveFiles[i].CRC != oldi.ArchiveFiles[i].CRC)
                            {
                                // The path is added once per matching pair, because the break
                                // stops the file scan.
                                lTemp.Add(oldi.Path);
                                break;
                            }
                        }
                    }
                }
            }
            return lTemp.ToArray();
        }
    }
}
