/*
 * Builds an identifier string from versions on first use and caches it in a static field for later
 * calls.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace dk.zenlalin.common
{
	public static class UserAgent
	{
		private static String _userAgent = null;

		public static string DetermineUserAgent()
		{
			if (!String.IsNullOrWhiteSpace(_userAgent))
			{
				return _userAgent;
			}

			var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			// For example, the type's full name, "/", the file version, then " KlientVersion/4.2.6
			// MarketingVersion/4.0".
			return _userAgent ?? (_userAgent = typeof(UserAgent).FullName + "/" + versionInfo.FileVersion + " KlientVersion/" + VersionHelper.AssemblyVersion + " MarketingVersion/" + VersionHelper.MarketingVersion);
		}
	}
}
