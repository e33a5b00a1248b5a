using System;
using System.Collections.Generic;
using System.Xaml;

namespace Telerik.Xaml
{
    public class XamlParser
    {
        /// <summary>
        /// Builds the tree with a stack of open nodes and returns the first node read, or null if
        /// the reader yields none.
        /// </summary>
        internal static XamlParserBase Parse(XamlReader reader)
        {
            var namespaces = new List<NamespaceDeclaration>();

            var stack = new Stack<XamlParserBase>();

            XamlParserObject xamlObj;
            XamlParserMember xamlMemb;

            XamlParserBase parent = null;
            XamlParserBase root = null;

            #region Parser loop
            while (true)
            {
                #region Reading
                try
                {
                    if (!reader.Read())
                    {
                        break;
                    }
                }
                catch (Exception)
                {
                    //Binary xaml contains namespaces after final clr-namespace record and XamlXmlReader doesn't expect them
                    //This could cause exceptions
                    continue;
                }
                #endregion

                switch (reader.NodeType)
                {
                    case XamlNodeType.NamespaceDeclaration:
                        // Declarations come before the node they belong to, so they are collected
                        // until the next StartObject or StartMember.
                        namespaces.Add(reader.Namespace);
                        break;

                    #region StartObject
                    case XamlNodeType.StartObject:

                        parent = stack.Count > 0 ? stack.Peek() : null;

                        xamlObj = new XamlParserObject(namespaces, reader.Type);

                        if (parent != null)
                        {
                            parent.AddChild(xamlObj);
                        }

                        // Emptied after the object is built, so the next node does not receive
                        // these declarations again.
                        namespaces.Clear();

                        stack.Push(xamlObj);

                        //RootObject
                        if (root == null)
                        {
                            // Only the first object becomes the root; every later node is attached
                            // somewhere below it.
                            root = xamlObj;
                        }
                        break;
                    #endregion

                    #region StartMember
                    case XamlNodeType.StartMember:

                        parent = stack.Count > 0 ? stack.Peek() : null;

                        //If member has at least one object syntaxed child, it is never value:
                        //<Button>
                        //  <Button.Content><TextBlock Text="Its really value?"/><Button.Content> //Its property element value, never member value
                        //<Buutton>

                        xamlMemb = new XamlParserMember(namespaces, reader.Member);

                        if (parent != null)
                        {
                            // Initialization parameters become the parent's value rather than a
                            // child member.
                            if (xamlMemb.IsInternalInitializationParameter())
                            {
                                parent.SetValue(xamlMemb);
                            }
                            else
                            {
                                parent.AddChild(xamlMemb);
                            }
                        }

                        // Emptied for the same reason as after StartObject.
                        namespaces.Clear();

                        stack.Push(xamlMemb);

                        //RootMember
                        if (root == null)
                        {
                            root = xamlMemb;
                        }
                        break;
                    #endregion

                    #region Value
                    case XamlNodeType.Value:
                        // Assumes an open object or member; a Value with an empty stack throws
                        // InvalidOperationException.
                        stack.Peek().SetValue(reader.Value);
                        break;
                    #endregion

                    #region EndMember
                    case XamlNodeType.EndMember:
                        if (stack.Count > 0)
                        {
                            //When reading .xaml file, property element has two end tags
                            //If we just close all, property element would be closed twice, and property could have wrong bool value, because streamlocation is wrong
                            if (stack.Peek() is XamlParserMember)
                            {
                                // If the top is an object, this end node is ignored and the stack
                                // stays as it is.
                                stack.Pop().Close();
                            }
                        }
                        break;
                    #endregion

                    #region EndObject
                    case XamlNodeType.EndObject:
                        if (stack.Count > 0)
                        {
                            //When reading .baml file, member element MAY have two end tags
                            //We should check if poped item is not Parser memebr, beacause streamlocation and value will not be ok in that case
                            if (stack.Peek() is XamlParserObject)
                            {
                                // If the top is a member, this end node is ignored, so a second
                                // end tag cannot pop the enclosing node.
                                stack.Pop().Close(); //this will close XamlParserMember without value, because we should not care about false position after it
                            }
                        }
                        break;
                    #endregion

                    default:
                        break;
                }
            }
            #endregion

            return root;
        }
    }
}
