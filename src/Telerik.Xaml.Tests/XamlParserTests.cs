/*
 * Parses the shared x:Array string and walks the tree of object and member nodes that
 * XamlParser.Parse builds. Objects carry their XAML type and the namespace declarations read just
 * before them. A member lists its nested nodes as children. The text or positional argument of an
 * object arrives as a member stored in that object's Value.
 */
using System.IO;
using System.Linq;
using System.Xaml;
using Xunit;

namespace Telerik.Xaml.Tests
{
    public class XamlParserTests
    {
        [Fact]
        public void ParseBuildsObjectsMembersAndInitializationValues()
        {
            var root = Assert.IsType<XamlParserObject>(XamlParser.Parse(new XamlXmlReader(new StringReader(XamlLanguageWriterTests.ArrayXaml))));

            Assert.Equal(XamlLanguage.Array, root.Type);
            // Both xmlns declarations attach to the root in document order, while the nested
            // strings get none.
            Assert.Equal(new[] { "x", "s" }, root.Namespaces.Select(n => n.Prefix));
            Assert.True(root.IsClosed);

            var members = root.Children.Cast<XamlParserMember>().ToList();
            var type = members.Single(m => m.Member.Name == "Type");
            var typeExtension = Assert.IsType<XamlParserObject>(Assert.Single(type.Children));
            // The {x:Type s:String} extension becomes a TypeExtension object whose value is a
            // member holding the unexpanded "s:String".
            var positional = Assert.IsType<XamlParserMember>(typeExtension.Value);

            Assert.Equal(XamlLanguage.Type, typeExtension.Type);
            Assert.Equal("s:String", positional.Value);

            // Items has exactly one child, itself a member node, whose children are the string
            // objects.
            var items = Assert.IsType<XamlParserMember>(Assert.Single(members.Single(m => m.Member.Name == "Items").Children));
            var strings = items.Children.Cast<XamlParserObject>().ToList();

            Assert.All(strings, s => Assert.Equal(XamlLanguage.String, s.Type));
            Assert.All(strings, s => Assert.Empty(s.Namespaces));
            Assert.Equal(new object[] { "one", "two" }, strings.Select(s => ((XamlParserMember)s.Value).Value));
        }
    }
}
