using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace MBInstaller.Tests
{
    public class InstallTests
    {
        [Fact]
        public void Start_opens_on_the_welcome_page()
        {
            bool welcome = false;
            Wizard w = new Wizard();
            w.Do(() => welcome = Program.Welcome.Visible && !Program.License.Visible)
             .Do(() => { Program.bClosedMessage = true; Application.Exit(); });
            w.Run();
            Assert.True(welcome);
            Assert.Empty(w.Messages);
        }

        [Fact]
        public void A_fresh_install_runs_from_start_to_finish()
        {
            MirrorServer m = MirrorServer.Instance;
            string url = m.Mirror("fresh", "2.5", @"MBII/assets/models/a.md3=model", @"MBII/assets/b.cfg=config", @"base/core/c.txt=core", @"MBII/readme.txt=free");
            m.SetMirrors(new[] { "1", "http", url });
            string game = MirrorServer.NewDir("game");
            Directory.CreateDirectory(Path.Combine(game, "GameData"));
            string version = null;
            Wizard w = new Wizard();
            w.ToFolder(game)
             .Click(() => Program.ComponentsSelect, "btnNext")
             .When(() => Program.Finished.Visible, () => version = Wizard.Get<Label>(Program.Finished, "lblCongrats").Text)
             .Click(() => Program.Finished, "btnNext");
            w.Run();

            Assert.Empty(w.Messages);
            Assert.Equal("Congratulations! You are at version 2.5", version);
            string data = Path.Combine(game, "GameData");
            Assert.Equal("free", File.ReadAllText(Path.Combine(data, "MBII", "readme.txt")));
            using (ZipFile z = new ZipFile(Path.Combine(data, "MBII", "assets.pk3")))
            {
                Assert.Equal(2, z.Count);
                Assert.NotNull(z.GetEntry("models/a.md3"));
                Assert.NotNull(z.GetEntry("b.cfg"));
            }
            using (ZipFile z = new ZipFile(Path.Combine(data, "base", "core.pk3")))
                Assert.NotNull(z.GetEntry("c.txt"));
            Assert.False(Directory.Exists(Path.Combine(game, "MBInstallerTemp")));
        }
    }
}
