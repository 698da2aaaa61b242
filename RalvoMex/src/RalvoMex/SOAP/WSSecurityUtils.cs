/*
 * Adds WS-Security to a SOAP 1.1 envelope that already has a Header and a Body. SignSOAPEnvelope
 * gives the BinarySecurityToken, a new wsu:Timestamp and the Body fresh wsu:Id values, and
 * attaches the wsse:Security header. It then signs references to the Body and the Timestamp by
 * those ids, with RSA-SHA256, and adds a KeyInfo that points back at the token. DodajWsuId is the
 * one place that writes the wsu:Id attributes that the references and the token reference rely on.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace RalvoMex.SOAP
{
    /// <summary>
    /// Signs an envelope from SOAPEnvelopeUtils with the WS-Security 1.0 X.509 token profile: the
    /// Header gets a wsse:Security with the certificate as a BinarySecurityToken, a Timestamp and
    /// a signature over the Body and the Timestamp.
    /// </summary>
    public class WSSecurityUtils
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string WsseNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WsuNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string X509v3 = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";
        private const string Base64Binary = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        /// <summary>
        /// The passed document is changed in place and also returned. Created is the current UTC
        /// time and Expires five minutes later, so a message must be sent soon after it is built.
        /// </summary>
        public static XmlDocument SignSOAPEnvelope(XmlDocument soapEnvelopeDocument, X509Certificate2 certifikat)
        {
            try
            {
                // Item(0) takes the first Header and the first Body in document order. If either
                // is missing, the variable is null and the first call on it throws
                // NullReferenceException, which the catch logs and rethrows.
                XmlElement headerElement = soapEnvelopeDocument.GetElementsByTagName("Header", SoapNamespace).Item(0) as XmlElement;
                XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", SoapNamespace).Item(0) as XmlElement;

                XmlElement securityElement = soapEnvelopeDocument.CreateElement("wsse", "Security", WsseNamespace);
                XmlAttribute mustUnderstand = soapEnvelopeDocument.CreateAttribute("soapenv", "mustUnderstand", SoapNamespace);
                mustUnderstand.Value = "1";
                securityElement.Attributes.Append(mustUnderstand);

                // Certifikat potpisnika
                string tokenId = "X509-" + Guid.NewGuid().ToString("N");
                XmlElement tokenElement = soapEnvelopeDocument.CreateElement("wsse", "BinarySecurityToken", WsseNamespace);
                tokenElement.SetAttribute("EncodingType", Base64Binary);
                tokenElement.SetAttribute("ValueType", X509v3);
                DodajWsuId(tokenElement, tokenId);
                tokenElement.InnerText = Convert.ToBase64String(certifikat.RawData);
                securityElement.AppendChild(tokenElement);

                // Vremenska oznaka
                string timestampId = "TS-" + Guid.NewGuid().ToString("N");
                DateTime sada = DateTime.UtcNow;
                XmlElement timestampElement = soapEnvelopeDocument.CreateElement("wsu", "Timestamp", WsuNamespace);
                DodajWsuId(timestampElement, timestampId);
                XmlElement createdElement = soapEnvelopeDocument.CreateElement("wsu", "Created", WsuNamespace);
                // T and Z are literal characters in this pattern, so the value is a UTC time with
                // milliseconds. InvariantCulture keeps the digits and separators fixed whatever
                // the thread culture is.
                createdElement.InnerText = sada.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
                timestampElement.AppendChild(createdElement);
                XmlElement expiresElement = soapEnvelopeDocument.CreateElement("wsu", "Expires", WsuNamespace);
                expiresElement.InnerText = sada.AddMinutes(5).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
                timestampElement.AppendChild(expiresElement);
                securityElement.AppendChild(timestampElement);

                // The Security header joins the document before signing so that the reference to
                // the Timestamp can be resolved in the document when ComputeSignature runs.
                headerElement.AppendChild(securityElement);

                string bodyId = "id-" + Guid.NewGuid().ToString("N");
                DodajWsuId(bodyElement, bodyId);

                // SignedXmlWithId finds the Body and the Timestamp by their wsu:Id
                SignedXmlWithId signedXml = new SignedXmlWithId(soapEnvelopeDocument);
                signedXml.SigningKey = certifikat.GetRSAPrivateKey();
                // Exclusive canonicalization, here for SignedInfo and below for each reference,
                // leaves out ancestor namespace declarations that the signed element does not use.
                // The digests therefore do not depend on the rest of the envelope.
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

                foreach (string id in new string[] { bodyId, timestampId })
                {
                    Reference reference = new Reference("#" + id);
                    reference.AddTransform(new XmlDsigExcC14NTransform());
                    reference.DigestMethod = SignedXml.XmlDsigSHA256Url;
                    signedXml.AddReference(reference);
                }

                // KeyInfo points at the BinarySecurityToken instead of repeating the certificate
                XmlElement tokenReferenceElement = soapEnvelopeDocument.CreateElement("wsse", "SecurityTokenReference", WsseNamespace);
                XmlElement referenceElement = soapEnvelopeDocument.CreateElement("wsse", "Reference", WsseNamespace);
                referenceElement.SetAttribute("URI", "#" + tokenId);
                referenceElement.SetAttribute("ValueType", X509v3);
                tokenReferenceElement.AppendChild(referenceElement);
                KeyInfo keyInfo = new KeyInfo();
                keyInfo.AddClause(new KeyInfoNode(tokenReferenceElement));
                signedXml.KeyInfo = keyInfo;

                // The Signature is added to Security only after this call and lies outside both
                // referenced elements. Appending it therefore leaves the Body and Timestamp
                // digests unchanged, and no enveloped transform is needed.
                signedXml.ComputeSignature();
                signedXml.SigningKey.Dispose();

                // GetXml builds the ds:Signature element, and ImportNode copies it into this
                // document so it can follow the Timestamp inside Security.
                securityElement.AppendChild(soapEnvelopeDocument.ImportNode(signedXml.GetXml(), true));
            }
            catch (Exception e)
            {
                // Only the exception message is traced; throw; then rethrows the same exception
                // with its stack trace.
                Trace.TraceError(string.Format("Greška kod potpisivanja SOAP poruke: {0}", e.Message));
                throw;
            }

            return soapEnvelopeDocument;
        }

        /// <summary>
        /// XmlAttributeCollection.Append replaces an attribute of the same name already on the
        /// element, so a Body that already carried a wsu:Id gets the new value.
        /// </summary>
        private static void DodajWsuId(XmlElement element, string id)
        {
            XmlAttribute idAttribute = element.OwnerDocument.CreateAttribute("wsu", "Id", WsuNamespace);
            idAttribute.Value = id;
            element.Attributes.Append(idAttribute);
        }
    }
}
