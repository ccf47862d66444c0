namespace Lanrovel.Motion.Gui.PropertyControl.Properties;

/// <summary>
/// The table point xya.
/// </summary>
public class TablePointXYA
{
    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="TablePointXYA"/> class.
    /// </summary>
    public TablePointXYA()
    {
        // The parameterless form starts every coordinate as an empty string rather than null, so
        // callers can read X, Y and A without a null check.
        X = string.Empty;
        Y = string.Empty;
        A = string.Empty;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TablePointXYA"/> class.
    /// </summary>
    /// <param name="x">
    /// The x.
    /// </param>
    /// <param name="y">
    /// The y.
    /// </param>
    /// <param name="a">
    /// The a.
    /// </param>
    public TablePointXYA(string x, string y, string a)
    {
        // The values are stored exactly as given, with no parsing or range check, so a null
        // argument stays null here.
        X = x;
        Y = y;
        A = a;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets A.
    /// </summary>
    public string A { get; set; }

    /// <summary>
    /// Gets or sets X.
    /// </summary>
    public string X { get; set; }

    /// <summary>
    /// Gets or sets Y.
    /// </summary>
    public string Y { get; set; }

    #endregion
}
