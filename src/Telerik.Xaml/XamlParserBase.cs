using System.Collections.Generic;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Serves as a base class for the nodes,
    /// that <see cref="XamlParser"/> builds.
    /// </summary>
    internal abstract class XamlParserBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XamlParserBase"/> class.
        /// </summary>
        /// <param name="namespaces">The namespace declarations read before the node.</param>
        protected XamlParserBase(IEnumerable<NamespaceDeclaration> namespaces)
        {
            // Copies the declarations, so later changes to the caller's collection do not reach
            // this node. A null collection throws ArgumentNullException.
            this.Namespaces = new List<NamespaceDeclaration>(namespaces);
            // A node starts with no children. Value stays null and IsClosed stays false until
            // SetValue and Close are called.
            this.Children = new List<XamlParserBase>();
        }

        /// <summary>
        /// Gets the namespace declarations.
        /// </summary>
        /// <value>
        /// The namespace declarations.
        /// </value>
        public List<NamespaceDeclaration> Namespaces { get; private set; }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <value>
        /// The child nodes.
        /// </value>
        public List<XamlParserBase> Children { get; private set; }

        /// <summary>
        /// Gets the value, i.e. the text of a member,
        /// or the member that initializes an object.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this node is closed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this node is closed; otherwise, <c>false</c>.
        /// </value>
        public bool IsClosed { get; private set; }

        /// <summary>
        /// Adds the child node.
        /// </summary>
        /// <param name="child">The child node.</param>
        public void AddChild(XamlParserBase child)
        {
            // Children keep the order in which they are added. There is no null or duplicate
            // check.
            this.Children.Add(child);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(object value)
        {
            // Overwrites any earlier value.
            this.Value = value;
        }

        /// <summary>
        /// Closes this node, as its end tag has been read.
        /// </summary>
        public void Close()
        {
            // Repeated calls have no further effect.
            this.IsClosed = true;
        }
    }
}
