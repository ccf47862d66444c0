namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// The system interface under which the host hands out the cam editor plug-in (written from its
    /// SystemInterface attribute and its callers).
    /// </summary>
    public interface ILanrovelMotionPlcDesignerPlugIn
    {
    }
}
