using System;
using System.Collections.Generic;
using System.Linq;
using System.Xaml;

namespace Telerik.Xaml
{
    /// <summary>
    /// Represents a DOM node for a XamlType (xaml type)
    /// </summary>
    public class XamlDomType : XamlDomItemBase
    {
        /// <summary>
        /// The reader is shared. Read advances it, and each member reads on from the same position.
        /// </summary>
        private XamlReader currentReader;

        /// <summary>
        /// These caches hold deferred LINQ queries, not results. Each enumeration re-filters
        /// XamlDomMembers and sees members added later.
        /// </summary>
        private IEnumerable<XamlDomMember> xamlDirectives;
        private IEnumerable<XamlDomMember> plainTextMembers;

        /// <summary>
        /// Gets or sets the current XAML namespaces.
        /// </summary>
        /// <value>
        /// The current XAML namespaces.
        /// </value>
        public List<DomNamespaceDeclaration> CurrentXamlNamespaces { get; set; }

        /// <summary>
        /// Gets or sets the namespaces.
        /// </summary>
        /// <value>
        /// The namespaces.
        /// </value>
        public List<DomNamespaceDeclaration> Namespaces { get; set; }

        /// <summary>
        /// Gets or sets the visitable Xaml Type.
        /// </summary>
        /// <value>
        /// The visitable Xaml Type.
        /// </value>
        public XamlType XamlType { get; set; }

        /// <summary>
        /// Gets or sets the xaml DOM members.
        /// </summary>
        /// <value>
        /// The xaml DOM members.
        /// </value>
        public List<XamlDomMember> XamlDomMembers { get; set; }

        /// <summary>
        /// Gets or sets the plain value from the Xaml Type DOM element. (if any)
        /// </summary>
        /// <value>
        /// The value of the DOM element.
        /// </value>
        public override object PlainValue { get; set; }

        /// <summary>
        /// Gets the name of the XamlType.
        /// </summary>
        /// <value>
        /// The name of the XamlType.
        /// </value>
        public override string Name
        {
            get
            {
                // Throws NullReferenceException until Read has met a StartObject.
                return this.XamlType.Name;
            }
        }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        public override XamlType TargetType
        {
            get
            {
                return this.XamlType;
            }
        }

        /// <summary>
        /// Fulls the name of the qualify. Gets the XamlType full namespace qualify name,
        /// based on thr current target Type
        /// </summary>
        /// <param name="targetType">The target type.</param>
        /// <returns></returns>
        public override string FullQualifyName(XamlType targetType)
        {
            // XamlType is null until Read has set it.
            if (XamlType == null)
            {
                return string.Empty;
            }

            // When no namespace in scope matches the type's preferred one, a Class declaration for
            // the CLR type is appended on every call. The base type's name is returned instead.
            if (!this.CurrentXamlNamespaces.Any(n => n.Namespace == this.XamlType.PreferredXamlNamespace))
            {
                /// This is the elements DataTemplate or ItemTemplate,
                /// which need Class namespace, and wiill be normally inserted
                ///
                /// http://msdn.microsoft.com/en-us/library/system.windows.controls.datatemplate(v=VS.95).aspx
                /// http://msdn.microsoft.com/en-us/library/system.windows.diagnostics.visualtreeitem.datatemplate(v=VS.95).aspx

                this.Namespaces.Add(new DomNamespaceDeclaration(new NamespaceDeclaration(this.XamlType.UnderlyingType.FullName, "Class")) { IsClassNamespace = true });
                return XamlType.BaseType.Name;
            }
            else
            {
                /// Usually we start from the last visitable xaml namespace,
                /// because this namespaces have been created closer to this element.

                var nameSpace = this.XamlType.GetXamlNamespaces().LastOrDefault();
                // Null when the type has no XAML namespaces or none of them is declared; the
                // fallback below handles that case.
                var prefix = this.GetNamespacesPrefix(nameSpace);

                /// In the special cases when an CLRType whose Xaml namespace is
                /// not directlty declared, within the XAML e.g. Page in the
                /// http://schemas.microsoft.com/winfx/2006/xaml/presentation Xaml namespaces,
                /// this namespace is never declared within the current XAML file, so
                /// we need search for the seocnd best option e.g. the default Xaml namespace.
                ///
                /// http://msdn.microsoft.com/en-us/library/system.windows.controls.primitives.historyicon(v=vs.95).aspx

                if (prefix == null)
                {
                    prefix = this.GetNamespacesPrefix(this.XamlType.PreferredXamlNamespace);
                }

                // An empty prefix means the default namespace, so the bare name is returned.
                if (!string.IsNullOrEmpty(prefix))
                {
                    return string.Format("{0}:{1}", prefix, this.XamlType.Name);
                }

                /// If base class is in the default Xaml namespace,
                /// return only its name.
                return this.XamlType.Name;
            }

        }

        /// <summary>
        /// Gets the xaml directives.
        /// </summary>
        private IEnumerable<XamlDomMember> XamlDirectives
        {
            get
            {
                /// http://msdn.microsoft.com/hi-in/library/ee967746.aspx
                if (this.xamlDirectives == null)
                {
                    // Keeps only members that are XAML language directives.
                    this.xamlDirectives = this.XamlDomMembers.Where(m => XamlLanguage.AllDirectives.Contains(m.XamlMember));
                }

                return this.xamlDirectives;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlDomType"/> class.
        /// </summary>
        /// <param name="reader">The current reader.</param>
        public XamlDomType(XamlReader reader)
        {
            // The lists start empty so Read and FullQualifyName can append without null checks.
            this.Namespaces = new List<DomNamespaceDeclaration>();
            this.XamlDomMembers = new List<XamlDomMember>();
            this.CurrentXamlNamespaces = new List<DomNamespaceDeclaration>();

            this.currentReader = reader;
        }

        public override void Read()
        {
            // The loop ends at this object's EndObject, which is consumed, or at the end of the
            // stream.
            try
            {
                /// Reading subsequent nodes, stops if we find the XamlDomType End Tag.
                while (this.currentReader.Read() && this.currentReader.NodeType != XamlNodeType.EndObject)
                {
                    if (this.currentReader.NodeType == XamlNodeType.NamespaceDeclaration)
                    {
                        // Each declaration goes to both lists. CurrentXamlNamespaces is the same
                        // list instance handed to every member, so members share it by reference.
                        this.Namespaces.Add(new DomNamespaceDeclaration(this.currentReader.Namespace));
                        this.CurrentXamlNamespaces.Add(new DomNamespaceDeclaration(this.currentReader.Namespace));
                    }
                    else if (this.currentReader.NodeType == XamlNodeType.StartMember)
                    {
                        var member = new XamlDomMember(this.currentReader)
                        {
                            CurrentXamlNamespaces = this.CurrentXamlNamespaces
                        };

                        // member.Read continues on the shared reader, so the loop resumes after
                        // whatever the member consumed.
                        this.XamlDomMembers.Add(member);

                        // Calling recursively for the new DOM element
                        member.Read();
                    }
                    else if (this.currentReader.NodeType == XamlNodeType.Value)
                    {
                        // A later Value node overwrites an earlier one.
                        this.PlainValue = this.currentReader.Value;
                    }
                    else if (this.currentReader.NodeType == XamlNodeType.StartObject)
                    {
                        // Every StartObject met at this level replaces XamlType.
                        this.XamlType = this.currentReader.Type;
                    }
                }
            }
            catch(Exception)
            {
                // Read never throws; any reader failure lands here. Skip is tried once, and both
                // outcomes clear the flag, so the loop runs a single time. Nodes read before the
                // failure are kept.
                var skipOver = true;
                while (skipOver)
                {
                    try
                    {
                        this.currentReader.Skip();
                        skipOver = false;
                    }
                    catch
                    {
                        // A faulted reader throws on every Skip: stop here and keep what was read.
                        skipOver = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the namespaces.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<DomNamespaceDeclaration> GetNamespaces()
        {
            return this.Namespaces;
        }

        /// <summary>
        /// Gets the basic Xaml (plain text) properties fromt the Xaml Type DOM element.
        /// These are the properies with XamlType resolved to property with PrimitiveType,
        /// http://msdn.microsoft.com/en-us/library/system.xaml.xamlschemacontext.getprimitivetype(v=VS.100).aspx
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<XamlDomMember> GetPlainTextMembers()
        {
            if (this.plainTextMembers == null)
            {
                // Excludes x:Uid and initialization members. Keeps members that have a value or a
                // markup extension, plus directives that have a type converter. Union drops
                // members present in both parts.
                this.plainTextMembers = XamlDomMembers
                    .Where(m => !m.IsUid()
                        && !m.IsInitialization()
                        && (m.GetValue() != null || m.IsMarkupExtension()))
                    .Union(XamlDirectives.Where(m => m.XamlMember.TypeConverter != null
                        && !m.IsUid()
                        && !m.IsInitialization()));
            }

            return this.plainTextMembers;
        }

        /// <summary>
        /// Gets all the Xaml (Type member) properties fromt the Xaml Type DOM element.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<XamlDomMember> GetTypeMembers()
        {
            // Except removes every plain text member, so a member is returned by at most one of
            // these two methods. Except also drops duplicates.
            return this.XamlDomMembers.Where(m => (m.XamlDomMemberValue != null || m.XamlDomTypeValues != null) && !m.IsUid()).Except(GetPlainTextMembers());
        }

        /// <summary>
        /// Gets the current XAML namespaces.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<DomNamespaceDeclaration> GetCurrentXamlNamespaces()
        {
            return this.CurrentXamlNamespaces;
        }

        /// <summary>
        /// Gets the Xaml Type DOM element value.
        /// </summary>
        /// <returns></returns>
        public override object GetValue()
        {
            /// If this DOM element has plain text value, just return.
            if (PlainValue != null)
            {
                // Plain text takes precedence over an initialization member.
                return this.PlainValue;
            }

            /// <xmlns>
            /// Initialization is initially five DOM element,
            /// which can provide additional Xaml configuration properties,
            /// and could be surfaced as plain text content.
            /// Hence try to see if the we can get its plain text value
            /// from the "Initialization"  FOM element.
            /// </xmlns>
            var initialization = this.XamlDomMembers.Where(x => x.IsInitialization()).FirstOrDefault();
            // Only the first initialization member is used; the result is null when there is none.
            if (initialization != null)
            {
                return initialization.PlainValue;
            }

            return null;
        }

    }
}
