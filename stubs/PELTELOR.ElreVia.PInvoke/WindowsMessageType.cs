// The window message numbers of the platform's user32 bindings that the visual editor's web-based editor (661)
// names when it hands a mouse message to the application's message filters. Called members only.
namespace PELTELOR.ElreVia.PInvoke.Windows
{
    /// <summary>Window messages, numbered as Windows numbers them.</summary>
    public enum MessageType
    {
        WM_LBUTTONDOWN = 0x0201,
    }
}
