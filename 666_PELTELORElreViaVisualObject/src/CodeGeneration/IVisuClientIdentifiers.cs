/*
 * Interfaces exposing, as strings, the names used for visualization client objects, their
 * animation data and the manager holding the object arrays, plus a provider of unique names with
 * or without a given base name.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    public interface IUniqueNameProvider
    {
        String UniqueName { get; }
        String UniqueNameWithBaseName(String stBaseName);
    }

    public interface IVisuClientAnimationIdentifiers
    {
        string VisuClientAnimationData { get; }
        string Duration { get; }
        string BringToForeground { get; }
    }

    public interface IVisuClientObjectIdentifiers
    {
        string VisuClientObject { get; }
        string pAnimation { get; }
    }

    public interface IVisuClientObjectManagerIdentifiers
    {
        string VisuClientObjectMgr { get; }
        string pIElemArray { get; }
        string nClientObjects { get; }
        string pClientObjectArray { get; }
        string pElementIndexOffsetArray { get; }
    }
}
