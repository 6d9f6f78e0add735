using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GalvoDor.Tests
{
    public class DataProviderTests
    {
        [Fact]
        public void KnownApplicationGivesItsGroupsInTheFilesOrderWhateverTheCase()
        {
            Assert.True(DataProvider.TryGetGroupsForApp(new AppDetail { FileName = "NOTEPAD.EXE" }, out Dictionary<string, List<HotkeyDefinition>> groups));

            Assert.Equal(new[] { "File", "Edit", "Find" }, groups.Keys.ToArray());
            var save = groups["File"].Single(hotkey => hotkey.Keys == "Ctrl+S");
            Assert.Equal("Save", save.Description);
        }

        [Fact]
        public void UnknownApplicationGivesFalse()
        {
            Assert.False(DataProvider.TryGetGroupsForApp(new AppDetail { FileName = "unknown.exe" }, out _));
        }
    }
}
