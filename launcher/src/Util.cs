/*
 * Reads the default web browser's executable from the registry and returns an empty string when no
 * key exists or any step throws.
 */
using System;
using Ionic.Zip;
using Microsoft.Win32;
using UnityEngine;

public class Util : MonoBehaviour
{
    public static System.String GetBrowserPath()
    {
        System.String browserpath = string.Empty;

        RegistryKey registryKey = null;
        try
        {
            registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("HTTP\\shell\\open\\command", false);
            if (registryKey == null)
            {
                registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\Shell\\Associations\\UrlAssociations\\http", false);
            }

            if (registryKey != null)
            {
                // The command is lowercased and unquoted, then cut after the last ".exe":
                // "c:\b\b.exe -- %1" becomes "c:\b\b.exe".
                browserpath = registryKey.GetValue(null).ToString().ToLower().Replace("\"", string.Empty);
                if (!browserpath.EndsWith("exe"))
                {
                    browserpath = browserpath.Substring(0, browserpath.LastIndexOf(".exe") + 4);
                }
                registryKey.Close();
            }
        }
        catch
        {
            if (registryKey != null) registryKey.Close();
            return string.Empty;
        }
        return browserpath;
    }

}
