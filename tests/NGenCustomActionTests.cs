// Runs the action through the InstallUtil stand-in, as an installer does, and its WMI query.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;
using static NGenCustomAction.NGenCustomAction;

public class NGenCustomActionTests
{
	static Process Start(string file, string args)
	{
		return Process.Start(new ProcessStartInfo(file, args) { RedirectStandardOutput = true, UseShellExecute = false });
	}

	static string Install(string args)
	{
		Process host = Start("mono", "InstallUtil.exe " + args + " NGenCustomAction.dll");
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		// The exit code is put in front so one string assertion checks status and message
		// together; Trim drops the trailing newline, so a silent success gives just "0".
		return (host.ExitCode + " " + output).Trim();
	}

	[Fact]
	public void InstallWithoutArgsFails()
	{
		Assert.Equal("1 No arguments specified", Install(""));
	}

	[Fact]
	public void InstallRunsNgenOnArgs()
	{
		string app = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ngen " + Guid.NewGuid())).FullName, "App.exe");
		File.Copy("InstallUtil.exe", app);
		// The quotes keep /Args=path as one argument despite the space in the directory name.
		Assert.Equal("0", Install("\"/Args=" + app + "\""));
		Assert.True(File.Exists(app + ".so"));
		Directory.Delete(Path.GetDirectoryName(app), true);
	}

	[Fact]
	public void OwnerInfoGivesNameAndUnixSid()
	{
		string owner = Start("sh", "-c \"echo $(id -un):S-1-22-1-$(id -u)\"").StandardOutput.ReadToEnd().Trim();
		Process sleep = Start("sleep", "30");
		Assert.Equal(owner, GetProcessOwnerInfo(sleep.Id));
		sleep.Kill();
		// No /proc entry exists for PID int.MaxValue, so the search finds nothing and only the
		// separator is expected.
		Assert.Equal(":", GetProcessOwnerInfo(int.MaxValue));
	}
}
