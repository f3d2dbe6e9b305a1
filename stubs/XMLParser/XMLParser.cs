// Stands in for the common Unity XMLParser script (XMLParser, XMLNode, XMLNodeList), built on System.Xml.
using System.Collections;
using System.Xml;

public class XMLParser
{
	// The returned node holds the root element under its name, like any child.
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content);
		XMLNode node = new XMLNode();
		node.add(doc.DocumentElement);
		return node;
	}
}

// Keys: "@attr" -> string, child name -> XMLNodeList, "_text" -> the element's own text.
public class XMLNode : Hashtable
{
	internal void add(XmlElement element)
	{
		XMLNode node = new XMLNode();
		string text = "";
		foreach (XmlAttribute a in element.Attributes)
			node["@" + a.Name] = a.Value;
		foreach (XmlNode child in element.ChildNodes)
		{
			if (child is XmlElement)
				node.add((XmlElement)child);
			else if (child is XmlText || child is XmlCDataSection)
				text += child.Value;
		}
		node["_text"] = text.Trim();
		XMLNodeList list = this[element.Name] as XMLNodeList;
		if (list == null)
			this[element.Name] = list = new XMLNodeList();
		list.Add(node);
	}

	public XMLNodeList GetNodeList(string path)
	{
		return this[path] as XMLNodeList;
	}

	public string GetValue(string path)
	{
		return this[path] as string;
	}
}

public class XMLNodeList : ArrayList
{
}
