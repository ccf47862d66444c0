/*
 * Holds one side of a project comparison: a project handle, a display label and two flags. All are
 * fixed at construction and exposed read-only through `ICompareProject`.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class CompareProjectImpl : ICompareProject
    {
        private readonly int _nProjectHandle;
        private readonly string _stLabel;
        private readonly bool _bCloseProject;
        private readonly bool _bDeleteProject;

        /// <summary>
        /// Stores the values without validation, so any handle or a null label passes through
        /// unchanged. This class does not act on the close or delete flags itself.
        /// </summary>
        internal CompareProjectImpl(int nProjectHandle, string stLabel, bool bCloseProject, bool bDeleteProject)
        {
            this._nProjectHandle = nProjectHandle;
            this._stLabel = stLabel;
            this._bCloseProject = bCloseProject;
            this._bDeleteProject = bDeleteProject;
        }

        public int ProjectHandle { get { return this._nProjectHandle; } }
        public string Label { get { return this._stLabel; } }
        public bool CloseProject { get { return this._bCloseProject; } }
        public bool DeleteProject { get { return this._bDeleteProject; } }
    }
}
