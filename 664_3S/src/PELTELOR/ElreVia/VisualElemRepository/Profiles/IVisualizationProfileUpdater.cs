/*
 * Declares the factories and workers that move data between profile versions. Providers create an
 * updater from a string key and a System.Version. Each updater changes a visual object, a single
 * element instance or a library manager object to a newer or an older version. Element updaters
 * also take the project handle and the owning visual object's GUID on each call, and an element
 * type name when they are created.
 */
using System;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    [ReleasedInterface]
    public interface IVisualizationUpdater
    {
        void ChangeToNewerVersion( IVisualObject visualizationToUpdate );
        void ChangeToOlderVersion( IVisualObject visualizationToUpdate );
    }

    [ReleasedInterface]
    public interface IVisualizationElementUpdater
    {
        void ChangeToNewerVersion( int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate );
        void ChangeToOlderVersion( int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate );
    }

    [ReleasedInterface]
    public interface IVisualizationUpdaterProvider
    {
        IVisualizationUpdater CreateVisualizationUpdater( string stUpdaterKey, Version changingVersion );
        IVisualizationElementUpdater CreateElementUpdater( string stUpdaterKey, string stElementTypeName, Version changingVersion );
    }

    [ReleasedInterface]
    public interface ILibrariesUpdater
    {
        void ChangeToNewerVersion( LibManObject.ILibManObject libmanToUpdate );
        void ChangeToOlderVersion( LibManObject.ILibManObject libmanToUpdate );
    }

    [ReleasedInterface]
    public interface ILibrariesUpdaterProvider
    {
        ILibrariesUpdater CreateUpdater( string stKey, Version changingVersion );
    }
}
