using Microsoft.Win32;

namespace Wix3Lib
{
	/// <summary>
	/// What the setup checks about this computer.
	/// </summary>
	static class ComputerInstall
	{
		/// <summary>Whether User Account Control is on (EnableLUA of the system policies).</summary>
		public static bool IsUACEnabled
		{
			get
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System"))
					return key != null && 1.Equals(key.GetValue("EnableLUA"));
			}
		}
	}
}
