using System.Configuration;
using System.IO;
using System.Reflection;
using GalvoDor.Util;
using Xunit;

namespace GalvoDor.Tests
{
    /// <summary>
    /// Works on the user's settings file and the backup beside the program's folder, so it keeps
    /// what was there and puts it back.
    /// </summary>
    public class AppSettingsUtilityTests : System.IDisposable
    {
        private const string PreviousVersion = "<configuration><!-- previous version --></configuration>";
        private const string Current = "<configuration><!-- current --></configuration>";
        private readonly string _settingsFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
        private readonly string _backupFile = Path.GetDirectoryName(typeof(AppSettingsUtility).Assembly.Location) + @"\..\last.config";
        private readonly string _keptSettings;

        public AppSettingsUtilityTests()
        {
            if (File.Exists(_settingsFile))
            {
                _keptSettings = File.ReadAllText(_settingsFile);
            }
            File.Delete(_backupFile);
        }

        public void Dispose()
        {
            File.Delete(_backupFile);
            if (_keptSettings != null)
            {
                File.WriteAllText(_settingsFile, _keptSettings);
            }
            else
            {
                File.Delete(_settingsFile);
            }
        }

        [Fact]
        public void BackedUpSettingsAreRestoredOnce()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFile));
            File.WriteAllText(_settingsFile, PreviousVersion);
            AppSettingsUtility.BackupSettings();
            File.Delete(_settingsFile);

            AppSettingsUtility.RestoreSettings();

            Assert.Equal(PreviousVersion, File.ReadAllText(_settingsFile));
            Assert.False(File.Exists(_backupFile));
        }

        [Fact]
        public void RestoreWithoutBackupChangesNothing()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsFile));
            File.WriteAllText(_settingsFile, Current);

            AppSettingsUtility.RestoreSettings();

            Assert.Equal(Current, File.ReadAllText(_settingsFile));
        }
    }
}
