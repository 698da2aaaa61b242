/*
 * Builds one fixed sample UBL invoice as an InvoiceType object graph, serializes it to XML, has it
 * signed and returns the signed bytes as Base64. Every invoice value is a literal in the code; the
 * caller supplies only the certificate, which goes straight to UBLSignerXAdES.SignUBLDocument. The
 * graph is filled section by section, then XmlSerializer writes it with the cac, cbc, ext, sig and
 * sac prefixes into a MemoryStream, which is rewound and loaded into an XmlDocument before
 * signing. The totals, the tax subtotal and the single invoice line are kept consistent by hand,
 * so changing one amount means changing the related ones too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace RalvoMex.UBL
{
    /// <summary>
    /// Has no fields, so each call to CreateInvoiceB64 builds a fresh, independent document.
    /// </summary>
    public class UBLUtils
    {
        /// <summary>
        /// signingCert is not checked here and is used only in the final signing call, after the
        /// whole invoice has been built and serialized.
        /// </summary>
        public static string CreateInvoiceB64(X509Certificate2 signingCert)
        {
            InvoiceType ir = new InvoiceType();
            List<UBLExtensionType> uble = new List<UBLExtensionType>();
            UBLExtensionType ubl = new UBLExtensionType();
            // docSIG serves only to create the extension elements below; it is never serialized or
            // returned itself.
            XmlDocument docSIG = new XmlDocument();

            // Create the first element
            XmlElement extEl = docSIG.CreateElement("sig", "UBLDocumentSignatures", "urn:oasis:names:specification:ubl:schema:xsd:CommonSignatureComponents-2");
            // SignatureInformation gets no attributes or children here, so the serialized invoice
            // carries it empty inside UBLDocumentSignatures within the single UBL extension.
            XmlElement signInfoEl = docSIG.CreateElement("sac", "SignatureInformation", "urn:oasis:names:specification:ubl:schema:xsd:SignatureAggregateComponents-2");

            extEl.AppendChild(signInfoEl);

            // ExtensionContent takes the raw element, which XmlSerializer writes out as XML with
            // the element's own namespace.
            ubl.ExtensionContent = extEl;
            uble.Add(ubl);

            ir.UBLExtensions = uble.ToArray();

            //Text zapis koji ne može u API
            List<NoteType> notes = new List<NoteType>();
            NoteType note = new NoteType();
            note.Value = "napomena";
            // This one-note array is replaced later: ToArray takes a snapshot, so notes added
            // afterwards only reach the invoice when Note is assigned again.
            notes.Add(note); ir.Note = notes.ToArray();

            //1. Specifikacija
            CustomizationIDType customizationid = new CustomizationIDType();
            //Verzija specifikacije 1.0
            customizationid.Value = "urn:cen.eu:en16931:2017#compliant#urn:mfin.gov.hr:cius-2025:1.0#conformant#urn:mfin.gov.hr:ext-2025:1.0";
            ir.CustomizationID = customizationid;

            //2. Primjena
            ProfileIDType profileid = new ProfileIDType();
            profileid.Value = "P1";
            ir.ProfileID = profileid;

            //3. Broj e-računa
            IDType id = new IDType();
            id.Value = "broj-racuna-0004";
            ir.ID = id;

            //4. Datum izdavanja
            IssueDateType issuedate = new IssueDateType();
            issuedate.Value = Convert.ToDateTime("2023-09-01"); ir.IssueDate = issuedate;

            //5. Šifra vrste dokumenta
            InvoiceTypeCodeType invoicetypecode = new InvoiceTypeCodeType();
            //380 - ostale opcije: https://www.datypic.com/sc/ubl23/e-InvoiceTypeCode.html 
            invoicetypecode.Value = "380";
            ir.InvoiceTypeCode = invoicetypecode;

            //6. Šifra valute
            DocumentCurrencyCodeType documentcurrency = new DocumentCurrencyCodeType();
            documentcurrency.Value = "EUR";
            ir.DocumentCurrencyCode = documentcurrency;

            //7. Broj narudžbe
            OrderReferenceType orderreference = new OrderReferenceType();
            IDType orderid = new IDType();
            orderid.Value = "narudzba-0001"; orderreference.ID = orderid;
            ir.OrderReference = orderreference;

            //8. Vezani dokumenti
            DocumentReferenceType[] docref = new DocumentReferenceType[1];
            DocumentReferenceType dcr = new DocumentReferenceType();
            IDType did = new IDType();
            did.Value = "prilog-0001";
            dcr.ID = did;
            AttachmentType at = new AttachmentType();
            EmbeddedDocumentBinaryObjectType emb = new EmbeddedDocumentBinaryObjectType();
            // XmlSerializer writes a byte array as Base64 text, so the attachment appears encoded
            // in the XML; the bytes here are the UTF-8 encoding of a short text.
            emb.filename = "obračun.pdf"; emb.mimeCode = "application/pdf"; emb.Value = Encoding.UTF8.GetBytes("bezvezni string za byte array");
            at.EmbeddedDocumentBinaryObject = emb;
            // AdditionalDocumentReference is sized for exactly one reference; adding another
            // attachment means enlarging docref before assigning it.
            dcr.Attachment = at; docref[0] = dcr; ir.AdditionalDocumentReference = docref;

            //8a. Vrijeme izdavanja
            note = new NoteType(); note.Value = "Vrijeme izdavanja: 15:41:12";
            notes.Add(note);
            note = new NoteType(); note.Value = "Oznaka operatera: operater1";
            notes.Add(note);
            note = new NoteType(); note.Value = "Napomena na računu";
            notes.Add(note);
            // Reassigning Note here is what makes the three new notes visible. The final array
            // holds four notes in insertion order, starting with the one added at the top.
            ir.Note = notes.ToArray();

            //9.1 Datum PDV-a
            TaxPointDateType taxDate = new TaxPointDateType();
            taxDate.Value = Convert.ToDateTime("2023-09-01"); ir.TaxPointDate = taxDate;

            //9.2 Datum dospijeća
            DueDateType dueDate = new DueDateType();
            dueDate.Value = Convert.ToDateTime("2023-10-01");
            ir.DueDate = dueDate;

            //10. Podaci o prodavatelju
            SupplierPartyType supplierParty = new SupplierPartyType();
            PartyType supplierpt = new PartyType();
            // The same digit string appears three times for the seller: as the endpoint value with
            // schemeID 9934, as the party identification written as scheme, colon, number ("9934"
            // + ":" + "42523247815"), and, prefixed with HR, as the tax company ID. All three must
            // change together.
            EndpointIDType supplierpref = new EndpointIDType(); supplierpref.Value = "42523247815"; supplierpref.schemeID = "9934";
            supplierpt.EndpointID = supplierpref;
            PartyIdentificationType[] supplierPartyIden = new PartyIdentificationType[1]; PartyIdentificationType suppPartyId = new PartyIdentificationType();
            IDType suppId = new IDType(); suppId.Value = "9934:42523247815"; suppPartyId.ID = suppId; supplierPartyIden[0] = suppPartyId;
            supplierpt.PartyIdentification = supplierPartyIden;

            // The legal-entity, tax-scheme and identification collections are each one-element
            // arrays, filled in place after allocation.
            PartyLegalEntityType[] supplierLE = new PartyLegalEntityType[1]; supplierLE[0] = new PartyLegalEntityType();
            RegistrationNameType supplierRegName = new RegistrationNameType(); supplierRegName.Value = "Firma d.o.o.";
            CompanyIDType companyId = new CompanyIDType(); companyId.Value = "12354521";
            supplierLE[0].RegistrationName = supplierRegName; supplierLE[0].CompanyID = companyId;
            CompanyLegalFormType companylegalform = new CompanyLegalFormType(); companylegalform.Value = "Firma d.o.o., osnovana na trgovačkom sudu u Zagrebu, temeljni kapital 20.000 EUR, osnivači........."; supplierLE[0].CompanyLegalForm = companylegalform;
            supplierpt.PartyLegalEntity = supplierLE;

            // The tax CompanyID carries the same HR prefix that the address uses as its country
            // identification code, followed by the endpoint digits.
            PartyTaxSchemeType[] supplierpd = new PartyTaxSchemeType[1]; supplierpd[0] = new PartyTaxSchemeType();
            CompanyIDType compId = new CompanyIDType();
            TaxSchemeType taxscheme = new TaxSchemeType();
            IDType taxschemeID = new IDType();
            compId.Value = "HR42523247815"; supplierpd[0].CompanyID = compId;
            taxschemeID.Value = "VAT"; taxscheme.ID = taxschemeID;
            supplierpd[0].TaxScheme = taxscheme;
            supplierpt.PartyTaxScheme = supplierpd;

            // The seller address fills StreetName, AdditionalStreetName, a single free-text
            // AddressLine repeating street, postcode and city, PostalZone, CityName and Country.
            AddressType saddr = new AddressType();
            StreetNameType sstreet = new StreetNameType(); sstreet.Value = "Ulica 23"; saddr.StreetName = sstreet;
            AdditionalStreetNameType sastreet = new AdditionalStreetNameType(); sastreet.Value = "odvojak 2"; saddr.AdditionalStreetName = sastreet;
            AddressLineType[] saddrline = new AddressLineType[1]; AddressLineType sAddrLine = new AddressLineType(); LineType sline = new LineType(); sline.Value = "Ulica 23, 10000 Zagreb";
            sAddrLine.Line = sline; saddrline[0] = sAddrLine; saddr.AddressLine = saddrline;
            PostalZoneType spostcode = new PostalZoneType(); spostcode.Value = "10000"; saddr.PostalZone = spostcode;
            CityNameType scity = new CityNameType(); scity.Value = "Zagreb"; saddr.CityName = scity;
            CountryType scountry = new CountryType(); IdentificationCodeType scountrycode = new IdentificationCodeType(); scountrycode.Value = "HR";
            scountry.IdentificationCode = scountrycode; saddr.Country = scountry;
            supplierpt.PostalAddress = saddr;
            // NameType1 is the name type used both for this contact and for the item name further
            // down.
            ContactType scont = new ContactType(); NameType1 scontactname = new NameType1(); scontactname.Value = "Ime prezime"; scont.Name = scontactname;
            supplierpt.Contact = scont;

            supplierParty.Party = supplierpt;
            ir.AccountingSupplierParty = supplierParty;

            //11. Podaci o kupcu
            CustomerPartyType buyerParty = new CustomerPartyType();
            // The buyer follows the seller's structure and keeps the same digit-string coupling
            // between EndpointID, PartyIdentification and tax CompanyID. It has no
            // CompanyLegalForm, AdditionalStreetName or Contact.
            PartyType buyerpt = new PartyType();
            EndpointIDType buyerpref = new EndpointIDType(); buyerpref.Value = "42889250808"; buyerpref.schemeID = "9934";
            buyerpt.EndpointID = buyerpref;
            PartyIdentificationType[] buyerPartyIden = new PartyIdentificationType[1]; PartyIdentificationType buyPartyId = new PartyIdentificationType();
            IDType buyId = new IDType(); buyId.Value = "9934:42889250808"; buyPartyId.ID = buyId; buyerPartyIden[0] = buyPartyId;
            buyerpt.PartyIdentification = buyerPartyIden;

            PartyLegalEntityType[] buyerLE = new PartyLegalEntityType[1]; buyerLE[0] = new PartyLegalEntityType();
            RegistrationNameType buyerRegName = new RegistrationNameType(); buyerRegName.Value = "Mica maca d.o.o.";
            CompanyIDType buyercompanyId = new CompanyIDType(); buyercompanyId.Value = "123456";
            buyerLE[0].RegistrationName = buyerRegName; buyerLE[0].CompanyID = buyercompanyId;
            buyerpt.PartyLegalEntity = buyerLE;

            PartyTaxSchemeType[] buyerpd = new PartyTaxSchemeType[1]; buyerpd[0] = new PartyTaxSchemeType();
            CompanyIDType buyercompId = new CompanyIDType();
            TaxSchemeType buyertaxscheme = new TaxSchemeType();
            IDType buyertaxschemeID = new IDType();
            buyercompId.Value = "HR42889250808"; buyerpd[0].CompanyID = buyercompId;
            buyertaxschemeID.Value = "VAT"; buyertaxscheme.ID = buyertaxschemeID;
            buyerpd[0].TaxScheme = buyertaxscheme;
            buyerpt.PartyTaxScheme = buyerpd;
            AddressType baddr = new AddressType();
            StreetNameType bstreet = new StreetNameType(); bstreet.Value = "Ulica grada Vukovara 70"; baddr.StreetName = bstreet;
            AddressLineType[] baddrline = new AddressLineType[1]; AddressLineType bAddrLine = new AddressLineType(); LineType bline = new LineType(); bline.Value = "Ulica grada Vukovara 70, 10000 Zagreb";
            bAddrLine.Line = bline; baddrline[0] = bAddrLine; baddr.AddressLine = baddrline;
            PostalZoneType bpostcode = new PostalZoneType(); bpostcode.Value = "10000"; baddr.PostalZone = bpostcode;
            CityNameType bcity = new CityNameType(); bcity.Value = "Zagreb"; baddr.CityName = bcity;
            CountryType bcountry = new CountryType(); IdentificationCodeType bcountrycode = new IdentificationCodeType(); bcountrycode.Value = "HR";
            bcountry.IdentificationCode = bcountrycode; baddr.Country = bcountry;
            buyerpt.PostalAddress = baddr;

            buyerParty.Party = buyerpt;
            ir.AccountingCustomerParty = buyerParty;

            //12. Podaci o plaćanju

            PaymentMeansType paym = new PaymentMeansType();
            // Payment means carries one PaymentID, one InstructionNote and the payee account, and
            // is wrapped in a one-element array at the end of this section.
            PaymentMeansCodeType pmc = new PaymentMeansCodeType(); pmc.Value = "30";
            paym.PaymentMeansCode = pmc;
            PaymentIDType[] paymid = new PaymentIDType[1]; paymid[0] = new PaymentIDType(); paymid[0].Value = "HR00 123455587-554";
            paym.PaymentID = paymid;

            InstructionNoteType[] instructionNote = new InstructionNoteType[1]; instructionNote[0] = new InstructionNoteType();
            instructionNote[0].Value = "Opis plaćanja, plaćanje po računu.....";
            paym.InstructionNote = instructionNote;
            FinancialAccountType fin = new FinancialAccountType();
            IDType finid = new IDType(); finid.Value = "HR4223900011100017042";
            fin.ID = finid;
            paym.PayeeFinancialAccount = fin;
            ir.PaymentMeans = new PaymentMeansType[] { paym };

            TaxTotalType tt = new TaxTotalType();
            // The document-level tax amount must equal the sum of the subtotal tax amounts; with
            // one subtotal it is 25.00, matching the value set on the subtotal below.
            TaxAmountType ta = new TaxAmountType(); ta.Value = 25.00M; ta.currencyID = "EUR"; tt.TaxAmount = ta;

            TaxSubtotalType[] tst = new TaxSubtotalType[1];

            TaxSubtotalType tst1 = new TaxSubtotalType();
            TaxableAmountType tstta = new TaxableAmountType();
            // The taxable amount of 100.00 matches the line extension amount of the only invoice
            // line and the tax-exclusive total.
            tstta.currencyID = "EUR"; tstta.Value = 100.00M; tst1.TaxableAmount = tstta;
            TaxAmountType tstta2 = new TaxAmountType();
            tstta2.currencyID = "EUR"; tstta2.Value = 25.00M; tst1.TaxAmount = tstta2;
            TaxCategoryType tstc1 = new TaxCategoryType();
            IDType tstc1nid = new IDType(); tstc1nid.Value = "S";
            // Percent is a percentage, not a fraction: 100.00 × 25.00 / 100 gives the 25.00 tax
            // amount set above.
            PercentType1 tstc1p = new PercentType1(); tstc1p.Value = 25.00M; tstc1.Percent = tstc1p;
            TaxSchemeType tstc1ts = new TaxSchemeType(); IDType tstc1tsid = new IDType();
            tstc1tsid.Value = "VAT";
            tstc1ts.ID = tstc1tsid;
            // The category's ID and scheme are attached only after all parts are built; order does
            // not matter because the objects are linked by reference.
            tstc1.ID = tstc1nid; tstc1.TaxScheme = tstc1ts;
            tst1.TaxCategory = tstc1;

            tst[0] = tst1;
            tt.TaxSubtotal = tst;
            ir.TaxTotal = new TaxTotalType[] { tt };

            // Totals trace as follows: LineExtensionAmount 100.00 is the sum of the one line,
            // TaxExclusiveAmount is the same 100.00, TaxInclusiveAmount is 100.00 + 25.00 =
            // 125.00, and PayableAmount is also 125.00 because no prepaid or rounding amounts are
            // set.
            MonetaryTotalType lmt = new MonetaryTotalType();
            LineExtensionAmountType lea = new LineExtensionAmountType();
            lea.currencyID = "EUR"; lea.Value = 100.00M; lmt.LineExtensionAmount = lea;

            TaxExclusiveAmountType tex = new TaxExclusiveAmountType();
            tex.currencyID = "EUR"; tex.Value = 100.00M; lmt.TaxExclusiveAmount = tex;

            TaxInclusiveAmountType tin = new TaxInclusiveAmountType();
            tin.currencyID = "EUR"; tin.Value = 125.00M; lmt.TaxInclusiveAmount = tin;

            PayableAmountType pay = new PayableAmountType();
            pay.currencyID = "EUR"; pay.Value = 125.00M; lmt.PayableAmount = pay;

            ir.LegalMonetaryTotal = lmt;

            InvoiceLineType[] inv = new InvoiceLineType[1];
            InvoiceLineType invl = new InvoiceLineType();
            IDType invlId = new IDType(); invlId.Value = "1";
            invl.ID = invlId;
            InvoicedQuantityType ivd = new InvoicedQuantityType();
            // Quantity and base quantity share unitCode H87, so the line amount is 2 × 50.00 / 1 =
            // 100.00, the value set on the line just below.
            ivd.unitCode = "H87"; ivd.Value = 2M;
            invl.InvoicedQuantity = ivd;

            LineExtensionAmountType lead = new LineExtensionAmountType();
            lead.currencyID = "EUR"; lead.Value = 100.00M;
            invl.LineExtensionAmount = lead;

            ItemType item = new ItemType();
            NameType1 artname = new NameType1(); artname.Value = "Artikl 1";
            item.Name = artname;

            DescriptionType desc = new DescriptionType(); desc.Value = "Opis artikla";
            item.Description = new DescriptionType[] { desc };

            ItemIdentificationType iditem = new ItemIdentificationType();
            IDType itemid = new IDType(); itemid.Value = "sifra-artikla-001";

            iditem.ID = itemid;
            item.SellersItemIdentification = iditem;

            // The item's tax category repeats the subtotal's ID, percent and scheme as separate
            // objects, so a rate change must be made in both places.
            TaxCategoryType itc = new TaxCategoryType();
            IDType itcid = new IDType(); itcid.Value = "S";
            PercentType1 itcp = new PercentType1(); itcp.Value = 25.00M;
            TaxSchemeType itcts = new TaxSchemeType();
            IDType itctsid = new IDType(); itctsid.Value = "VAT";
            itc.ID = itcid; itc.Percent = itcp; itcts.ID = itctsid; itc.TaxScheme = itcts;
            item.ClassifiedTaxCategory = new TaxCategoryType[] { itc };
            invl.Item = item;

            // PriceAmount applies per BaseQuantity; with a base quantity of 1 the price is per
            // single unit.
            PriceType pric = new PriceType();
            PriceAmountType pam = new PriceAmountType(); pam.currencyID = "EUR";
            pam.Value = 50.00M;
            pric.PriceAmount = pam;
            BaseQuantityType pbq = new BaseQuantityType();
            pbq.unitCode = "H87";
            pbq.Value = 1M;
            pric.BaseQuantity = pbq;
            invl.Price = pric;
            inv[0] = invl;

            ir.InvoiceLine = inv;

            // The sig and sac URIs match those used to create the extension elements, so those
            // elements are written with these root-level prefixes.
            XmlSerializerNamespaces xns = new XmlSerializerNamespaces();

            xns.Add("cac", "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2");
            xns.Add("cbc", "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2");
            xns.Add("ext", "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2");
            xns.Add("sig", "urn:oasis:names:specification:ubl:schema:xsd:CommonSignatureComponents-2");
            xns.Add("sac", "urn:oasis:names:specification:ubl:schema:xsd:SignatureAggregateComponents-2");

            XmlSerializer xsSubmit = new XmlSerializer(typeof(InvoiceType));
            MemoryStream memStream = new MemoryStream();

            // Serialize leaves the stream position at the end of the written XML.
            xsSubmit.Serialize(memStream, ir, xns);

            XmlDocument xdoc = new XmlDocument();

            // Without rewinding, Load would start reading at the end of the stream and find no
            // document.
            memStream.Seek(0, SeekOrigin.Begin);
            // PreserveWhitespace keeps its default of false, so the signer receives the document
            // as loaded rather than the exact serialized bytes.
            xdoc.Load(memStream);

            UBLSignerXAdES ublx = new UBLSignerXAdES();
            // SignUBLDocument receives the loaded document and the caller's certificate and
            // returns bytes, which are Base64-encoded into the returned string.
            return Convert.ToBase64String(ublx.SignUBLDocument(xdoc, signingCert));
        }
    }
}
