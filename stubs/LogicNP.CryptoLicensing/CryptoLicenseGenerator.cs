// Stand-in for LogicNP CryptoLicensing's CryptoLicenseGenerator, which no registry here serves:
// only the members that CryptoGen calls. It holds no CryptoLicensing key, so it runs unlicensed
// and every licence that it generates is marked Evaluation.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace LogicNP.CryptoLicensing
{
	public class CryptoLicenseGenerator
	{
		XElement project;
		byte[] key;
		string profile;

		public int CodesToGenerate { get; set; }
		public string UserData { get; set; }
		public DateTime DateExpires { get; set; }
		public string[] LicenseCodes { get; private set; }
		public string[] SerialCodes { get; private set; }

		public CryptoLicenseGenerator(string projectFile)
		{
			project = XElement.Load(projectFile);
			key = Convert.FromBase64String((string)project.Element("Key"));
		}

		// No code is accepted: the generator stays an evaluation copy.
		public void SetLicenseCode(string code)
		{
		}

		public void SetActiveProfile(string name)
		{
			if( !project.Elements("Profile").Any(p => (string)p.Attribute("Name") == name) )
				throw new ArgumentException("no profile " + name);
			profile = name;
		}

		public void Generate()
		{
			LicenseCodes = new string[CodesToGenerate];
			SerialCodes = new string[CodesToGenerate];
			for( int i = 0; i < CodesToGenerate; i++ )
			{
				string data = "Profile=" + profile + "|" + UserData + "|DateExpires=" + DateExpires.ToString("yyyy-MM-dd") + "|Evaluation|Id=" + Guid.NewGuid().ToString("N");
				LicenseCodes[i] = Seal(Encoding.UTF8.GetBytes(data));
				SerialCodes[i] = Convert.ToHexString(SHA256.HashData(Encoding.ASCII.GetBytes(LicenseCodes[i])), 0, 10);
			}
		}

		public string EncryptString(string text)
		{
			using Aes aes = Aes.Create();
			aes.Key = key;
			return Seal([.. aes.IV, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)]);
		}

		public string DecryptString(string text)
		{
			byte[] sealedData = Convert.FromBase64String(text);
			byte[] data = sealedData[..^32];
			if( !CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(key, data), sealedData[^32..]) )
				throw new CryptographicException("not made by EncryptString");
			using Aes aes = Aes.Create();
			aes.Key = key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], data[..16]));
		}

		// base64 of the data followed by its HMAC-SHA256 under the project file's key
		string Seal(byte[] data)
		{
			return Convert.ToBase64String([.. data, .. HMACSHA256.HashData(key, data)]);
		}
	}
}
