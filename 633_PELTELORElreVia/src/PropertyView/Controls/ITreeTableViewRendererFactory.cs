namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;
    
    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// Defines a factory class that is responsible for creating a renderer for a given
    /// <see cref="ITreeTableViewRenderer"/> guid.
    /// </summary>
    public interface ITreeTableViewRendererFactory
    {
        /// <summary>
        /// Creates the renderer for the given GUID. An item that has a factory uses it instead of
        /// resolving RendererGuid directly.
        /// </summary>
        ITreeTableViewRenderer CreateTreeTableViewRenderer(Guid guid);
    }
}
