// Written for the build: the texts of the ixxx dialogs that their callers read as Lanrovel.Gui.Deviceixxx.ParameterDialogs.Strings
// (the i5xx diagnosis pages, 118); no part holds them. Texts from their names.
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs
{
    public static class Strings
    {
        /// <summary>Names the bits 8 to 11 of a status word, which the analog inputs' LEDs show.</summary>
        public static string Bit_8_9_10_11 => "Bit 8, 9, 10, 11";
    }
}
