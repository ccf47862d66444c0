using System;
using LoadIdentificationAddIn.Tools;

/// <summary>
/// Holds the outcome of one transfer-function fit; which of the time constants are meaningful
/// depends on Typ.
/// </summary>
public class FittingResult
{

    #region Properties
    /// <summary>
    /// Zeitkonstante
    /// Transformierte Zeitkonstante für eine Ersatzparametrierung
    /// </summary>
    public double Tsi { get; set; }
    /// <summary>
    /// Zeitkoinstante im Nenner
    /// </summary>
    public double T1 { get; set; }
    /// <summary>
    /// Zeitkonstante im Zähler 
    /// </summary>
    public double T2 { get; set; }
    /// <summary>
    /// Totzeit
    /// </summary>
    public double Th { get; set; }
    /// <summary>
    /// Sum of dead-time related terms used together with Th.
    /// </summary>
    public double Summe_h { get; set; }
    /// <summary>
    /// Schwingzeiten(?)
    /// </summary>
    public double TM { get; set; }
    /// <summary>
    /// Schwingzeiten(?)
    /// </summary>
    public double TL { get; set; }
    /// <summary>
    /// Schwingzeiten(?)
    /// </summary>
    public double TC { get; set; }
    /// <summary>
    /// D-Faktor einer nxn-MSU
    /// </summary>
    public double D { get; set; }
    /// <summary>
    /// Array der Resonanzstellen
    /// </summary>
    public Resonanzstellen Resonanz { get; set; }
    /// <summary>
    /// Parameterstruktur aus PAP-File
    /// </summary>
    public Koeffizienten Koeffizient { get; set; }
    /// <summary>
    /// False when the optimiser stopped without converging; the other values are then not to be
    /// relied on.
    /// </summary>
    public bool Converged { get; set; }
    /// <summary>
    /// Typ der Übertragungsfunktion
    /// </summary>
    public FitErgebnis Typ { get; set; }
    /// <summary>
    /// Polstellen und Nullstellen der beschreibenden Gleichung
    /// </summary>
    public Pol_Nullstellen PolNullstellen { get; set; }
    #endregion Properties
}
