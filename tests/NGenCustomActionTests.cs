// Runs the custom action through the InstallUtil stand-in, as an installer host does.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class NGenCustomActionTests
{
	static Process Start(string file, string args)
	{
		return Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory });
	}

	static string Install(string args, int exitCode)
	{
		Process host = Start("mono", "InstallUtil.exe " + args + " NGenCustomAction.dll");
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		Assert.Equal(exitCode, host.ExitCode);
		return output.Trim();
	}

	[Fact]
	public void InstallWithoutArgsFails()
	{
		Assert.Equal("No arguments specified", Install("", 1));
	}

	[Fact]
	public void InstallRunsNgenOnArgs()
	{
		string app = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ngen " + Guid.NewGuid())).FullName, "App.exe");
		File.Copy(Path.Combine(AppContext.BaseDirectory, "InstallUtil.exe"), app);
		Install("\"/Args=" + app + "\"", 0);
		Assert.True(File.Exists(app + ".so"));
		Directory.Delete(Path.GetDirectoryName(app), true);
	}
}
