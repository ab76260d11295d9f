/*
 * Drives MainClass.Main with argument arrays whose first element picks an action, then checks the
 * files it leaves in a shared directory. The constructor resets that directory before each test,
 * since xUnit builds a new instance per test.
 */
using System;
using System.IO;
using System.Linq;
using CryptoGen;
using Xunit;

public class MainClassTests
{
	const string Dir = "/srv/www/licensing.example/crypto/";

	public MainClassTests()
	{
		Directory.CreateDirectory(Dir);
		// Overwriting lets reruns succeed when the copy already exists.
		File.Copy(AppContext.BaseDirectory + "../../../../src/LogicNP.CryptoLicensing/Templates/Integration/ObnoZo.mfclicproj-ServerRadio/ObnoZo.mfclicproj", Dir + "ObnoZo.mfclicproj", true);
		// Clearing old outputs makes each existence and content check see only this test's run.
		foreach( string name in new[] { "serials.txt", "licenses.txt", "encrypted.txt", "decrypted.txt" } )
			File.Delete(Dir + name);
	}

	[Fact]
	public void CreateSerialsWritesCountDifferentLines()
	{
		// The last argument asks for three codes, and Distinct proves that all three lines differ.
		MainClass.Main(new[] { "1", "42", "ann@example.com", "Ann", "Lee", "Acme", "2027-06-30", "3" });
		Assert.Equal(3, File.ReadAllLines(Dir + "serials.txt").Distinct().Count());
		Assert.Equal(3, File.ReadAllLines(Dir + "licenses.txt").Distinct().Count());
	}

	[Fact]
	public void CreateSerialsWithFewerThanEightArgumentsWritesNothing()
	{
		// One argument short of the create call above.
		MainClass.Main(new[] { "1", "42", "ann@example.com", "Ann", "Lee", "Acme", "2027-06-30" });
		Assert.False(File.Exists(Dir + "serials.txt"));
	}

	[Fact]
	public void DecryptGivesBackWhatEncryptWrote()
	{
		MainClass.Main(new[] { "2", "secret text" });
		string encrypted = File.ReadAllText(Dir + "encrypted.txt").Trim();
		Assert.NotEqual("secret text", encrypted);
		MainClass.Main(new[] { "3", encrypted });
		Assert.Equal("secret text", File.ReadAllText(Dir + "decrypted.txt").Trim());
	}

	[Fact]
	public void DecryptOfTextThatEncryptNeverMadePrintsExceptionThrown()
	{
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// 64 zero bytes fail the HMAC check in DecryptString, so Main should catch the throw and
		// print instead.
		MainClass.Main(new[] { "3", Convert.ToBase64String(new byte[64]) });
		Assert.Equal("exception thrown", output.ToString().Trim());
		Assert.False(File.Exists(Dir + "decrypted.txt"));
	}
}
