/*
 * Checks that the help page's tree and the shipped topic file agree: each TreeViewItem in
 * Help.xaml needs a Header, and the x:Name values, less the log item, must be exactly the
 * bracketed headings of Topics.txt.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace CEX.Tests
{
    public class HelpTopicsTests
    {
        [Fact]
        public void EveryTopicOfTheHelpTreeButTheLogHasAHeaderAndAShippedText()
        {
            string source = Path.Combine(Path.GetDirectoryName(typeof(HelpTopicsTests).Assembly.Location), "..", "..", "..", "..", "..", "MimeTecApplicationsCEX", "src");
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var items = XDocument.Load(Path.Combine(source, "View", "Help.xaml")).Descendants().Where(e => e.Name.LocalName == "TreeViewItem").ToList();
            var topics = File.ReadAllLines(Path.Combine(source, "Help", "Topics.txt")).Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']')).ToList();

            Assert.All(items, item => Assert.False(string.IsNullOrEmpty((string)item.Attribute("Header"))));
            // Both lists are sorted, so their order doesn't matter, but a duplicate or missing
            // name on either side fails.
            Assert.Equal(items.Select(item => (string)item.Attribute(x + "Name")).Where(name => name != "log").OrderBy(n => n), topics.OrderBy(n => n));
        }
    }
}
