/*
 * Builds an enveloped RSA-SHA256 XML signature over a whole UBL invoice and adds XAdES signed
 * properties to it. SignUBLDocument makes two references: one to the document without the
 * signature, and one to xades:SignedProperties. It builds the QualifyingProperties tree with the
 * signing time and the certificate's digest, issuer and serial, and hands that tree to SignedXml
 * as a ds:Object. It then computes the signature and appends it to sac:SignatureInformation.
 * SignedXmlXAdES lets the second reference be resolved while that Object exists only inside
 * SignedXml and not yet in the document.
 */
using SRalvoMex.UBL;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace RalvoMex.UBL
{
    /// <summary>
    /// Signs a UBL invoice with an enveloped XAdES-BES signature placed in the invoice's
    /// sac:SignatureInformation element.
    /// </summary>
    public class UBLSignerXAdES
    {
        private const string XadesNamespace = "http://uri.etsi.org/01903/v1.3.2#";
        private const string SacNamespace = "urn:oasis:names:specification:ubl:schema:xsd:SignatureAggregateComponents-2";

        /// <summary>
        /// The document is signed in place and returned as UTF-8 bytes, written as it is: indenting
        /// it after signing would change what was signed. The invoice must already hold an empty
        /// sac:SignatureInformation, otherwise there is nowhere to put the signature.
        /// </summary>
        public byte[] SignUBLDocument(XmlDocument dokument, X509Certificate2 certifikat)
        {
            try
            {
                // Two fresh ids are made on every call. signatureId links ds:Signature to the
                // QualifyingProperties Target, and signedPropertiesId links the second reference
                // to SignedProperties.
                string signatureId = "Signature-" + Guid.NewGuid().ToString("N");
                string signedPropertiesId = "SignedProperties-" + Guid.NewGuid().ToString("N");

                SignedXmlXAdES signedXml = new SignedXmlXAdES(dokument);
                signedXml.Signature.Id = signatureId;
                // If the certificate has no RSA private key, this is null and ComputeSignature
                // fails; the catch logs the error and rethrows.
                signedXml.SigningKey = certifikat.GetRSAPrivateKey();
                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;

                // 1. referenca: cijeli dokument bez samog potpisa
                Reference reference = new Reference("");
                // The enveloped transform drops the ds:Signature from the digested document, so
                // appending the signature inside the invoice afterwards leaves the first digest
                // valid.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = SignedXml.XmlDsigSHA256Url;
                signedXml.AddReference(reference);

                // 2. referenca: SignedProperties iz ds:Object ovog potpisa
                Reference propertiesReference = new Reference("#" + signedPropertiesId);
                // This Type marks the reference as pointing at SignedProperties; the tests check
                // it on the second reference.
                propertiesReference.Type = "http://uri.etsi.org/01903#SignedProperties";
                propertiesReference.AddTransform(new XmlDsigExcC14NTransform());
                propertiesReference.DigestMethod = SignedXml.XmlDsigSHA256Url;
                signedXml.AddReference(propertiesReference);

                KeyInfo keyInfo = new KeyInfo();
                // The whole certificate goes into KeyInfo, so a verifier can call CheckSignature()
                // without supplying a key.
                keyInfo.AddClause(new KeyInfoX509Data(certifikat));
                signedXml.KeyInfo = keyInfo;

                // xades:QualifyingProperties / SignedProperties / SignedSignatureProperties
                XmlElement qualifyingProperties = Element(dokument, "xades", "QualifyingProperties", XadesNamespace, null);
                qualifyingProperties.SetAttribute("Target", "#" + signatureId);
                XmlElement signedProperties = Element(dokument, "xades", "SignedProperties", XadesNamespace, null);
                // A plain Id with no namespace, which both the base id lookup and the fallback in
                // SignedXmlXAdES search for.
                signedProperties.SetAttribute("Id", signedPropertiesId);
                XmlElement signedSignatureProperties = Element(dokument, "xades", "SignedSignatureProperties", XadesNamespace, null);
                // UTC to the second; T and Z are literals in the pattern.
                signedSignatureProperties.AppendChild(Element(dokument, "xades", "SigningTime", XadesNamespace, DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)));

                XmlElement certDigest = Element(dokument, "xades", "CertDigest", XadesNamespace, null);
                XmlElement digestMethod = Element(dokument, "ds", "DigestMethod", SignedXml.XmlDsigNamespaceUrl, null);
                digestMethod.SetAttribute("Algorithm", SignedXml.XmlDsigSHA256Url);
                certDigest.AppendChild(digestMethod);
                using (SHA256 sha256 = SHA256.Create())
                {
                    // SHA-256 over the certificate's DER bytes, in base64, matching the SHA-256
                    // DigestMethod written just before it.
                    certDigest.AppendChild(Element(dokument, "ds", "DigestValue", SignedXml.XmlDsigNamespaceUrl, Convert.ToBase64String(sha256.ComputeHash(certifikat.RawData))));
                }

                // X509SerialNumber is the serial as a decimal integer
                XmlElement issuerSerial = Element(dokument, "xades", "IssuerSerial", XadesNamespace, null);
                issuerSerial.AppendChild(Element(dokument, "ds", "X509IssuerName", SignedXml.XmlDsigNamespaceUrl, certifikat.Issuer));
                // NumberStyles.HexNumber reads a leading hex digit from 8 to F as a sign bit, so a
                // serial of 80 would parse as -128. The prepended 0 turns it into 080, which
                // parses as 128.
                issuerSerial.AppendChild(Element(dokument, "ds", "X509SerialNumber", SignedXml.XmlDsigNamespaceUrl, BigInteger.Parse("0" + certifikat.SerialNumber, NumberStyles.HexNumber).ToString(CultureInfo.InvariantCulture)));

                XmlElement cert = Element(dokument, "xades", "Cert", XadesNamespace, null);
                cert.AppendChild(certDigest);
                cert.AppendChild(issuerSerial);
                XmlElement signingCertificate = Element(dokument, "xades", "SigningCertificate", XadesNamespace, null);
                signingCertificate.AppendChild(cert);
                signedSignatureProperties.AppendChild(signingCertificate);
                signedProperties.AppendChild(signedSignatureProperties);
                qualifyingProperties.AppendChild(signedProperties);

                // The wrapper only hands QualifyingProperties over as a node list; DataObject
                // writes its own ds:Object around it
                XmlElement omotnica = dokument.CreateElement("Object", SignedXml.XmlDsigNamespaceUrl);
                // omotnica only holds QualifyingProperties and is never attached to the document;
                // ChildNodes is its live child list.
                omotnica.AppendChild(qualifyingProperties);
                DataObject dataObject = new DataObject();
                dataObject.Data = omotnica.ChildNodes;
                signedXml.AddObject(dataObject);

                signedXml.ComputeSignature();
                signedXml.SigningKey.Dispose();

                // Takes the first SignatureInformation in document order. If there is none,
                // Item(0) is null and AppendChild throws NullReferenceException, which is logged
                // and rethrown.
                XmlNode signatureInformation = dokument.GetElementsByTagName("SignatureInformation", SacNamespace).Item(0);
                signatureInformation.AppendChild(dokument.ImportNode(signedXml.GetXml(), true));

                // Encoding.UTF8.GetBytes writes no byte-order mark.
                return Encoding.UTF8.GetBytes(dokument.OuterXml);
            }
            catch (Exception e)
            {
                Trace.TraceError(string.Format("Greška kod potpisivanja e-računa: {0}", e.Message));
                throw;
            }
        }

        /// <summary>
        /// A null text leaves the element empty, so containers are made by passing null and are
        /// then filled with AppendChild.
        /// </summary>
        private static XmlElement Element(XmlDocument dokument, string prefix, string localName, string namespaceURI, string text)
        {
            XmlElement element = dokument.CreateElement(prefix, localName, namespaceURI);
            if (text != null)
                element.InnerText = text;
            return element;
        }

        /// <summary>
        /// The SignedProperties that the second reference points to sit in the signature's own
        /// ds:Object, which is not in the document while the signature is computed, so the lookup
        /// falls back to the Data of each DataObject.
        /// </summary>
        private class SignedXmlXAdES : SignedXml
        {
            public SignedXmlXAdES(XmlDocument xml) : base(xml)
            {
            }

            /// <summary>
            /// The base lookup in the document is tried first. Only when it returns null are the
            /// Data lists of the ds:Objects searched, in the order they were added, and the first
            /// match ends the loop. If nothing matches, null is returned and the reference cannot
            /// be resolved.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue)
            {
                XmlElement element = base.GetIdElement(document, idValue);
                if (element == null)
                {
                    foreach (DataObject dataObject in Signature.ObjectList)
                    {
                        element = XmlHelper.FindNodeWithAttributeValueIn(dataObject.Data, "Id", idValue);
                        if (element != null)
                            break;
                    }
                }
                return element;
            }
        }
    }
}
