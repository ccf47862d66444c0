using System.Drawing.Drawing2D;

namespace _3S.ELREVIA.LadderEditor.Monitoring
{
    #region delegates
    /// <summary>
    /// Delegat für Ereignisse des Inline-Monitorings
    /// </summary>
    /// <param name="sender">Klasse von der der Aufruf ausgeht</param>
    /// <param name="e">Parameter/Argument</param>
    public delegate void InlineMonitoringEventHandler(object sender, InlineMonitoringEventArgs e);
    #endregion
}
