/*
 * An image that parameter groups show, with its file name and checksum.
 */
using System.Drawing;

namespace Lanrovel.Safety.Model
{
    public interface ISafetyImage
    {
        Image Image { get; set; }

        string FileName { get; }

        Checksum Checksum { get; }
    }
}
