namespace LoadIdentificationAddIn
{
    /// <summary>
    /// The signal pair a PRBS/MFE measurement records; the values are the kindOfAnalysis numbers
    /// the PRBS managers switch on (as Constants.KindOfPrbsAnalysis).
    /// </summary>
    public enum KindOfAnalysis
    {
        Torque = 0,
        Current = 1,
        Speed = 2,
        Position = 3
    }
}
