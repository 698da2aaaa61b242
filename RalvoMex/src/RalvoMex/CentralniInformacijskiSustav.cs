/*
 * Builds signed SOAP request messages for a set of invoice exchange operations and returns each
 * one as an XML string. Each public Fina* method follows the same path: it loads a certificate and
 * its private key from a file through DohvatiCertifikat, has SOAPEnvelopeUtils fill a newly
 * created envelope with the operation's fields, signs the envelope through WSSecurityUtils with
 * that certificate, and serializes the result. The two invoice-sending methods first sign the UBL
 * invoice file with UBLSignerXAdES and embed the signed bytes as Base64.
 * Fiskalizacija20PotpisiXmlDokument works separately: it inserts an enveloped XML-DSig signature
 * into the SOAP body of a document the caller supplies.
 */
using RalvoMex.SOAP;
using RalvoMex.UBL;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace RalvoMex
{
    public class CentralniInformacijskiSustav
    {
        /// <summary>
        /// Returns null, with no exception, when no file exists at the path. A file that exists but
        /// cannot be opened, for example because of a wrong password or a bad format, is logged
        /// through Trace and the exception is rethrown unchanged. Every caller in this class
        /// disposes the result through using.
        /// </summary>
        public static X509Certificate2 DohvatiCertifikat(string certifikatDatoteka, string zaporka)
        {
            X509Certificate2 certificate = null;

            FileInfo certificateFile = new FileInfo(certifikatDatoteka);
            if (certificateFile.Exists)
            {
                try
                {
                    certificate = new X509Certificate2(certifikatDatoteka, zaporka);
                }
                catch (Exception e)
                {
                    Trace.TraceError(string.Format("Greška kod kreiranja certifikata: {0}", e.Message));
                    throw;
                }
            }

            return certificate;
        }

        public static string FinaEchoMsg(string certifikatDatoteka, string zaporka, string izdavateljId)
        {
            // The using block releases the certificate only after OuterXml has been read, so
            // signing and serialization both run while the key is still available; every other
            // Fina* method repeats this pattern.
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateEchoMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId);

                // The envelope is signed only after its body is filled, so the finished content is
                // what the signature covers.
                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        /// <summary>
        /// Two signatures come from one certificate: first the invoice itself is XAdES-signed, then
        /// the envelope that carries it is signed.
        /// </summary>
        public static string FinaSendB2BOutgoingInvoiceMsg(string xmlInvoiceDatoteka, string certifikatDatoteka, string zaporka, string izdavateljId, string primateljId, string primateljPJ, string primateljGLN, string brojRacunaIzdavatelja)
        {
            XmlDocument inv = new XmlDocument();
            // The invoice is loaded before the certificate is opened, so a bad invoice path or
            // malformed XML fails before any key is read.
            inv.Load(xmlInvoiceDatoteka);

            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                UBLSignerXAdES signer = new UBLSignerXAdES();
                // SignUBLDocument yields bytes, which are Base64-encoded so that the signed
                // invoice travels as element text and its markup is not parsed as part of the
                // envelope.
                string encodedInvoice = Convert.ToBase64String(signer.SignUBLDocument(inv, certificate));

                XmlDocument xdoc = SOAPEnvelopeUtils.CreateSendB2BInvoiceMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), encodedInvoice, izdavateljId, primateljId, primateljPJ, primateljGLN, brojRacunaIzdavatelja);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        /// <summary>
        /// Runs the same steps as FinaSendB2BOutgoingInvoiceMsg, and only the envelope builder
        /// differs, so a change to the signing sequence belongs in both methods.
        /// </summary>
        public static string FinaSendB2BOutgoingInvoiceReportingMsg(string xmlInvoiceDatoteka, string certifikatDatoteka, string zaporka, string izdavateljId, string primateljId, string primateljPJ, string primateljGLN, string brojRacunaIzdavatelja)
        {
            XmlDocument inv = new XmlDocument();
            inv.Load(xmlInvoiceDatoteka);

            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                UBLSignerXAdES signer = new UBLSignerXAdES();
                string encodedInvoice = Convert.ToBase64String(signer.SignUBLDocument(inv, certificate));

                XmlDocument xdoc = SOAPEnvelopeUtils.CreateSendB2BInvoiceReportingMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), encodedInvoice, izdavateljId, primateljId, primateljPJ, primateljGLN, brojRacunaIzdavatelja);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BOutgoingInvoiceStatusMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string invoiceId, string invoiceYear)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BOutgoingInvoiceStatusMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, invoiceId, invoiceYear);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaEchoBuyerMsg(string certifikatDatoteka, string zaporka, string buyerId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateEchoBuyerMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), buyerId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        /// <summary>
        /// The period filters are passed through as strings; this class does no date parsing and no
        /// range check on them.
        /// </summary>
        public static string FinaGetB2BIncomingInvoiceListMsg(string certifikatDatoteka, string zaporka, string primateljId, string filterRazdobljeOd, string filterRazdobljeDo)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BIncomingInvoiceListMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), primateljId, filterRazdobljeOd, filterRazdobljeDo);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BOutgoingInvoiceListMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string filterRazdobljeOd, string filterRazdobljeDo)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BOutgoingInvoiceListMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, filterRazdobljeOd, filterRazdobljeDo);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BIncomingInvoiceMsg(string certifikatDatoteka, string zaporka, string primateljId, string invoiceId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BIncomingInvoiceMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), primateljId, invoiceId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BOutgoingInvoiceMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string invoiceId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BOutgoingInvoiceMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, invoiceId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetReceiverListMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string receiverId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetReceiverListMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, receiverId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaChangeB2BIncomingInvoiceStatusMsg(string certifikatDatoteka, string zaporka, string primateljId, string invoiceId, string invoiceStatusStatusCode, string invoiceStatusCodeReason, string invoiceStatusNote)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateChangeB2BIncomingInvoiceStatusMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), primateljId, invoiceId, invoiceStatusStatusCode, invoiceStatusCodeReason, invoiceStatusNote);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        /// <summary>
        /// The status code, payment date, amount and means code are plain strings that are not
        /// validated here, so their format is whatever the caller passes to the envelope builder.
        /// </summary>
        public static string FinaChangeB2BOutgoingInvoiceStatusMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string invoiceId, string invoiceStatusStatusCode, string invoiceStatusPayedDate, string invoiceStatusPayedAmount, string invoiceStatusPaymentMeansCode)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateChangeB2BOutgoingInvoiceStatusMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, invoiceId, invoiceStatusStatusCode, invoiceStatusPayedDate, invoiceStatusPayedAmount, invoiceStatusPaymentMeansCode);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BIncomingInvoiceFiskStatusMsg(string certifikatDatoteka, string zaporka, string primateljId, string invoiceId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BIncomingInvoiceFiskStatusMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), primateljId, invoiceId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        public static string FinaGetB2BOutgoingInvoiceFiskStatusMsg(string certifikatDatoteka, string zaporka, string izdavateljId, string invoiceId)
        {
            using (X509Certificate2 certificate = DohvatiCertifikat(certifikatDatoteka, zaporka))
            {
                XmlDocument xdoc = SOAPEnvelopeUtils.CreateGetB2BOutgoingInvoiceFiskStatusMsg(SOAPEnvelopeUtils.CreateSOAPEnvelope(), izdavateljId, invoiceId);

                XmlDocument signedDoc = WSSecurityUtils.SignSOAPEnvelope(xdoc, certificate);

                return signedDoc.OuterXml;
            }
        }

        /// <summary>
        /// Signs the whole caller-supplied document in place and returns that same instance, not a
        /// copy. The signature uses RSA with SHA-256 over exclusive-canonicalized SignedInfo, with
        /// one SHA-512 reference covering the entire document. Any exception, including a missing
        /// body element, is traced and then rethrown.
        /// </summary>
        public static XmlDocument Fiskalizacija20PotpisiXmlDokument(XmlDocument dokument, X509Certificate2 certifikat)
        {
            try
            {
                // kreiranje instance sa dokumentom koji se potpisuje
                SignedXml signedXml = new SignedXml(dokument);

                // GetRSAPrivateKey returns a new key object on each call, which is why the key can
                // be disposed below without affecting the certificate. It returns null for a
                // certificate that has no RSA key.
                signedXml.SigningKey = certifikat.GetRSAPrivateKey();

                signedXml.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;

                // kreiranje pojedinačnog potpisa sa postavkama
                signedXml.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
                KeyInfo kinfo = new KeyInfo();
                KeyInfoX509Data x509kinfo = new KeyInfoX509Data();
                x509kinfo.AddCertificate(certifikat);
                // KeyInfo carries both the full certificate and its issuer plus serial number, so
                // a verifier can either use the embedded certificate or look it up by issuer and
                // serial.
                x509kinfo.AddIssuerSerial(certifikat.Issuer, certifikat.GetSerialNumberString());
                kinfo.AddClause(x509kinfo);
                signedXml.KeyInfo = kinfo;

                // An empty URI refers to the whole document. The enveloped-signature transform
                // removes the Signature element before the digest is taken, which is what lets the
                // signature be placed inside the very document it covers.
                Reference reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform(false));
                reference.AddTransform(new XmlDsigExcC14NTransform(false));
                reference.Uri = "";
                reference.DigestMethod = SignedXml.XmlDsigSHA512Url;
                signedXml.AddReference(reference);

                // kreiranje potpisa
                signedXml.ComputeSignature();
                // The key can be released at this point because ComputeSignature has already
                // stored the signature value; GetXml below only serializes that value.
                signedXml.SigningKey.Dispose();

                // The signature is imported and appended as the last child of the first child of
                // the first element literally named soapenv:Body. The match is on prefix and name,
                // so a body with another prefix is not found, Item(0) returns null, and the call
                // throws.
                XmlElement signatureElement = signedXml.GetXml();

                // Vrati dokument u kojem se, na željenom mjestu, nalazi Signature element
                dokument.GetElementsByTagName("soapenv:Body").Item(0).FirstChild.AppendChild(dokument.ImportNode(signatureElement, true));
            }
            catch (Exception e)
            {
                // Only the message is traced; the bare throw passes the original exception on with
                // its stack trace.
                Trace.TraceError(string.Format("Greška kod potpisivanja XML dokumenta: {0}", e.Message));
                throw;
            }

            return dokument;
        }
    }
}
