/*
 * Searches XML trees depth-first for the first element whose named attribute equals a given
 * string. The public list overload and the private node overload call each other recursively: each
 * node is tested before its children and siblings are tried in order, so the first match in
 * document order wins.
 */
using System.Xml;

namespace SRalvoMex.UBL
{
    public class XmlHelper
    {
        /// <summary>
        /// Returns null for an empty list or when nothing matches. The comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public static XmlElement FindNodeWithAttributeValueIn(XmlNodeList nodeList, string attributeName, string value)
        {
            if (nodeList.Count == 0)
                return null;

            foreach (XmlNode node in nodeList)
            {
                XmlElement element = FindNodeWithAttributeValueIn(node, attributeName, value);
                if (element != null)
                    return element;
            }
            return null;
        }

        private static XmlElement FindNodeWithAttributeValueIn(XmlNode node, string attributeName, string value)
        {
            string attributeValue = GetAttributeValueInNodeOrNull(node, attributeName);
            if (attributeValue != null && attributeValue.Equals(value))
            {
                // The cast holds because only elements expose a non-null Attributes collection,
                // and any other node yields a null attribute value above.
                return (XmlElement)node;
            }

            return FindNodeWithAttributeValueIn(node.ChildNodes, attributeName, value);
        }

        private static string GetAttributeValueInNodeOrNull(XmlNode node, string attributeName)
        {
            var attributes = node.Attributes;
            if (attributes != null)
            {
                var att = attributes[attributeName];
                if (att != null)
                {
                    return att.Value;
                }
            }
            return null;
        }
    }
}
