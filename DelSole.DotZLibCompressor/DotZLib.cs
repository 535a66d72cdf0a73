using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace DelSole.DotZLibCompressor
{
    /// <summary>
    /// zlib file compression. A compressed file is the source length (4 bytes, little-endian) followed by the
    /// zlib stream (header 0x78 at offset 4, as ComFunction.IsZlibFile checks).
    /// </summary>
    public static class DotZLib
    {
        public static void Compress(string sourceFile, string destFile)
        {
            byte[] data = File.ReadAllBytes(sourceFile);
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(BitConverter.GetBytes(data.Length), 0, 4);
                using (DeflaterOutputStream zs = new DeflaterOutputStream(ms, new Deflater(Deflater.BEST_COMPRESSION)))
                {
                    zs.IsStreamOwner = false;
                    zs.Write(data, 0, data.Length);
                }
                File.WriteAllBytes(destFile, ms.ToArray());
            }
        }

        /// <summary>Unpacks sourceFile into destFile (they may be the same file).</summary>
        public static void Decompress(string sourceFile, string destFile)
        {
            byte[] data = File.ReadAllBytes(sourceFile);
            if (data.Length < 6) throw new InvalidDataException("Not a zlib file: " + sourceFile);
            int length = BitConverter.ToInt32(data, 0);
            using (InflaterInputStream zs = new InflaterInputStream(new MemoryStream(data, 4, data.Length - 4)))
            using (MemoryStream ms = new MemoryStream(Math.Max(length, 0)))
            {
                zs.CopyTo(ms);
                File.WriteAllBytes(destFile, ms.ToArray());
            }
        }
    }
}
