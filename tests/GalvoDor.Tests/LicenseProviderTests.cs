using System;
using System.IO;
using GalvoDor.Licensing;
using Xunit;

namespace GalvoDor.Tests
{
    /// <summary>
    /// Works on the user's own GalvoDor folder, so it keeps what was there and puts it back.
    /// </summary>
    public class LicenseProviderTests : IDisposable
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoDor");
        private static readonly string[] Files = { Path.Combine(Folder, "firstuse"), Path.Combine(Folder, "license.json") };
        private readonly bool _folderExisted = Directory.Exists(Folder);
        private readonly string[] _kept = new string[Files.Length];

        public LicenseProviderTests()
        {
            for (var i = 0; i < Files.Length; i++)
            {
                if (File.Exists(Files[i]))
                {
                    _kept[i] = File.ReadAllText(Files[i]);
                    File.Delete(Files[i]);
                }
            }
        }

        public void Dispose()
        {
            for (var i = 0; i < Files.Length; i++)
            {
                if (_kept[i] != null)
                {
                    File.WriteAllText(Files[i], _kept[i]);
                }
                else if (File.Exists(Files[i]))
                {
                    File.Delete(Files[i]);
                }
            }
            if (!_folderExisted && Directory.Exists(Folder))
            {
                Directory.Delete(Folder);
            }
        }

        [Fact]
        public void FirstCallIsDayOneAndIsKept()
        {
            Assert.Equal(1, LicenseProvider.GetTrialDaysUsed());
            Assert.Equal(1, LicenseProvider.GetTrialDaysUsed());
        }

        [Fact]
        public void TrialStartedFourteenDaysAgoIsOnDayFifteen()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Files[0], DateTime.Today.AddDays(-14).ToString("yyyy-MM-dd"));

            Assert.Equal(15, LicenseProvider.GetTrialDaysUsed());
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<html><body>502 Bad Gateway</body></html>")]
        [InlineData("{\"licenseId\": \"L-1\", \"customerName\": \"Someone\", \"activation\": \"ANOTHER-MACHINE\"}")]
        public void WithoutAValidLicenseForThisMachineNothingIsLicensed(string storedBody)
        {
            if (storedBody != null)
            {
                LicenseProvider.StoreLicense(storedBody);
            }

            Assert.False(LicenseProvider.HasValidLicense());
            Assert.Null(LicenseProvider.LicenseId);
            Assert.Null(LicenseProvider.CustomerName);
        }
    }
}
