/*
 * Kinds of channel change, where the alias names share the four base values.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum ChannelOperation
    {
        Added,
        Removed,
        Updated,
        RemovedAll,
        Add = Added,
        Insert = Added,
        Remove = Removed,
        Delete = Removed,
        Update = Updated,
        Reset = RemovedAll,
        DeleteAll = RemovedAll,
        /// <summary>
        /// Counts on from the alias before it, so Disable is 4, ColorChanged 5 and
        /// ChannelColorChanged 6.
        /// </summary>
        Disable,
        ColorChanged,
        ChannelColorChanged
    }
}
