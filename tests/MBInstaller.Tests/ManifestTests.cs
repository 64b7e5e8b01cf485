/*
 * Tests ManMaker's Manifest by writing and reading manifest XML files, each in its own new temp
 * folder. One test round-trips a manifest: Create, the Write calls and Close, then Open in read
 * mode to compare every value. It also checks that Create refuses an existing file and that
 * reopening for writing does not keep the earlier version. The other tests feed hand-written XML
 * through the Xml helper to see how Open and the readers handle a wrong root element, a bad CRC in
 * a free file, and archives that are declared but not all filled in.
 */
using System.IO;
using System.Linq;
using System.Xml;
using ManMaker;
using Xunit;

namespace MBInstaller.Tests
{
    public class ManifestTests
    {
        /// <summary>
        /// Puts an XML declaration in front of body and writes it to Manifest.xml in a fresh
        /// directory, so each test parses its own file.
        /// </summary>
        private static string Xml(string body)
        {
            string file = Path.Combine(MirrorServer.NewDir("manifest"), "Manifest.xml");
            File.WriteAllText(file, "<?xml version=\"1.0\"?>\n" + body);
            return file;
        }

        [Fact]
        public void A_written_manifest_reads_back()
        {
            string file = Path.Combine(MirrorServer.NewDir("manifest"), "Manifest.xml");
            Manifest w = Manifest.Create(file, "4.2");
            w.WriteNumberOfArchives(2);
            w.WriteFreeFile(@"\MBII\readme.txt", uint.MaxValue);
            w.WriteFreeFile(@"\MBII\notes.txt", 0);
            foreach (string name in new[] { "one", "two" })
            {
                Manifest.ManifestArchive a = new Manifest.ManifestArchive();
                a.Path = @"\MBII\" + name + ".pk3";
                a.Category = "cat " + name;
                a.Description = "desc " + name;
                // 2147483648 is one past int.MaxValue, so it only reads back unchanged if CRCs are
                // not narrowed to a signed 32-bit value.
                a.ArchiveFiles = new[] { new Manifest.ManifestFile { Name = @"\a\" + name, CRC = 2147483648 }, new Manifest.ManifestFile { Name = @"\b", CRC = 7 } };
                w.WriteArchive(a);
            }
            w.Close();

            Manifest r = Manifest.Open(file, Manifest.ManifestMode.Read);
            Assert.Equal("4.2", r.MBVersion);
            Assert.Equal(2, r.NumberOfArchives);
            Assert.Equal(new[] { @"\MBII\readme.txt 4294967295", @"\MBII\notes.txt 0" }, r.GetFreeFiles().Select(f => f.Path + " " + f.CRC));
            Assert.Equal(new[] { @"\MBII\one.pk3 cat one desc one \a\one 2147483648 \b 7", @"\MBII\two.pk3 cat two desc two \a\two 2147483648 \b 7" },
                r.GetArchives().Select(a => a.Path + " " + a.Category + " " + a.Description + " " + string.Join(" ", a.ArchiveFiles.Select(f => f.Name + " " + f.CRC))));
            r.Close();

            // Create on a path that already exists returns null instead of overwriting it.
            Assert.Null(Manifest.Create(file, "5"));
            // After a write-mode reopen that writes only the archive count, the file reads back as
            // "18.1" rather than the "4.2" given to Create.
            Manifest again = Manifest.Open(file, Manifest.ManifestMode.Write);
            again.WriteNumberOfArchives(0);
            again.Close();
            Manifest fresh = Manifest.Open(file, Manifest.ManifestMode.Read);
            Assert.Equal("18.1", fresh.MBVersion);
            fresh.Close();
        }

        [Fact]
        public void Another_root_name_throws_out_of_Open()
        {
            // The root element must be named manifest, and the XmlException comes straight out of
            // Open, not out of a later read.
            Assert.Throws<XmlException>(() => Manifest.Open(Xml("<other><MBVersion>1</MBVersion><N>0</N></other>"), Manifest.ManifestMode.Read));
        }

        [Fact]
        public void A_malformed_free_file_ends_the_list_early()
        {
            // The second free file's CRC is "x", so reading stops there and the valid third entry
            // after it is lost as well.
            Manifest r = Manifest.Open(Xml("<manifest><MBVersion>1</MBVersion><N>0</N>" +
                "<FreeFile><Path>\\a</Path><CRC>1</CRC></FreeFile><FreeFile><Path>\\b</Path><CRC>x</CRC></FreeFile>" +
                "<FreeFile><Path>\\c</Path><CRC>3</CRC></FreeFile></manifest>"), Manifest.ManifestMode.Read);
            Assert.Equal(new[] { "\\a" }, r.GetFreeFiles().Select(f => f.Path));
            r.Close();
        }

        [Fact]
        public void Archive_slots_that_parsing_never_reached_keep_their_defaults()
        {
            // N declares three archives but only two are present, and the second claims two files
            // while holding one. The array is still three long: the first archive is complete, the
            // second keeps its Path but has null ArchiveFiles, and the third has only defaults.
            Manifest r = Manifest.Open(Xml("<manifest><MBVersion>1</MBVersion><N>3</N>" +
                "<Archive Path=\"\\x.pk3\"><NumberOfFiles>1</NumberOfFiles><File><Name>\\f</Name><CRC>5</CRC></File></Archive>" +
                "<Archive Path=\"\\y.pk3\"><NumberOfFiles>2</NumberOfFiles><File><Name>\\g</Name><CRC>6</CRC></File></Archive></manifest>"), Manifest.ManifestMode.Read);
            Manifest.ManifestArchive[] archives = r.GetArchives();
            r.Close();
            Assert.Equal(3, archives.Length);
            Assert.Equal("\\f", archives[0].ArchiveFiles.Single().Name);
            Assert.Equal("\\y.pk3", archives[1].Path);
            Assert.Null(archives[1].ArchiveFiles);
            Assert.Null(archives[2].Path);
            Assert.Null(archives[2].ArchiveFiles);
        }
    }
}
