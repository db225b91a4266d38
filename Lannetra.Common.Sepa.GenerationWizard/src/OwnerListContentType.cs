/*
 * Lists the categories of records an owner list can show, each carrying a German display text in
 * its Description attribute.
 */
using System.ComponentModel;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    /// <summary>
    /// Type of contents for the owner list in the control <see cref="MultilineFieldListControl"/>.
    /// </summary>
    public enum OwnerListContentType
    {
        /// <summary>
        /// None is the first member, so it is the enum's default value.
        /// </summary>
        [Description("kein")]
        None,

        [Description("Bestehende vollständige Datensätze")]
        Existing,

        [Description("Klare Ergebnisse")]
        Clear,

        [Description("Unklare Datensätze")]
        Unclear,

        [Description("Generierte und in die Stammdaten übernommene Datensätze")]
        ClearAndSaved,

        [Description("Generierte und nicht übernommene Datensätze")]
        ClearButNotSaved,

        /// <summary>
        /// Corrected marks existing records whose stored data differs from the generated data; the
        /// next two members split these by whether the correction was saved.
        /// </summary>
        [Description("Bestehende Datensätze welche von den generierten Daten abweichen")]
        Corrected,

        [Description("Korrigierte und in die Stammdaten übernommene Datensätze")]
        CorrectedAndSaved,

        [Description("Korrigierte und nicht übernommene Datensätze")]
        CorrectedButNotSaved
    };
}
