using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Lannetra.Common.Sepa.DataExchangeContainer.Interfaces
{
    /// <summary>
    /// SEPA mandate type; the combo boxes show the text before '|' of each Description.
    /// </summary>
    [Guid("BA39B78A-8770-4537-8AC7-6F0D15FFC4A7")]
    [ComVisible(true)]
    public enum MandateSepaType
    {
        [Description("SEPA-Basislastschrift|COR1")]
        Cor1 = 0,

        [Description("SEPA-Firmenlastschrift|B2B")]
        B2B = 1,

        [Description("Kein Mandat|-")]
        NoMandate = 2
    }

    /// <summary>
    /// State of a mandate.
    /// </summary>
    [Guid("3F1DB358-D9AE-45D2-884C-984316AA340D")]
    [ComVisible(true)]
    public enum MandateState
    {
        [Description("Einzuholen|Offen")]
        ToBeIssued = 0,

        [Description("Gültig|Gültig")]
        VALID = 1,

        [Description("Ungültig|Ungültig")]
        INVALID = 2,

        [Description("Widerrufen|Widerrufen")]
        REVOKED = 3,

        [Description("Nicht erforderlich|Entfällt")]
        NotApplicable = 4
    }

    /// <summary>
    /// Whether the mandate allows one or recurring collections; stored as int in IMandateItem.Recurrent.
    /// </summary>
    [Guid("C3334DC9-1050-47AB-B07D-77B6E00A70B0")]
    [ComVisible(true)]
    public enum MandatePeriodicity
    {
        [Description("Einmalig|OOFF")]
        Single = 0,

        [Description("Wiederkehrend|RCUR")]
        Recurrent = 1
    }

    /// <summary>
    /// Edit state of a mandate handed between host and plug-in.
    /// </summary>
    [Guid("4E78FE79-2D62-450A-892D-9731FBEE9F0C")]
    [ComVisible(true)]
    public enum ItemEditState
    {
        [Description("Unverändert|UNCHANGED")]
        UNCHANGED = 0,

        [Description("Neu|ADD")]
        ADD = 1,

        [Description("Geändert|MODIFY")]
        MODIFY = 2
    }

    /// <summary>
    /// SEPA sequence type of the next collection on a mandate.
    /// </summary>
    [Guid("AD5555F8-0BEC-4553-A323-771348BD0F96")]
    [ComVisible(true)]
    public enum SequenceType
    {
        [Description("Erstlastschrift|FRST")]
        sqFRST = 0,

        [Description("Folgelastschrift|RCUR")]
        sqRCUR = 1,

        [Description("Einmallastschrift|OOFF")]
        sqOOFF = 2,

        [Description("Letztmalige Lastschrift|FNAL")]
        sqFNAL = 3
    }

    /// <summary>
    /// Where a bank item comes from.
    /// </summary>
    [Guid("6291EAF6-E636-4970-9613-9B2BEB897166")]
    [ComVisible(true)]
    public enum BankItemOwner
    {
        [Description("Kein")]
        None = 0,

        [Description("Firma")]
        Company = 1,

        [Description("Mitarbeiter")]
        Employee = 2,

        [Description("Kunde")]
        Customer = 3,

        [Description("Lieferant")]
        Supplier = 4
    }
}
