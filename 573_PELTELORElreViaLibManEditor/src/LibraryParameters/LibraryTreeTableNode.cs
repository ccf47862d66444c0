/*
 * Builds and serves the library rows of the library parameter tree. A library row creates one
 * parameter-list child per list and hands each list the values that the library manager object
 * holds for the library. The row answers the name column with the library's display name. In the
 * export model only, it also answers the export column with the state from
 * GetExportStateConsideringChildren, and setting that column passes the new state on.
 * GetEditedParameterList and Fill gather their results from the list children, so AddChildNodes
 * must have run before either returns anything.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export;
    using PELTELOR.ElreVia.LibManObject;

    // Declared by no part; written from the parameter dialog's controller, model and view, which call it.

    /// <summary>
    /// A library row of the parameter dialog, holding one ParameterListTreeTableNode per parameter list of the library.
    /// </summary>
    internal class LibraryTreeTableNode : AbstractTreeTableNode
    {
        /// <summary>
        /// The library is kept as given and the model goes to the base class.
        /// </summary>
        internal LibraryTreeTableNode(LibraryWithParameterList library, AbstractTreeTableModel model)
            : base(model)
        {
            LibraryWithParameterList = library;
            // A new row starts Checked, as the list and parameter rows also do, so an export
            // includes everything until the user unchecks something.
            _eExport = EThreeCheckedStates.Checked;
        }

        internal LibraryWithParameterList LibraryWithParameterList { get; }

        /// <summary>
        /// The key by which RootTreeTableNode.FindParameterList picks a library, compared exactly
        /// and case-sensitively. It is also the first column of each exported CSV row.
        /// </summary>
        internal string VersionFreeDisplayName => LibraryWithParameterList.DisplayName.GetVersionFreeDisplayName();

        /// <summary>
        /// Only children of type ParameterListTreeTableNode are yielded; any other child in
        /// _lstChildren is skipped.
        /// </summary>
        internal IEnumerable<ParameterListTreeTableNode> ParameterLists => _lstChildren.OfType<ParameterListTreeTableNode>();

        /// <summary>
        /// One child per parameter list; the current values are the ones the library manager object keeps for the library.
        /// </summary>
        internal void AddChildNodes(AbstractTreeTableModel model, Guid gdApp, LibraryWithParameterList library, ILibManObject9 libManObject)
        {
            // Null when the library context is not an ILMPreCompileSet. The value is passed
            // unchanged to every list and from there to VariableInfo.Create.
            ILMPreCompileSet precom = Common.GetLibraryContext(library.DisplayName) as ILMPreCompileSet;
            // When the object lacks ILibManObject11 or the call returns null, an empty dictionary
            // is used, so no parameter gets a current value from here.
            IDictionary<string, IExpression> values = (libManObject as ILibManObject11)?.GetParameterValues(library.LibManItem.GetKeyForRetrievingParameterTable())
                ?? new Dictionary<string, IExpression>();
            // One list node per signature, in the order that library.ParameterLists yields them.
            foreach (ISignature sign in library.ParameterLists)
            {
                var plNode = new ParameterListTreeTableNode(sign, model);
                // The list's own children are built before the list is attached to this row.
                plNode.AddChildNodes(model, gdApp, precom, values);
                AddChild(plNode, this);
            }
        }

        /// <summary>The library with the parameters of each list whose value differs from its declared one.</summary>
        internal LibraryWithParameterList GetEditedParameterList()
        {
            // Each call overwrites EditedParameterLists on the held library object, so it reflects
            // the tree as it is at call time. The same object is returned each time.
            LibraryWithParameterList.EditedParameterLists = ParameterLists.Select(pl => pl.GetEditedParameterList()).ToList();
            return LibraryWithParameterList;
        }

        internal ParameterListTreeTableNode FindParameterList(string stParameterList)
        {
            // List names match case-insensitively. The first match is returned, or null when no
            // list matches.
            return ParameterLists.FirstOrDefault(pl => string.Equals(pl.Name, stParameterList, StringComparison.OrdinalIgnoreCase));
        }

        public override object GetValue(int nColumnIndex)
        {
            // The name cell has no image, only the display name with its version.
            if (COLIDX_NAME == nColumnIndex)
                return new IconLabelTreeTableViewCellData(null, LibraryWithParameterList.DisplayName);
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase)
                return GetExportStateConsideringChildren();
            // Every other column, and the export column outside the export model, shows an empty
            // string.
            return string.Empty;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            // Only an EThreeCheckedStates value on the export column is acted on; any other column
            // or value type is ignored.
            if (COLIDX_TYPE_OR_EXPORT == nColumnIndex && value is EThreeCheckedStates eExport)
                PropagateNewStateToMeAndChildren(eExport);
        }

        public override bool IsEditable(int nColumnIndex)
        {
            // Only the export check box is editable, and only in the export model.
            return COLIDX_TYPE_OR_EXPORT == nColumnIndex && ENodeUsecases.LibraryParameterExportTreeTableModel == _eNodeUsecase;
        }

        /// <summary>
        /// The argument is not read, and RootTreeTableNode passes null. Each list instead gets a
        /// fresh export carrying this library's version-free name, and the exports of all lists are
        /// joined. Example: a library with two lists yields two exports, because each list's Fill
        /// returns exactly one.
        /// </summary>
        internal override IEnumerable<LibraryParameterExport> Fill(LibraryParameterExport export)
        {
            var exports = new List<LibraryParameterExport>();
            foreach (ParameterListTreeTableNode pl in ParameterLists)
                exports.AddRange(pl.Fill(new LibraryParameterExport { VersionFreeDisplayName = VersionFreeDisplayName }));
            return exports;
        }
    }
}
