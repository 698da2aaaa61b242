/*
 * Extends SignedXml so that a signature reference can also find its target through a WS-Security
 * utility Id attribute, not only through the plain Id attributes the base class resolves.
 */
using System.Xml;
using System.Security.Cryptography.Xml;

namespace RalvoMex.SOAP
{
    public class SignedXmlWithId : SignedXml
    {
        public SignedXmlWithId(XmlDocument xml) : base(xml)
        {
        }

        public SignedXmlWithId(XmlElement xmlElement) : base(xmlElement)
        {
        }

        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            var elem = base.GetIdElement(doc, id);
            // The wsu namespace search runs only when the base lookup finds nothing, so an element
            // matched by the base class always takes precedence.
            if (elem == null)
            {
                string wsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
                XmlNamespaceManager nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace("wsu", wsuNamespace);
                XmlNodeList candidates = doc.SelectNodes("//*[@wsu:Id]", nsManager);
                if (candidates != null)
                {
                    foreach (XmlNode node in candidates)
                    {
                        XmlElement candidate = node as XmlElement;
                        // The first element in document order whose wsu:Id equals id is taken and
                        // the loop stops there; if none matches, elem stays null and null is
                        // returned.
                        if (candidate != null && candidate.GetAttribute("Id", wsuNamespace) == id)
                        {
                            elem = candidate;
                            break;
                        }
                    }
                }
            }

            return elem;
        }
    }
}
