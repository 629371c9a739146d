/*
 * Fixed version strings that UserAgent appends to its identifier.
 */
namespace dk.zenlalin.common
{
	public static class VersionHelper
	{
		public static string AssemblyVersion { get { return "4.2.6"; } }

		public static string MarketingVersion { get { return "4.0"; } }
	}
}
