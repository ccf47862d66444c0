/*
 * Lists the outcomes that a save to stream can report.
 */
using System.IO.Compression;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;



using ELREVIA.ProjectFormat;
using ELREVIA.ProjectFormat.Engine;
using ELREVIA.ProjectFormat.ProjectContext;

namespace PELTELOR.ElreVia.ObjectManager.V3ProjectFormat
{
    internal enum SaveToStreamResult
    {
        /// <summary>
        /// Set to 0 explicitly, so default(SaveToStreamResult) and an unassigned field both read as
        /// SavedSuccessfully; the later members take 1 and 2.
        /// </summary>
        SavedSuccessfully = 0,
        RetryWithUpgradedStorageProfile,
        UndoOperation
    }
}
