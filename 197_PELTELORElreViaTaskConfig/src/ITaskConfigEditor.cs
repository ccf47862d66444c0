using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of ITaskConfigEditor
    /// <summary>
    /// The task configuration editor, as its extensions see their host (see ITaskConfigEditorExtensionFactory).
    /// </summary>
	[ReleasedInterface]
    public interface ITaskConfigEditor
    {
    }
	#endregion
}
