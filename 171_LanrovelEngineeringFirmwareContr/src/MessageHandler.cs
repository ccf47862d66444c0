/*
 * Carries one message record: an ID, a quality code, the text, a class ID, a creation timestamp
 * and an optional data string. Every constructor sets all six properties and stamps TimeStamp with
 * the local DateTime.Now. The overloads without a MessageQualityTypes argument store the raw
 * quality 0x10 and class ID 0.
 */
using System;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    public class MessageHandler : IMessageHandler
    {
        public MessageHandler()
        {
            MessageId = 0;
            MessageQuality = (int)0x10;
            Message = String.Empty;
            MessageClassId = 0;
            TimeStamp = DateTime.Now;
            Data = String.Empty;
        }

        /// <summary>
        /// infoId is stored as MessageId.
        /// </summary>
        public MessageHandler(string message, int infoId)
        {
            MessageId = infoId;
            MessageQuality = (int)0x10;
            Message = message;
            MessageClassId = 0;
            TimeStamp = DateTime.Now;
            Data = String.Empty;
        }

        public MessageHandler(string message, int infoId, string data)
        {
            MessageId = infoId;
            MessageQuality = (int)0x10;
            Message = message;
            MessageClassId = 0;
            TimeStamp = DateTime.Now;
            // data is stored as given, so a null argument leaves Data null, whereas the overloads
            // without a data argument use String.Empty.
            Data = data;
        }

        public MessageHandler(int messageId, MessageQualityTypes messageQuality, string message, int messageClassId)
        {
            MessageId = messageId;
            // The enum is cast to int, so readers must cast MessageQuality back to compare it
            // against MessageQualityTypes.
            MessageQuality = (int)messageQuality;
            Message = message;
            MessageClassId = messageClassId;
            TimeStamp = DateTime.Now;
            Data = String.Empty;
        }

        public MessageHandler(int messageId, MessageQualityTypes messageQuality, string message, int messageClassId, string data)
        {
            MessageId = messageId;
            MessageQuality = (int) messageQuality;
            Message = message;
            MessageClassId = messageClassId;
            TimeStamp = DateTime.Now;
            Data = data;

        }
        public int MessageId { get; set; }

        public int MessageQuality { get; set; }

        public string Message { get; set; }

        public int MessageClassId { get; set; }

        public DateTime TimeStamp { get; set; }

        public string Data { get; set; }
    }
}
