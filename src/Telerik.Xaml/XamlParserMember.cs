using System.Collections.Generic;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Represents a parser node for a XamlMember (xaml property)
    /// </summary>
    internal class XamlParserMember : XamlParserBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XamlParserMember"/> class.
        /// </summary>
        /// <param name="namespaces">The namespace declarations read before the member.</param>
        /// <param name="member">The xaml member.</param>
        public XamlParserMember(IEnumerable<NamespaceDeclaration> namespaces, XamlMember member)
            : base(namespaces)
        {
            // The member is stored as given, without a null check.
            this.Member = member;
        }

        /// <summary>
        /// Gets the xaml member.
        /// </summary>
        /// <value>
        /// The xaml member.
        /// </value>
        public XamlMember Member { get; private set; }

        /// <summary>
        /// Determines whether this member is the XAML language's internal
        /// initialization (e.g. the text of &lt;s:String&gt;) or positional parameters,
        /// which carry the value of their object.
        /// </summary>
        /// <returns></returns>
        public bool IsInternalInitializationParameter()
        {
            // Only these two members count. The parser tests show the x:Type positional parameter
            // "s:String" ending up as the value of its object.
            return this.Member == XamlLanguage.Initialization
                || this.Member == XamlLanguage.PositionalParameters;
        }
    }
}
