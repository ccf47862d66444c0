namespace Lanrovel.Datalogger.Core
{
    /// <summary>
    /// The change made to a data-set collection.
    /// </summary>
    public enum DataSetCollectionOperation
    {
        Added,
        Removed
    }
}
