/*
 * Exposes invoice-exchange operations to COM clients through one class whose methods take and
 * return only strings. Every method except two forwards its arguments unchanged, and in the same
 * order, to the same-named static method on RalvoMex.CentralniInformacijskiSustav. Each forwarding
 * call passes a certificate file path and its password (zaporka) along with the operation's own
 * identifiers, and returns that method's string result as it is. The class keeps no fields, so
 * calls share no state and need no set order. Only the XML-signing method does work here: it
 * parses the XML, loads the certificate, signs and serializes.
 */
using System.Security.Cryptography.X509Certificates;

namespace RalvoMex.COM
{
    /// <summary>
    /// ComVisible(true) lets COM clients see this public class and its public instance methods.
    /// Creating it from COM relies on the implicit public parameterless constructor, so adding a
    /// constructor with parameters and no parameterless one would block that.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CentralniInformacijskiSustav
    {
        /// <summary>
        /// Returns the argument unchanged, without calling any other code, so a client can confirm
        /// that the object is created and that a string crosses the COM boundary both ways.
        /// </summary>
        public string TestCOM(string test)
        {
            return test;
        }
        /// <summary>
        /// Inside namespace RalvoMex.COM the bare name CentralniInformacijskiSustav means this
        /// class, so every forwarder qualifies the target as RalvoMex.CentralniInformacijskiSustav
        /// to reach the other type.
        /// </summary>
        public string FinaEchoMsgCOM(string certifikatDatoteka,
                                    string zaporka,
                                    string izdavateljId)
        {
            // All arguments are strings and are passed by position, so swapping two of them in any
            // forwarder still compiles and only fails at run time. Keep the order matched to the
            // target's parameter list.
            return RalvoMex.CentralniInformacijskiSustav.FinaEchoMsg(certifikatDatoteka,
                                    zaporka,
                                    izdavateljId);
        }

        /// <summary>
        /// Takes the path of an XML invoice file plus the issuer, receiver and issuer
        /// invoice-number strings. Nothing is read or checked here, and whatever the target returns
        /// or throws reaches the COM caller directly.
        /// </summary>
        public string FinaSendB2BOutgoingInvoiceMsgCOM(string xmlInvoiceDatoteka,
                                        string certifikatDatoteka,
                                        string zaporka,
                                        string izdavateljId,
                                        string primateljId,
                                        string primateljPJ,
                                        string primateljGLN,
                                        string brojRacunaIzdavatelja)
        {
            // An exception from the target is not caught in this class, so COM interop turns it
            // into a failed HRESULT for the client instead of a returned string.
            return RalvoMex.CentralniInformacijskiSustav.FinaSendB2BOutgoingInvoiceMsg(xmlInvoiceDatoteka,
                                        certifikatDatoteka,
                                        zaporka,
                                        izdavateljId,
                                        primateljId,
                                        primateljPJ,
                                        primateljGLN,
                                        brojRacunaIzdavatelja);
        }

        /// <summary>
        /// Has exactly the same eight parameters as the method above and differs only in the static
        /// method it calls. A change to one signature is likely needed in the other as well.
        /// </summary>
        public string FinaSendB2BOutgoingInvoiceReportingMsgCOM(string xmlInvoiceDatoteka,
                                        string certifikatDatoteka,
                                        string zaporka,
                                        string izdavateljId,
                                        string primateljId,
                                        string primateljPJ,
                                        string primateljGLN,
                                        string brojRacunaIzdavatelja)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaSendB2BOutgoingInvoiceReportingMsg(xmlInvoiceDatoteka,
                                        certifikatDatoteka,
                                        zaporka,
                                        izdavateljId,
                                        primateljId,
                                        primateljPJ,
                                        primateljGLN,
                                        brojRacunaIzdavatelja);
        }

        /// <summary>
        /// invoiceId and invoiceYear stay strings. No number or date parsing happens here, so their
        /// format is left to the target method.
        /// </summary>
        public string FinaGetB2BOutgoingInvoiceStatusMsgCOM(string certifikatDatoteka,
                                string zaporka,
                                string izdavateljId,
                                string invoiceId,
                                string invoiceYear)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BOutgoingInvoiceStatusMsg(certifikatDatoteka,
                                zaporka,
                                izdavateljId,
                                invoiceId,
                                invoiceYear);
        }

        /// <summary>
        /// Unlike FinaEchoMsgCOM, the third argument is a buyer identifier rather than an issuer
        /// identifier. Both are passed along as plain strings.
        /// </summary>
        public string FinaEchoBuyerMsgCOM(string certifikatDatoteka,
                                           string zaporka,
                                           string buyerId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaEchoBuyerMsg(certifikatDatoteka,
                                          zaporka,
                                          buyerId);
        }

        /// <summary>
        /// The period bounds filterRazdobljeOd and filterRazdobljeDo are forwarded as raw text.
        /// Neither their format nor their order (from before to) is checked here.
        /// </summary>
        public string FinaGetB2BIncomingInvoiceListMsgCOM(string certifikatDatoteka,
                                                         string zaporka,
                                                         string primateljId,
                                                         string filterRazdobljeOd,
                                                         string filterRazdobljeDo)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BIncomingInvoiceListMsg(certifikatDatoteka,
                                                         zaporka,
                                                         primateljId,
                                                         filterRazdobljeOd,
                                                         filterRazdobljeDo);
        }

        /// <summary>
        /// Mirrors the incoming-list method above, with izdavateljId in the identifier slot instead
        /// of primateljId.
        /// </summary>
        public string FinaGetB2BOutgoingInvoiceListMsgCOM(string certifikatDatoteka,
                                                         string zaporka,
                                                         string izdavateljId,
                                                         string filterRazdobljeOd,
                                                         string filterRazdobljeDo)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BOutgoingInvoiceListMsg(certifikatDatoteka,
                                                         zaporka,
                                                         izdavateljId,
                                                         filterRazdobljeOd,
                                                         filterRazdobljeDo);
        }

        /// <summary>
        /// Identifies one incoming invoice by receiver identifier and invoiceId, and forwards both
        /// unchanged.
        /// </summary>
        public string FinaGetB2BIncomingInvoiceMsgCOM(string certifikatDatoteka,
                                                string zaporka,
                                                string primateljId,
                                                string invoiceId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BIncomingInvoiceMsg(certifikatDatoteka,
                                                zaporka,
                                                primateljId,
                                                invoiceId);
        }

        /// <summary>
        /// Identifies one outgoing invoice by issuer identifier and invoiceId, and forwards both
        /// unchanged.
        /// </summary>
        public string FinaGetB2BOutgoingInvoiceMsgCOM(string certifikatDatoteka,
                                                      string zaporka,
                                                      string izdavateljId,
                                                      string invoiceId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BOutgoingInvoiceMsg(certifikatDatoteka,
                                                      zaporka,
                                                      izdavateljId,
                                                      invoiceId);
        }

        /// <summary>
        /// Forwards both the issuer identifier and receiverId. Any filtering or lookup based on
        /// them happens in the target method.
        /// </summary>
        public string FinaGetReceiverListMsgCOM(string certifikatDatoteka,
                                        string zaporka,
                                        string izdavateljId,
                                        string receiverId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetReceiverListMsg(certifikatDatoteka,
                                        zaporka,
                                        izdavateljId,
                                        receiverId);
        }

        /// <summary>
        /// Status code, reason and note are passed as free text. This wrapper enforces no allowed
        /// values and no pairing between code and reason.
        /// </summary>
        public string FinaChangeB2BIncomingInvoiceStatusMsgCOM(string certifikatDatoteka,
                                                        string zaporka,
                                                        string primateljId,
                                                        string invoiceId,
                                                        string invoiceStatusStatusCode,
                                                        string invoiceStatusCodeReason,
                                                        string invoiceStatusNote)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaChangeB2BIncomingInvoiceStatusMsg(certifikatDatoteka,
                                                        zaporka,
                                                        primateljId,
                                                        invoiceId,
                                                        invoiceStatusStatusCode,
                                                        invoiceStatusCodeReason,
                                                        invoiceStatusNote);
        }

        /// <summary>
        /// The paid date, paid amount and payment-means code arrive as strings. This wrapper does
        /// no decimal or date conversion, so culture-specific formats reach the target method
        /// unchanged.
        /// </summary>
        public string FinaChangeB2BOutgoingInvoiceStatusMsgCOM(string certifikatDatoteka,
                                                        string zaporka,
                                                        string izdavateljId,
                                                        string invoiceId,
                                                        string invoiceStatusStatusCode,
                                                        string invoiceStatusPayedDate,
                                                        string invoiceStatusPayedAmount,
                                                        string invoiceStatusPaymentMeansCode)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaChangeB2BOutgoingInvoiceStatusMsg(certifikatDatoteka,
                                                        zaporka,
                                                        izdavateljId,
                                                        invoiceId,
                                                        invoiceStatusStatusCode,
                                                        invoiceStatusPayedDate,
                                                        invoiceStatusPayedAmount,
                                                        invoiceStatusPaymentMeansCode);
        }

        /// <summary>
        /// Forwards receiver identifier and invoiceId to the incoming-invoice fiscal-status query.
        /// </summary>
        public string FinaGetB2BIncomingInvoiceFiskStatusMsgCOM(string certifikatDatoteka,
                                                                string zaporka,
                                                                string primateljId,
                                                                string invoiceId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BIncomingInvoiceFiskStatusMsg(certifikatDatoteka,
                                                                zaporka,
                                                                primateljId,
                                                                invoiceId);
        }

        /// <summary>
        /// Same shape as the method above, but keyed by issuer identifier for an outgoing invoice.
        /// </summary>
        public string FinaGetB2BOutgoingInvoiceFiskStatusMsgCOM(string certifikatDatoteka,
                                                                string zaporka,
                                                                string izdavateljId,
                                                                string invoiceId)
        {
            return RalvoMex.CentralniInformacijskiSustav.FinaGetB2BOutgoingInvoiceFiskStatusMsg(certifikatDatoteka,
                                                                zaporka,
                                                                izdavateljId,
                                                                invoiceId);
        }

        /// <summary>
        /// Takes XML text rather than a file path, while the certificate still comes from a file.
        /// The result is the document's serialized markup after the signing call.
        /// </summary>
        public string Fiskalizacija20PotpisiXmlDokumentCertifikatDatoteka(string xml, 
                                            string certifikatDatoteka,
                                            string zaporka)
        {
            // A new document is built on every call, so no parsed state carries over between
            // calls.
            System.Xml.XmlDocument xmlDocumentZaPotpis = new System.Xml.XmlDocument();
            // Malformed XML throws here, before the certificate file is opened. With
            // PreserveWhitespace left at its default of false, whitespace-only text between
            // elements is dropped while loading.
            xmlDocumentZaPotpis.LoadXml(xml);
            // The certificate is read from a file with its password on every call. Nothing in this
            // class caches it between calls; it is released once the document is signed.
            using (X509Certificate2 certifikat = RalvoMex.CentralniInformacijskiSustav.DohvatiCertifikat(certifikatDatoteka,
                                                                                                        zaporka))
            {
                // The document object is passed in, and its markup is read afterwards, so the
                // returned text is whatever this call leaves in that object.
                RalvoMex.CentralniInformacijskiSustav.Fiskalizacija20PotpisiXmlDokument(xmlDocumentZaPotpis,
                                                                                            certifikat);
            }
            // InnerXml serializes the whole document, including anything added during signing. It
            // runs after the using block has disposed the certificate, which the document no
            // longer needs by then.
            return xmlDocumentZaPotpis.InnerXml;
        }


    }
}
