/*
 * Connects the library browser view to its model. Initialize must run first: given a persistency
 * key, it restores grouping, expert mode and the company filter from stored options, then builds
 * the model and fills the view. Each later view change stores the new setting and calls DoRefill,
 * which rebuilds the model and, when there is a key, saves the settings back.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using PELTELOR.ElreVia;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.LibManEditor.BrowserControl
{
    class LibraryBrowserController : ILibraryBrowserViewListener
    {
        internal LibraryBrowserController(ILibraryBrowserModelListener modelListener)
        {
            _modelListener = modelListener;
        }

        public void Initialize(bool bInsertMode, bool bEnableSimpleMode, Guid persistencyKey, LibraryBrowserFilterCallback filterCallback, LibraryBrowserBlacklistCallback blacklistCallback)
        {
            _persistencyKey = persistencyKey;
            _filterCallback = filterCallback;
            _blacklistCallback = blacklistCallback;

            _bGroupByCategory = true;
            _bExpertMode = false;

            if (persistencyKey != Guid.Empty)
            {
                // With an empty key nothing is read or saved, and the defaults set above stay in
                // place.
                _bGroupByCategory = OptionsHelper.GetGroupByCategory(persistencyKey);
                _bExpertMode = OptionsHelper.GetExpertMode(persistencyKey);
            }

            _modelListener.ShowGroupByCategory(_bGroupByCategory);
            _modelListener.ShowExpertMode(_bExpertMode);


            _model = new LibraryBrowserModel(bInsertMode);
            _model.AttachToEvents();
            // This first fill is given no company filter; the company names it returns fill the
            // selector.
            string[] companies = _model.Refill(_repositoryFilter, null, _bGroupByCategory, _bExpertMode, _filterCallback, _blacklistCallback);
            System.Diagnostics.Debug.Assert(null != companies);

            Array.Sort(companies);
            // Slot 0 is the all-companies entry, so each real company sits one index later than in
            // the sorted array.
            List<string> allCompanies = new List<string>() { Strings.AllCompanies };
            allCompanies.AddRange(companies);

            _stCompanyFilter = null;
            int iSelectedIndex = 0;
            if (persistencyKey != Guid.Empty)
            {
                _stCompanyFilter = OptionsHelper.GetCompanyFilter(persistencyKey);
                // IndexOf returns -1 for a stored name that is missing or null, and the +1 turns
                // that into 0, the all-companies entry. A name at array index 2 selects entry 3.
                iSelectedIndex = Array.IndexOf(companies, _stCompanyFilter) + 1;
            }

            _modelListener.ShowCompanies(allCompanies, iSelectedIndex);

            _modelListener.ShowTableModel(_model);

            // Without simple mode, expert mode is forced on and its control is hidden; the
            // ShowExpertMode call below sends whichever value results.
            if (!bEnableSimpleMode)
            {
                _bExpertMode = true;
                _modelListener.SetVisible(EEditorPosition.ExpertMode, false);
            }

            _modelListener.ShowExpertMode(_bExpertMode);
        }

        /// <summary>
        /// Does nothing until Initialize has created the model.
        /// </summary>
        void DoRefill()
        {
            if (null == _model)
            {
                return;
            }

            // The refill and the saving of options both run inside the action passed to
            // UpdateLibrarySelection.
            _modelListener.UpdateLibrarySelection(new GenericLibrarySelectionModifyingAction(delegate ()
            {
                _model.Refill(_repositoryFilter, _stCompanyFilter, _bGroupByCategory, _bExpertMode, _filterCallback, _blacklistCallback);

                if (_persistencyKey != Guid.Empty)
                {
                    OptionsHelper.SetCompanyFilter(_persistencyKey, _stCompanyFilter);
                    OptionsHelper.SetGroupByCategory(_persistencyKey, _bGroupByCategory);
                    OptionsHelper.SetExpertMode(_persistencyKey, _bExpertMode);
                }
            }), true);
        }

        #region ILibraryBrowserViewListener Members

        public void PresentationLayerDestroyed()
        {
            if (null != _model)
            {
                _model.DetachFromEvents();
            }
        }

        public void GroupByCategoryChanged(bool bGroupByCategory)
        {
            _bGroupByCategory = bGroupByCategory;
            DoRefill();
        }

        public void ExpertModeChanged(bool bExpertMode)
        {
            _bExpertMode = bExpertMode;
            DoRefill();
        }

        /// <summary>
        /// Index 0 is the all-companies entry added in Initialize, so that selection clears the
        /// filter instead of matching a company by that name.
        /// </summary>
        public void CompanyChanged(string stCompany, int iSelectedIndex)
        {
            //set null as no company filter
            if (iSelectedIndex == 0)
            {
                _stCompanyFilter = null;
            }
            else
            {
                _stCompanyFilter = stCompany;
            }

            DoRefill();
        }

        public void RepositoryFilterChanged(IManagedLibraryRepository repositoryFilter)
        {
            _repositoryFilter = repositoryFilter;
            DoRefill();
        }

        #endregion

        #region intern

        /// <summary>
        /// Receives every display update and is set once in the constructor.
        /// </summary>
        readonly ILibraryBrowserModelListener _modelListener;

        bool _bGroupByCategory;
        bool _bExpertMode;

        string _stCompanyFilter;
        Guid _persistencyKey;
        IManagedLibraryRepository _repositoryFilter;
        LibraryBrowserFilterCallback _filterCallback;
        LibraryBrowserBlacklistCallback _blacklistCallback;

        LibraryBrowserModel _model;
        #endregion
    }
}
