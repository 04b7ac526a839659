// Stand-in for WMI's System.Management: answers the Win32_Process query by ProcessID from Linux's /proc.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
	public class ObjectQuery
	{
		public string QueryString;

		public ObjectQuery(string query)
		{
			QueryString = query;
		}
	}

	public class ManagementObjectCollection : List<ManagementObject>
	{
	}

	public class ManagementObjectSearcher
	{
		private ObjectQuery query;

		public ManagementObjectSearcher(ObjectQuery query)
		{
			this.query = query;
		}

		public ManagementObjectCollection Get()
		{
			ManagementObjectCollection found = new ManagementObjectCollection();
			string status = "/proc/" + Regex.Match(query.QueryString, "Win32_Process Where ProcessID = '(\\d+)'").Groups[1] + "/status";
			if (File.Exists(status))
				found.Add(new ManagementObject(File.ReadAllText(status)));
			return found;
		}
	}

	public class ManagementObject
	{
		private string status;

		internal ManagementObject(string status)
		{
			this.status = status;
		}

		public object this[string field]
		{
			get { return Regex.Match(status, field + ":\t([^\t\n]*)").Groups[1].Value; }
		}

		public void InvokeMethod(string method, object[] args)
		{
			// Unlike WMI, this returns nothing and sets only args[0], so GetOwner leaves the
			// domain slot untouched, and any other method acts as GetOwner.
			args[0] = method == "GetOwnerSid" ? "S-1-22-1-" + this["Uid"]
				: Regex.Match(File.ReadAllText("/etc/passwd"), "^([^:]*):[^:]*:" + this["Uid"] + ":", RegexOptions.Multiline).Groups[1].Value;
		}
	}
}
