/*
 * Reads and writes an XML manifest rooted at a manifest element holding a version string, an
 * archive count, archive records with per-file CRCs, and free file records. Writing goes through
 * Create (or Open in write mode), then Write calls that emit elements in call order, then Close,
 * which ends the document and the still-open root. Reading goes through Open, whose constructor
 * consumes the version and count, then GetArchives and GetFreeFiles. Those two share one
 * forward-only reader, so they must be called in the order their elements appear. Mode tells Close
 * which of the writer or reader to shut along with the shared file stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ManMaker
{
    public class Manifest
    {
        private XmlTextWriter Xwriter;
        private XmlTextReader Xreader;
        /// <summary>
        /// Set by whichever constructor ran, so only one of Xwriter and Xreader is ever assigned;
        /// Close branches on it.
        /// </summary>
        private ManifestMode Mode;
        private FileStream _filestream;
        /// <summary>
        /// Filled only in read mode, by the constructor; NumberOfArchives also fixes the length of
        /// the array GetArchives returns.
        /// </summary>
        public string MBVersion;
        public int NumberOfArchives;

        #region "Structures"
        public struct ManifestArchive
        {
            public ManifestFile[] ArchiveFiles;
            public string Path;
            public string Name;
            public string Category;
            public string Description;
        }
        public struct ManifestFile
        {
            public string Name;
            /// <summary>
            /// Written with its decimal ToString and read back through a long before narrowing, so
            /// the full uint range round-trips.
            /// </summary>
            public uint CRC;
        }
        public struct FreeFile
        {
            public string Path;
            public string Name;
            public string Category;
            public string Description;
            public uint CRC;
        };
        #endregion

        #region "Construction"
        protected Manifest(XmlTextWriter writer, FileStream fs)
        {
            Xwriter = writer;
            Mode = ManifestMode.Write;
            _filestream = fs;
        }
        /// <summary>
        /// Expects the root to be named manifest, and reads its first two child elements as the
        /// version and the archive count whatever their names. ReadStartElement throws XmlException
        /// on another root name, and that exception reaches the caller of Open.
        /// </summary>
        protected Manifest(XmlTextReader reader, FileStream fs)
        {
            //we need to read the manifests version first
            Xreader = reader;
            _filestream = fs;
            
            //Open the thing
            Xreader.Read(); //this should be the header
            Xreader.MoveToContent();
            Xreader.ReadStartElement("manifest");
            Xreader.MoveToContent();
            //at this point we should be at the mb element
            MBVersion = Xreader.ReadElementContentAsString();
            Xreader.MoveToContent();
            //next element up should be the number of archives
            NumberOfArchives = Xreader.ReadElementContentAsInt();
            Xreader.MoveToContent();
            //Now the manifest is open and ready to go

            Mode = ManifestMode.Read;
        }
        #endregion

        #region "Writing a Manifest"
        public void WriteMBVersion(string version)
        {
            Xwriter.WriteElementString("MBVersion", version);
        }
        /// <summary>
        /// Writes Path and CRC as child elements, as GetFreeFiles reads them.
        /// </summary>
        public void WriteFreeFile(string Path, uint CRC)
        {
            Xwriter.WriteStartElement("FreeFile");
            Xwriter.WriteElementString("Path", Path);
            Xwriter.WriteElementString("CRC", CRC.ToString());
            Xwriter.WriteEndElement();
        }
        #endregion

        #region "Reading a Manifest"
        public FreeFile[] GetFreeFiles()
        {
            List<FreeFile> FreeFiles = new List<FreeFile>();
            //first we have to iterate until we find some free files (shouldn't be any other elements to go past)

            try
            {
                // Child elements are optional but are recognised only in the order Name, Category,
                // Description, Path, CRC; one out of that order is not read into the record. The
                // loop stops at the first sibling not named FreeFile.
                while (Xreader.Name == "FreeFile")
                {
                    FreeFile temp = new FreeFile();
                    
                    Xreader.ReadStartElement();
                    Xreader.MoveToContent();
                    if (Xreader.Name == "Name")
                    {
                        // Any literal &apos; text left after XML decoding becomes an apostrophe;
                        // Path and CRC get no such replacement.
                        temp.Name = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                        Xreader.MoveToContent();
                    }
                    if (Xreader.Name == "Category")
                    {
                        temp.Category = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                        Xreader.MoveToContent();
                    }
                    if (Xreader.Name == "Description")
                    {
                        temp.Description = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                        Xreader.MoveToContent();
                    }
                    if (Xreader.Name == "Path")
                    {
                        temp.Path = Xreader.ReadElementContentAsString();
                        Xreader.MoveToContent();
                    }
                    if (Xreader.Name == "CRC")
                        temp.CRC = (uint)Xreader.ReadElementContentAsLong();

                    FreeFiles.Add(temp);
                    Xreader.ReadEndElement();
                    Xreader.MoveToContent();
                }
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
            // Any exception in the loop ends parsing, and the records added before it are still
            // returned, so a malformed entry yields a shorter array.
            return FreeFiles.ToArray();
        }
        public ManifestArchive[] GetArchives()
        {
            // The array always has NumberOfArchives slots. A slot whose element is not named
            // Archive, or that parsing never reached, keeps default values with null strings and a
            // null ArchiveFiles.
            ManifestArchive[] Archives = new ManifestArchive[NumberOfArchives];

            //parse all archives, but this doesn't check to make sure a free file element didn't mistakingly get put in here
            
            try
            {
                for (int i = 0; i < NumberOfArchives; i++)
                {
                    if (Xreader.Name == "Archive")
                    {
                        // The first attribute is taken as the path, so Path has to be the first
                        // attribute, as WriteArchive writes it.
                        Archives[i].Path = Xreader.GetAttribute(0);
                        Xreader.ReadStartElement();

                        Xreader.MoveToContent();
                        if (Xreader.Name == "Name")
                        {
                            Archives[i].Name = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                            Xreader.MoveToContent();
                        }
                        if (Xreader.Name == "Category")
                        {
                            Archives[i].Category = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                            Xreader.MoveToContent();
                        }
                        if (Xreader.Name == "Description")
                        {
                            Archives[i].Description = Xreader.ReadElementContentAsString().Replace("&apos;", "'");
                            Xreader.MoveToContent();
                        }

                        // After the optional Name, Category and Description, the next element is
                        // read as the file count whatever its name, and that count drives the File
                        // loop; for example 3 reads exactly three File elements.
                        ManifestFile[] files = new ManifestFile[Xreader.ReadElementContentAsInt()];
                        Xreader.MoveToContent();


                        for (int j = 0; j < files.Length; j++)
                        {
                            // Each File holds two child elements read by position: the name first,
                            // then the CRC.
                            Xreader.ReadStartElement("File");
                            Xreader.MoveToContent();

                            files[j].Name = Xreader.ReadElementContentAsString();
                            Xreader.MoveToContent();

                            files[j].CRC = (uint)Xreader.ReadElementContentAsLong();
                            Xreader.MoveToContent();

                            Xreader.ReadEndElement();
                            Xreader.MoveToContent();
                        }
                        Archives[i].ArchiveFiles = files;
                        Xreader.ReadEndElement();
                        Xreader.MoveToContent();
                    }
                }
            }
            catch (XmlException)
            {
            }
            catch (Exception)
            {
            }
                
            

            return Archives;
        }
        public void WriteNumberOfArchives(int NumArchives)
        {
            // The reader takes the element right after the version as the archive count, so this
            // has to be the first write after Create.
            Xwriter.WriteElementString("NumberOfArchives", NumArchives.ToString());
        }
        public void WriteNumberOfFiles(int NumFiles)
        {
            Xwriter.WriteElementString("NumberOfFiles", NumFiles.ToString());
        }
        /// <summary>
        /// Writes Path as the first attribute, then Category and Description, then the file count
        /// right before the File elements, in the order GetArchives reads them.
        /// ArchiveFiles must not be null, since its Length is read.
        /// </summary>
        public void WriteArchive(ManifestArchive Archive)
        {
            Xwriter.WriteStartElement("Archive");
            Xwriter.WriteAttributeString("Path", Archive.Path);
            Xwriter.WriteElementString("Category", Archive.Category);
            Xwriter.WriteElementString("Description", Archive.Description);
            Xwriter.WriteElementString("NumberOfFiles", Archive.ArchiveFiles.Length.ToString());
            foreach (ManifestFile file in Archive.ArchiveFiles)
            {
                Xwriter.WriteStartElement("File");
                Xwriter.WriteElementString("Name", file.Name);
                Xwriter.WriteElementString("CRC", file.CRC.ToString());
                Xwriter.WriteEndElement();
            }
            Xwriter.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// Read mode requires an existing file (FileMode.Open), and the file stays open until
        /// Close, or is closed again when it can't be read. Any other mode deletes the file and
        /// starts a new one through Create with the version string shown; the deletion is what
        /// keeps Create from returning null.
        /// </summary>
        public static Manifest Open(string filename, ManifestMode mode)
        {
            if (mode == ManifestMode.Read)
            {
                //Create the stream
                FileStream fs = File.Open(filename, FileMode.Open);
                XmlTextReader xr = new XmlTextReader(fs);
                try
                {
                    return new Manifest(xr, fs);
                }
                catch
                {
                    fs.Close();
                    throw;
                }
            }
            File.Delete(filename);
            return Create(filename, "18.1");
        }
        /// <summary>
        /// Returns null when the file already exists. Otherwise it writes the declaration, opens
        /// the root manifest element and writes MBVersion, leaving the root open for later Write
        /// calls and for Close.
        /// </summary>
        public static Manifest Create(string filename, string MbVersion)
        {
            if (!File.Exists(filename))
            {
                FileStream fs = File.Open(filename, FileMode.OpenOrCreate);
                XmlTextWriter xw = new XmlTextWriter(fs, null);

                xw.Formatting = Formatting.Indented; //make it neat

                //Start the manifest

                xw.WriteStartDocument();
                xw.WriteStartElement("manifest");
                xw.WriteElementString("MBVersion", MbVersion);

                return new Manifest(xw, fs);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Must be called once per instance. In write mode, WriteEndDocument closes every open
        /// element including the root, and the writer is flushed before the stream is released.
        /// </summary>
        public void Close()
        {
            if (Mode == ManifestMode.Write)
            {
                Xwriter.WriteEndDocument();
                Xwriter.Flush();
                Xwriter.Close();

                _filestream.Close();
                _filestream.Dispose();
            }
            else if (Mode == ManifestMode.Read)
            {
                Xreader.Close(); //this should be sufficient for now

                _filestream.Close();
                _filestream.Dispose();
            }
        }

        public enum ManifestMode { Read, Write };
    }
}
