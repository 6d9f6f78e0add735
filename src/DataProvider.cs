using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace GalvoDor
{
    /// <summary>
    /// Reads the shortcut groups from shortcuts.json beside the executable, keyed by the exe's
    /// file name in any case.
    /// </summary>
    public static class DataProvider
    {
        public static bool TryGetGroupsForApp(AppDetail appDetail, out Dictionary<string, List<HotkeyDefinition>> groups)
        {
            var apps = new Dictionary<string, Dictionary<string, List<HotkeyDefinition>>>(StringComparer.OrdinalIgnoreCase);
            var file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "shortcuts.json");
            JsonConvert.PopulateObject(File.ReadAllText(file), apps);

            return apps.TryGetValue(appDetail.FileName ?? "", out groups);
        }
    }
}
