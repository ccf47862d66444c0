/*
 * Defines a token that reports whether it has text, measures itself with a font, and draws into
 * given bounds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal interface IFormattedStringToken
    {
        bool HasStringRepresentation { get; }
        int[] MeasureString(ref Font font);

        void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags);
    }
}
