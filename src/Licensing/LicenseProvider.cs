using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalvoDor.Licensing
{
    /// <summary>
    /// Keeps the first day of use and the license that the registration server returned in the
    /// user's application-data folder. A license counts only when its activation is this machine.
    /// </summary>
    public static class LicenseProvider
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalvoDor");
        private static readonly string FirstUseFile = Path.Combine(Folder, "firstuse");
        private static readonly string LicenseFile = Path.Combine(Folder, "license.json");

        public static string LicenseId => ReadValidLicense()?.Value<string>("licenseId");
        public static string CustomerName => ReadValidLicense()?.Value<string>("customerName");

        /// <summary>
        /// The first call records today as day 1; later calls count whole days from it.
        /// </summary>
        public static int GetTrialDaysUsed()
        {
            if (!File.Exists(FirstUseFile))
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(FirstUseFile, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }

            var firstDay = DateTime.ParseExact(File.ReadAllText(FirstUseFile).Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return (DateTime.Today - firstDay).Days + 1;
        }

        public static void StoreLicense(string body)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(LicenseFile, body);
        }

        public static bool HasValidLicense()
        {
            return ReadValidLicense() != null;
        }

        private static JObject ReadValidLicense()
        {
            if (!File.Exists(LicenseFile))
            {
                return null;
            }

            try
            {
                var license = JObject.Parse(File.ReadAllText(LicenseFile));
                return license.Value<string>("activation") == Environment.MachineName ? license : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
