/*
 * Bundles a pre-compile context with a namespace, a qualified-only flag and a library path for the
 * input assistant. It also resolves an integer project handle once, at construction, from the
 * context's own library path.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CaaCompileInterface;

namespace PELTELOR.ElreVia.InputAssistant
{
    public class IAPreCompileContext
    {
        IPreCompileContext _pcc;
        string _stNamespace, _stLibraryPath = string.Empty;
        bool _bQualifiedOnly;

        /// <summary>
        /// Chains to the single-argument constructor first, so ProjectHandle is resolved from
        /// pcc.LibraryPath, not from stLibraryPath.
        /// </summary>
        public IAPreCompileContext(IPreCompileContext pcc, string stNamespace, bool bQualifiedOnly, string stLibraryPath)
            : this(pcc)
        {
            _stNamespace = stNamespace;
            _bQualifiedOnly = bQualifiedOnly;
            _stLibraryPath = stLibraryPath;

            // An empty or null library path argument falls back to the context's own library path.
            if (string.IsNullOrEmpty(_stLibraryPath) && _pcc != null)
                _stLibraryPath = _pcc.LibraryPath;
        }

        public IAPreCompileContext(IPreCompileContext pcc)
        {
            _pcc = pcc;

            // An empty library path on the context means the primary project is used.
            if (string.IsNullOrEmpty(pcc.LibraryPath))
                ProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            else
            {
                IProject ip = Common.GetProjectByLibraryId(pcc.LibraryPath);
                // If no project matches the library id, ProjectHandle keeps its initial value of
                // -1.
                if (ip != null)
                    ProjectHandle = ip.Handle;
            }
        }

        internal int ProjectHandle { get; private set; } = -1;

        public IPreCompileContext PCC { get { return _pcc; } }
        public string Namespace { get { return _stNamespace; } }
        public bool QualifiedOnly { get { return _bQualifiedOnly; } }
        public string LibraryPath { get { return _stLibraryPath; } }
    }
}
