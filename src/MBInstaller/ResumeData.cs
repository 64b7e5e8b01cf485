namespace MBInstaller
{
    /// <summary>
    /// Where Save and Quit stopped: written to ResumeData.xml by ctlDownload, read back by
    /// Program.GetManifests on the next run. An empty MBVersion means nothing was resumed.
    /// </summary>
    public class ResumeData
    {
        public string MBVersion;
        public ManMaker.Manifest.ManifestArchive[] Archives;
        public int CurrentArchive;
        public int CurrentFile;
    }
}
