using System.Security.Principal;

namespace EllaVanLib
{
	/// <summary>
	/// The names of Windows' built-in accounts in the language of this computer.
	/// </summary>
	public static class WinUserHelper
	{
		public enum User
		{
			SYSTEM,
			LOCAL_ADMINISTRATORS_GROUP
		}

		/// <summary>The account's localized name (without its domain, NT AUTHORITY or BUILTIN).</summary>
		public static string GetName(User user)
		{
			WellKnownSidType sid = user == User.SYSTEM ? WellKnownSidType.LocalSystemSid : WellKnownSidType.BuiltinAdministratorsSid;
			string name = new SecurityIdentifier(sid, null).Translate(typeof(NTAccount)).Value;
			return name.Substring(name.IndexOf('\\') + 1);
		}
	}
}
