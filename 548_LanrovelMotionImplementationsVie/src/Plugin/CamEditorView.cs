namespace Lanrovel.Motion.Plugin.CamControl
{
    /// <summary>
    /// The cam editor under the name the editor facade (544) creates it by, from the module file
    /// "CamEditor" in the resources folder (the build puts this assembly there under that name).
    /// </summary>
    public class CamEditorView : Lanrovel.Motion.Implementations.View.Views.CamEditor
    {
    }
}
