using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>Stellt den Vor-Compile-Kontext für den Eingabehelfer dar.
    /// <para>Der Vor-Compile-Kontext kapselt den Vor-Compile-Kontext des Compilers, der Bibliotheksverwaltung und
    ///     um bestimmte Einstellungen, die gelten sollen.</para>
    /// </summary>
    public class IAPreCompileContext
    {
        private IPreCompileContext _pcc;
        private string _stNamespace;
        private bool _bQualifiedOnly;


        /// <summary>Stellt den Vor-Compile-Kontext des Compilers dar. Kann <see langword="null"/> sein.</summary>
        public IPreCompileContext PCC
        {
            get { return _pcc; }
        }


        /// <summary>Stellt die aktuelle Namespaces dar.</summary>
        public string Namespace
        {
            get { return _stNamespace; }
        }


        /// <summary>Stellt dar, ob nur qualifizierte Bibliotheksbausteine und -datentypen zur Auswahl gestellt werden sollen.
        /// <para>Handelt es sich beim Objekt-Guid von <see cref="PCC"/> um den als Standard verwendeten Projekt-Library-Guid,
        ///     kann dieser Parameter vernachlässigt werden.</para>
        /// </summary>
        public bool QualifiedOnly
        {
            get { return _bQualifiedOnly; }
        }


        /// <summary>
        /// Falls back to the wrapped context's library path when none is given; it stays empty when
        /// the wrapped context is null.
        /// </summary>
        public string LibraryPath
        {
            get { return _stLibraryPath; }
        }


        private string _stLibraryPath = string.Empty;


        /// <summary>Initialisiert eine neue Instanz dieser Klasse.</summary>
        /// <param name="pcc">Vor-Compile-Kontext des Compilers.</param>
        /// <param name="stNamespace">Namespace.</param>
        /// <param name="bQualifiedOnly">Bibliotheksbausteine und -datentypeb müssen vollqualifiziert sein.</param>
        /// <param name="stLibraryPath">Logischer Pfad zur Bibliothekslokation.</param>
        public IAPreCompileContext(IPreCompileContext pcc, string stNamespace, bool bQualifiedOnly, string stLibraryPath)
        {
            _pcc = pcc;
            _stNamespace = stNamespace;
            _bQualifiedOnly = bQualifiedOnly;
            _stLibraryPath = stLibraryPath;

            // An explicitly given non-empty library path takes priority over the one of the
            // wrapped context.
            if (string.IsNullOrEmpty(_stLibraryPath) && _pcc != null)
            {
                _stLibraryPath = _pcc.LibraryPath;
            }
        }


        /// <summary>Initialisiert eine neue Instanz dieser Klasse.</summary>
        /// <param name="pcc">Vor-Compile-Kontext des Compilers.</param>
        public IAPreCompileContext(IPreCompileContext pcc)
        {
            _pcc = pcc;
        }
    }
}
