/*
 * Tests of the page flow and of closing the installer: each test queues steps on a Wizard, calls
 * Run, and then checks which page is visible, the installed files and Messages, the message texts
 * in order. Tests that stop before the end set Program.bClosedMessage and call Application.Exit
 * themselves. The install tests use the shared mirror server in the same way as the download
 * tests.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MBInstaller.Tests
{
    public class InstallTests
    {
        /// <summary>
        /// Short form of Wizard.Get for buttons.
        /// </summary>
        private static Button Button(Control page, string name)
        {
            return Wizard.Get<Button>(page, name);
        }

        [Fact]
        public void Start_opens_on_the_welcome_page()
        {
            // True only if Welcome is shown and License is not.
            bool welcome = false;
            Wizard w = new Wizard();
            w.Do(() => welcome = Program.Welcome.Visible && !Program.License.Visible)
             .Do(() => { Program.bClosedMessage = true; Application.Exit(); });
            w.Run();
            Assert.True(welcome);
            Assert.Empty(w.Messages);
        }

        [Fact]
        public void The_licence_must_be_accepted_before_going_on_and_Back_returns()
        {
            bool refused = false, back = false, on = false;
            Wizard w = new Wizard();
            w.Click(() => Program.Welcome, "btnNext")
             .Do(() => { Button(Program.License, "btnNext").PerformClick(); refused = Program.License.Visible; })
             .Click(() => Program.License, "btnBack")
             .Do(() => back = Program.Welcome.Visible)
             .Click(() => Program.Welcome, "btnNext")
             .Do(() => Wizard.Get<CheckBox>(Program.License, "cbAccept").Checked = true)
             .Click(() => Program.License, "btnNext")
             .Do(() => { on = Program.FolderSelect.Visible; Program.bClosedMessage = true; Application.Exit(); });
            w.Run();
            Assert.True(refused && back && on);
        }

        [Fact]
        public void An_empty_folder_or_one_without_GameData_is_refused()
        {
            bool stayed = false;
            Wizard w = new Wizard();
            // The first try is an empty path; the second is an existing folder without GameData.
            w.ToFolder("")
             .Do(() => Wizard.Get<TextBox>(Program.FolderSelect, "txtPath").Text = MirrorServer.NewDir("nogame"))
             .Click(() => Program.FolderSelect, "btnNext")
             .Do(() => { stayed = Program.FolderSelect.Visible; Program.bClosedMessage = true; Application.Exit(); });
            w.Run();
            Assert.True(stayed);
            // One GameData refusal message for each try.
            Assert.Equal(2, w.Messages.Count(m => m.Contains("GameData")));
        }

        [Fact]
        public void A_fresh_install_runs_from_start_to_finish()
        {
            MirrorServer m = MirrorServer.Instance;
            // Covers two packed folders (MBII/assets and base/core) and two loose files, one under
            // MBII and one under docs.
            string url = m.Mirror("fresh", "2.5", "MBII/assets/models/a.md3=model", "MBII/assets/b.cfg=config", "base/core/c.txt=core", "MBII/readme.txt=free", "docs/notes.txt=notes");
            m.SetMirrors(new[] { "1", "http", url });
            string game = MirrorServer.Game();
            string version = null;
            // Starts true so that the final Assert.False fails if the Download check never ran.
            // The |= below adds the Finished page's shortcut boxes.
            bool windowsOnlyShown = true;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .Click(() => Program.ComponentsSelect, "btnNext")
             .When(() => Program.Download.Visible, () => windowsOnlyShown = Wizard.Get<Label>(Program.Download, "label3").Visible || Program.Download.pbSponsor.Visible)
             .When(() => Program.Finished.Visible, () =>
             {
                 version = Wizard.Get<Label>(Program.Finished, "lblCongrats").Text;
                 windowsOnlyShown |= Wizard.Get<CheckBox>(Program.Finished, "cbDesktopShort").Visible || Wizard.Get<CheckBox>(Program.Finished, "cbStartMenuShort").Visible;
             })
             .Click(() => Program.Finished, "btnNext");
            w.Run();

            Assert.Empty(w.Messages);
            // The version comes from the mirror's manifest, 2.5.
            Assert.Equal("Congratulations! You are at version 2.5", version);
            Assert.False(windowsOnlyShown);
            string data = Path.Combine(game, "GameData");
            Assert.Equal("free", File.ReadAllText(Path.Combine(data, "MBII", "readme.txt")));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(data, "docs", "notes.txt")));
            Assert.Equal(new[] { "b.cfg=config", "models/a.md3=model" }, MirrorServer.Contents(Path.Combine(data, "MBII", "assets.pk3")));
            Assert.Equal(new[] { "c.txt=core" }, MirrorServer.Contents(Path.Combine(data, "base", "core.pk3")));
            // The temp folder is removed once the install finishes.
            Assert.False(Directory.Exists(Path.Combine(game, "MBInstallerTemp")));
        }

        [Fact]
        public void Closing_asks_first_and_removes_the_temporary_folder()
        {
            MirrorServer m = MirrorServer.Instance;
            m.SetMirrors(new[] { "1", "http", m.Mirror("closing", "1.0", "MBII/assets/a.txt=a") });
            string game = MirrorServer.Game();
            bool stayed = false, hadTemp = false;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .When(() => Program.ComponentsSelect.Visible, () => { w.Answer = "Cancel"; Program.ComponentsSelect.FindForm().Close(); })
             .Do(() =>
             {
                 // After the Cancel answer the page must still be shown, and by this stage the
                 // temp folder already exists.
                 stayed = Program.ComponentsSelect.Visible;
                 hadTemp = Directory.Exists(Path.Combine(game, "MBInstallerTemp"));
                 // Answering OK to the second prompt closes the installer, and the test then
                 // expects the temp folder to be gone.
                 w.Answer = "OK";
                 Program.ComponentsSelect.FindForm().Close();
             });
            w.Run();
            Assert.True(stayed && hadTemp);
            // The same prompt appears once for each Close.
            Assert.Equal(new[] { "Are you sure you wish to exit the installer?", "Are you sure you wish to exit the installer?" }, w.Messages);
            Assert.False(Directory.Exists(Path.Combine(game, "MBInstallerTemp")));
        }

        private static string Noise(int length)
        {
            // Seeded with the length, so equal lengths give equal strings, and the installed
            // big.bin can match the mirror's.
            System.Random r = new System.Random(length);
            return new string(Enumerable.Range(0, length).Select(i => (char)('a' + r.Next(26))).ToArray());
        }

        /// <summary>
        /// Closes the form as soon as the Download page's operation label starts with the given
        /// text. Each caller checks the close prompt itself.
        /// </summary>
        private static Wizard CloseWhen(string game, string operation)
        {
            Wizard w = new Wizard();
            return w.ToFolder(game)
             .Click(() => Program.ComponentsSelect, "btnNext")
             .When(() => Wizard.Get<Label>(Program.Download, "lblCurrentOperation").Text.StartsWith(operation), () => Program.Download.FindForm().Close());
        }

        [Fact]
        public void Closing_during_a_download_stops_it()
        {
            MirrorServer m = MirrorServer.Instance;
            m.SetMirrors(new[] { "1", "http", m.Mirror("stop", "1.0", "MBII/assets/a.txt=" + Noise(20000)) });
            Wizard w = CloseWhen(MirrorServer.Game(), "Downloading Latest Components: ");
            w.Run();
            // Bytes received are read right after Run returns and again after half a second. Equal
            // counts mean the download stopped.
            long received = Program.BytesRecieved;
            System.Threading.Thread.Sleep(500);
            // During a download, the prompt warns about exiting without saving.
            Assert.Equal(new[] { "Are you sure you wish to exit the installer without saving?" }, w.Messages);
            Assert.Equal(received, Program.BytesRecieved);
        }

        [Fact]
        public void Closing_while_packing_keeps_the_archives_not_yet_packed()
        {
            MirrorServer m = MirrorServer.Instance;
            string big = Noise(3000000);
            m.SetMirrors(new[] { "1", "http", m.Mirror("packing", "1.0", "MBII/big/big.bin=" + big, "MBII/big/n.txt=new", "base/core/c.txt=new") });
            // big.pk3 already holds the same big.bin, and core.pk3 holds an old c.txt that the
            // mirror has changed.
            string game = MirrorServer.Game("MBII/big.pk3:big.bin=" + big, "base/core.pk3:c.txt=old");
            Wizard w = CloseWhen(game, "Packing");
            w.Run();
            Assert.Equal(new[] { "Are you sure you wish to exit the installer without saving?" }, w.Messages);
            // The test expects core.pk3 to be left as installed, with its old c.txt, after a close
            // during packing.
            Assert.Equal(new[] { "c.txt=old" }, MirrorServer.Contents(Path.Combine(game, "GameData", "base", "core.pk3")));
        }

        [Fact]
        public void A_fatal_error_writes_a_log_under_MBInstallerLogs()
        {
            MirrorServer m = MirrorServer.Instance;
            Directory.CreateDirectory(Path.Combine(m.Root, "corrupt"));
            // A Manifest.zip that is not a zip makes the manifest step fail fatally.
            File.WriteAllText(Path.Combine(m.Root, "corrupt", "Manifest.zip"), "not a zip");
            m.SetMirrors(new[] { "1", "http", "http://127.0.0.1:" + m.Port + "/corrupt" });
            string game = MirrorServer.Game();
            Wizard w = new Wizard();
            w.ToFolder(game);
            w.Run();
            Assert.Equal(new[] { "Fatal error. Check the log for details." }, w.Messages);
            // Single requires exactly one log file, and that file must contain "Installer Log".
            Assert.Contains("Installer Log", File.ReadAllText(Directory.GetFiles(Path.Combine(game, "MBInstallerLogs")).Single()));
        }
    }
}
