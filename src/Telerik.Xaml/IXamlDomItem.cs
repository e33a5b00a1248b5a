using System.Collections.Generic;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Represents a DOM node abstraction.
    /// </summary>
    public interface IXamlDomItem
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets or sets the plain value.
        /// </summary>
        /// <value>
        /// The plain value.
        /// </value>
        object PlainValue { get; set; }

        /// <summary>
        /// Reads the current xaml reader state.
        /// </summary>
        void Read();

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        object GetValue();

        /// <summary>
        /// Gets the namespaces.
        /// </summary>
        /// <returns></returns>
        IEnumerable<DomNamespaceDeclaration> GetNamespaces();

        /// <summary>
        /// Gets the current XAML namespaces.
        /// </summary>
        /// <returns></returns>
        IEnumerable<DomNamespaceDeclaration> GetCurrentXamlNamespaces();

        /// <summary>
        /// Gets the plain text members.
        /// </summary>
        /// <returns></returns>
        IEnumerable<XamlDomMember> GetPlainTextMembers();

        /// <summary>
        /// Gets the type members.
        /// </summary>
        /// <returns></returns>
        IEnumerable<XamlDomMember> GetTypeMembers();

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        XamlType TargetType { get; }

        /// <summary>
        /// Fulls the name of the qualify.
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <returns></returns>
        string FullQualifyName(XamlType targetType);
    }
}
