/*
 * Carries a status string and three renewal strings (signature certificate, encryption certificate
 * and encryption private key) as plain get/set properties. Implementing ICustom lets it fill the T
 * slot of ResultEnity<T, R>.
 */
namespace TelneRa.SendMsg
{
	public class CertStatusCustomEnity : ICustom
	{
		private string statusValue;

		private string renewalSignatureCertValue;

		private string renewalEncryptionCertValue;

		/// <summary>
		/// Each value is stored exactly as given, and any property left unset remains null.
		/// </summary>
		private string renewalEncryptionPrivateKeyValue;

		public string status
		{
			get
			{
				return statusValue;
			}
			set
			{
				statusValue = value;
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
