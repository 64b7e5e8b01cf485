/*
 * End-to-end download tests: each test gives the shared mirror server a mirror list with
 * SetMirrors, builds a game folder with MirrorServer.Game, queues page clicks on a Wizard and
 * calls Run, then checks the messages shown and what landed under GameData. A mirror row is
 * number, method and URL, with login and password added for FTP. Files are written as
 * "path=content"; the tests expect files under a folder such as MBII/assets to end up as entries
 * of MBII/assets.pk3, and files directly under MBII to stay loose. MirrorServer.Contents reads an
 * archive back as "entry=content" strings.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MBInstaller.Tests
{
    public class DownloadTests
    {
        /// <summary>
        /// One server serves every test, and each test replaces the mirror list before it starts a
        /// wizard.
        /// </summary>
        private static readonly MirrorServer M = MirrorServer.Instance;

        /// <summary>
        /// Runs with the default component selection: folder and method, Next on ComponentsSelect,
        /// then Next on Finished. The caller still calls Run.
        /// </summary>
        private static Wizard InstallAll(string game, bool ftp = false)
        {
            Wizard w = new Wizard();
            return w.ToFolder(game, ftp)
                .Click(() => Program.ComponentsSelect, "btnNext")
                .Click(() => Program.Finished, "btnNext");
        }

        private static string Pk3(string game, string path)
        {
            return Path.Combine(game, "GameData", path);
        }

        [Fact]
        public void With_no_mirror_the_installer_says_it_is_out_of_date_and_exits()
        {
            M.SetMirrors();
            Wizard w = new Wizard();
            w.ToFolder(MirrorServer.Game());
            w.Run();
            Assert.Contains("out of date", w.Messages[0]);
            Assert.Equal("The Installer will now exit.", w.Messages.Last());
        }

        [Fact]
        public void An_update_fetches_changed_files_and_drops_those_the_manifest_dropped()
        {
            M.SetMirrors(new[] { "1", "http", M.Mirror("update", "2.0", "MBII/assets/models/a.md3=model", "MBII/assets/b.cfg=config", "MBII/assets/n.txt=new") });
            // The installed archive holds an a.md3 that matches the mirror, a b.cfg with other
            // content, and old.txt, which the manifest no longer lists.
            string game = MirrorServer.Game("MBII/assets.pk3:models/a.md3=model:b.cfg=old:old.txt=dropped");
            string[] fetched = null;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .Click(() => Program.ComponentsSelect, "btnNext")
             .When(() => Program.Download.Visible, () => fetched = Program.nuArchives.Single().ArchiveFiles.Select(f => f.Name).ToArray())
             .Click(() => Program.Finished, "btnNext");
            w.Run();
            Assert.Empty(w.Messages);
            // Only changed and new entries are fetched, named relative to the archive with a
            // leading backslash. The matching a.md3 is not downloaded again.
            Assert.Equal(new[] { "\\b.cfg", "\\n.txt" }, fetched);
            // a.md3 survives from the installed archive, and old.txt is gone.
            Assert.Equal(new[] { "b.cfg=config", "models/a.md3=model", "n.txt=new" }, MirrorServer.Contents(Pk3(game, "MBII/assets.pk3")));
        }

        [Fact]
        public void Components_lists_the_manifest_and_removes_what_is_unchecked_and_installed()
        {
            M.SetMirrors(new[] { "1", "http", M.Mirror("removal", "1.0", "MBII/assets/a.txt=a", "MBII/extra/x.txt=x", "MBII/readme.txt=free") });
            string game = MirrorServer.Game("MBII/extra.pk3:x.txt=x");
            // The loose readme is written by hand so that, together with extra.pk3, two of the
            // three components are already installed.
            File.WriteAllText(Pk3(game, "MBII/readme.txt"), "free");
            string[] listed = null;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .When(() => Program.ComponentsSelect.Visible, () =>
             {
                 ListView list = Wizard.Get<ListView>(Program.ComponentsSelect, "lvComponents");
                 listed = list.Items.Cast<ListViewItem>().Select(i => i.Text + (i.Checked ? "+" : "-")).ToArray();
                 foreach (ListViewItem i in list.Items)
                     i.Checked = i.Text == "\\MBII\\assets.pk3";
             })
             .Click(() => Program.ComponentsSelect, "btnNext")
             .Click(() => Program.Finished, "btnNext");
            w.Run();
            Assert.Equal(new[] { "\\MBII\\assets.pk3+", "\\MBII\\extra.pk3+", "\\MBII\\readme.txt+" }, listed);
            Assert.Equal(new[] { "a.txt=a" }, MirrorServer.Contents(Pk3(game, "MBII/assets.pk3")));
            // Unchecked components that were installed are deleted, both the archive and the loose
            // file.
            Assert.False(File.Exists(Pk3(game, "MBII/extra.pk3")));
            Assert.False(File.Exists(Pk3(game, "MBII/readme.txt")));
        }

        [Fact]
        public void Pause_holds_Resume_goes_on_and_Save_and_Quit_carries_on_in_the_next_run()
        {
            // Twelve entries, from "MBII/assets/f00.txt=0" to "MBII/assets/f11.txt=11".
            string[] files = Enumerable.Range(0, 12).Select(i => "MBII/assets/f" + i.ToString("00") + ".txt=" + i).ToArray();
            M.SetMirrors(new[] { "1", "http", M.Mirror("resume", "3.0", files) });
            string game = MirrorServer.Game();
            string temp = Path.Combine(game, "MBInstallerTemp");
            // The two start at different values, so Assert.Equal(held, later) can only pass once
            // both counts have been taken.
            int held = -1, later = -2;
            Stopwatch wait = new Stopwatch();
            // Captured inside the When condition so that the later step can click the same button
            // to resume.
            Button pause = null;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .Click(() => Program.ComponentsSelect, "btnNext")
             .Click(() => Program.Download, "btnPause")
             .When(() => (pause = Wizard.Get<Button>(Program.Download, "btnPause")).Text == "Resume", () => { held = Downloaded(temp); wait.Start(); })
             .When(() => wait.ElapsedMilliseconds > 500, () => { later = Downloaded(temp); pause.PerformClick(); })
             .Click(() => Program.Download, "btnPause")
             .Click(() => Program.Download, "btnSave");
            w.Run();
            Assert.Empty(w.Messages);
            // No file arrived during the half-second pause.
            Assert.Equal(held, later);
            Assert.True(File.Exists(Path.Combine(temp, "ResumeData.xml")));
            // InRange is inclusive: at least one more file arrived after resuming, but Save came
            // before all twelve.
            Assert.InRange(Downloaded(temp), held + 1, 11);

            Wizard next = new Wizard();
            // There is no ComponentsSelect click here, because saved resume data sends the folder
            // page straight to Download.
            next.ToFolder(game).Click(() => Program.Finished, "btnNext");
            next.Run();
            Assert.Empty(next.Messages);
            // Substring strips the "MBII/assets/" prefix, so "MBII/assets/f03.txt=3" becomes
            // "f03.txt=3". All twelve must be packed after the second run.
            Assert.Equal(files.Select(f => f.Substring("MBII/assets/".Length)), MirrorServer.Contents(Pk3(game, "MBII/assets.pk3")));
            Assert.False(Directory.Exists(temp));
        }

        /// <summary>
        /// Counts the .txt files fetched into the temp folder so far. Directory.GetFiles throws if
        /// temp/MBII/assets does not exist yet.
        /// </summary>
        private static int Downloaded(string temp)
        {
            return Directory.GetFiles(Path.Combine(temp, "MBII", "assets")).Count(f => f.EndsWith(".txt"));
        }

        [Theory]
        [InlineData("assets")]
        [InlineData("readme.txt.zip")]
        public void A_failed_download_fails_over_to_another_mirror(string missing)
        {
            string[] files = { "MBII/assets/a.txt=a", "MBII/assets/b.txt=b", "MBII/assets/c.txt=c", "MBII/readme.txt=free", "MBII/zz.txt=more" };
            string broken = M.Mirror("broken-" + missing, "1.0", files);
            string gone = Path.Combine(M.Root, "broken-" + missing, "MBII", missing);
            if (Directory.Exists(gone))
                Directory.Delete(gone, true);
            // For "assets" the folder is already gone, and File.Delete of a missing file does not
            // throw. For "readme.txt.zip" this line removes the file.
            File.Delete(gone);
            // Mirror 1 is listed first and is broken; mirror 2 serves the same files.
            M.SetMirrors(new[] { "1", "http", broken }, new[] { "2", "http", M.Mirror("good", "1.0", files) });
            string game = MirrorServer.Game();
            Wizard w = InstallAll(game);
            w.Run();
            // Exactly one failover message, and no exit notice.
            Assert.Equal(new[] { "Error while downloading. Trying a new mirror..." }, w.Messages);
            Assert.Equal(new[] { "a.txt=a", "b.txt=b", "c.txt=c" }, MirrorServer.Contents(Pk3(game, "MBII/assets.pk3")));
            Assert.Equal("free", File.ReadAllText(Pk3(game, "MBII/readme.txt")));
        }

        [Fact]
        public void A_connection_dropped_part_way_is_a_failed_try()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int tries = 0;
            Thread server = new Thread(() =>
            {
                try
                {
                    // Each connection gets headers promising 1000 bytes but only ten bytes of
                    // body. The loop ends when listener.Stop makes AcceptSocket throw
                    // SocketException.
                    while (true)
                    {
                        Socket s = listener.AcceptSocket();
                        tries++;
                        s.Receive(new byte[4096]);
                        s.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\n0123456789"));
                        // A zero linger time makes Close reset the connection, so the client sees
                        // it cut off rather than ended cleanly.
                        s.LingerState = new LingerOption(true, 0);
                        s.Close();
                    }
                }
                catch (SocketException) { }
            });
            server.IsBackground = true;
            server.Start();
            // Port 0 let the system pick a free port, which is read back here.
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/a.zip";
            Assert.Throws<FileNotFoundException>(() => Program.DownloadFile(url, Path.Combine(MirrorServer.NewDir("dropped"), "a.zip"), null));
            listener.Stop();
            // Four connections: the test expects DownloadFile to try the URL four times before
            // throwing FileNotFoundException.
            Assert.Equal(4, tries);
        }

        [Fact]
        public void With_no_other_mirror_a_failed_download_ends_the_installer()
        {
            string broken = M.Mirror("alone", "1.0", "MBII/assets/a.txt=a");
            // With the MBII folder removed and no second mirror, the test expects the failover
            // message first and the exit notice last.
            Directory.Delete(Path.Combine(M.Root, "alone", "MBII"), true);
            M.SetMirrors(new[] { "1", "http", broken });
            Wizard w = InstallAll(MirrorServer.Game());
            w.Run();
            Assert.Equal(new[] { "Error while downloading. Trying a new mirror...", "The Installer will now exit." }, new[] { w.Messages.First(), w.Messages.Last() });
        }

        [Fact]
        public void An_FTP_mirror_is_used_with_its_login_and_password()
        {
            string url = M.Mirror("ftp", "1.0", "MBII/assets/a.txt=a", "base/core/c.txt=c");
            int port = MirrorServer.FreePort();
            // An FTP server on a free loopback port serves the mirror folder with login mbuser and
            // password mbpass.
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -u mbuser -P mbpass -d " + Path.Combine(M.Root, "ftp")) { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // Reading stderr asynchronously keeps the redirected pipe drained, so the server
                // cannot stall on a full buffer.
                ftp.BeginErrorReadLine();
                MirrorServer.WaitForPort(port);
                // The http mirror comes first, yet InstallAll(game, true) chooses FTP, and the
                // NetCreds assert checks that the FTP row's login was taken.
                M.SetMirrors(new[] { "1", "http", url }, new[] { "2", "ftp", "ftp://127.0.0.1:" + port, "mbuser", "mbpass" });
                string game = MirrorServer.Game();
                Wizard w = InstallAll(game, true);
                w.Run();
                Assert.Empty(w.Messages);
                Assert.Equal("mbuser", Program.NetCreds.UserName);
                Assert.Equal(new[] { "a.txt=a" }, MirrorServer.Contents(Pk3(game, "MBII/assets.pk3")));
                Assert.Equal(new[] { "c.txt=c" }, MirrorServer.Contents(Pk3(game, "base/core.pk3")));
            }
            finally
            {
                // Kill runs in finally so that the server never outlives the test, even when an
                // assert fails.
                ftp.Kill();
            }
        }
    }
}
