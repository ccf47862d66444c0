namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.LibManObject;

    /// <summary>
    /// A tree-table-model which contains one column for the placeholders, a second one for the placeholder resolution and a third one for the resolution info; the model is sortable.
    /// </summary>
    public class PlaceholderModel2 : SortableTreeTableModel
    {
        #region Constructor

        public PlaceholderModel2(ILibManObject5 lmo)
        {
            if (lmo == null) throw new ArgumentNullException("lmo");

            UnderlyingModel.AddColumn(Strings.ColumnName,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);

            UnderlyingModel.AddColumn(Strings.ColumnLibrary,
                HorizontalAlignment.Left,
                PlaceholderNode2Renderer.Singleton,
                TextBoxTreeTableViewEditor.TextBox, false);

            UnderlyingModel.AddColumn(Strings.ColumnInfo,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, false);

            // first filling the model
            // Collect all dependency libraries that are hidden when referenced as dependencies. Such placeholders only have to be ignored when they have not been referenced by another library.
            var dependenciesAndFromPoolLibMan = new HashSet<string>(lmo.GetAllLibraries(false).Where(lmi=>lmi is IPlaceholderLibManItem4).Cast<IPlaceholderLibManItem4>().Select(plhlmi=> plhlmi.PlaceholderName));

            UnresolvedUnboundPlaceholdersExist = false;
            // True when the object has no parent; it is passed on as the node's pool flag.
            bool bProjOrPou = Guid.Empty == lmo.MetaObject.ParentObjectGuid;
            var allLibraries = lmo.GetAllLibraries(true);
            Debug.Assert(allLibraries != null);
            foreach (ILibManItem lmi in allLibraries)
            {
                if (lmi is IPlaceholderLibManItem4 plhlmi)
                {
                    var currentRedirection = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(plhlmi.PlaceholderName);
                    if (!IsHiddenWhenReferencedAsDependency(lmi) || dependenciesAndFromPoolLibMan.Contains(plhlmi.PlaceholderName))
                    {
                        var extLibmanAttrib = ExtendedLibManItemAttributes.CreateFromItem(plhlmi);

                        bool isPlaceholderOptional = extLibmanAttrib.Optional;
                        // normaly the user is ask for a resolution if the placeholder is not "not required" and not automatically resolved und the placeholder only becomes visible when referenced as a dependency or from the pool libman.
                        bool bUserHasToChooseResolution = plhlmi.ResolutionInfo == null && plhlmi.EffectiveResolution == null && !plhlmi.ResolutionNotRequired && !isPlaceholderOptional;
                        var nd = new PlaceholderNode2(this, plhlmi.PlaceholderName, currentRedirection, plhlmi.EffectiveResolutionIgnoreRedirection, plhlmi.ResolutionInfo);
                        nd.SetFlags(isPlaceholderOptional, bUserHasToChooseResolution, bProjOrPou);
                        UnderlyingModel.AddRootNode(nd);

                        if (bUserHasToChooseResolution)
                        {
                            UnresolvedUnboundPlaceholdersExist = true;
                        }
                    }
                }
            }
            // Initial order before any column sort.
            UnderlyingModel.Sort(null, true, PlaceholderNodeComparer.Singleton);
        }
        #endregion Constructor

        private bool IsHiddenWhenReferencedAsDependency(ILibManItem lmi)
        {
            return (lmi is IExtendedLibManItemAttributes extLibmanAttrib
                    && extLibmanAttrib.HideWhenReferencedAsDependency);
        }

        internal bool UnresolvedUnboundPlaceholdersExist { get; private set; }

        internal IEnumerable<PlaceholderNode2> GetUnresolvedUnboundPlaceholders()
        {
            for (int iRootNodeCount = Sentinel.ChildCount, i = 0; i < iRootNodeCount; i++)
            {
                if (Sentinel.GetChild(i) is PlaceholderNode2 plclnd && plclnd.IsUnresolvedUnboundPlaceholder)
                    yield return plclnd;
            }
        }

        internal IEnumerable<PlaceholderNode2> GetAllNodes()
        {
            for (int iRootNodeCount = Sentinel.ChildCount, i = 0; i < iRootNodeCount; i++)
            {
                if (Sentinel.GetChild(i) is PlaceholderNode2 plclnd)
                    yield return plclnd;
            }
        }

        protected override IComparer CreateComparer(int nColumn, bool bAscending)
        {
            return new PlaceholderNode2Comparer(nColumn, bAscending);
        }
    }
}
