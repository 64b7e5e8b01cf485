namespace MBInstaller
{
    /// <summary>
    /// How files are fetched from a mirror; chosen on the folder page, posted to the mirror list.
    /// </summary>
    public enum DownloadMethod
    {
        Http,
        FTP
    }
}
