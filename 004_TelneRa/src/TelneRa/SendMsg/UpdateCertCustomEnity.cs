/*
 * Carries six strings: a serial number, start and end times, and the renewal signature
 * certificate, encryption certificate and encryption private key. It implements ICustom, so it can
 * serve as T in ResultEnity<T, R>. It repeats CertStatusCustomEnity's three renewal properties but
 * has no status property.
 */
namespace TelneRa.SendMsg
{
	public class UpdateCertCustomEnity : ICustom
	{
		private string serialNoValue;

		private string startTimeValue;

		private string endTimeValue;

		private string renewalSignatureCertValue;

		private string renewalEncryptionCertValue;

		private string renewalEncryptionPrivateKeyValue;

		public string serialNo
		{
			get
			{
				return serialNoValue;
			}
			set
			{
				serialNoValue = value;
			}
		}

		/// <summary>
		/// startTime and endTime are kept as text, so no date parsing or range check happens here.
		/// </summary>
		public string startTime
		{
			get
			{
				return startTimeValue;
			}
			set
			{
				startTimeValue = value;
			}
		}

		public string endTime
		{
			get
			{
				return endTimeValue;
			}
			set
			{
				endTimeValue = value;
			}
		}

		public string renewalSignatureCert
		{
			get
			{
				return renewalSignatureCertValue;
			}
			set
			{
				renewalSignatureCertValue = value;
			}
		}

		public string renewalEncryptionCert
		{
			get
			{
				return renewalEncryptionCertValue;
			}
			set
			{
				renewalEncryptionCertValue = value;
			}
		}

		public string renewalEncryptionPrivateKey
		{
			get
			{
				return renewalEncryptionPrivateKeyValue;
			}
			set
			{
				renewalEncryptionPrivateKeyValue = value;
			}
		}
	}
}
