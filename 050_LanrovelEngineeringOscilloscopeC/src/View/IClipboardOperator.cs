namespace Lanrovel.Engineering.Oscilloscope.Contracts.View
{
    /// <summary>
    /// Kapselt das Kopieren von Daten.
    /// </summary>
    public interface IClipboardOperator
    {
        /// <summary>
        /// Kopiert den Text des Titels.
        /// </summary>
        void CopyAsText(IGraphView graphView);
        /// <summary>
        /// Kopiert Tabelle mit Text und Werten aller Signale.
        /// </summary>
        void CopyAsTable(IGraphView graphView);
        /// <summary>
        /// Kopiert Screenshot des Graphen.
        /// </summary>
        void CopyAsImage(IGraphView graphView);

        /// <summary>
        /// Kopiert Rohdaten des aktuellen Graphen für VBA
        /// </summary>
        void CopyAsRawValues(IGraphView graphView);
    }
}
