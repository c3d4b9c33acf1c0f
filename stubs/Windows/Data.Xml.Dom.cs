// Stand-in for the WinRT Windows.Data.Xml.Dom XML document model; hands on to System.Xml.XmlDocument.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Windows.Data.Xml.Dom
{
    /// <summary>
    /// Only part of the WinRT IXmlNode is declared in this stub. Members the real interface has,
    /// such as NodeType, Attributes, FirstChild, InsertBefore, ReplaceChild and CloneNode, are
    /// absent, so code that calls them does not compile against it.
    /// </summary>
    public interface IXmlNode
    {
        string NodeName { get; }
        object NodeValue { get; set; }
        string InnerText { get; set; }
        IXmlNode ParentNode { get; }
        XmlNodeList ChildNodes { get; }
        IXmlNode AppendChild(IXmlNode newChild);
        IXmlNode RemoveChild(IXmlNode childNode);
        IXmlNode SelectSingleNode(string xpath);
        XmlNodeList SelectNodes(string xpath);
        string GetXml();
    }

    /// <summary>
    /// Wraps a System.Xml node; each read of a node hands out a fresh wrapper over the same node.
    /// </summary>
    public class XmlNodeBase : IXmlNode
    {
        internal XmlNodeBase(global::System.Xml.XmlNode node)
        {
            Node = node;
        }

        internal global::System.Xml.XmlNode Node { get; }

        /// <summary>
        /// Only elements, text nodes and documents get their own wrapper class here. Attributes,
        /// comments, CDATA sections and other node kinds come back as a plain XmlNodeBase, whereas
        /// the WinRT DOM hands out XmlAttribute, XmlComment, XmlCDataSection and the like, so a
        /// type test for those classes never matches.
        /// </summary>
        internal static IXmlNode Wrap(global::System.Xml.XmlNode node)
        {
            if (node == null)
                return null;
            if (node is global::System.Xml.XmlElement element)
                return new XmlElement(element);
            if (node is global::System.Xml.XmlText text)
                return new XmlText(text);
            if (node is global::System.Xml.XmlDocument document)
                return new XmlDocument(document);
            return new XmlNodeBase(node);
        }

        public string NodeName => Node.Name;

        public object NodeValue
        {
            get { return Node.Value; }
            set { Node.Value = value?.ToString(); }
        }

        public string InnerText
        {
            get { return Node.InnerText; }
            set { Node.InnerText = value; }
        }

        public IXmlNode ParentNode => Wrap(Node.ParentNode);

        public XmlNodeList ChildNodes => new XmlNodeList(Node.ChildNodes);

        public IXmlNode AppendChild(IXmlNode newChild)
        {
            return Wrap(Node.AppendChild(((XmlNodeBase)newChild).Node));
        }

        public IXmlNode RemoveChild(IXmlNode childNode)
        {
            return Wrap(Node.RemoveChild(((XmlNodeBase)childNode).Node));
        }

        public IXmlNode SelectSingleNode(string xpath)
        {
            return Wrap(Node.SelectSingleNode(xpath));
        }

        public XmlNodeList SelectNodes(string xpath)
        {
            return new XmlNodeList(Node.SelectNodes(xpath));
        }

        public string GetXml()
        {
            return Node.OuterXml;
        }
    }

    public sealed class XmlNodeList : IReadOnlyList<IXmlNode>
    {
        private readonly global::System.Xml.XmlNodeList _nodes;

        internal XmlNodeList(global::System.Xml.XmlNodeList nodes)
        {
            _nodes = nodes;
        }

        public int Count => _nodes.Count;

        public uint Length => (uint)_nodes.Count;

        [global::System.Runtime.CompilerServices.IndexerName("At")]
        public IXmlNode this[int index]
        {
            get
            {
                if (index < 0 || index >= _nodes.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return XmlNodeBase.Wrap(_nodes[index]);
            }
        }

        public IXmlNode Item(uint index)
        {
            return index < _nodes.Count ? XmlNodeBase.Wrap(_nodes[(int)index]) : null;
        }

        public IEnumerator<IXmlNode> GetEnumerator()
        {
            foreach (global::System.Xml.XmlNode node in _nodes)
                yield return XmlNodeBase.Wrap(node);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class XmlElement : XmlNodeBase
    {
        internal XmlElement(global::System.Xml.XmlElement element) : base(element)
        {
        }

        private global::System.Xml.XmlElement Element => (global::System.Xml.XmlElement)Node;

        public string TagName => Element.Name;

        public string GetAttribute(string attributeName)
        {
            return Element.GetAttribute(attributeName);
        }

        public void SetAttribute(string attributeName, string attributeValue)
        {
            Element.SetAttribute(attributeName, attributeValue);
        }

        public void RemoveAttribute(string attributeName)
        {
            Element.RemoveAttribute(attributeName);
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Element.GetElementsByTagName(tagName));
        }
    }

    public sealed class XmlText : XmlNodeBase
    {
        internal XmlText(global::System.Xml.XmlText text) : base(text)
        {
        }

        public string Data
        {
            get { return Node.Value; }
            set { Node.Value = value; }
        }
    }

    public sealed class XmlDocument : XmlNodeBase
    {
        public XmlDocument() : base(new global::System.Xml.XmlDocument())
        {
        }

        internal XmlDocument(global::System.Xml.XmlDocument document) : base(document)
        {
        }

        private global::System.Xml.XmlDocument Document => (global::System.Xml.XmlDocument)Node;

        public XmlElement DocumentElement => Document.DocumentElement == null ? null : new XmlElement(Document.DocumentElement);

        public void LoadXml(string xml)
        {
            Document.LoadXml(xml);
        }

        public XmlElement CreateElement(string tagName)
        {
            return new XmlElement(Document.CreateElement(tagName));
        }

        public XmlText CreateTextNode(string data)
        {
            return new XmlText(Document.CreateTextNode(data));
        }

        public XmlNodeList GetElementsByTagName(string tagName)
        {
            return new XmlNodeList(Document.GetElementsByTagName(tagName));
        }
    }
}
