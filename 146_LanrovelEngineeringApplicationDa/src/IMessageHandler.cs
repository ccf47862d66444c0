using System;

namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    /// <summary>
    /// Contract for data which has been added to a <see cref="IResult"/> instance.
    /// </summary>
    public interface IMessageHandler
    {
        /// <summary>
        /// The message fields are read-only to consumers; any numeric ranges are defined by the
        /// implementer.
        /// </summary>
        int MessageId
        {
            get;
        }

        int MessageQuality
        {
            get;
        }

        string Message
        {
            get;
        }

        int MessageClassId
        {
            get;
        }

        DateTime TimeStamp
        {
            get;
        }

        string Data
        {
            get;
        }
    }
}
