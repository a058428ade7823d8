/*
 * Stores an int list and a string containing a tab, reads both back, and checks that the prefs
 * file in the test folder holds the tab written as backslash t.
 */
using System.IO;
using Client;
using Xunit;

namespace Tests
{
    public class PlayerPrefsTests
    {
        [Fact]
        public void SavedValuesAreWrittenToTheFileAndReadBack()
        {
            PlayerPrefsSystem.Singleton.SetValueList("stars", new[] { 3, 1, 2 });
            PlayerPrefsSystem.Singleton.SetString("name", "tab\tname");

            Assert.Equal(new[] { 3, 1, 2 }, PlayerPrefsSystem.Singleton.GetValueList("stars", 3, 0));
            Assert.Equal("tab\tname", PlayerPrefsSystem.Singleton.GetString("name"));
            Assert.Contains("name\ts\ttab\\tname", File.ReadAllText(Path.Combine(TestSetup.PersistentPath, "playerprefs.txt")));
        }
    }
}
