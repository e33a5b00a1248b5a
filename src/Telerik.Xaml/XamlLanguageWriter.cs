/*
 * Turns a XAML or BAML resource stream into formatted XAML text through an injected formatter. The
 * public Write checks its input, rewinds the stream and picks a reader for the file type. It then
 * builds a XamlDomType tree by calling Read, closes the reader, fires ParsingCompleted and passes
 * the tree to the private recursive Write. That method writes, in order: the opening tag,
 * namespace declarations, plain-text attributes, property elements whose values recurse, text
 * content and the closing tag. Each indent increment queues a matching decrement in
 * closingActions, and these run before the closing tag.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Baml2006;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// This is core class responsible for reading and 
    /// writing Xaml Language representation.
    /// </summary>
    public class XamlLanguageWriter
    {
        /// <summary>
        /// The formatter
        /// </summary>
        private readonly IXamlFormatter formatter;

        /// <summary>
        /// Handle for black box testing
        /// </summary>
        public Action ParsingCompleted = () => { };

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlLanguageWriter"/> class.
        /// </summary>
        /// <param name="formatter">The formatter.</param>
        /// <exception cref="System.ArgumentException">Formatter must be not null</exception>
        public XamlLanguageWriter (IXamlFormatter formatter)
        {
            if (formatter == null)
            {
                throw new ArgumentException("Formatter must be not null");
            }

            this.formatter = formatter;
        }

        /// <summary>
        /// Writes the exported resource file, to plain text (Xaml) representation.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="stream">The source stream.</param>
        /// <param name="localAssembly">Reference to the local assembly.</param>
        /// <exception cref="System.ArgumentException">
        /// Stream must be not null
        /// or
        /// ResourceFileType is None
        /// </exception>
        public void Write(ResourceFileType fileType, Stream stream, Assembly localAssembly)
        {
            if (stream == null)
            {
                throw new ArgumentException("Stream must be not null");
            }

            if (fileType == ResourceFileType.None)
            {
                throw new ArgumentException("ResourceFileType is None");
            }

            // Rewinds the stream so a stream that was already written or read is parsed from its
            // start; this needs a seekable stream.
            stream.Position = 0;

            using (var _reader = GetXamlReader(fileType, stream, localAssembly))
            {
                var xamlDom = new XamlDomType(_reader);
                // Read goes on until the root's EndObject and reads nested members recursively, so
                // the whole tree is in memory before any output.
                xamlDom.Read();

                // Writing below uses only the in-memory tree, so the reader can be closed before
                // output starts.
                _reader.Close();

                // Runs after parsing and before any text is written; by default it does nothing.
                this.ParsingCompleted();

                this.Write(xamlDom);
            }
        }

        /// <summary>
        /// Writes the specified Xaml DOM element.
        /// </summary>
        /// <param name="xamlDomItem">The _Xaml DOM element.</param>
        private void Write(IXamlDomItem xamlDomItem)
        {
                // Indent decrements are queued here and run together at the end of the method, so
                // the closing tag returns to the outer indent.
                var closingActions = new System.Collections.Generic.List<Action>();

                this.formatter.WriteLiteral("<");
                // Called before the namespaces are read because FullQualifyName can add a Class
                // declaration to the item's Namespaces list, which the loop below then prints.
                this.formatter.Write(xamlDomItem.FullQualifyName(xamlDomItem.TargetType));

                var xamlDomNamespaces = xamlDomItem.GetNamespaces();
                // Members with AllowPrint false are dropped here, so every count below refers only
                // to attributes that are printed.
                var plainTextXamlMembers = xamlDomItem.GetPlainTextMembers().Where(m => m.AllowPrint).ToList();
                var xamlTypeMembers = xamlDomItem.GetTypeMembers().ToList();
                var plainValue = xamlDomItem.GetValue();

                /// We need to print new line ater each XamlNamespace member.
                if (xamlDomNamespaces.Any() || plainTextXamlMembers.Count > 1)
                {
                    // Attributes continue on extra lines, so they are indented when there are
                    // namespace declarations or more than one attribute.
                    this.formatter.IncrementIndent();

                    closingActions.Add(() => this.formatter.DecrementIndent());
                }

                foreach (var _namespace in xamlDomNamespaces)
                {
                    if (_namespace.IsClassNamespace)
                    {
                        // A class declaration is written as " x" plus ":Class", giving
                        // x:Class="Full.Type.Name".
                        this.formatter.WriteKeyword(" x");
                    }
                    else
                    {
                        this.formatter.WriteKeyword(" xmlns");
                    }

                    /// Handle namespaces with no prefix e.g. "xmlns="clr-namespace:Telerik.Windows.Controls...""
                    if (!string.IsNullOrEmpty(_namespace.Prefix))
                    {
                        this.formatter.WriteLiteral(":");
                        this.formatter.WriteKeyword(_namespace.Prefix);
                    }

                    this.formatter.WriteLiteral("=");
                    this.formatter.WriteLiteral(string.Format("\"{0}\"", _namespace.Namespace));

                    // Breaks the line after each declaration except the last, and after the last
                    // only if attributes follow. For example, two declarations and no attributes
                    // give one break, after the first.
                    if (_namespace != xamlDomNamespaces.Last() || plainTextXamlMembers.Count > 0)
                    {
                        formatter.WriteLine();
                    }

                }

                foreach (var plantextMemeber in plainTextXamlMembers)
                {
                    this.formatter.Write(" ");
                    this.formatter.WriteKeyword(plantextMemeber.FullQualifyName(xamlDomItem.TargetType));
                    this.formatter.WriteLiteral(string.Format("=\"{0}\"", plantextMemeber.GetValue()));

                    // Attributes go on separate lines only when there are three or more. Two stay
                    // on one line, as a="1" b="2".
                    if (plainTextXamlMembers.Last() != plantextMemeber && plainTextXamlMembers.Count > 2)
                    {
                        formatter.WriteLine();
                    }
                }

                /// Empty Xaml element.
                if ((xamlTypeMembers.Count == 0) && (plainValue == null))
                {
                    // Self-closing when there are no property elements and no content; the
                    // closing-tag block further down is then skipped.
                    this.formatter.WriteLiteral("/>");
                }
                else
                {
                    this.formatter.WriteLiteral(">");
                    this.formatter.IncrementIndent();
                    closingActions.Add(() => this.formatter.DecrementIndent());
                }

                foreach (var xamlMember in xamlTypeMembers)
                {
                    // Members with AllowPrint false get no Type.Member wrapper tag; their values
                    // are written directly as child elements.
                    if (xamlMember.AllowPrint)
                    {
                        formatter.WriteLine();
                        this.formatter.WriteLiteral("<");
                        this.formatter.Write(string.Format("{0}.{1}", xamlDomItem.FullQualifyName(xamlDomItem.TargetType), xamlMember.Name));
                        this.formatter.WriteLiteral(">");
                        this.formatter.IncrementIndent();
                    }

                    foreach (var typeValue in xamlMember.GetTypeValues())
                    {
                        formatter.WriteLine();
                        // Each value is itself a DOM item and is written as a full element at the
                        // current indent.
                        Write(typeValue);
                    }

                    if (xamlMember.AllowPrint)
                    {
                        this.formatter.DecrementIndent();
                        this.formatter.WriteLine();
                        this.formatter.WriteLiteral("</");
                        this.formatter.Write(string.Format("{0}.{1}", xamlDomItem.FullQualifyName(xamlDomItem.TargetType), xamlMember.Name));
                        this.formatter.WriteLiteral(">");

                    }
                }

                if (plainValue != null)
                {
                    // Content starts on a new line only when the attributes ran over several
                    // lines.
                    if (plainTextXamlMembers.Count > 1)
                    {
                        this.formatter.WriteLine();
                    }

                    formatter.Write(plainValue.ToString());
                }

                // Runs the queued decrements in order, undoing every increment made for this
                // element.
                closingActions.ForEach(a => a.Invoke());

                if ((xamlTypeMembers.Count > 0) || (plainValue != null))
                {
                    // When there is text content, the closing tag stays on the same line, so
                    // <TextBlock>Hello</TextBlock> stays inline.
                    if ((plainTextXamlMembers.Count > 1 || xamlTypeMembers.Count > 0) && plainValue == null)
                    {
                        formatter.WriteLine();
                    }

                    this.formatter.WriteLiteral("</");
                    this.formatter.Write(xamlDomItem.FullQualifyName(xamlDomItem.TargetType));
                    this.formatter.WriteLiteral(">");
                }
        }

        /// <summary>
        /// Gets a xaml reader object suitable for the requested file type.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="localAssembly">The local assembly.</param>
        /// <returns></returns>
        private static XamlReader GetXamlReader(ResourceFileType fileType, Stream stream, Assembly localAssembly)
        {
            switch (fileType)
            {
                case ResourceFileType.Xaml:
                    return new XamlXmlReader(stream);
                    
                case ResourceFileType.Baml:
                     // ValuesMustBeString makes the BAML reader report member values as strings,
                     // and LocalAssembly lets it resolve types defined in that assembly.
                     return new Baml2006Reader(stream, new XamlReaderSettings
                     {
                         LocalAssembly = localAssembly,
                         ValuesMustBeString = true
                     });

                default:
                    return null;
            }
        }
    }
}
