using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    /// <summary>
    /// How the object keeps its file: linked on disk, embedded and updated, or embedded and frozen.
    /// </summary>
    public enum ReferenceMode
    {
        Local,
        EmbeddedAutoUpdate,
        EmbeddedFrozen
    }

    /// <summary>
    /// An object of the project that stands for a file outside of it.
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileObject : IObject
    {
        IFileReference FileReference { get; }
    }

    /// <summary>
    /// The file reference without throwing where it cannot be created.
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileObject2 : IExternalFileObject
    {
        IFileReference TryGetFileReference(out Exception ex);
    }

    /// <summary>
    /// The path and modes the object was created with.
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileObject3 : IExternalFileObject2
    {
        string Path { get; }

        ReferenceMode ReferenceMode { get; }

        AutoUpdateMode AutoUpdateMode { get; }
    }

    /// <summary>
    /// The download settings of the file.
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileObject4 : IExternalFileObject3
    {
        IExternalFileConfiguration ExternalFileConfiguration { get; set; }
    }

    /// <summary>
    /// The data held in the project (null for a linked file).
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileObject5 : IExternalFileObject4
    {
        byte[] GetPhysicalData();
    }

    /// <summary>
    /// Whether the file is downloaded to the controller, and where.
    /// </summary>
    [ReleasedInterface]
    public interface IExternalFileConfiguration
    {
        bool Download { get; set; }

        string DefinedTargetPath { get; set; }
    }
}
