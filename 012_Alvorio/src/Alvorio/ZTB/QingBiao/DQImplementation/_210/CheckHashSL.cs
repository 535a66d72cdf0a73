/*
 * Turns a bid file into a plain XML file at test1.xml in the temp folder and returns that path, or
 * returns "" after showing a warning dialog. The New and New6 methods pass the file and an
 * embedded resource blob to a native decrypt call, then inflate the result with zlib.
 * GetXmlFromFile inflates the file itself and, when ztbFlag is not 1, checks a 128-byte trailing
 * signature with CheckHash. Every route writes to the same temp path, so each call replaces the
 * previous output.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml;
using DelSole.DotZLibCompressor;

namespace Alvorio.ZTB.QingBiao.DQImplementation._210
{
	public class CheckHashSL
	{
		/// <summary>
		/// Sequential layout with two inline 128-byte arrays matches the native key struct, so both
		/// arrays must be exactly 128 bytes long when marshalled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct R_RSA_PUBLIC_KEY
		{
			public uint bits;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public byte[] modulus;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
			public byte[] exponent;
		}

		[DllImport("EP_WPF_ZJ_NET_32.dll", EntryPoint = "EPVerify", CallingConvention = CallingConvention.StdCall)]
		private static extern uint Verify(int algorithm, byte[] input, uint inputLen, byte[] outBuff, uint outLen, ref R_RSA_PUBLIC_KEY publicKey);

		[DllImport("EP_WPF_ZJ_32.dll", EntryPoint = "func3", CallingConvention = CallingConvention.StdCall)]
		private static extern int DecryptFile(string filePath, [MarshalAs(UnmanagedType.LPArray)] byte[] output, [MarshalAs(UnmanagedType.LPArray)] byte[] pTmpR, int pRLen, ref int pTmpDLen, ref int decompressLen, int ztbFlag);

		/// <summary>
		/// Returns 0 on success. destLen goes in as the capacity of dest and comes back as the
		/// inflated length.
		/// </summary>
		private static int Uncompress(byte[] dest, ref int destLen, byte[] source, int sourceLen)
		{
			return Common.CheckHashQD.uncompress(dest, ref destLen, source, sourceLen);
		}

		/// <summary>
		/// The input file is read only to size the output buffer, so the decrypted data must fit
		/// within the file's length. DecryptFile sets num to the compressed byte count and
		/// decompressLen to the inflated size.
		/// </summary>
		public static string GetXmlFromFileNew(string filePath, int ztbFlag = 1)
		{
			byte[] array = new byte[GetFileData(filePath).Length];
			Stream stream = new MemoryStream(global::Alvorio.ZTB.QingBiao.Properties.Resources.Dog_xml);
			BinaryReader binaryReader = new BinaryReader(stream);
			binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
			byte[] pRSrc = binaryReader.ReadBytes(int.Parse(stream.Length.ToString()));
			int num = 0;
			int decompressLen = 0;
			// A nonzero native result or a num outside 0..array.Length is rejected before
			// Array.Copy uses num, so an out-of-range count never reaches the copy.
			if (DecryptFile(filePath, array, pRSrc, int.Parse(stream.Length.ToString()), ref num, ref decompressLen, ztbFlag) != 0 || num < 0 || num > array.Length || decompressLen < 0)
			{
				MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return "";
			}
			string empty = string.Empty;
			empty = Path.Combine(Path.GetTempPath(), "test1.xml");
			// Only the first num bytes are handed to Uncompress, so unused buffer tail is not
			// treated as compressed data.
			byte[] array2 = new byte[num];
			Array.Copy(array, 0, array2, 0, num);
			byte[] array3 = new byte[decompressLen];
			if (Uncompress(array3, ref decompressLen, array2, num) != 0)
			{
				MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return "";
			}
			File.WriteAllBytes(empty, array3);
			binaryReader.Close();
			binaryReader = null;
			stream.Close();
			stream.Dispose();
			stream = null;
			return empty;
		}

		/// <summary>
		/// When ztbFlag is not 1, the file is payload followed by a 128-byte signature. The payload
		/// is written back over the file on disk before the file is decompressed. Files under 128
		/// bytes throw here and end in the catch dialog.
		/// </summary>
		public string GetXmlFromFile(string file, int ztbFlag)
		{
			try
			{
				byte[] fileData = GetFileData(file);
				byte[] array = new byte[fileData.Length - 128];
				byte[] array2 = new byte[128];
				if (ztbFlag != 1)
				{
					Array.Copy(fileData, 0, array, 0, fileData.Length - 128);
					Array.Copy(fileData, array.Length, array2, 0, 128);
					WriteByteToFile(array, file);
				}
				string text = Path.Combine(Path.GetTempPath(), "test1.xml");
				DelSole.DotZLibCompressor.DotZLib.Decompress(file, text);
				if (File.Exists(text))
				{
					if (ztbFlag != 1)
					{
						XmlDocument xmlDocument = new XmlDocument();
						// A null resolver stops Load from fetching external DTDs or entities.
						xmlDocument.XmlResolver = null;
						xmlDocument.Load(text);
						XmlNode xmlNode = xmlDocument.SelectSingleNode("emp/transaction");
						string value = xmlNode.Attributes.GetNamedItem("id").Value;
						string text2 = "";
						// Both branches read enc2 from the first filecontrol element.
						text2 = ((ztbFlag != 2) ? ((XmlElement)xmlNode.SelectNodes("filecontrol").Item(0)).GetAttribute("enc2") : ((XmlElement)xmlNode.SelectNodes("filecontrol").Item(0)).GetAttribute("enc2"));
						// Two SHA-1 hex strings of 40 characters each give the 80-character text
						// that CheckHash expects.
						string text3 = Sha1(value + text2);
						string fileInfo = Sha1(array);
						if (CheckHash(text3 + fileInfo, array2))
						{
							return text;
						}
						MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						return "";
					}
					return text;
				}
				return "";
			}
			catch (Exception)
			{
				MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return "";
			}
		}

		/// <summary>
		/// A read failure returns null, but a missing file throws from the constructor. A single
		/// Read call is used for the whole length.
		/// </summary>
		protected static byte[] GetFileData(string fileUrl)
		{
			FileStream fileStream = new FileStream(fileUrl, FileMode.Open, FileAccess.Read);
			byte[] array;
			try
			{
				array = new byte[fileStream.Length];
				fileStream.Read(array, 0, (int)fileStream.Length);
			}
			catch (Exception)
			{
				array = null;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return array;
		}

		/// <summary>
		/// OpenOrCreate writes from offset 0 over existing content. Any exception gives false.
		/// </summary>
		public static bool WriteByteToFile(byte[] pReadByte, string fileName)
		{
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(fileName, FileMode.OpenOrCreate);
				fileStream.Write(pReadByte, 0, pReadByte.Length);
			}
			catch
			{
				return false;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
			}
			return true;
		}

		/// <summary>
		/// Hashes the UTF-8 bytes and emits two uppercase hex digits per byte, for example 0x0A as
		/// "0A", giving 40 characters.
		/// </summary>
		protected static string Sha1(string str)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(str);
			byte[] array = SHA1.Create().ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array2 = array;
			foreach (byte b in array2)
			{
				stringBuilder.Append(b.ToString("X2"));
			}
			return stringBuilder.ToString();
		}

		protected static string Sha1(byte[] fileInfo)
		{
			byte[] array = SHA1.Create().ComputeHash(fileInfo);
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array2 = array;
			foreach (byte b in array2)
			{
				stringBuilder.Append(b.ToString("X2"));
			}
			return stringBuilder.ToString();
		}

		public static bool CheckHash(string hash, byte[] outBuff)
		{
			// Needs at least 80 encoded bytes, otherwise the copy loop throws.
			byte[] bytes = Encoding.Default.GetBytes(hash);
			byte[] array = new byte[81];
			array[0] = 0;
			for (int i = 1; i <= 80; i++)
			{
				array[i] = bytes[i - 1];
			}
			R_RSA_PUBLIC_KEY d = default(R_RSA_PUBLIC_KEY);
			Stream stream = new MemoryStream(global::Alvorio.ZTB.QingBiao.Properties.Resources.PublicKey);
			BinaryReader binaryReader = new BinaryReader(stream);
			binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
			byte[] array2 = new byte[binaryReader.BaseStream.Length];
			array2 = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
			binaryReader.Close();
			stream.Close();
			stream.Dispose();
			// The key resource must hold at least 256 bytes: the first 128 are the modulus and the
			// next 128 are the exponent.
			d.bits = 1024u;
			d.modulus = new byte[128];
			d.exponent = new byte[128];
			for (int j = 0; j <= 127; j++)
			{
				d.modulus[j] = array2[j];
			}
			for (int k = 128; k <= 255; k++)
			{
				d.exponent[k - 128] = array2[k];
			}
			// Shifting left undoes the leading zero, so array[0..79] equals bytes[0..79]. Only
			// those 80 bytes are passed to Verify.
			for (int l = 1; l <= 80; l++)
			{
				array[l - 1] = array[l];
			}
			// A native result of 0 means the signature in outBuff matches. Any other value gives
			// false.
			if (Verify(26, array, 80u, outBuff, 128u, ref d) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Follows the same steps as GetXmlFromFileNew but passes the Dog6_xml resource, and is an
		/// instance method.
		/// </summary>
		public string GetXmlFromFileNew6(string filePath, int ztbFlag = 1)
		{
			byte[] array = new byte[GetFileData(filePath).Length];
			Stream stream = new MemoryStream(global::Alvorio.ZTB.QingBiao.Properties.Resources.Dog6_xml);
			BinaryReader binaryReader = new BinaryReader(stream);
			binaryReader.BaseStream.Seek(0L, SeekOrigin.Begin);
			byte[] pRSrc = binaryReader.ReadBytes(int.Parse(stream.Length.ToString()));
			int num = 0;
			int decompressLen = 0;
			if (DecryptFile(filePath, array, pRSrc, int.Parse(stream.Length.ToString()), ref num, ref decompressLen, ztbFlag) != 0 || num < 0 || num > array.Length || decompressLen < 0)
			{
				MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return "";
			}
			string empty = string.Empty;
			empty = Path.Combine(Path.GetTempPath(), "test1.xml");
			byte[] array2 = new byte[num];
			Array.Copy(array, 0, array2, 0, num);
			byte[] array3 = new byte[decompressLen];
			if (Uncompress(array3, ref decompressLen, array2, num) != 0)
			{
				MessageBox.Show("请下载此站点最新政府采购云客户端，确保投标文件正确生成！", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return "";
			}
			File.WriteAllBytes(empty, array3);
			binaryReader.Close();
			binaryReader = null;
			stream.Close();
			stream.Dispose();
			stream = null;
			return empty;
		}
	}
}
