using System;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace TestCSharpLibrary
{
	public class TestCSharpLibrary
	{
		public static float SharpMultiply(
			float a,
			float b)
		{
			return a*b;
		}

		// desc: Create registry key for current user
		// args: gamedir - game directory
		public static void RegisterProtocol(
			string gamedir)
		{
			//first we need to give write rights (since the default user may not be admin)
			string domainAndUserName = Environment.UserDomainName + "\\" + Environment.UserName;
			RegistrySecurity sec = new RegistrySecurity();
			// The rule grants write access to the key for the current user only, with no
			// inheritance to subkeys.
			RegistryAccessRule rule = new RegistryAccessRule(domainAndUserName, RegistryRights.WriteKey, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow);
			sec.AddAccessRule(rule);

			//now that we have permissions, let's create the key
			RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost", RegistryKeyPermissionCheck.Default, sec);
			if (key == null) // shouldn't happen after we create
			{
				return;
			}

			//First we make the launcher the default program when you click blockpost:// links
			key.SetValue("URL Protocol", "");
			key.SetValue("", "URL:Blockpost Protocol");
			key.Close();

			//Now let's create the necessary registry subkeys all the way down to command
			key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell", RegistryKeyPermissionCheck.Default, sec);
			key.Close();

			key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell\\open", RegistryKeyPermissionCheck.Default, sec);
			key.Close();

			//the clicked link is passed to the launcher as its argument
			key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell\\open\\command", RegistryKeyPermissionCheck.Default, sec);
			// %1 is replaced with the clicked link, quoted so links with spaces arrive as one
			// argument; the exe path is quoted for spaces in the game folder. Forward slashes
			// become backslashes, so "C:/Games/bp" gives "C:\Games\bp\launcher.exe".
			key.SetValue("", "\"" + gamedir.Replace("/", "\\") + "\\launcher.exe\" \"%1\"");
			key.Close();

			// we also want an icon next to these links, so let's set it here to the game's launcher.exe
			key = Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\DefaultIcon", RegistryKeyPermissionCheck.Default, sec);
			// The ",0" suffix selects the first icon resource inside launcher.exe.
			key.SetValue("", "\"" + gamedir.Replace("/", "\\") + "\\launcher.exe\",0");
			key.Close();
		}
	}
}
