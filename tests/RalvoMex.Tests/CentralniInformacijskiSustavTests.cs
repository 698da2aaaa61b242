/*
 * xUnit tests that call the COM-facing CentralniInformacijskiSustav methods and check the strings
 * they return. Each message test parses the returned SOAP envelope with whitespace preserved and
 * verifies the WS-Security signature against the certificate in the BinarySecurityToken. It then
 * checks the name and namespace of the Body's first element and reads values by local name with
 * Tekst. Invoice messages also decode the embedded invoice and verify its XAdES signature. The
 * last group checks rules: a changed Body breaks the signature, empty optional arguments drop
 * their elements, payment data is left out for a status without payment, and certificate loading
 * fails in two distinct ways.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using RalvoMex.SOAP;
using RalvoMex.UBL;
using Xunit;

namespace RalvoMex.Tests
{
    public class CentralniInformacijskiSustavTests
    {
        private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// Namespace of the shared components, expected on the Filter element inside the
        /// incoming-list message.
        /// </summary>
        private const string Komponente = "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1";
        private const string Zaporka = "zaporka";

        /// <summary>
        /// The test data sits in a data folder under the test output directory, and both paths are
        /// resolved from the base directory rather than the current directory.
        /// </summary>
        private static readonly string Certifikat = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "certifikat.pfx");
        private static readonly string Racun = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "racun.xml");

        /// <summary>
        /// xUnit creates a new instance of the test class for every test, so each test gets its own
        /// instance of this field.
        /// </summary>
        private readonly COM.CentralniInformacijskiSustav com = new COM.CentralniInformacijskiSustav();

        private static XmlDocument Ucitaj(string xml)
        {
            // PreserveWhitespace keeps every text node as received; dropping whitespace on load
            // could change the signed content and make the signature checks fail.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml);
            return doc;
        }

        private static bool WsPotpisValja(XmlDocument doc)
        {
            // The certificate is read from the token, which KeyInfo only references. If no token
            // is found, token is null, InnerText throws and the test fails.
            XmlElement token = (XmlElement)doc.GetElementsByTagName("BinarySecurityToken", Wsse).Item(0);
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(token.InnerText));
            XmlElement security = (XmlElement)doc.GetElementsByTagName("Security", Wsse).Item(0);
            // The Signature is searched for only inside Security.
            XmlElement potpis = (XmlElement)security.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Item(0);
            // SignedXmlWithId is used here as in signing, so the #id references to the wsu:Id on
            // the Body and the Timestamp resolve.
            SignedXmlWithId signedXml = new SignedXmlWithId(doc);
            signedXml.LoadXml(potpis);
            return signedXml.CheckSignature(cert.GetRSAPublicKey());
        }

        /// <summary>
        /// Parses the returned envelope again, checks its WS-Security signature and the message
        /// element in the Body, and returns that element.
        /// </summary>
        private static XmlElement PotpisanaPoruka(string envelope, string ns, string ime)
        {
            XmlDocument doc = Ucitaj(envelope);
            Assert.True(WsPotpisValja(doc));
            // The message is taken as the Body's first child node; a whitespace node before it
            // would make this cast throw.
            XmlElement poruka = (XmlElement)doc.GetElementsByTagName("Body", Soap).Item(0).FirstChild;
            Assert.Equal(ime, poruka.LocalName);
            Assert.Equal(ns, poruka.NamespaceURI);
            return poruka;
        }

        private static string Tekst(XmlElement poruka, string ime)
        {
            // local-name() ignores namespaces and .// searches all descendants, so the first
            // element with that local name in document order is read. A null result means the
            // element is absent, which the omission tests rely on.
            XmlNode node = poruka.SelectSingleNode(".//*[local-name()='" + ime + "']");
            return node == null ? null : node.InnerText;
        }

        private static void ProvjeriXAdES(XmlDocument racun)
        {
            // Takes the first ds:Signature in the invoice, which must be a child of
            // SignatureInformation, where the signer appended it.
            XmlElement potpis = (XmlElement)racun.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).Item(0);
            Assert.Equal("SignatureInformation", potpis.ParentNode.LocalName);
            // A plain SignedXml is enough here because the SignedProperties are now in the
            // document, where the base id lookup finds them by their Id attribute.
            // CheckSignature() with no key takes the key from the certificate in KeyInfo.
            SignedXml signedXml = new SignedXml(racun);
            signedXml.LoadXml(potpis);
            Assert.Equal("http://uri.etsi.org/01903#SignedProperties", ((Reference)signedXml.SignedInfo.References[1]).Type);
            Assert.True(signedXml.CheckSignature());
        }

        private static void ProvjeriPoslaniRacun(XmlElement poruka)
        {
            XmlDocument racun = new XmlDocument { PreserveWhitespace = true };
            // InvoiceEnvelope holds the invoice as base64 of its UTF-8 bytes; the expected ID is
            // the one held in data/racun.xml.
            racun.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(Tekst(poruka, "InvoiceEnvelope"))));
            Assert.Equal("Invoice", racun.DocumentElement.LocalName);
            Assert.Equal("racun-test-1", Tekst(racun.DocumentElement, "ID"));
            ProvjeriXAdES(racun);
        }

        [Fact]
        public void TestCOM_VracaArgument()
        {
            Assert.Equal("RalvoMex", com.TestCOM("RalvoMex"));
        }

        [Fact]
        public void FinaEchoMsgCOM_PotpisanaEchoPoruka()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaEchoMsgCOM(Certifikat, Zaporka, "12345678901"), "http://fina.hr/eracun/b2b/pki/Echo/v0.1", "EchoMsg");
            // SupplierID is 9934: followed by the number passed in, and Echo carries the fixed
            // text Test.
            Assert.Equal("9934:12345678901", Tekst(poruka, "SupplierID"));
            Assert.Equal("Test", Tekst(poruka, "Echo"));
        }

        [Fact]
        public void FinaSendB2BOutgoingInvoiceMsgCOM_NosiPotpisaniRacun()
        {
            // The arguments are the invoice file, the certificate, the password, the supplier and
            // buyer numbers, then 0001 (which becomes AdditionalBuyerID HR99:0001), an empty
            // argument, and the supplier's invoice number.
            XmlElement poruka = PotpisanaPoruka(com.FinaSendB2BOutgoingInvoiceMsgCOM(Racun, Certifikat, Zaporka, "11111111111", "22222222222", "0001", "", "R-1/2026"),
                "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1", "SendB2BOutgoingInvoiceMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            // 9001 is the MessageType of this call; the reporting variant below writes 9113
            // instead.
            Assert.Equal("9001", Tekst(poruka, "MessageType"));
            Assert.Equal("R-1/2026", Tekst(poruka, "SupplierInvoiceID"));
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("HR99:0001", Tekst(poruka, "AdditionalBuyerID"));
            ProvjeriPoslaniRacun(poruka);
        }

        [Fact]
        public void FinaSendB2BOutgoingInvoiceReportingMsgCOM_NosiPotpisaniRacun()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaSendB2BOutgoingInvoiceReportingMsgCOM(Racun, Certifikat, Zaporka, "11111111111", "22222222222", "0001", "", "R-2/2026"),
                "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1", "SendB2BOutgoingInvoiceReportingMsg");
            // Same kind of arguments as the sending test, but the reporting message writes
            // MessageType 9113.
            Assert.Equal("9113", Tekst(poruka, "MessageType"));
            Assert.Equal("R-2/2026", Tekst(poruka, "SupplierInvoiceID"));
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            ProvjeriPoslaniRacun(poruka);
        }

        [Fact]
        public void FinaGetB2BOutgoingInvoiceStatusMsgCOM_BrojIGodina()
        {
            // The invoice number and year are passed and compared as plain strings.
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BOutgoingInvoiceStatusMsgCOM(Certifikat, Zaporka, "11111111111", "R-1/2026", "2026"),
                "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1", "GetB2BOutgoingInvoiceStatusMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("R-1/2026", Tekst(poruka, "SupplierInvoiceID"));
            Assert.Equal("2026", Tekst(poruka, "InvoiceYear"));
        }

        [Fact]
        public void FinaEchoBuyerMsgCOM_PotpisanaEchoPoruka()
        {
            // The buyer echo message uses its own namespace, without the pki segment of the
            // supplier echo.
            XmlElement poruka = PotpisanaPoruka(com.FinaEchoBuyerMsgCOM(Certifikat, Zaporka, "22222222222"), "http://fina.hr/eracun/b2b/EchoBuyer/v0.1", "EchoBuyerMsg");
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("Test", Tekst(poruka, "Echo"));
        }

        [Fact]
        public void FinaGetB2BIncomingInvoiceListMsgCOM_Razdoblje()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BIncomingInvoiceListMsgCOM(Certifikat, Zaporka, "22222222222", "2026-01-01", "2026-01-31"),
                "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoiceList/v0.1", "GetB2BIncomingInvoiceListMsg");
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("2026-01-01", Tekst(poruka, "From"));
            Assert.Equal("2026-01-31", Tekst(poruka, "To"));
            // The message itself is in the sync namespace, but Filter must be in the shared
            // components namespace.
            Assert.Equal(Komponente, poruka.SelectSingleNode(".//*[local-name()='Filter']").NamespaceURI);
        }

        [Fact]
        public void FinaGetB2BOutgoingInvoiceListMsgCOM_Razdoblje()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BOutgoingInvoiceListMsgCOM(Certifikat, Zaporka, "11111111111", "2026-02-01", "2026-02-28"),
                "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoiceList/v0.1", "GetB2BOutgoingInvoiceListMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("2026-02-01", Tekst(poruka, "From"));
            Assert.Equal("2026-02-28", Tekst(poruka, "To"));
        }

        [Fact]
        public void FinaGetB2BIncomingInvoiceMsgCOM_IdRacuna()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BIncomingInvoiceMsgCOM(Certifikat, Zaporka, "22222222222", "1234567"),
                "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoice/v0.1", "GetB2BIncomingInvoiceMsg");
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("1234567", Tekst(poruka, "InvoiceID"));
        }

        [Fact]
        public void FinaGetB2BOutgoingInvoiceMsgCOM_IdRacuna()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BOutgoingInvoiceMsgCOM(Certifikat, Zaporka, "11111111111", "7654321"),
                "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoice/v0.1", "GetB2BOutgoingInvoiceMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("7654321", Tekst(poruka, "InvoiceID"));
        }

        [Fact]
        public void FinaGetReceiverListMsgCOM_TraziOib()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetReceiverListMsgCOM(Certifikat, Zaporka, "11111111111", "22222222222"),
                "http://fina.hr/eracun/b2b/sync/GetReceiverList/v0.1", "GetReceiverListMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("OIB", Tekst(poruka, "SearchField"));
            // SearchField is fixed to OIB, and SearchValue puts an HR prefix before the searched
            // number.
            Assert.Equal("HR22222222222", Tekst(poruka, "SearchValue"));
        }

        [Fact]
        public void FinaChangeB2BIncomingInvoiceStatusMsgCOM_Status()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaChangeB2BIncomingInvoiceStatusMsgCOM(Certifikat, Zaporka, "22222222222", "1234567", "REJECTED", "N", "Pogrešan iznos"),
                "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1", "ChangeB2BIncomingInvoiceStatusMsg");
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("1234567", Tekst(poruka, "InvoiceID"));
            Assert.Equal("REJECTED", Tekst(poruka, "StatusCode"));
            Assert.Equal("N", Tekst(poruka, "CodeReason"));
            Assert.Equal("Pogrešan iznos", Tekst(poruka, "Note"));
        }

        [Fact]
        public void FinaChangeB2BOutgoingInvoiceStatusMsgCOM_Placanje()
        {
            // With PAYMENT_RECEIVED all three payment values appear; in the RECEIVING_CONFIRMED
            // test the same values are left out.
            XmlElement poruka = PotpisanaPoruka(com.FinaChangeB2BOutgoingInvoiceStatusMsgCOM(Certifikat, Zaporka, "11111111111", "7654321", "PAYMENT_RECEIVED", "2026-12-01", "125.00", "30"),
                "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1", "ChangeB2BOutgoingInvoiceStatusMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("7654321", Tekst(poruka, "InvoiceID"));
            Assert.Equal("PAYMENT_RECEIVED", Tekst(poruka, "StatusCode"));
            Assert.Equal("2026-12-01", Tekst(poruka, "PayedDate"));
            Assert.Equal("125.00", Tekst(poruka, "PayedAmount"));
            Assert.Equal("30", Tekst(poruka, "PaymentMeansCode"));
        }

        [Fact]
        public void FinaGetB2BIncomingInvoiceFiskStatusMsgCOM_IdRacuna()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BIncomingInvoiceFiskStatusMsgCOM(Certifikat, Zaporka, "22222222222", "1234567"),
                "http://fina.hr/eracun/b2b/GetB2BIncomingInvoiceFiskStatus/v0.1", "GetB2BIncomingInvoiceFiskStatusMsg");
            Assert.Equal("9934:22222222222", Tekst(poruka, "BuyerID"));
            Assert.Equal("1234567", Tekst(poruka, "InvoiceID"));
        }

        [Fact]
        public void FinaGetB2BOutgoingInvoiceFiskStatusMsgCOM_IdRacuna()
        {
            XmlElement poruka = PotpisanaPoruka(com.FinaGetB2BOutgoingInvoiceFiskStatusMsgCOM(Certifikat, Zaporka, "11111111111", "7654321"),
                "http://fina.hr/eracun/b2b/GetB2BOutgoingInvoiceFiskStatus/v0.1", "GetB2BOutgoingInvoiceFiskStatusMsg");
            Assert.Equal("9934:11111111111", Tekst(poruka, "SupplierID"));
            Assert.Equal("7654321", Tekst(poruka, "InvoiceID"));
        }

        [Fact]
        public void Fiskalizacija20PotpisiXmlDokumentCertifikatDatoteka_PotpisUPrvomElementuBodyja()
        {
            // A minimal envelope with an empty Header and one request element in the Body.
            string xml = "<soapenv:Envelope xmlns:soapenv=\"" + Soap + "\"><soapenv:Header/><soapenv:Body>"
                + "<f:EvidentirajRacunZahtjev xmlns:f=\"http://example.test/fiskalizacija\"><f:Broj>1</f:Broj></f:EvidentirajRacunZahtjev>"
                + "</soapenv:Body></soapenv:Envelope>";
            XmlDocument doc = Ucitaj(com.Fiskalizacija20PotpisiXmlDokumentCertifikatDatoteka(xml, Certifikat, Zaporka));
            XmlElement zahtjev = (XmlElement)doc.GetElementsByTagName("Body", Soap).Item(0).FirstChild;
            // The signature is expected as the last child of the first Body element, not in the
            // Header; with no whitespace in the input, LastChild is that element.
            XmlElement potpis = (XmlElement)zahtjev.LastChild;
            Assert.Equal("Signature", potpis.LocalName);
            SignedXml signedXml = new SignedXml(doc);
            signedXml.LoadXml(potpis);
            Assert.True(signedXml.CheckSignature());
        }

        [Fact]
        public void CreateInvoiceB64_PotpisaniUblRacun()
        {
            // Loads the same PFX through the static loader directly, without the com instance.
            X509Certificate2 cert = CentralniInformacijskiSustav.DohvatiCertifikat(Certifikat, Zaporka);
            XmlDocument racun = new XmlDocument { PreserveWhitespace = true };
            // CreateInvoiceB64 returns the invoice as base64 of its UTF-8 bytes.
            racun.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(UBLUtils.CreateInvoiceB64(cert))));

            XmlNamespaceManager ns = new XmlNamespaceManager(racun.NameTable);
            ns.AddNamespace("inv", UBLNamespace.Invoice);
            ns.AddNamespace("cac", UBLNamespace.Cac);
            ns.AddNamespace("cbc", UBLNamespace.Cbc);
            ns.AddNamespace("ext", UBLNamespace.Ext);
            ns.AddNamespace("sig", "urn:oasis:names:specification:ubl:schema:xsd:CommonSignatureComponents-2");
            ns.AddNamespace("sac", "urn:oasis:names:specification:ubl:schema:xsd:SignatureAggregateComponents-2");
            Assert.Equal("broj-racuna-0004", racun.SelectSingleNode("/inv:Invoice/cbc:ID", ns).InnerText);
            // A date-only value, as DateType writes it.
            Assert.Equal("2023-09-01", racun.SelectSingleNode("/inv:Invoice/cbc:IssueDate", ns).InnerText);
            XmlElement iznos = (XmlElement)racun.SelectSingleNode("/inv:Invoice/cac:LegalMonetaryTotal/cbc:PayableAmount", ns);
            // Two decimals show the amount was stored with scale 2, and currencyID carries the
            // currency.
            Assert.Equal("125.00", iznos.InnerText);
            Assert.Equal("EUR", iznos.GetAttribute("currencyID"));
            Assert.NotNull(racun.SelectSingleNode("/inv:Invoice/ext:UBLExtensions/ext:UBLExtension/ext:ExtensionContent/sig:UBLDocumentSignatures/sac:SignatureInformation", ns));
            // CustomizationID directly after UBLExtensions, and InvoiceLine last, confirm that the
            // serializer kept the declared order of InvoiceType's fields.
            Assert.Equal("CustomizationID", racun.SelectSingleNode("/inv:Invoice/ext:UBLExtensions/following-sibling::*[1]", ns).LocalName);
            Assert.Equal("InvoiceLine", racun.DocumentElement.LastChild.LocalName);
            ProvjeriXAdES(racun);
        }

        // Pravila na kojima poruke počivaju

        [Fact]
        public void WsPotpis_BodyPromijenjenNakonPotpisa_NeValja()
        {
            XmlDocument doc = Ucitaj(com.FinaEchoMsgCOM(Certifikat, Zaporka, "12345678901"));
            XmlNode echo = doc.GetElementsByTagName("Echo", "http://fina.hr/eracun/b2b/pki/Echo/v0.1").Item(0);
            // Changing text inside the Body after signing changes the Body digest, so the same
            // check must now return false.
            echo.InnerText = "Promijenjeno";
            Assert.False(WsPotpisValja(doc));
        }

        [Fact]
        public void SendB2BOutgoingInvoice_PrazanPrimateljPJ_BezAdditionalBuyerID()
        {
            // An empty value in place of 0001 leaves AdditionalBuyerID out entirely.
            XmlElement poruka = PotpisanaPoruka(com.FinaSendB2BOutgoingInvoiceMsgCOM(Racun, Certifikat, Zaporka, "11111111111", "22222222222", "", "", "R-1/2026"),
                "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1", "SendB2BOutgoingInvoiceMsg");
            Assert.Null(Tekst(poruka, "AdditionalBuyerID"));
        }

        [Fact]
        public void ChangeB2BIncomingInvoiceStatus_PrazniRazlogINapomena_Izostavljeni()
        {
            // An empty reason and note are omitted rather than written as empty elements, so Tekst
            // returns null for both.
            XmlElement poruka = PotpisanaPoruka(com.FinaChangeB2BIncomingInvoiceStatusMsgCOM(Certifikat, Zaporka, "22222222222", "1234567", "APPROVED", "", ""),
                "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1", "ChangeB2BIncomingInvoiceStatusMsg");
            Assert.Equal("APPROVED", Tekst(poruka, "StatusCode"));
            Assert.Null(Tekst(poruka, "CodeReason"));
            Assert.Null(Tekst(poruka, "Note"));
        }

        [Fact]
        public void ChangeB2BOutgoingInvoiceStatus_BezPlacanja_BezPodatakaOPlacanju()
        {
            // The payment date, amount and means code are passed here, but they must not appear
            // for a status without payment.
            XmlElement poruka = PotpisanaPoruka(com.FinaChangeB2BOutgoingInvoiceStatusMsgCOM(Certifikat, Zaporka, "11111111111", "7654321", "RECEIVING_CONFIRMED", "2026-12-01", "125.00", "30"),
                "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1", "ChangeB2BOutgoingInvoiceStatusMsg");
            Assert.Equal("RECEIVING_CONFIRMED", Tekst(poruka, "StatusCode"));
            Assert.Null(Tekst(poruka, "PayedDate"));
            Assert.Null(Tekst(poruka, "PayedAmount"));
            Assert.Null(Tekst(poruka, "PaymentMeansCode"));
        }

        [Fact]
        public void DohvatiCertifikat_NemaDatoteke_NullPogresnaZaporka_Iznimka()
        {
            // A missing file gives null, while an existing file with a wrong password throws;
            // ThrowsAny also accepts subclasses of CryptographicException.
            Assert.Null(CentralniInformacijskiSustav.DohvatiCertifikat(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "nema.pfx"), Zaporka));
            Assert.ThrowsAny<CryptographicException>(() => CentralniInformacijskiSustav.DohvatiCertifikat(Certifikat, "pogresna"));
        }
    }
}
