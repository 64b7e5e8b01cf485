// Writes a manifest with ManMaker, then reads it back and prints it.
using System;
using System.IO;
using ManMaker;

class Program
{
    static void Main()
    {
        string file = Path.Combine(Path.GetTempPath(), "ExampleManifest.xml");
        // File.Delete does not throw when the file is absent, so every run starts with no manifest
        // at this path.
        File.Delete(file);

        Manifest writer = Manifest.Create(file, "1.0");
        writer.WriteNumberOfArchives(1);
        // The CRC literal is larger than int.MaxValue, and so is the second archive file's CRC
        // below, so the printout shows whether large unsigned values survive the round trip.
        writer.WriteFreeFile(@"\MBII\readme.txt", 2750587728);
        Manifest.ManifestArchive archive = new Manifest.ManifestArchive();
        archive.Path = @"\MBII\assets.pk3";
        archive.Category = "MBII";
        archive.Description = "Models and settings";
        // The elements are filled in place through the indexer; no element is constructed
        // separately before its Name and CRC are set.
        archive.ArchiveFiles = new Manifest.ManifestFile[2];
        archive.ArchiveFiles[0].Name = @"\models\ship.md3";
        archive.ArchiveFiles[0].CRC = 251721180;
        archive.ArchiveFiles[1].Name = @"\settings.cfg";
        archive.ArchiveFiles[1].CRC = uint.MaxValue;
        writer.WriteArchive(archive);
        writer.Close();

        Manifest reader = Manifest.Open(file, Manifest.ManifestMode.Read);
        // The version and count printed here should be the "1.0" and 1 that the writer was given.
        Console.WriteLine("Version " + reader.MBVersion + ", " + reader.NumberOfArchives + " archive(s)");
        foreach (Manifest.FreeFile free in reader.GetFreeFiles())
            Console.WriteLine("Free file " + free.Path + " CRC " + free.CRC);
        foreach (Manifest.ManifestArchive arch in reader.GetArchives())
        {
            Console.WriteLine("Archive " + arch.Path + " (" + arch.Category + ": " + arch.Description + ")");
            foreach (Manifest.ManifestFile f in arch.ArchiveFiles)
                Console.WriteLine("  " + f.Name + " CRC " + f.CRC);
        }
        reader.Close();
    }
}
