/*
 * Writes a small XML settings file into the persistent data folder, reads it back with
 * FileUtils.ReadXMLFile and checks the SecurityElement tree it returns. The file is saved as UTF-8
 * with a byte-order mark and contains an XML declaration and a comment, so the reader has to get
 * past all of these.
 */
using System.IO;
using System.Security;
using System.Text;
using Xunit;

namespace Tests
{
    // The game's XML settings reader, which parses through Mono.Xml.SecurityParser.
    public class PluginsTests
    {
        [Fact]
        public void XmlSettingsFileIsReadIntoElementsWithAttributesChildrenAndText()
        {
            string path = Path.Combine(TestSetup.PersistentPath, "methodversion.xml");
            Directory.CreateDirectory(TestSetup.PersistentPath);
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n  <!-- a comment -->\n  <version>2.1.0</version>\n  <text id=\"7\" str=\"a &lt;b&gt; &amp; c\"/>\n</root>\n", new UTF8Encoding(true));

            SecurityElement root = FileUtils.ReadXMLFile(path);

            Assert.Equal("root", root.Tag);
            // The comment node is not counted, so only the version and text elements make up the
            // two children.
            Assert.Equal(2, root.Children.Count);
            Assert.Equal("2.1.0", root.SearchForChildByTag("version").Text);
            SecurityElement text = root.SearchForChildByTag("text");
            Assert.Equal("7", text.Attribute("id"));
            // The escaped entities in the attribute come back decoded, so "&lt;b&gt; &amp;" reads
            // as "<b> &".
            Assert.Equal("a <b> & c", text.Attribute("str"));
            File.Delete(path);
        }
    }
}
