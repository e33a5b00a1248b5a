using System.Collections.Generic;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Represents a parser node for a XamlType (xaml object)
    /// </summary>
    internal class XamlParserObject : XamlParserBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XamlParserObject"/> class.
        /// </summary>
        /// <param name="namespaces">The namespace declarations read before the object.</param>
        /// <param name="type">The xaml type.</param>
        public XamlParserObject(IEnumerable<NamespaceDeclaration> namespaces, XamlType type)
            : base(namespaces)
        {
            // The type is stored as given, without a null check. The object's Value, when set, is
            // the member that initializes it, e.g. the positional parameters of x:Type.
            this.Type = type;
        }

        /// <summary>
        /// Gets the xaml type.
        /// </summary>
        /// <value>
        /// The xaml type.
        /// </value>
        public XamlType Type { get; private set; }
    }
}
