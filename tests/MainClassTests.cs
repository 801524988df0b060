using System;
using System.IO;
using System.Reflection;
using Xunit;

public class MainClassTests
{
	[Fact]
	public void MainRunsBothUnitsWithTheFiveLibrariesAndTheArguments()
	{
		var output = new StringWriter();
		Console.SetOut(output);
		MainClass.Main(new[] { "first.csv", "my data.csv" });
		string text = output.ToString();
		Assert.Contains("unit: CSVClip.csv_opener.rdrx", text);
		Assert.Contains("unit: CSVClip.csv_clip.rdrx", text);
		foreach (string name in new[] { "utopiat.Host", "Produire.Core", "Produire.WinControl", "Produire.Data.Base", "Produire.Office" })
			Assert.Contains(name + ".dll = " + name + ", Version=", text);
		// The arguments are joined with quote-space-quote inside outer quotes, so "my data.csv"
		// keeps its space within one quoted pair.
		Assert.Contains("\"first.csv\" \"my data.csv\"", text);
	}

	[Fact]
	public void ResolveServesOnlyEmbeddedLibraries()
	{
		var resolve = typeof(MainClass).GetMethod("Resolve", BindingFlags.NonPublic | BindingFlags.Static);
		string office = "Produire.Office, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
		// An unknown assembly name must give null, while the Office name must give an assembly
		// with exactly that full name.
		Assert.Null(resolve.Invoke(null, new object[] { null, new ResolveEventArgs("Missing, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null") }));
		Assert.Equal(office, ((Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs(office) })).FullName);
	}
}
