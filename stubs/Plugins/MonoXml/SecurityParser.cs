// Stand-in for Mono.Xml.SecurityParser (the small XML reader Unity projects copy from Mono): parses real XML, handing
// the parsing on to System.Xml, into a System.Security.SecurityElement tree (tags, attributes, child elements, text).
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        SecurityElement m_Root;

        /// <summary>Parses a whole document; ToXml then returns its root element. Throws XmlException on bad XML.</summary>
        public void LoadXml(string xml)
        {
            m_Root = null;
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            if (doc.DocumentElement != null) m_Root = Convert(doc.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return m_Root;
        }

        // SecurityElement keeps attribute values and text escaped and unescapes them when read, as Mono's parser stores them.
        static SecurityElement Convert(XmlElement node)
        {
            var element = new SecurityElement(node.Name);
            foreach (XmlAttribute attribute in node.Attributes)
            {
                element.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
            }
            string text = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlElement)
                {
                    element.AddChild(Convert((XmlElement)child));
                }
                else if (child.NodeType == XmlNodeType.Text || child.NodeType == XmlNodeType.CDATA)
                {
                    text += child.Value;
                }
            }
            if (text != null) element.Text = SecurityElement.Escape(text);
            return element;
        }
    }
}
