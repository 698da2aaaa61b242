/*
 * Builds SOAP 1.1 request documents for an e-invoice exchange. A caller first gets an empty
 * envelope from CreateSOAPEnvelope or Fiskalizacija20CreateSOAPEnvelope. It then passes that
 * XmlDocument to one of the message builders, which assembles a message element off-tree, appends
 * it to the envelope's Body and returns the same document instance. The builders that fill the
 * Body start each message with a header from CreateHeaderSupplier or CreateHeaderBuyer, and that
 * header sits inside the message element, not in the SOAP Header, which stays empty. No state is
 * kept between calls, and party identifiers in the headers get the prefix "9934:" before they are
 * written.
 */
using System;
using System.Xml;

namespace RalvoMex.SOAP
{
    /// <summary>
    /// Has no fields. Each method reads and writes only the XmlDocument it is given or creates, so
    /// its output depends only on the arguments plus the fresh GUID placed in each header.
    /// </summary>
    public class SOAPEnvelopeUtils
    {
        /// <summary>
        /// Creates a new document whose root Envelope holds an empty Header followed by Body, all
        /// in the SOAP 1.1 envelope namespace under the prefix soapenv. The message builders later
        /// find Body by local name and namespace, not by prefix.
        /// </summary>
        public static XmlDocument CreateSOAPEnvelope()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Creating elements with a prefix and a namespace makes the serializer emit
            // xmlns:soapenv on the root. Header and Body reuse that declaration because they share
            // both prefix and URI.
            XmlElement envelopeElement = xmlDoc.CreateElement("soapenv", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
            XmlElement headerElement = xmlDoc.CreateElement("soapenv", "Header", "http://schemas.xmlsoap.org/soap/envelope/");
            XmlElement bodyElement = xmlDoc.CreateElement("soapenv", "Body", "http://schemas.xmlsoap.org/soap/envelope/");

            // Append order is document order, so Header is appended before Body to serialize as
            // Header then Body.
            envelopeElement.AppendChild(headerElement);
            envelopeElement.AppendChild(bodyElement);
            // Appending the envelope attaches the whole subtree as the single document element. A
            // second AppendChild of an element at document level would throw
            // InvalidOperationException, because an XmlDocument allows only one root.
            xmlDoc.AppendChild(envelopeElement);

            return xmlDoc;
        }

        /// <summary>
        /// Builds a detached HeaderSupplier element owned by soapEnvelopeDocument and inserts it
        /// nowhere, so the caller must append it; the message builders put it first inside their
        /// message element. The children come out as MessageID, SupplierID, MessageType, then the
        /// optional MessageAttributes.
        /// </summary>
        public static XmlElement CreateHeaderSupplier(XmlDocument soapEnvelopeDocument, string pSupplierId, string pMessageType, string pMessageAttributes)
        {
            // Zaglavlje Poruke
            XmlElement headerSupplierElement = soapEnvelopeDocument.CreateElement("h", "HeaderSupplier", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");

            // The header elements use the shared components namespace under the prefix h, which
            // differs from each message's own namespace. The serializer therefore declares xmlns:h
            // on HeaderSupplier when the document is written.
            XmlElement messageIDElement = soapEnvelopeDocument.CreateElement("h", "MessageID", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // Uses a new GUID on every call in the default "D" format: 36 lowercase hex characters
            // with hyphens, such as 3f2504e0-4f89-11d3-9a0c-0305e82c3301. Two requests built from
            // identical inputs therefore still carry different MessageID values.
            messageIDElement.InnerText = Guid.NewGuid().ToString();
            headerSupplierElement.AppendChild(messageIDElement);

            XmlElement supplierIDElement = soapEnvelopeDocument.CreateElement("h", "SupplierID", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // The ID is written as given, and every caller in this class passes it already
            // prefixed. For example, izdavateljId 12345678901 arrives here as 9934:12345678901.
            supplierIDElement.InnerText = pSupplierId;
            headerSupplierElement.AppendChild(supplierIDElement);

            XmlElement messageTypeElement = soapEnvelopeDocument.CreateElement("h", "MessageType", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // The type code is stored as text exactly as passed; this method does not check it
            // against any list.
            messageTypeElement.InnerText = pMessageType;
            headerSupplierElement.AppendChild(messageTypeElement);

            // Only null omits MessageAttributes; an empty string still yields an empty
            // h:MessageAttributes element. Most callers here pass a literal, so the element is
            // present for them, while the send and reporting builders pass brojRacunaIzdavatelja,
            // which drops the element when it is null.
            if (pMessageAttributes != null)
            {
                XmlElement messageAttributesElement = soapEnvelopeDocument.CreateElement("h", "MessageAttributes", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                messageAttributesElement.InnerText = pMessageAttributes;
                headerSupplierElement.AppendChild(messageAttributesElement);
            }

            return headerSupplierElement;
        }

        /// <summary>
        /// Same shape as CreateHeaderSupplier, but with a HeaderBuyer root and BuyerID in place of
        /// SupplierID. The shared parts (MessageID, MessageType, MessageAttributes) are duplicated,
        /// so a change to them has to be made in both methods.
        /// </summary>
        public static XmlElement CreateHeaderBuyer(XmlDocument soapEnvelopeDocument, string pBuyerId, string pMessageType, string pMessageAttributes)
        {
            // Zaglavlje Poruke
            XmlElement headerBuyerElement = soapEnvelopeDocument.CreateElement("h", "HeaderBuyer", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");

            XmlElement messageIDElement = soapEnvelopeDocument.CreateElement("h", "MessageID", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // As in the supplier header, a fresh GUID is generated on every call, so rebuilding a
            // request never reuses its MessageID.
            messageIDElement.InnerText = Guid.NewGuid().ToString();
            headerBuyerElement.AppendChild(messageIDElement);

            XmlElement buyerIDElement = soapEnvelopeDocument.CreateElement("h", "BuyerID", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            buyerIDElement.InnerText = pBuyerId;
            headerBuyerElement.AppendChild(buyerIDElement);

            XmlElement messageTypeElement = soapEnvelopeDocument.CreateElement("h", "MessageType", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            messageTypeElement.InnerText = pMessageType;
            headerBuyerElement.AppendChild(messageTypeElement);

            // Same null-only rule as the supplier header: an empty string keeps the element, and
            // null drops it.
            if (pMessageAttributes != null)
            {
                XmlElement messageAttributesElement = soapEnvelopeDocument.CreateElement("h", "MessageAttributes", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                messageAttributesElement.InnerText = pMessageAttributes;
                headerBuyerElement.AppendChild(messageAttributesElement);
            }

            return headerBuyerElement;
        }

        /// <summary>
        /// Appends an EchoMsg carrying the fixed text Test to the Body and returns the same
        /// document. Calling it twice on one document leaves two EchoMsg elements in the Body.
        /// </summary>
        public static XmlDocument CreateEchoMsg(XmlDocument soapEnvelopeDocument, string izdavateljId)
        {
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("e", "EchoMsg", "http://fina.hr/eracun/b2b/pki/Echo/v0.1");
            // The type code is the literal 9999 and the attributes the literal "echo poruka", so
            // MessageAttributes is always present here. For example, izdavateljId 12345678901
            // gives SupplierID 9934:12345678901.
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument,
                "9934:" + izdavateljId,
                "9999",
                "echo poruka"));

            // Tijelo Poruke
            XmlElement dataElement = soapEnvelopeDocument.CreateElement("e", "Data", "http://fina.hr/eracun/b2b/pki/Echo/v0.1");
            // The nesting Data > EchoData > Echo is built inside out: the innermost element gets
            // its text, then each level is appended to its parent.
            XmlElement echoDataElement = soapEnvelopeDocument.CreateElement("e", "EchoData", "http://fina.hr/eracun/b2b/pki/Echo/v0.1");

            XmlElement echoElement = soapEnvelopeDocument.CreateElement("e", "Echo", "http://fina.hr/eracun/b2b/pki/Echo/v0.1");
            echoElement.InnerText = "Test";
            echoDataElement.AppendChild(echoElement);

            dataElement.AppendChild(echoDataElement);
            messageElement.AppendChild(dataElement);

            // Body is located by local name and SOAP namespace, so output from either envelope
            // factory works regardless of prefix. If the document has no such element, Item(0)
            // returns null, the as-cast yields null, and AppendChild throws NullReferenceException
            // after the message is fully built.
            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            // The finished message is attached last, so a failure while building leaves the Body
            // unchanged. The nodes created until then stay owned by the document but outside its
            // tree.
            bodyElement.AppendChild(messageElement);

            // Returns the instance that was passed in, not a copy, so the caller's own reference
            // already holds the new message.
            return soapEnvelopeDocument;
        }

        // 1000: Slanje e-Računa
        public static XmlDocument CreateSendB2BInvoiceMsg(XmlDocument soapEnvelopeDocument, string ublB64, string izdavateljId, string primateljId, string primateljPJ, string primateljGLN, string brojRacunaIzdavatelja)
        {
            // Builds the outgoing invoice submission under the soi prefix. The header type code is
            // 9001, and MessageAttributes carries brojRacunaIzdavatelja, the same value later
            // written as SupplierInvoiceID.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("soi", "SendB2BOutgoingInvoiceMsg", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + izdavateljId, "9001", brojRacunaIzdavatelja));

            // Tijelo Poruke
            XmlElement dataElement = soapEnvelopeDocument.CreateElement("soi", "Data", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            // Children are appended in a fixed order: XMLStandard, SpecificationIdentifier,
            // SupplierInvoiceID, BuyerID, the optional AdditionalBuyerID, then InvoiceEnvelope.
            // Reordering the AppendChild calls changes that serialized order.
            XmlElement b2bElement = soapEnvelopeDocument.CreateElement("soi", "B2BOutgoingInvoiceEnvelope", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");

            XmlElement xmlStandardElement = soapEnvelopeDocument.CreateElement("soi", "XMLStandard", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            // XMLStandard and the SpecificationIdentifier below are constants, not parameters.
            // Every invoice sent through this method is declared the same way, whatever ublB64
            // contains, since the method never inspects it.
            xmlStandardElement.InnerText = "UBL";
            b2bElement.AppendChild(xmlStandardElement);

            XmlElement specificationIdentifierElement = soapEnvelopeDocument.CreateElement("soi", "SpecificationIdentifier", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            specificationIdentifierElement.InnerText = "urn:cen.eu:en16931:2017#compliant#urn:mfin.gov.hr:cius-2025:1.0#conformant#urn:mfin.gov.hr:ext-2025:1.0";
            b2bElement.AppendChild(specificationIdentifierElement);

            XmlElement supplierInvoiceIDElement = soapEnvelopeDocument.CreateElement("soi", "SupplierInvoiceID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            // brojRacunaIzdavatelja appears twice in the request: here and in the header's
            // MessageAttributes.
            supplierInvoiceIDElement.InnerText = brojRacunaIzdavatelja;
            b2bElement.AppendChild(supplierInvoiceIDElement);

            XmlElement buyerIDElement = soapEnvelopeDocument.CreateElement("soi", "BuyerID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            // The buyer gets the same 9934: prefix as the header party, so primateljId 98765432109
            // gives 9934:98765432109. Because string concatenation treats null as empty, a null
            // primateljId yields just 9934:.
            buyerIDElement.InnerText = "9934:" + primateljId;
            b2bElement.AppendChild(buyerIDElement);

            // Only the empty string skips AdditionalBuyerID. A null primateljPJ passes this test
            // and, through concatenation, produces HR99: with nothing after it; primateljPJ 12
            // gives HR99:12.
            if (primateljPJ != "")
            {
                XmlElement additionalBuyerElement = soapEnvelopeDocument.CreateElement("soi", "AdditionalBuyerID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
                additionalBuyerElement.InnerText = "HR99:" + primateljPJ;
                b2bElement.AppendChild(additionalBuyerElement);
            }

            XmlElement invoiceEnvelopeElement = soapEnvelopeDocument.CreateElement("soi", "InvoiceEnvelope", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoice/v0.1");
            // ublB64 is written as plain text with no Base64 check. InnerText replaces the content
            // with a single text node, and the serializer escapes markup characters, so the value
            // can never add child elements.
            invoiceEnvelopeElement.InnerText = ublB64;
            b2bElement.AppendChild(invoiceEnvelopeElement);

            dataElement.AppendChild(b2bElement);
            messageElement.AppendChild(dataElement);

            // Same Body lookup and null precondition as in the echo builder; the message becomes
            // the last child of Body.
            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 1012: Slanje Prijave Neispostavljenog e-Računa (Prodavatelj)
        public static XmlDocument CreateSendB2BInvoiceReportingMsg(XmlDocument soapEnvelopeDocument, string ublB64, string izdavateljId, string primateljId, string primateljPJ, string primateljGLN, string brojRacunaIzdavatelja)
        {
            // Reporting variant of the send builder with an identical body layout; only the prefix
            // soir, the namespace and the header type code 9113 differ. Layout changes therefore
            // have to be made in both methods.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("soir", "SendB2BOutgoingInvoiceReportingMsg", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + izdavateljId, "9113", brojRacunaIzdavatelja));

            // Tijelo Poruke
            XmlElement dataElement = soapEnvelopeDocument.CreateElement("soir", "Data", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            XmlElement b2bElement = soapEnvelopeDocument.CreateElement("soir", "B2BOutgoingInvoiceEnvelope", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");

            XmlElement xmlStandardElement = soapEnvelopeDocument.CreateElement("soir", "XMLStandard", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            xmlStandardElement.InnerText = "UBL";
            b2bElement.AppendChild(xmlStandardElement);

            XmlElement specificationIdentifierElement = soapEnvelopeDocument.CreateElement("soir", "SpecificationIdentifier", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            specificationIdentifierElement.InnerText = "urn:cen.eu:en16931:2017#compliant#urn:mfin.gov.hr:cius-2025:1.0#conformant#urn:mfin.gov.hr:ext-2025:1.0";
            b2bElement.AppendChild(specificationIdentifierElement);

            XmlElement supplierInvoiceIDElement = soapEnvelopeDocument.CreateElement("soir", "SupplierInvoiceID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            supplierInvoiceIDElement.InnerText = brojRacunaIzdavatelja;
            b2bElement.AppendChild(supplierInvoiceIDElement);

            XmlElement buyerIDElement = soapEnvelopeDocument.CreateElement("soir", "BuyerID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            buyerIDElement.InnerText = "9934:" + primateljId;
            b2bElement.AppendChild(buyerIDElement);

            // Same rule as in the send builder: an empty string skips the element, and null yields
            // HR99:.
            if (primateljPJ != "")
            {
                XmlElement additionalBuyerElement = soapEnvelopeDocument.CreateElement("soir", "AdditionalBuyerID", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
                additionalBuyerElement.InnerText = "HR99:" + primateljPJ;
                b2bElement.AppendChild(additionalBuyerElement);
            }

            XmlElement invoiceEnvelopeElement = soapEnvelopeDocument.CreateElement("soir", "InvoiceEnvelope", "http://fina.hr/eracun/b2b/pki/SendB2BOutgoingInvoiceReporting/v0.1");
            // As in the send builder, the encoded invoice is the last child, so it follows
            // AdditionalBuyerID whenever that element is present.
            invoiceEnvelopeElement.InnerText = ublB64;
            b2bElement.AppendChild(invoiceEnvelopeElement);

            dataElement.AppendChild(b2bElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 1016: Dohvat statusa primljenog e-Računa (Prodavatelj)
        public static XmlDocument CreateGetB2BOutgoingInvoiceStatusMsg(XmlDocument soapEnvelopeDocument, string izdavateljId, string invoiceId, string invoiceYear)
        {
            // Status query keyed by invoiceId plus invoiceYear. The header type code and
            // MessageAttributes are both 9011, so the attributes element is always present.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("gois", "GetB2BOutgoingInvoiceStatusMsg", "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + izdavateljId, "9011", "9011"));

            // Tijelo Poruke
            XmlElement dataElement = soapEnvelopeDocument.CreateElement("gois", "Data", "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1");
            XmlElement b2bOutgoingInvoiceStatusElement = soapEnvelopeDocument.CreateElement("gois", "B2BOutgoingInvoiceStatus", "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1");

            XmlElement supplierInvoiceIDElement = soapEnvelopeDocument.CreateElement("gois", "SupplierInvoiceID", "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1");
            // SupplierInvoiceID here is the raw invoiceId without the 9934: prefix; in this file
            // only party identifiers get that prefix.
            supplierInvoiceIDElement.InnerText = invoiceId;
            b2bOutgoingInvoiceStatusElement.AppendChild(supplierInvoiceIDElement);

            XmlElement invoiceYearElement = soapEnvelopeDocument.CreateElement("gois", "InvoiceYear", "http://fina.hr/eracun/b2b/pki/GetB2BOutgoingInvoiceStatus/v0.1");
            // invoiceYear is a string, so nothing here checks its range or format; whatever text
            // is passed, such as a four-digit year, is written unchanged.
            invoiceYearElement.InnerText = invoiceYear;
            b2bOutgoingInvoiceStatusElement.AppendChild(invoiceYearElement);

            dataElement.AppendChild(b2bOutgoingInvoiceStatusElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2001: Echo
        public static XmlDocument CreateEchoBuyerMsg(XmlDocument soapEnvelopeDocument, string buyerId)
        {
            // Buyer-side echo with the same structure as CreateEchoMsg, but in its own namespace
            // under prefix eb and with a HeaderBuyer. For example, buyerId 12345678901 becomes
            // BuyerID 9934:12345678901.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("eb", "EchoBuyerMsg", "http://fina.hr/eracun/b2b/EchoBuyer/v0.1");
            messageElement.AppendChild(CreateHeaderBuyer(soapEnvelopeDocument,
                "9934:" + buyerId,
                "9999",
                "echo poruka"));

            // Data > EchoData > Echo with the text Test is built inside out, as in the supplier
            // echo.
            XmlElement dataElement = soapEnvelopeDocument.CreateElement("eb", "Data", "http://fina.hr/eracun/b2b/EchoBuyer/v0.1");
            XmlElement echoDataElement = soapEnvelopeDocument.CreateElement("eb", "EchoData", "http://fina.hr/eracun/b2b/EchoBuyer/v0.1");

            XmlElement echoElement = soapEnvelopeDocument.CreateElement("eb", "Echo", "http://fina.hr/eracun/b2b/EchoBuyer/v0.1");
            echoElement.InnerText = "Test";
            echoDataElement.AppendChild(echoElement);

            dataElement.AppendChild(echoDataElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2006: Dohvat liste primljenih e-Računa
        public static XmlDocument CreateGetB2BIncomingInvoiceListMsg(XmlDocument soapEnvelopeDocument, string buyerId, string filterRazdobljeOd, string filterRazdobljeDo)
        {
            // Incoming invoice list request for a buyer. The header type code and attributes are
            // 9101, and the date range goes under Filter > DateRange > From and To.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("gil", "GetB2BIncomingInvoiceListMsg", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoiceList/v0.1");
            messageElement.AppendChild(CreateHeaderBuyer(soapEnvelopeDocument, "9934:" + buyerId, "9101", "9101"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("gil", "Data", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoiceList/v0.1");
            XmlElement b2bIncomingInvoiceListElement = soapEnvelopeDocument.CreateElement("gil", "B2BIncomingInvoiceList", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoiceList/v0.1");

            // Filter and its descendants use the components namespace but still get the gil
            // prefix, so the serializer redeclares xmlns:gil on Filter. Inside that subtree gil
            // resolves to a different URI than on the message element, so readers must compare
            // namespace URIs, not prefixes.
            XmlElement filterElement = soapEnvelopeDocument.CreateElement("gil", "Filter", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement dateRangeElement = soapEnvelopeDocument.CreateElement("gil", "DateRange", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement fromElement = soapEnvelopeDocument.CreateElement("gil", "From", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // filterRazdobljeOd and filterRazdobljeDo are copied verbatim with no parsing,
            // ordering check or swap. A From later than To is sent exactly as the caller passed
            // it.
            fromElement.InnerText = filterRazdobljeOd;
            dateRangeElement.AppendChild(fromElement);
            XmlElement toElement = soapEnvelopeDocument.CreateElement("gil", "To", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            toElement.InnerText = filterRazdobljeDo;
            dateRangeElement.AppendChild(toElement);
            filterElement.AppendChild(dateRangeElement);
            b2bIncomingInvoiceListElement.AppendChild(filterElement);

            dataElement.AppendChild(b2bIncomingInvoiceListElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2111: Dohvat liste poslanih e-Računa
        public static XmlDocument CreateGetB2BOutgoingInvoiceListMsg(XmlDocument soapEnvelopeDocument, string supplierId, string filterRazdobljeOd, string filterRazdobljeDo)
        {
            // Supplier-side counterpart of the incoming list request, with prefix gol, header code
            // 9105 and the same Filter > DateRange layout.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("gol", "GetB2BOutgoingInvoiceListMsg", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoiceList/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + supplierId, "9105", "9105"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("gol", "Data", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoiceList/v0.1");
            XmlElement b2bOutgoingInvoiceListElement = soapEnvelopeDocument.CreateElement("gol", "B2BOutgoingInvoiceList", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoiceList/v0.1");

            // As in the incoming list, the components-namespace Filter reuses the message prefix,
            // so xmlns:gol is redeclared on it when the document is written.
            XmlElement filterElement = soapEnvelopeDocument.CreateElement("gol", "Filter", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement dateRangeElement = soapEnvelopeDocument.CreateElement("gol", "DateRange", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement fromElement = soapEnvelopeDocument.CreateElement("gol", "From", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            fromElement.InnerText = filterRazdobljeOd;
            dateRangeElement.AppendChild(fromElement);
            XmlElement toElement = soapEnvelopeDocument.CreateElement("gol", "To", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            toElement.InnerText = filterRazdobljeDo;
            dateRangeElement.AppendChild(toElement);
            filterElement.AppendChild(dateRangeElement);
            b2bOutgoingInvoiceListElement.AppendChild(filterElement);

            dataElement.AppendChild(b2bOutgoingInvoiceListElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2013: Dohvat primljenog e-Računa
        public static XmlDocument CreateGetB2BIncomingInvoiceMsg(XmlDocument soapEnvelopeDocument, string buyerId, string invoiceId)
        {
            // Fetches one incoming invoice by invoiceId for a buyer, with header code 9103. The ID
            // is written without any prefix.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("gi", "GetB2BIncomingInvoiceMsg", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoice/v0.1");
            messageElement.AppendChild(CreateHeaderBuyer(soapEnvelopeDocument, "9934:" + buyerId, "9103", "9103"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("gi", "Data", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoice/v0.1");
            XmlElement b2bIncomingInvoiceElement = soapEnvelopeDocument.CreateElement("gi", "B2BIncomingInvoice", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoice/v0.1");

            // InvoiceID stays in the message's own namespace here, unlike the filter elements of
            // the list requests.
            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("gi", "InvoiceID", "http://fina.hr/eracun/b2b/sync/GetB2BIncomingInvoice/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            b2bIncomingInvoiceElement.AppendChild(invoiceIDElement);

            dataElement.AppendChild(b2bIncomingInvoiceElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2113: Dohvat poslanog e-Računa
        public static XmlDocument CreateGetB2BOutgoingInvoiceMsg(XmlDocument soapEnvelopeDocument, string supplierId, string invoiceId)
        {
            // Supplier-side fetch of one outgoing invoice by invoiceId, with header code 9107 and
            // prefix go.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("go", "GetB2BOutgoingInvoiceMsg", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoice/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + supplierId, "9107", "9107"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("go", "Data", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoice/v0.1");
            XmlElement b2bOutgoingInvoiceElement = soapEnvelopeDocument.CreateElement("go", "B2BOutgoingInvoice", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoice/v0.1");

            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("go", "InvoiceID", "http://fina.hr/eracun/b2b/sync/GetB2BOutgoingInvoice/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            b2bOutgoingInvoiceElement.AppendChild(invoiceIDElement);

            dataElement.AppendChild(b2bOutgoingInvoiceElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2220: Dohvat liste primatelja
        public static XmlDocument CreateGetReceiverListMsg(XmlDocument soapEnvelopeDocument, string supplierId, string receiverId)
        {
            // Receiver lookup filtered by a text search; the header type code and attributes are
            // both 50041.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("grl", "GetReceiverListMsg", "http://fina.hr/eracun/b2b/sync/GetReceiverList/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + supplierId, "50041", "50041"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("grl", "Data", "http://fina.hr/eracun/b2b/sync/GetReceiverList/v0.1");
            XmlElement receiverListElement = soapEnvelopeDocument.CreateElement("grl", "ReceiverList", "http://fina.hr/eracun/b2b/sync/GetReceiverList/v0.1");

            XmlElement filterElement = soapEnvelopeDocument.CreateElement("grl", "Filter", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement textSearchElement = soapEnvelopeDocument.CreateElement("grl", "TextSearch", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement searchFieldElement = soapEnvelopeDocument.CreateElement("grl", "SearchField", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // SearchField is fixed to OIB, so only the search value changes between calls.
            searchFieldElement.InnerText = "OIB";
            textSearchElement.AppendChild(searchFieldElement);
            XmlElement searchValueElement = soapEnvelopeDocument.CreateElement("grl", "SearchValue", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // receiverId gets the prefix HR instead of 9934:, so 12345678901 gives HR12345678901.
            // An input that already starts with HR would come out as HRHR followed by the rest.
            searchValueElement.InnerText = "HR" + receiverId;
            textSearchElement.AppendChild(searchValueElement);
            filterElement.AppendChild(textSearchElement);
            receiverListElement.AppendChild(filterElement);

            dataElement.AppendChild(receiverListElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2209: Promjena statusa primljenog e-Računa
        public static XmlDocument CreateChangeB2BIncomingInvoiceStatusMsg(XmlDocument soapEnvelopeDocument, string buyerId, string invoiceId, string invoiceStatusStatusCode, string invoiceStatusCodeReason, string invoiceStatusNote)
        {
            // The buyer changes the status of an incoming invoice, with header code and attributes
            // 107. InvoiceID stays in the message namespace, while InvoiceStatus and its children
            // switch to the components namespace under the same ciis prefix.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("ciis", "ChangeB2BIncomingInvoiceStatusMsg", "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1");
            messageElement.AppendChild(CreateHeaderBuyer(soapEnvelopeDocument, "9934:" + buyerId, "107", "107"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("ciis", "Data", "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1");
            XmlElement b2bIncomingInvoiceStatusElement = soapEnvelopeDocument.CreateElement("ciis", "B2BIncomingInvoiceStatus", "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1");

            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("ciis", "InvoiceID", "http://fina.hr/eracun/b2b/ChangeB2BIncomingInvoiceStatus/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            b2bIncomingInvoiceStatusElement.AppendChild(invoiceIDElement);

            XmlElement invoiceStatusElement = soapEnvelopeDocument.CreateElement("ciis", "InvoiceStatus", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement statusCodeElement = soapEnvelopeDocument.CreateElement("ciis", "StatusCode", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            // StatusCode is written verbatim, and this builder does not check it against any list.
            statusCodeElement.InnerText = invoiceStatusStatusCode;
            invoiceStatusElement.AppendChild(statusCodeElement);
            // CodeReason and Note are each added only when their argument is not the empty string.
            // They are independent, so either, both or neither may follow StatusCode, always in
            // the order CodeReason then Note.
            if (invoiceStatusCodeReason != "")
            {
                XmlElement codeReasonElement = soapEnvelopeDocument.CreateElement("ciis", "CodeReason", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                codeReasonElement.InnerText = invoiceStatusCodeReason;
                invoiceStatusElement.AppendChild(codeReasonElement);
            }
            if (invoiceStatusNote != "")
            {
                XmlElement noteElement = soapEnvelopeDocument.CreateElement("ciis", "Note", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                noteElement.InnerText = invoiceStatusNote;
                invoiceStatusElement.AppendChild(noteElement);
            }
            b2bIncomingInvoiceStatusElement.AppendChild(invoiceStatusElement);

            dataElement.AppendChild(b2bIncomingInvoiceStatusElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2212: Promjena statusa poslanog e-Računa
        public static XmlDocument CreateChangeB2BOutgoingInvoiceStatusMsg(XmlDocument soapEnvelopeDocument, string supplierId, string invoiceId, string invoiceStatusStatusCode, string invoiceStatusPayedDate, string invoiceStatusPayedAmount, string invoiceStatusPaymentMeansCode)
        {
            // The supplier changes the status of an outgoing invoice, with header code 109.
            // InvoiceID is wrapped in FinaInvoice here, whereas in the incoming status change it
            // sits directly under the status element.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("cois", "ChangeB2BOutgoingInvoiceStatusMsg", "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + supplierId, "109", "109"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("cois", "Data", "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1");
            XmlElement b2bOutgoingInvoiceStatusElement = soapEnvelopeDocument.CreateElement("cois", "B2BOutgoingInvoiceStatus", "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1");

            XmlElement finaInvoiceElement = soapEnvelopeDocument.CreateElement("cois", "FinaInvoice", "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1");
            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("cois", "InvoiceID", "http://fina.hr/eracun/b2b/ChangeB2BOutgoingInvoiceStatus/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            finaInvoiceElement.AppendChild(invoiceIDElement);
            b2bOutgoingInvoiceStatusElement.AppendChild(finaInvoiceElement);

            XmlElement outgoingInvoiceStatusElement = soapEnvelopeDocument.CreateElement("cois", "OutgoingInvoiceStatus", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            XmlElement statusCodeElement = soapEnvelopeDocument.CreateElement("cois", "StatusCode", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
            statusCodeElement.InnerText = invoiceStatusStatusCode;
            outgoingInvoiceStatusElement.AppendChild(statusCodeElement);
            // The three payment fields are emitted only when the status code equals
            // PAYMENT_RECEIVED exactly, using ordinal, case-sensitive comparison. Any other code,
            // including payment_received, ignores invoiceStatusPayedDate, invoiceStatusPayedAmount
            // and invoiceStatusPaymentMeansCode.
            if (invoiceStatusStatusCode == "PAYMENT_RECEIVED")
            {
                XmlElement payedDateElement = soapEnvelopeDocument.CreateElement("cois", "PayedDate", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                // Inside this branch the values are not checked for emptiness, so an empty date or
                // amount still produces an empty element. The order is PayedDate, PayedAmount,
                // PaymentMeansCode.
                payedDateElement.InnerText = invoiceStatusPayedDate;
                outgoingInvoiceStatusElement.AppendChild(payedDateElement);
                XmlElement payedAmountElement = soapEnvelopeDocument.CreateElement("cois", "PayedAmount", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                payedAmountElement.InnerText = invoiceStatusPayedAmount;
                outgoingInvoiceStatusElement.AppendChild(payedAmountElement);
                XmlElement paymentMeansCodeElement = soapEnvelopeDocument.CreateElement("cois", "PaymentMeansCode", "http://fina.hr/eracun/b2b/invoicewebservicecomponents/v0.1");
                paymentMeansCodeElement.InnerText = invoiceStatusPaymentMeansCode;
                outgoingInvoiceStatusElement.AppendChild(paymentMeansCodeElement);
            }
            b2bOutgoingInvoiceStatusElement.AppendChild(outgoingInvoiceStatusElement);

            dataElement.AppendChild(b2bOutgoingInvoiceStatusElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2400: Dohvat statusa fiskalizacije primljenog e-Računa
        public static XmlDocument CreateGetB2BIncomingInvoiceFiskStatusMsg(XmlDocument soapEnvelopeDocument, string buyerId, string invoiceId)
        {
            // Buyer-side FiskStatus query for one incoming invoice, with header code 9109 and
            // prefix giifs; the body holds a single unprefixed InvoiceID.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("giifs", "GetB2BIncomingInvoiceFiskStatusMsg", "http://fina.hr/eracun/b2b/GetB2BIncomingInvoiceFiskStatus/v0.1");
            messageElement.AppendChild(CreateHeaderBuyer(soapEnvelopeDocument, "9934:" + buyerId, "9109", "9109"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("giifs", "Data", "http://fina.hr/eracun/b2b/GetB2BIncomingInvoiceFiskStatus/v0.1");
            XmlElement b2bIncomingInvoiceFiskStatusElement = soapEnvelopeDocument.CreateElement("giifs", "B2BIncomingInvoiceFiskStatus", "http://fina.hr/eracun/b2b/GetB2BIncomingInvoiceFiskStatus/v0.1");

            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("giifs", "InvoiceID", "http://fina.hr/eracun/b2b/GetB2BIncomingInvoiceFiskStatus/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            b2bIncomingInvoiceFiskStatusElement.AppendChild(invoiceIDElement);

            dataElement.AppendChild(b2bIncomingInvoiceFiskStatusElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }

        // 2302: Dohvat statusa fiskalizacije poslanog e-Računa
        public static XmlDocument CreateGetB2BOutgoingInvoiceFiskStatusMsg(XmlDocument soapEnvelopeDocument, string supplierId, string invoiceId)
        {
            // Supplier-side counterpart with prefix goifs and header code 9111; the body has the
            // same single-InvoiceID shape.
            XmlElement messageElement = soapEnvelopeDocument.CreateElement("goifs", "GetB2BOutgoingInvoiceFiskStatusMsg", "http://fina.hr/eracun/b2b/GetB2BOutgoingInvoiceFiskStatus/v0.1");
            messageElement.AppendChild(CreateHeaderSupplier(soapEnvelopeDocument, "9934:" + supplierId, "9111", "9111"));

            XmlElement dataElement = soapEnvelopeDocument.CreateElement("goifs", "Data", "http://fina.hr/eracun/b2b/GetB2BOutgoingInvoiceFiskStatus/v0.1");
            XmlElement b2bOutgoingInvoiceFiskStatusElement = soapEnvelopeDocument.CreateElement("goifs", "B2BOutgoingInvoiceFiskStatus", "http://fina.hr/eracun/b2b/GetB2BOutgoingInvoiceFiskStatus/v0.1");

            XmlElement invoiceIDElement = soapEnvelopeDocument.CreateElement("goifs", "InvoiceID", "http://fina.hr/eracun/b2b/GetB2BOutgoingInvoiceFiskStatus/v0.1");
            invoiceIDElement.InnerText = invoiceId;
            b2bOutgoingInvoiceFiskStatusElement.AppendChild(invoiceIDElement);

            dataElement.AppendChild(b2bOutgoingInvoiceFiskStatusElement);
            messageElement.AppendChild(dataElement);

            XmlElement bodyElement = soapEnvelopeDocument.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/").Item(0) as XmlElement;
            bodyElement.AppendChild(messageElement);

            return soapEnvelopeDocument;
        }


        /// <summary>
        /// Alternative envelope factory: Envelope and Body use the prefix S and Header uses
        /// SOAP-ENV, all bound to the same SOAP 1.1 namespace. Namespace-aware code, including the
        /// Body lookup in the message builders, therefore treats the result like the output of
        /// CreateSOAPEnvelope.
        /// </summary>
        public static XmlDocument Fiskalizacija20CreateSOAPEnvelope()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement envelopeElement = xmlDoc.CreateElement("S", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
            // Because this prefix differs from the root's, the serializer adds an xmlns:SOAP-ENV
            // declaration on Header for the same URI; the element's namespace stays the same.
            XmlElement headerElement = xmlDoc.CreateElement("SOAP-ENV", "Header", "http://schemas.xmlsoap.org/soap/envelope/");
            XmlElement bodyElement = xmlDoc.CreateElement("S", "Body", "http://schemas.xmlsoap.org/soap/envelope/");

            envelopeElement.AppendChild(headerElement);
            envelopeElement.AppendChild(bodyElement);
            xmlDoc.AppendChild(envelopeElement);

            return xmlDoc;
        }

        public static XmlDocument CreateFiskalizacija20Msg(XmlDocument soapEnvelopeDocument, string ublB64)
        {
            return soapEnvelopeDocument;
        }
    }
}
