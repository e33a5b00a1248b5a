/*
 * Tests XamlLanguageWriter's argument checks and the XamlDomType model it walks, using one XAML
 * string that describes an x:Array of two strings. That string is internal so that XamlParserTests
 * can read it too. A formatter that ignores every call lets the writer be built without producing
 * output. The last test checks that Read returns on a reader that was closed before it started.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xaml;
using Xunit;

namespace Telerik.Xaml.Tests
{
    public class XamlLanguageWriterTests
    {
        /// <summary>
        /// This loads as ArrayExtension, with the Type attribute kept as markup-extension text and
        /// two String objects in its Items member.
        /// </summary>
        internal const string ArrayXaml =
            "<x:Array xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"" +
            " xmlns:s=\"clr-namespace:System;assembly=mscorlib\" Type=\"{x:Type s:String}\">" +
            "<s:String>one</s:String><s:String>two</s:String></x:Array>";

        [Fact]
        public void RejectsMissingFormatterStreamAndFileType()
        {
            // A null formatter is rejected before any writing starts.
            Assert.Throws<ArgumentException>(() => new XamlLanguageWriter(null));

            var writer = new XamlLanguageWriter(new SilentFormatter());

            // A null stream and the None file type each throw on their own, so each argument is
            // checked separately.
            Assert.Throws<ArgumentException>(() => writer.Write(ResourceFileType.Xaml, null, null));
            Assert.Throws<ArgumentException>(() => writer.Write(ResourceFileType.None, new MemoryStream(), null));
        }

        [Fact]
        public void ReadsTheDomThatWriteWalks()
        {
            var dom = new XamlDomType(new XamlXmlReader(new StringReader(ArrayXaml)));

            dom.Read();

            // The name is the CLR type ArrayExtension, not the element tag Array.
            Assert.Equal("ArrayExtension", dom.Name);
            Assert.Equal("{x:Type s:String}", dom.GetPlainTextMembers().Single(m => m.Name == "Type").GetValue());

            var items = dom.GetTypeMembers().Single(m => m.Name == "Items").GetTypeValues().ToList();

            Assert.Equal(new[] { "String", "String" }, items.Select(i => i.Name));
            // Each item's value is the text content of its element.
            Assert.Equal(new object[] { "one", "two" }, items.Select(i => i.GetValue()));
        }

        [Fact]
        public async Task ReadEndsOnAFaultedReader()
        {
            var reader = new XamlXmlReader(new StringReader(ArrayXaml));
            // Closing the reader first leaves Read nothing it can consume.
            reader.Close();

            var read = Task.Run(() => new XamlDomType(reader).Read());

            // WhenAny hands back whichever task ends first. If Read hangs, the ten-second delay
            // wins and Assert.Same fails. The test passes whether Read completes or throws,
            // because the read task is never awaited.
            Assert.Same(read, await Task.WhenAny(read, Task.Delay(10000)));
        }

        private class SilentFormatter : IXamlFormatter
        {
            public void Write(string text)
            {
            }

            public void WriteLiteral(string literal)
            {
            }

            public void WriteKeyword(string keyword)
            {
            }

            public void WriteLine()
            {
            }

            public void IncrementIndent()
            {
            }

            public void DecrementIndent()
            {
            }
        }
    }
}
