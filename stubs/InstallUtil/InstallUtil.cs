// Stand-in for .NET Framework's InstallUtil.exe: calls Install on each [RunInstaller(true)] class of an assembly,
// with each /Name=Value as typed in its Context's Parameters.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace InstallUtil
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			try
			{
				foreach (Type type in Assembly.LoadFrom(args[args.Length - 1]).GetTypes())
				{
					RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
					if (run == null || !run.RunInstaller)
						continue;
					Installer installer = (Installer)Activator.CreateInstance(type);
					installer.Context = new InstallContext();
					foreach (string arg in args)
					{
						int equals = arg.IndexOf('=');
						if (arg.StartsWith("/") && equals > 0)
							installer.Context.Parameters[arg.Substring(1, equals - 1)] = arg.Substring(equals + 1);
					}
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
