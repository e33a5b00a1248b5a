using System;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Represent a DOM node that containes information
    /// about a xml namespace, used for the XAML declaration.
    /// </summary>
    public class DomNamespaceDeclaration
    {
        /// <summary>
        /// Never null once the constructor returns, so the Prefix and Namespace getters read it
        /// without a check.
        /// </summary>
        private NamespaceDeclaration _namespace;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomNamespaceDeclaration" /> class.
        /// </summary>
        /// <param name="_namespace">The _namespace.</param>
        public DomNamespaceDeclaration(NamespaceDeclaration _namespace)
        {
            // Rejects null here so that a bad declaration fails at construction, not later when
            // Prefix or Namespace is read.
            if (_namespace == null)
            {
                throw new Exception("Namespace must not be null!");
            }

            this._namespace = _namespace;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is class namespace.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is class namespace; otherwise, <c>false</c>.
        /// </value>
        public bool IsClassNamespace { get; set; }

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        /// <value>
        /// The prefix.
        /// </value>
        public string Prefix
        {
            get
            {
                // May be null or empty for a default namespace; the writer then prints a bare
                // xmlns.
                return this._namespace.Prefix;
            }
        }

        /// <summary>
        /// Gets the namespace.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public string Namespace
        {
            get
            {
                return this._namespace.Namespace;
            }
        }
    }
}
