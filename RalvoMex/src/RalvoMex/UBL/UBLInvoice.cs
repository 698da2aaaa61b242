/*
 * Describes, as XmlSerializer classes, the part of a UBL 2.1 Invoice that gets written.
 * InvoiceType is the root, the cac classes are aggregates that nest other elements, and the cbc
 * classes carry one value as element text, with currencyID, unitCode, schemeID or attachment data
 * as attributes. Element names come from the field names or the names given in XmlElement.
 * Namespaces come from each class's XmlType or from the XmlElement on the field. The many empty
 * subclasses only give each field its own type over a shared content shape: text, date, amount or
 * quantity.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RalvoMex.UBL
{
    /// <summary>
    /// UBL 2.1 namespaces of the invoice classes below.
    /// </summary>
    public static class UBLNamespace
    {
        /// <summary>
        /// Only the root Invoice element is in this namespace; every InvoiceType field names Cbc,
        /// Cac or Ext explicitly.
        /// </summary>
        public const string Invoice = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        public const string Cac = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string Cbc = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string Ext = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
    }

    /// <summary>
    /// UBL 2.1 Invoice, named as xsd.exe names the schema's types and holding only the members
    /// UBLUtils sets. XmlSerializer writes the fields in the order they are declared, which is the
    /// order of the schema's sequences, so a new field goes in at its place in the sequence.
    /// </summary>
    [XmlType(Namespace = UBLNamespace.Invoice)]
    [XmlRoot("Invoice", Namespace = UBLNamespace.Invoice, IsNullable = false)]
    public class InvoiceType
    {
        /// <summary>
        /// XmlArray writes one ext:UBLExtensions wrapper with an ext:UBLExtension child for each
        /// array item, and a null array writes no wrapper. It is declared first because the schema
        /// puts UBLExtensions before CustomizationID.
        /// </summary>
        [XmlArray(Namespace = UBLNamespace.Ext)]
        [XmlArrayItem("UBLExtension", Namespace = UBLNamespace.Ext, IsNullable = false)]
        public UBLExtensionType[] UBLExtensions;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public CustomizationIDType CustomizationID;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public ProfileIDType ProfileID;
        /// <summary>
        /// cbc:ID, which the tests read back at /Invoice/cbc:ID.
        /// </summary>
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IssueDateType IssueDate;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public DueDateType DueDate;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public InvoiceTypeCodeType InvoiceTypeCode;
        /// <summary>
        /// XmlElement on an array writes each item as a repeated cbc:Note sibling with no wrapper
        /// element, and a null or empty array writes none. The same holds for the other array
        /// fields below.
        /// </summary>
        [XmlElement("Note", Namespace = UBLNamespace.Cbc)] public NoteType[] Note;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxPointDateType TaxPointDate;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public DocumentCurrencyCodeType DocumentCurrencyCode;
        [XmlElement(Namespace = UBLNamespace.Cac)] public OrderReferenceType OrderReference;
        [XmlElement("AdditionalDocumentReference", Namespace = UBLNamespace.Cac)] public DocumentReferenceType[] AdditionalDocumentReference;
        [XmlElement(Namespace = UBLNamespace.Cac)] public SupplierPartyType AccountingSupplierParty;
        [XmlElement(Namespace = UBLNamespace.Cac)] public CustomerPartyType AccountingCustomerParty;
        [XmlElement("PaymentMeans", Namespace = UBLNamespace.Cac)] public PaymentMeansType[] PaymentMeans;
        [XmlElement("TaxTotal", Namespace = UBLNamespace.Cac)] public TaxTotalType[] TaxTotal;
        [XmlElement(Namespace = UBLNamespace.Cac)] public MonetaryTotalType LegalMonetaryTotal;
        /// <summary>
        /// Last field, so the InvoiceLine elements close the invoice; the tests check that the
        /// document element's last child is an InvoiceLine.
        /// </summary>
        [XmlElement("InvoiceLine", Namespace = UBLNamespace.Cac)] public InvoiceLineType[] InvoiceLine;
    }

    /// <summary>
    /// ExtensionContent is written as an element that holds the XmlElement it is given.
    /// </summary>
    [XmlType(Namespace = UBLNamespace.Ext)]
    public class UBLExtensionType
    {
        /// <summary>
        /// The signer appends its signature to the first sac:SignatureInformation in the document,
        /// so the element given here must hold an empty SignatureInformation before signing.
        /// </summary>
        public XmlElement ExtensionContent;
    }

    // Agregatne komponente (cac)

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class OrderReferenceType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class DocumentReferenceType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
        /// <summary>
        /// A field with no namespace in its XmlElement takes the namespace of its class's XmlType,
        /// so Attachment is written in the cac namespace.
        /// </summary>
        public AttachmentType Attachment;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class AttachmentType
    {
        /// <summary>
        /// Holds the file's bytes together with its mimeCode and filename, written as base64
        /// element text.
        /// </summary>
        [XmlElement(Namespace = UBLNamespace.Cbc)] public EmbeddedDocumentBinaryObjectType EmbeddedDocumentBinaryObject;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class SupplierPartyType
    {
        public PartyType Party;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class CustomerPartyType
    {
        public PartyType Party;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PartyType
    {
        /// <summary>
        /// Written as cbc:EndpointID, with an unqualified schemeID attribute beside the text.
        /// </summary>
        [XmlElement(Namespace = UBLNamespace.Cbc)] public EndpointIDType EndpointID;
        /// <summary>
        /// PartyIdentification, PartyTaxScheme and PartyLegalEntity repeat as cac siblings in this
        /// order, between EndpointID and Contact.
        /// </summary>
        [XmlElement("PartyIdentification")] public PartyIdentificationType[] PartyIdentification;
        public AddressType PostalAddress;
        [XmlElement("PartyTaxScheme")] public PartyTaxSchemeType[] PartyTaxScheme;
        [XmlElement("PartyLegalEntity")] public PartyLegalEntityType[] PartyLegalEntity;
        public ContactType Contact;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PartyIdentificationType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class AddressType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public StreetNameType StreetName;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public AdditionalStreetNameType AdditionalStreetName;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public CityNameType CityName;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public PostalZoneType PostalZone;
        [XmlElement("AddressLine")] public AddressLineType[] AddressLine;
        public CountryType Country;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class AddressLineType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public LineType Line;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class CountryType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IdentificationCodeType IdentificationCode;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PartyTaxSchemeType
    {
        /// <summary>
        /// CompanyIDType is shared with PartyLegalEntityType, so both write a cbc:CompanyID with
        /// text only.
        /// </summary>
        [XmlElement(Namespace = UBLNamespace.Cbc)] public CompanyIDType CompanyID;
        public TaxSchemeType TaxScheme;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class TaxSchemeType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PartyLegalEntityType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public RegistrationNameType RegistrationName;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public CompanyIDType CompanyID;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public CompanyLegalFormType CompanyLegalForm;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class ContactType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public NameType1 Name;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PaymentMeansType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public PaymentMeansCodeType PaymentMeansCode;
        [XmlElement("InstructionNote", Namespace = UBLNamespace.Cbc)] public InstructionNoteType[] InstructionNote;
        [XmlElement("PaymentID", Namespace = UBLNamespace.Cbc)] public PaymentIDType[] PaymentID;
        /// <summary>
        /// cac:PayeeFinancialAccount holding the account id as cbc:ID.
        /// </summary>
        public FinancialAccountType PayeeFinancialAccount;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class FinancialAccountType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class TaxTotalType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxAmountType TaxAmount;
        /// <summary>
        /// Each TaxSubtotal follows the total TaxAmount as a repeated cac sibling.
        /// </summary>
        [XmlElement("TaxSubtotal")] public TaxSubtotalType[] TaxSubtotal;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class TaxSubtotalType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxableAmountType TaxableAmount;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxAmountType TaxAmount;
        public TaxCategoryType TaxCategory;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class TaxCategoryType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public PercentType1 Percent;
        public TaxSchemeType TaxScheme;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class MonetaryTotalType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public LineExtensionAmountType LineExtensionAmount;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxExclusiveAmountType TaxExclusiveAmount;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public TaxInclusiveAmountType TaxInclusiveAmount;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public PayableAmountType PayableAmount;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class InvoiceLineType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public InvoicedQuantityType InvoicedQuantity;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public LineExtensionAmountType LineExtensionAmount;
        public ItemType Item;
        public PriceType Price;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class ItemType
    {
        [XmlElement("Description", Namespace = UBLNamespace.Cbc)] public DescriptionType[] Description;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public NameType1 Name;
        public ItemIdentificationType SellersItemIdentification;
        /// <summary>
        /// TaxCategoryType is also used by TaxSubtotalType; the field name decides whether it is
        /// written as cac:TaxCategory or cac:ClassifiedTaxCategory.
        /// </summary>
        [XmlElement("ClassifiedTaxCategory")] public TaxCategoryType[] ClassifiedTaxCategory;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class ItemIdentificationType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public IDType ID;
    }

    [XmlType(Namespace = UBLNamespace.Cac)]
    public class PriceType
    {
        [XmlElement(Namespace = UBLNamespace.Cbc)] public PriceAmountType PriceAmount;
        [XmlElement(Namespace = UBLNamespace.Cbc)] public BaseQuantityType BaseQuantity;
    }

    // Osnovne komponente (cbc): tekst, datum, iznos ili količina u sadržaju elementa

    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class TextType
    {
        /// <summary>
        /// Value becomes the element's text. A null field of a TextType subclass writes no element
        /// at all, while an object with a null Value writes an empty element.
        /// </summary>
        [XmlText] public string Value;
    }

    /// <summary>
    /// These subclasses add nothing. The element name still comes from the field that holds them:
    /// for example, a NameType1 field called Name writes cbc:Name.
    /// </summary>
    public class CustomizationIDType : TextType { }
    public class ProfileIDType : TextType { }
    public class IDType : TextType { }
    public class InvoiceTypeCodeType : TextType { }
    public class NoteType : TextType { }
    public class DocumentCurrencyCodeType : TextType { }
    public class RegistrationNameType : TextType { }
    public class CompanyIDType : TextType { }
    public class CompanyLegalFormType : TextType { }
    public class StreetNameType : TextType { }
    public class AdditionalStreetNameType : TextType { }
    public class CityNameType : TextType { }
    public class PostalZoneType : TextType { }
    public class LineType : TextType { }
    public class IdentificationCodeType : TextType { }
    public class NameType1 : TextType { }
    public class PaymentMeansCodeType : TextType { }
    public class PaymentIDType : TextType { }
    public class InstructionNoteType : TextType { }
    public class DescriptionType : TextType { }

    public class EndpointIDType : TextType
    {
        [XmlAttribute] public string schemeID;
    }

    /// <summary>
    /// Written as xs:date, so only the date part of Value appears (2023-09-01).
    /// </summary>
    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class DateType
    {
        [XmlText(DataType = "date")] public DateTime Value;
    }

    public class IssueDateType : DateType { }
    public class DueDateType : DateType { }
    public class TaxPointDateType : DateType { }

    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class AmountType
    {
        /// <summary>
        /// Unqualified attribute written beside the amount, for example currencyID="EUR".
        /// </summary>
        [XmlAttribute] public string currencyID;
        /// <summary>
        /// XmlConvert writes a decimal with its own scale and a dot separator. 125.00m is written
        /// as 125.00 and 125m as 125, so the stored value decides the decimals shown.
        /// </summary>
        [XmlText] public decimal Value;
    }

    public class TaxAmountType : AmountType { }
    public class TaxableAmountType : AmountType { }
    public class LineExtensionAmountType : AmountType { }
    public class TaxExclusiveAmountType : AmountType { }
    public class TaxInclusiveAmountType : AmountType { }
    public class PayableAmountType : AmountType { }
    public class PriceAmountType : AmountType { }

    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class QuantityType
    {
        /// <summary>
        /// unitCode is the attribute beside the quantity text; the same scale rule as for amounts
        /// applies to Value.
        /// </summary>
        [XmlAttribute] public string unitCode;
        [XmlText] public decimal Value;
    }

    public class InvoicedQuantityType : QuantityType { }
    public class BaseQuantityType : QuantityType { }

    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class PercentType1
    {
        /// <summary>
        /// Percent carries only the decimal as text, with no attribute.
        /// </summary>
        [XmlText] public decimal Value;
    }

    [XmlType(Namespace = UBLNamespace.Cbc)]
    public class EmbeddedDocumentBinaryObjectType
    {
        [XmlAttribute] public string mimeCode;
        [XmlAttribute] public string filename;
        /// <summary>
        /// DataType base64Binary writes the bytes as base64 text, with mimeCode and filename as
        /// unqualified attributes.
        /// </summary>
        [XmlText(DataType = "base64Binary")] public byte[] Value;
    }
}
