/*
 * Decides whether a Java runtime of at least a given version is present on Windows. The runtime
 * counts as installed when JAVA_HOME contains bin\Java.exe, or when the JavaSoft JRE registry key
 * leads through CurrentVersion to a JavaHome containing that executable. The version compared is
 * always the registry's CurrentVersion, so a missing registry key yields false even when JAVA_HOME
 * is valid.
 */
using System;
using System.IO;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using Microsoft.Win32;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public class JCEProviderInstallation : IProviderInstallation
    {
        public string ProviderName { get; private set; }

        public bool CheckInstallation(string minVersion)
        {
            if (IsJMVInstalled())
            {
                string versionInstalled = GetJVMVersionInstalled();
                
                // Version compares the strings component by component, so "1.8" against a minimum
                // of "1.6" gives true and "1.5" gives false.
                return versionInstalled.IsNotEmpty() && new Version(versionInstalled) >= new Version(minVersion);
            }
            return false;
        }

        private bool IsJMVInstalled()
        {
            string javaHomeVariable = Environment.GetEnvironmentVariable("JAVA_HOME");
            if (javaHomeVariable.IsNotEmpty())
            {
                //Не очень кошерно зависить от работы commons, но для данного моднуля оставил
                if (File.Exists(Path.Combine(javaHomeVariable, @"bin\Java.exe")))
                {
                    return true;
                }    
            }
            // This is reached when JAVA_HOME is unset or lacks the executable; the registry path
            // must then lead to an existing Java.exe.
            using (RegistryKey javaKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\JavaSoft\Java Runtime Environment\"))
            {
                if (javaKey != null)
                {
                    string currentVersion = javaKey.GetValue("CurrentVersion").ToString();
                    using (RegistryKey homeKey = javaKey.OpenSubKey(currentVersion))
                    {
                        if (homeKey != null && File.Exists(Path.Combine((string) homeKey.GetValue("JavaHome"), @"bin\Java.exe")))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private string GetJVMVersionInstalled()
        {
           RegistryKey javaKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\JavaSoft\Java Runtime Environment");
			if (javaKey != null)
			{
				string result = javaKey.GetValue("CurrentVersion").ToString();
				javaKey.Close();
				return result;
			}
			return "";
        }
    }
}
