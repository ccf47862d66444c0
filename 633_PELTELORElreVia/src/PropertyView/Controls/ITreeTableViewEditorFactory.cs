namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;
    
    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// Defines a factory class that is responsible for creating an editor for a given
    /// <see cref="ITreeTableViewEditor"/> guid.
    /// </summary>
    public interface ITreeTableViewEditorFactory
    {
        /// <summary>
        /// Creates the editor for the given GUID. An item that has a factory uses it instead of
        /// resolving EditorGuid directly.
        /// </summary>
        ITreeTableViewEditor CreateTreeTableViewEditor(Guid guid);
    }
}
