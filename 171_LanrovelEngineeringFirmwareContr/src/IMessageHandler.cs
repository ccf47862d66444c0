using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    //from internal communication class
    public interface IMessageHandler
    {
        /// <summary>
        /// Numbers above 999 means code messages and need to be translated
        /// </summary>
        int MessageId { get; }

        /// <summary>
        /// Should be one of the MessageQualityTypes but extended for communication requirements
        /// </summary>
        int MessageQuality { get; }

        /// <summary>
        /// Message text; may be empty when MessageId refers to a code message.
        /// </summary>
        string Message { get; }
        
        /// <summary>
        /// Contains the MessageClassId if any predefined message is needed, even from Code Descriptions, zero if manual text
        /// </summary>
        int MessageClassId { get; }

        /// <summary>
        /// Time the message was created, usable for ordering in logs.
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Extra payload for the message.
        /// </summary>
        string Data { get; }
    }
}
