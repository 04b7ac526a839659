/*
 * Runs as an installer custom action that precompiles the path passed as the "Args" parameter by
 * launching ngen.exe from the runtime's system directory, with no window and its output read in
 * the background. If ngen.exe cannot be run, a warning is shown and setup continues. A separate
 * static helper asks WMI for a process's owner name and SID.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Diagnostics;
using System.Configuration.Install;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.Permissions;
using System.Management;

namespace NGenCustomAction
{
	[RunInstaller(true)]
	public class NGenCustomAction : Installer
	{
		private IContainer components;

		[DllImport("mscoree.dll", EntryPoint = "GetCORSystemDirectory")]
		private static extern int GetCORSystemDirectory([MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer,
			int bufferSize, ref int size);

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
		}

		public NGenCustomAction()
		{
			InitializeComponent();
		}

		[SecurityPermission(SecurityAction.Demand)]
		public override void Install(IDictionary stateSaver)
		{
			base.Install(stateSaver);
			// A missing or empty "Args" parameter aborts the install with InstallException.
			string args = Context.Parameters["Args"];
			if (string.IsNullOrEmpty(args))
				throw new InstallException("No arguments specified");

			StringBuilder buffer = new StringBuilder(1024);
			int outsize = buffer.Capacity;
			// Fills buffer with the runtime directory in which ngen.exe is looked up.
			GetCORSystemDirectory(buffer, buffer.Capacity, ref outsize);

			Process p = new Process();
			// The argument is wrapped in quotes so a path with spaces reaches ngen as a single
			// argument.
			p.StartInfo = new ProcessStartInfo(Path.Combine(buffer.ToString(), "ngen.exe"),
				string.Format("\"{0}\"", args));
			p.StartInfo.RedirectStandardOutput = true;
			p.StartInfo.RedirectStandardError = true;
			// Redirecting the output streams requires UseShellExecute to be false.
			p.StartInfo.UseShellExecute = false;
			p.StartInfo.CreateNoWindow = true;
			try
			{
				p.Start();
				// Reading both streams asynchronously keeps ngen from stalling on a full pipe
				// while WaitForExit blocks.
				p.BeginOutputReadLine();
				p.BeginErrorReadLine();
				p.WaitForExit();
			}
			catch(Exception ex)
			{
                MessageBox.Show(string.Format("The installer has failed to run ngen.exe ({0}). The application may take longer time to start. Please try to run ngen.exe manually",ex.Message),"Warning");
			}
			p.Dispose();
		}

		#region GetOwnerInfo

		/// <summary>
		/// Get User NameInformation
		/// </summary>
		public static string GetProcessOwnerInfo(int processId)
		{
			string ownerSID = string.Empty;
			string name = string.Empty;

			try
			{
				ObjectQuery query = new ObjectQuery("Select * from Win32_Process Where ProcessID = '" + processId + "'");
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

				if (searcher.Get().Count > 0)
				{
					foreach (ManagementObject obj in searcher.Get())
					{
						String[] owner = new String[2];
						String[] ownerSid = new String[1]; //this will get the owner sid

						// GetOwner fills slot 0 with the user name and slot 1 with the domain, and
						// only the name is kept.
						obj.InvokeMethod("GetOwner", owner);
						name = owner[0];

						obj.InvokeMethod("GetOwnerSid", ownerSid);
						ownerSID = ownerSid[0];
					}
				}
			}
			catch
			{
				return string.Empty;
			}

			// Returns "name:SID", returns ":" when no process matches, and returns an empty string
			// on any error.
			return string.Format("{0}:{1}", name, ownerSID);
		}
		#endregion
	}
}
