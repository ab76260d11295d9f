using System;
using System.IO;
using LogicNP.CryptoLicensing;

namespace CryptoGen
{
	class MainClass
	{
		public MainClass ()
		{
		}

		public static void Main(string[] args)
		{
			if( args.Length < 2 ) return;

			int type = Convert.ToInt32(args[0]);
			// Any other type value does nothing.
			switch( type )
			{
				case 1:
					// create serials and licenses
					CreateSerials(args);
					break;
				case 2:
					// encrypt given text
					Encrypt(args);
					break;
				case 3:
					// decrypt given text
					Decrypt(args);
					break;
			}
		}

		public static void CreateSerials(string[] args)
		{
			// Eight arguments are required: type, user id, email, first name, last name, company,
			// subscription end date and code count.
			if( args.Length < 8 ) return;

			string userid = args[1];
			string email = args[2];
			string firstname = args[3];
			string lastname = args[4];
			string company = args[5];

			// Parsing uses the current culture and runs outside the try, so a bad date ends the
			// program unhandled; the stored form is always yyyy-MM-dd.
			string subscriptionEnds = System.DateTime.Parse(args[6]).ToString("yyyy-MM-dd");

			int codes = Convert.ToInt32(args[7]);

			try
			{
			// Create an instance of the license generator
			CryptoLicenseGenerator lm = new CryptoLicenseGenerator("/srv/www/licensing.example/crypto/ObnoZo.mfclicproj");

			// set master key
			lm.SetLicenseCode(@"YOUR_CRYPTOLICENSING_LICENSE_CODE");

			// Provide the profile to use
			lm.SetActiveProfile("Standard License");

			// Fields are joined with '|' and not escaped; for example, first "Ann" and last "Lee"
			// give "Name=Ann Lee".
			string userData = "UserID=" + userid + "|CompanyName=" + company + "|Name=" + firstname + " " + lastname + "|Email=" + email + "|LicenseType=Standard 1 user|SubscriptionEnds=" + subscriptionEnds;

			// Indicate the number of codes (licenses) that is to be generated
			lm.CodesToGenerate = codes;

			// Setup the properties of the license
			lm.UserData = userData;
			// The license has no expiry of its own; the subscription end is carried only in the
			// user data.
			lm.DateExpires = System.DateTime.MaxValue;

			// Generate the codes
			lm.Generate();

			// Save both serials and license codes to files
			using (StreamWriter sw = File.CreateText("/srv/www/licensing.example/crypto/serials.txt"))
			{
				// CreateText has just truncated the file, so only this run's codes remain.
				foreach (string str in lm.SerialCodes)
					sw.WriteLine(str);
			}
			using (StreamWriter sw = File.CreateText("/srv/www/licensing.example/crypto/licenses.txt"))
			{
				foreach (string str in lm.LicenseCodes)
					sw.WriteLine(str);
			}

			}
			catch (Exception ex)
			{
				// Only this fixed text is printed; the exception detail is dropped.
				Console.WriteLine( "exception thrown" );
			}
		}

		public static void Encrypt(string[] args)
		{
			if( args.Length < 2 ) return;

			try
			{
			// Create an instance of the license generator
			CryptoLicenseGenerator lm = new CryptoLicenseGenerator("/srv/www/licensing.example/crypto/ObnoZo.mfclicproj");
			lm.SetLicenseCode(@"YOUR_CRYPTOLICENSING_LICENSE_CODE");

			string encrypted = lm.EncryptString(args[1]);

			// Save encrypted string to file
			using (StreamWriter sw = File.CreateText("/srv/www/licensing.example/crypto/encrypted.txt"))
			{
				sw.WriteLine(encrypted);
			}

			}
			catch (Exception ex)
			{
				Console.WriteLine( "exception thrown" );
			}
		}

		public static void Decrypt(string[] args)
		{
			if( args.Length < 2 ) return;

			try
			{
			// Create an instance of the license generator
			CryptoLicenseGenerator lm = new CryptoLicenseGenerator("/srv/www/licensing.example/crypto/ObnoZo.mfclicproj");
			lm.SetLicenseCode(@"YOUR_CRYPTOLICENSING_LICENSE_CODE");

			string decrypted = lm.DecryptString(args[1]);

			// Save decrypted string to file
			using (StreamWriter sw = File.CreateText("/srv/www/licensing.example/crypto/decrypted.txt"))
			{
				sw.WriteLine(decrypted);
			}

			}
			catch (Exception ex)
			{
				Console.WriteLine( "exception thrown" );
			}
		}
	}
}
