// Stand-in for the ionic.utils.zip CRC-32 class, which can't be had: hands on to SharpZipLib's CRC-32.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Checksum;

namespace ionic.utils.zip
{
    public class CRC32
    {
        public uint GetCrc32(Stream input)
        {
            Crc32 crc = new Crc32();
            byte[] buffer = new byte[8192];
            int n;
            while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                crc.Update(new ArraySegment<byte>(buffer, 0, n));
            return (uint)crc.Value;
        }
    }
}
