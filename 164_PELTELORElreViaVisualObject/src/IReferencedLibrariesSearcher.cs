using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// User in startvisu and login visu dialog because the available visus are listed with full name.
    /// So the libraries required to show this name must be loaded.
    /// </summary>
    [ReleasedInterface("VisualObject", null, null)]
    public interface IReferencedLibrariesSearcher
    {
        /// <summary>
        /// Must be called before AllLibraryProjects is read.
        /// </summary>
        void Initialize(int iProjectHandle, System.Guid gdApp);
        IProject[] AllLibraryProjects { get;}
    }
}
