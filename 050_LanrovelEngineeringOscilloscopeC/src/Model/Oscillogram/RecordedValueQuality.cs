namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Names the codes of IRecordedValue.Quality that the views look at: a sample whose quality is 0 was lost
    /// (the graph leaves it out and draws the curve around it).
    /// </summary>
    public enum RecordedValueQuality
    {
        LostFrame = 0
    }
}
