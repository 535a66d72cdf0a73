/*
 * Bundles five string properties. Under default Newtonsoft.Json settings, four of them serialize
 * under their own lowercase names. DistinguishedName is mapped to the key "dn" in both directions.
 * DeviceDataEnity_P10 inherits all five properties and that mapping, then adds one more string,
 * p10, so a derived instance carries six values.
 */
using Newtonsoft.Json;

namespace TelneRa.SendMsg
{
	public class DeviceDataEnity
	{
		private string deviceNumValue;

		private string signatureCertValue;

		private string dogNumValue;

		private string encryptionCertValue;

		private string distinguishedNameValue;

		public string deviceNum
		{
			get
			{
				return deviceNumValue;
			}
			set
			{
				deviceNumValue = value;
			}
		}

		public string signatureCert
		{
			get
			{
				return signatureCertValue;
			}
			set
			{
				signatureCertValue = value;
			}
		}

		public string dogNum
		{
			get
			{
				return dogNumValue;
			}
			set
			{
				dogNumValue = value;
			}
		}

		public string encryptionCert
		{
			get
			{
				return encryptionCertValue;
			}
			set
			{
				encryptionCertValue = value;
			}
		}

		/// <summary>
		/// Without this attribute, default settings would use the key "DistinguishedName".
		/// </summary>
		[JsonProperty("dn")]
		public string DistinguishedName
		{
			get
			{
				return distinguishedNameValue;
			}
			set
			{
				distinguishedNameValue = value;
			}
		}
	}
	public class DeviceDataEnity_P10 : DeviceDataEnity
	{
		private string p10Value;

		public string p10
		{
			get
			{
				return p10Value;
			}
			set
			{
				p10Value = value;
			}
		}
	}
}
