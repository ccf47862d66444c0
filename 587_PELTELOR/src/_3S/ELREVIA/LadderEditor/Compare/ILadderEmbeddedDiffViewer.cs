using _3S.ElreVia.ProjectCompare;
using PELTELOR.ELREVIA.LadderObjectAP;
using _3S.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ELREVIA.LadderEditor;

namespace _3S.ELREVIA.LadderEditor.Compare
{
    /// <summary>
    /// Lokale Erweiterung des ILadderEmbeddedDiffViewer Interfaces (nur intern verwendet)
    /// </summary>
    public interface ILadderEmbeddedDiffViewer : IEmbeddedDiffViewer3
    {
        /// <summary>
        /// Liefert die Locusdaten der linken Seite
        /// </summary>
        Locus LocusLeft { get; }
        /// <summary>
        /// Liefert die Locusdaten der rechten Seite
        /// </summary>
        Locus LocusRight { get; }
        /// <summary>
        /// Liefert die Vergleichsoptionen zurück.
        /// </summary>
        CompareOptions Options { get; }

        /// <summary>
        /// Initialisiert den Vergleicher.
        /// </summary>
        /// <param name="locusLeft">Linke Locus</param>
        /// <param name="locusRight">Rechte Locus</param>
        /// <param name="options">Vergleichsoptionen</param>
        /// <param name="stLeftLabel">Linkes Label (Überschrift)</param>
        /// <param name="stRightLabel">Rechtes Label (Überschrift)</param>
        /// <param name="implObjProvider">Implementationsobjektprovider</param>
        void Initialize(Locus locusLeft, Locus locusRight, CompareOptions options, string stLeftLabel, string stRightLabel, ILadderImplementationObjectProvider implObjProvider);
    }
}
