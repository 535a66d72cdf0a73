/*
 * Turns a signed, zlib-compressed input file into a temporary XML file and verifies its signature.
 * GetXmlFromFileNew passes the file and an embedded key, chosen by EncryptGeneration, to a native
 * routine, then inflates the routine's compressed output with uncompress. GetXmlFromFile instead
 * splits a trailing 128-byte signature from the payload and decompresses the payload. It then
 * hashes two XML attribute values and the payload with Sha1, and hands the joined hex to
 * CheckHash, which verifies it through a native RSA call. Both methods write to the same fixed
 * temp path, and most failures show a message box and return an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Properties;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Alvorio.ZTB.QingBiao.Common
{
    public class CheckHashQD
    {
        /// <summary>
        /// Mirrors the native public-key layout: a bit count followed by fixed 128-byte modulus and
        /// exponent arrays, so each array must hold exactly 128 bytes when marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct R_RSA_PUBLIC_KEY
        {
            public UInt32 bits;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] modulus;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] exponent;
        }
        /// <summary>
        /// Native signature check. CheckHash treats a return of 0 as a valid signature and anything
        /// else as invalid.
        /// </summary>
        [DllImport("EP_WPF_ZJ_NET_32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 EPVerify(int type, byte[] pbin, UInt32 ibinlen, byte[] poutkey, UInt32 outkeylen, ref R_RSA_PUBLIC_KEY rsaPuk);

        /// <summary>
        /// Fills xmlOut with compressed data after checking the file against signKey.
        /// GetXmlFromFileNew treats a nonzero return as failure, takes the compressed length from
        /// xmlFileDataLength and the inflated length from xmlLength.
        /// </summary>
        [DllImport("EP_WPF_ZJ_32.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int func3(string file, byte[] xmlOut, byte[] signPubKey, int pubKeyLength, ref int xmlFileDataLength, ref int xmlLength, int ztbFlag);
        /// <summary>
        /// zlib uncompress (zlib.dll) on SharpZipLib's inflater: 0 when done, -3 for bad data, -5
        /// when dest is too small.
        /// </summary>
        internal static int uncompress(byte[] dest, ref int destLen, byte[] source, int sourceLen)
        {
            // On entry destLen is the buffer capacity. After a successful inflate it is the number
            // of bytes produced, and it is left unchanged when a format error is thrown.
            var inflater = new ICSharpCode.SharpZipLib.Zip.Compression.Inflater();
            inflater.SetInput(source, 0, sourceLen);
            try
            {
                destLen = inflater.Inflate(dest, 0, destLen);
            }
            catch (ICSharpCode.SharpZipLib.SharpZipBaseException)
            {
                return -3;
            }
            return inflater.IsFinished ? 0 : -5;
        }
        public static string GetXmlFromFileNew(string filePath, int ztbFlag = 1, EncryptGeneration encryptGen = EncryptGeneration.Fifth)
        {
            // The native routine writes its compressed output into this buffer, which is sized to
            // the input file's full length.
            byte[] xmlOut = new byte[GetFileData(filePath).Length];
            Stream stream = null;
            // Each generation has its own embedded key, and the whole resource is passed as
            // signKey.
            switch (encryptGen)
            {
                case EncryptGeneration.Fifth:
                    stream = new MemoryStream(Resources.Dog_xml);
                    break;
                case EncryptGeneration.Sixth:
                    stream = new MemoryStream(Resources.Dog6_xml);
                    break;
            }
            BinaryReader binReader = new BinaryReader(stream);
            binReader.BaseStream.Seek(0, SeekOrigin.Begin);
            byte[] signKey = binReader.ReadBytes(int.Parse(stream.Length.ToString()));
            int nLength = 0;
            int nLength2 = 0;
            if (func3(filePath, xmlOut, signKey, int.Parse(stream.Length.ToString()), ref nLength, ref nLength2, ztbFlag) != 0)
            {
                MessageBox.Show(TextInfo.CheckHashQDFailed, TextInfo.ValidationNotification, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return "";
            }

            //压缩后的数据
            string tempFilePath = Path.Combine(Path.GetTempPath(), "testztb_zip.xml"); ;
            // Only the first nLength bytes of xmlOut are compressed data, and nLength2 is the
            // exact inflated size. For example, nLength 900 and nLength2 5000 give a 5000-byte XML
            // buffer filled from 900 compressed bytes.
            byte[] zip = new byte[nLength];
            System.Array.Copy(xmlOut, 0, zip, 0, nLength);
            byte[] xml = new byte[nLength2];
            uncompress(xml, ref nLength2, zip, nLength);
            // Overwrites any earlier result at the temp path that GetXmlFromFile also uses.
            File.WriteAllBytes(tempFilePath, xml);
            binReader.Close();
            binReader = null;
            stream.Close();
            stream.Dispose();
            stream = null;
            return tempFilePath;
        }

        /// <summary>
        /// ztbFlag 1 treats the file as compressed data with no signature and returns the
        /// decompressed path unchecked. Any other value expects a trailing signature and verifies
        /// it, and the value 2 reads the metadata node without XBRL.
        /// </summary>
        public string GetXmlFromFile(string file, int ztbFlag)
        {
            try
            {
                byte[] filedata = GetFileData(file);
                // Example: a 1,000-byte file splits into an 872-byte payload and a 128-byte
                // signature. A file under 128 bytes gives a negative array length and lands in the
                // catch.
                byte[] realdata = new byte[filedata.Length - 128];
                byte[] lic = new byte[128];
                if (ztbFlag != 1)
                {
                    System.Array.Copy(filedata, 0, realdata, 0, filedata.Length - 128);
                    System.Array.Copy(filedata, realdata.Length, lic, 0, 128);
                    // The decompressor reads from the source path, so the payload is written back
                    // there first. The write does not truncate: the file keeps its signature bytes
                    // after the zlib stream, whose end the decompressor stops at.
                    WriteByteToFile(realdata, file);
                }

                string tempFilePath = Path.Combine(Path.GetTempPath(), "testztb_zip.xml"); ;
                // Decompression reads from the original path and writes the XML to the shared temp
                // path.
                DelSole.DotZLibCompressor.DotZLib.Decompress(file, tempFilePath);
                // If no output file appears, the method returns an empty string without showing a
                // message.
                if (File.Exists(tempFilePath))
                {
                    if (ztbFlag != 1)
                    {
                        var xmlDoc = new XmlDocument();
                        xmlDoc.Load(tempFilePath);

                        var containerNode = xmlDoc.SelectSingleNode("/QDMessage");
                        // A missing QDMessage root or messageReference attribute throws, and the
                        // outer catch reports it with its message.
                        string messageReference = containerNode.Attributes.GetNamedItem("messageReference").Value;
                        string instanceReference = "";
                        if (ztbFlag == 2)
                            instanceReference = ((containerNode.SelectNodes("/QDMessage/DigitalQingDanNoXBRLMetadataInformation").Item(0)) as System.Xml.XmlElement).GetAttribute("instanceReference"); //不含xbrl的标准库
                        else
                            instanceReference = ((containerNode.SelectNodes("/QDMessage/QingDanMetadataInformation").Item(0)) as System.Xml.XmlElement).GetAttribute("instanceReference");

                        // The two 40-digit uppercase hex digests are joined into the 80-character
                        // string that CheckHash expects.
                        string sha1 = Sha1(messageReference + instanceReference);
                        string sha2 = Sha1(realdata);
                        if (CheckHash(sha1 + sha2, lic))
                            return tempFilePath;
                        else
                        {
                            MessageBox.Show(TextInfo.CheckHashQDFailed, TextInfo.ValidationNotification, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return "";
                        }
                    }
                    else
                    {
                        return tempFilePath;
                    }
                }
                else
                    return "";
            }
            catch (Exception ex)
            {
                // Any exception, whether from file access, XML parsing or the native call, shows
                // this message and returns an empty string.
                MessageBox.Show(TextInfo.CheckHashQDFaildByKey, TextInfo.ValidationNotification, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return "";
            }
        }

        protected static byte[] GetFileData(string fileUrl)
        {
            // The constructor sits outside the try, so a missing or locked file throws to the
            // caller. Only errors during the read return null.
            FileStream fs = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
            try
            {
                byte[] buffur = new byte[fs.Length];
                fs.Read(buffur, 0, (int)fs.Length);

                return buffur;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    //关闭资源
                    fs.Close();
                }
            }
        }

        /// <summary>  
        /// 将字节数组写入到文件  
        /// </summary>  
        /// <param name="pReadByte">要写入文件的byte[]</param>  
        /// <param name="fileName">文件路径及文件名称</param>  
        /// <returns></returns>  
        public static bool WriteByteToFile(byte[] pReadByte, string fileName)
        {
            FileStream pFileStream = null;
            try
            {
                // OpenOrCreate writes from offset 0 and keeps any existing bytes past the end of
                // pReadByte.
                pFileStream = new FileStream(fileName, FileMode.OpenOrCreate);
                pFileStream.Write(pReadByte, 0, pReadByte.Length);
            }
            catch
            {
                // Any write error is reported as false, and GetXmlFromFile does not check the
                // result.
                return false;
            }
            finally
            {
                if (pFileStream != null)
                    pFileStream.Close();
            }
            return true;
        }

        public static string Sha1(string str)
        {
            // The UTF-8 bytes hash to 20 bytes, which are written as 40 uppercase hex digits.
            byte[] buffur = Encoding.UTF8.GetBytes(str);
            byte[] hash = SHA1.Create().ComputeHash(buffur);
            var hex = new StringBuilder();
            foreach (var h in hash)
            {
                hex.Append(h.ToString("X2"));
            }
            return hex.ToString();
        }

        protected static string Sha1(byte[] fileInfo)
        {
            // Uses the same 40-digit uppercase format as the string overload, so the two digests
            // join evenly in GetXmlFromFile.
            byte[] hash = SHA1.Create().ComputeHash(fileInfo);
            var hex = new StringBuilder();
            foreach (var h in hash)
            {
                hex.Append(h.ToString("X2"));
            }
            return hex.ToString();
        }

        public static bool CheckHash(string hash, byte[] outBuff)
        {
            // hash must yield at least 80 bytes, as two joined digests do. A shorter string makes
            // the copy below throw.
            byte[] btSignature = System.Text.Encoding.Default.GetBytes(hash);
            byte[] b = new byte[81];
            b[0] = 0;
            for (int i = 1; i <= 80; i++)
            {
                b[i] = btSignature[i - 1];
            }
            MemoryStream stream = new MemoryStream(Resources.PublicKey);
            BinaryReader binReader = new BinaryReader(stream);
            binReader.BaseStream.Seek(0, SeekOrigin.Begin);
            // The embedded key holds the 128-byte modulus followed by the 128-byte exponent, so it
            // must be at least 256 bytes long.
            byte[] key = new byte[binReader.BaseStream.Length - 1 + 1];
            key = binReader.ReadBytes((int)binReader.BaseStream.Length);
            binReader.Close();
            stream.Close();
            stream.Dispose();
            R_RSA_PUBLIC_KEY rsaPuk;
            // 1024 bits matches the 128-byte modulus.
            rsaPuk.bits = 1024;
            rsaPuk.modulus = new byte[128];
            rsaPuk.exponent = new byte[128];
            for (int i = 0; i <= 127; i++)
            {
                rsaPuk.modulus[i] = key[i];
            }
            for (int i = 128; i <= 255; i++)
            {
                rsaPuk.exponent[i - 128] = key[i];
            }
            // Shifting left by one undoes the one-byte offset of the first copy, so b[0] to b[79]
            // end up equal to the first 80 hash bytes. b[80] is not read, because the length
            // passed on is 80.
            for (int i = 1; i <= 80; i++)
            {
                b[i - 1] = b[i];
            }
            // The 80 hash bytes and the 128-byte signature go to the native check, and only a zero
            // result counts as verified.
            if ((EPVerify(26, b, 80, outBuff, 128, ref rsaPuk)) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Selects which embedded key GetXmlFromFileNew passes to the native routine.
        /// </summary>
        public enum EncryptGeneration
        {
            Fifth = 0,
            Sixth = 1
        }
    }
}
