namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    /// <summary>
    /// Marks the connector editor factory of the LES adapter (LES_AdapterFactory).
    /// </summary>
    public interface IEditorLESAdapter
    {
    }
}
