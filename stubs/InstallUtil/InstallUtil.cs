// Stand-in for InstallUtil.exe: calls Install on an assembly's [RunInstaller(true)] classes, with each /Name=Value as typed.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtil
{
	static class Program
	{
		static int Main(string[] args)
		{
			try
			{
				foreach (Type type in Assembly.LoadFrom(args[args.Length - 1]).GetTypes())
				{
					if (!RunInstallerAttribute.Yes.Equals(TypeDescriptor.GetAttributes(type)[typeof(RunInstallerAttribute)]))
						continue;
					Installer installer = (Installer)Activator.CreateInstance(type);
					installer.Context = new InstallContext();
					foreach (string arg in args)
						if (arg.StartsWith("/") && arg.Contains("="))
							installer.Context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
					// Only Install is called; the real InstallUtil.exe also calls Commit after
					// success and Rollback on failure.
					installer.Install(new Hashtable());
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			return 0;
		}
	}
}
