using System;
using System.IO;
using System.Configuration;
using System.Reflection;

namespace GalvoDor.Util
{
    /// <summary>
    /// Backup and restore share one last.config in the folder above the executable's folder, so a
    /// copy made by one version can be found by the next.
    /// </summary>
    public static class AppSettingsUtility
    {
        /// <summary>
        /// To backup the configuration, we will get the filename of the currently configured
        /// external settings per-user file, and copy it to a sibling directory, for loading later.
        /// 
        /// </summary>
        public static void BackupSettings()
        {
			Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
			string filename = configuration.FilePath;
			
			// No per-user settings file exists until settings have been saved once, so there is
			// nothing to copy.
			if (!File.Exists(filename))
			{
				return;
			}

			string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); // $ APPDATA/GalvoDor/<version>/
			string target = directory + @"\..\last.config";

			File.Copy(filename, target, overwrite: true);
        }

        public static void RestoreSettings()
        {
			Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
			string filename = configuration.FilePath; // <version>/AppData/Roaming/<Company>/user.config
			string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); // $ APPDATA/GalvoDor/<version>/
			string source = directory + @"\..\last.config";
			
			// A backup is restored at most once, because the backup file is deleted once it has
			// been copied back.
			if (!File.Exists(source))
			{
				return;
			}

			// A newly-updated Squirrel app will not have the AppData/Roaming tree yet.
            // it will land on an exception in the next File.Copy request for <thisFolder>/AppData/..Roaming/..
            // solution https://docs.microsoft.com/en-us/dotnet/api/system.io.path.getdirectoryname?view=netframework-4.8#System_IO_Path_GetDirectoryName_System_String_  
             
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filename));
            }
            catch (Exception)
            {
            }
          
            // Each step is tried on its own. If the copy fails, the backup is kept for the next
            // start; other failures are ignored.
            try
            {
                File.Copy(source, filename, overwrite: true);
            }
            catch (Exception)
            {
                return;
            }
            
            try
            {
                File.Delete(source);
            }
            catch (Exception)
            {
            }
        }
    }
}
