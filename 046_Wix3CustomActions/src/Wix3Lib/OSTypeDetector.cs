using System;

namespace Wix3Lib
{
	/// <summary>
	/// The Windows version the setup runs on.
	/// </summary>
	static class OSTypeDetector
	{
		/// <summary>Whether Windows is XP / Server 2003 or older (before Vista, version 6).</summary>
		public static bool IsNotGreaterXP()
		{
			return Environment.OSVersion.Version.Major < 6;
		}
	}
}
