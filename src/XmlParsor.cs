/*
 * Loads an XML TextAsset from Resources and looks up text by element name and attribute value.
 * LoadFile parses the asset and keeps its Root element, which every lookup starts from, so it must
 * succeed before any query. GetNodeByName yields matching direct children first and then recurses
 * into each child in order. Lookups return the inner text of the first node whose attribute
 * matches, trimmed of leading and trailing spaces and control characters, with &lt; and &gt;
 * turned back into angle brackets. A miss returns "InnerText not found", or null from
 * GetAllNodeData.
 */
using System;
using System.Xml;
using System.Collections;
using UnityEngine;

public class XmlParsor
{
    public struct AttributeData
    {
        public string attributeName;
        public string attributeValue;
    }
    public struct NodeData
    {
        public string nodeName;
        public AttributeData[] attributes;
        public string innerText;
    }

    XmlNode _rootNode;
    XmlDocument _document = new XmlDocument();

    public bool LoadFile(string _FileName)
    {
        TextAsset textAsset = Resources.Load(_FileName) as TextAsset;
        if (!textAsset)
        {
            return false;
        }

        // A null resolver keeps LoadXml from fetching external DTDs or entities.
        _document.XmlResolver = null;
        _document.LoadXml(textAsset.text);
        // This selects a top-level element named Root; if there is none, _rootNode is null even
        // though the load reports success.
        _rootNode = _document.SelectSingleNode("Root");

        return true;
    }

    IEnumerable GetNodeByName(XmlNode _ParentNode, string _NodeName)
    {
        foreach (XmlNode Node in _ParentNode.ChildNodes)
        {

            if (Node.Name == _NodeName)
            {
                yield return Node;
            }
        }
        // The recursive pass runs after all direct matches. For children A (matching) and B
        // containing matching C, the order is A, then C.
        foreach (XmlNode Node in _ParentNode.ChildNodes)
        {
            foreach (XmlNode SubNode in GetNodeByName(Node, _NodeName))
            {

                yield return SubNode;
            }
        }
    }

    XmlNode GetFirstNodeByName(XmlNode _ParentNode, string _NodeName)
    {
        foreach (XmlNode Node in GetNodeByName(_ParentNode, _NodeName))
        {
            if (Node.Name == _NodeName)
            {
                return Node;
            }
        }
        return null;
    }

    IEnumerable GetAttributeByName(XmlNode _Node, string _AttributeName)
    {
        foreach (XmlAttribute Attribute in _Node.Attributes)
        {
            if (Attribute.Name == _AttributeName)
            {
                yield return Attribute;
            }
        }
    }

    public string GetInnerTextWithAttributeValue(string _NodeName, string _AttributeName, string _AttributeValue)
    {

        foreach (XmlNode Node in GetNodeByName(_rootNode, _NodeName))
        {
            foreach (XmlAttribute Attribute in GetAttributeByName(Node, _AttributeName))
            {
                // Names and values compare exactly and case-sensitively, and the first node in
                // search order wins, so a duplicated key resolves to its earliest match.
                if (Attribute.Value == _AttributeValue)
                {

                    return RemoveUselessCharacter(Node.InnerText);
                }
            }
        }
        return "InnerText not found";
    }

    public string GetInnerTextWithAttributeValue(string _ParentNodeName, string _NodeName, string _AttributeName, string _AttributeValue)
    {

        // Only the first element with this name is searched, even when later ones exist.
        XmlNode ParentNode = GetFirstNodeByName(_rootNode, _ParentNodeName);
        if (ParentNode == null)
        {

            return "InnerText not found";
        }
        foreach (XmlNode Node in GetNodeByName(ParentNode, _NodeName))
        {
            foreach (XmlAttribute Attribute in GetAttributeByName(Node, _AttributeName))
            {
                if (Attribute.Value == _AttributeValue)
                {
                    return RemoveUselessCharacter(Node.InnerText);
                }
            }
        }
        return "InnerText not found";
    }

    public NodeData[] GetAllNodeData(string _NodeName)
    {
        XmlNode Node = GetFirstNodeByName(_rootNode, _NodeName);
        if (Node == null)
        {
            return null;
        }
        // There is one entry per child node, in document order, each with its name, trimmed text,
        // and attributes.
        NodeData[] NodeData = new NodeData[Node.ChildNodes.Count];
        XmlNode SubNode = null;
        XmlAttribute Attribute = null;
        for (int i = 0; i < Node.ChildNodes.Count; i++)
        {
            SubNode = Node.ChildNodes[i];
            NodeData[i].nodeName = SubNode.Name;

            NodeData[i].innerText = RemoveUselessCharacter(SubNode.InnerText);
            NodeData[i].attributes = new AttributeData[SubNode.Attributes?.Count ?? 0];

            for (int j = 0; j < NodeData[i].attributes.Length; j++)
            {
                Attribute = SubNode.Attributes[j];
                NodeData[i].attributes[j].attributeName = Attribute.Name;
                NodeData[i].attributes[j].attributeValue = Attribute.Value;
            }
        }

        return NodeData;
    }

    string RemoveUselessCharacter(string _InnerText)
    {
        // Characters with codes 32 or below count as blank. For example, "\n  Hello \n" loses
        // three leading and two trailing characters and becomes "Hello".
        int cnt = 0;
        for (int i = 0; i < _InnerText.Length; i++)
        {
            if (_InnerText[i] > 32)
            {
                break;
            }
            cnt++;
        }
        _InnerText = _InnerText.Remove(0, cnt);
        cnt = 0;

        // After the first pass, index 0, if present, is non-blank, so this loop can stop before
        // it.
        for (int i = _InnerText.Length - 1; i > 0; i--)
        {
            if (_InnerText[i] > 32)
            {
                break;
            }
            cnt++;
        }
        _InnerText = _InnerText.Remove((_InnerText.Length - cnt), cnt);

        // XML parsing has already decoded single escapes, so only text written as &amp;lt; or
        // &amp;gt; reaches here in escaped form.
        _InnerText = _InnerText.Replace("&lt;", "<");
        _InnerText = _InnerText.Replace("&gt;", ">");
        return _InnerText;
    }

}
