using System.Collections.Generic;
using System.Linq;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Server as a base class for all DOM elements, 
    /// with common properties
    /// </summary>
    public abstract class XamlDomItemBase : IXamlDomItem
    {
        #region IXamlDomItem Members

        /// <value>
        /// The name.
        /// </value>
        public abstract string Name { get; }

        /// <value>
        /// The plain value.
        /// </value>
        public abstract object PlainValue { get; set; }

        /// <summary>
        /// Must run before the other getters, which report what this call collected.
        /// </summary>
        public abstract void Read();

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        public abstract object GetValue();

        public abstract IEnumerable<DomNamespaceDeclaration> GetNamespaces();

        /// <summary>
        /// The list that GetNamespacesPrefix searches, so its order decides which prefix is picked.
        /// </summary>
        public abstract IEnumerable<DomNamespaceDeclaration> GetCurrentXamlNamespaces();

        public abstract IEnumerable<XamlDomMember> GetPlainTextMembers();

        public abstract IEnumerable<XamlDomMember> GetTypeMembers();

        /// <value>
        /// The type of the target.
        /// </value>
        public abstract XamlType TargetType { get; }

        /// <param name="targetType">Type of the target.</param>
        /// <returns></returns>
        public abstract string FullQualifyName(XamlType targetType);

        #endregion

        /// <summary>
        /// Search for XAML namespace (with itss assigned prefix)
        /// acording to the select CLR type namespace
        /// </summary>
        /// <param name="_namespace">The _namespace.</param>
        /// <returns></returns>
        protected string GetNamespacesPrefix(string _namespace)
        {
            /// trying to figure out the XAML prefix name for the selected CLR type
            var prefix = this.GetCurrentXamlNamespaces().Where(n => n.Namespace == _namespace).Select(n => n.Prefix).FirstOrDefault();

            // Null when no current namespace matches exactly; if several prefixes map to the same
            // namespace, the first one listed wins.
            return prefix;
        }
    }
}
