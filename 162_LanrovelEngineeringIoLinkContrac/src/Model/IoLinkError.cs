/*
 * Wraps an IO-Link error code pair and turns it into a text from IoLinkErrorTexts. GetText picks a
 * table by ErrorCode, then an entry by AdditionalCode. Only error codes 0x40 and 0x80 have tables,
 * and any pair outside them yields the literal "Unknown error".
 */
using Engineering.Model.IoLink;

namespace Lanrovel.Engineering.IoLink.Contracts.Model;

public class IoLinkError
{
    /// <summary>
    /// Both codes are stored as given, with no range check; whether a pair is known matters only in
    /// GetText.
    /// </summary>
    public IoLinkError(byte errorCode, byte additionalCode)
    {
        ErrorCode = errorCode;
        AdditionalCode = additionalCode;
    }

    public byte ErrorCode { get; }

    public byte AdditionalCode { get; }

    /// <summary>
    /// Example: ErrorCode 0x80 with AdditionalCode 0x11 returns ErrorCode0x80_AddCode0x11. An
    /// unlisted additional code under a known error code, such as 0x40 with 0x12, leaves its inner
    /// switch through break and reaches the same fallback as an unknown error code, so the caller
    /// gets the same text for both cases.
    /// </summary>
    public string GetText()
    {
        switch (ErrorCode)
        {
            case 0x40:
                switch (AdditionalCode)
                {
                    case 0x01:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x01;
                    case 0x02:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x02;
                    case 0x03:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x03;
                    case 0x04:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x04;
                    case 0x05:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x05;
                    case 0x06:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x06;
                    case 0x11:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x11;
                    case 0x34:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x34;
                    case 0x36:
                        return IoLinkErrorTexts.ErrorCode0x40_AddCode0x36;
                }
                break;
            case 0x80:
                switch (AdditionalCode)
                {
                    case 0x00:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x00;
                    case 0x11:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x11;
                    case 0x12:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x12;
                    case 0x20:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x20;
                    case 0x21:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x21;
                    case 0x22:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x22;
                    case 0x23:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x23;
                    case 0x30:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x30;
                    case 0x31:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x31;
                    case 0x32:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x32;
                    case 0x33:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x33;
                    case 0x34:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x34;
                    case 0x35:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x35;
                    case 0x36:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x36;
                    case 0x40:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x40;
                    case 0x41:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x41;
                    case 0x82:
                        return IoLinkErrorTexts.ErrorCode0x80_AddCode0x82;
                }
                break;
        }

        // The fallback is a fixed English string, while every listed text comes from
        // IoLinkErrorTexts.
        return "Unknown error";
    }
}
