/// <summary>
/// Per-frequency magnitude and phase of a measured response; both arrays are expected to have the
/// same length and ordering.
/// </summary>
public class FourierResult
{

    #region Properties
    /// <summary>
    /// Reelle Frequenzgangs-Antwort
    /// </summary>
    public double[] AbsoluteValues { get; set; }
    /// <summary>
    /// Zeitversatz
    /// </summary>
    public double[] Phasing { get; set; }
    #endregion Properties
}
