namespace LoadIdentificationAddIn.Tools
{
    /// <summary>
    /// How strongly SignalTransformation.Smooth smooths a curve: the value is the number of passes.
    /// </summary>
    public enum KindOfFilter
    {
        Standard = 0,
        Light = 1
    }
}
