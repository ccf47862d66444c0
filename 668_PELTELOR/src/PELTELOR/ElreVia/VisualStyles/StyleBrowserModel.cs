/*
 * Builds the tree model that StyleBrowserControl shows, from styles read out of a visualization
 * styles repository. Refill discards all nodes and rebuilds them, filtering by source and company
 * and, outside expert mode, keeping only the latest version per name and company. Expert mode
 * gives one root per name and company with a child per version; otherwise each name, version and
 * company gets its own root. Once AttachToEvents has run, repository install and uninstall events
 * patch the tree in place, and installs are queued while SuspendUpdate calls are outstanding. The
 * lookup dictionaries and node lists let these paths find existing nodes.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
	internal class StyleBrowserModel : AbstractTreeTableModel
	{
		#region Fields

		/// <summary>
		/// Every version node added in expert mode; OnStyleUninstalled searches it by display name.
		/// </summary>
		private List<StyleVersionNode> _allVersionNodes = new List<StyleVersionNode>();
		private List<StyleNameVersionCompanyNode> _allNameCompanyVersionNodes = new List<StyleNameVersionCompanyNode>();
		/// <summary>
		/// Install events that arrive while updates are suspended; ResumeUpdate replays them.
		/// </summary>
		private List<RepositorySourceStyleEventArgs> _deferredInstalledEventArgs = new List<RepositorySourceStyleEventArgs>();

		private IVisualizationStylesRepository _repository;
		private IRepositorySource _repositoryFilter;
		private bool _bExpertMode;
		private bool _bDisplayLocalizedNames;
		private bool _bSelectMode;
		/// <summary>
		/// Nesting depth of SuspendUpdate; installs are applied at once only while it is zero.
		/// </summary>
		private int _nSuspendUpdate;

		/// <summary>
		/// Expert-mode roots keyed "Name (Company)", so all versions of one style share a parent.
		/// </summary>
		private Dictionary<String, StyleNameCompanyNode> _nameCompanyNodes = new Dictionary<string, StyleNameCompanyNode>();
		/// <summary>
		/// Non-expert roots keyed "Name, Version (Company)"; a key already present is not added
		/// twice.
		/// </summary>
		private Dictionary<String, StyleNameVersionCompanyNode> _nameVersionCompanyNodes = new Dictionary<string, StyleNameVersionCompanyNode>();

		#endregion
		
		#region "Construction"

		/// <summary>
		/// The single column is drawn by StyleBrowserTreeTableViewRenderer, which gets the
		/// select-mode and omit-versions flags.
		/// </summary>
		public StyleBrowserModel(IVisualizationStylesRepository repository, bool bSelectMode, bool bOmitVersions)
		{
			_repository = repository;

			UnderlyingModel.AddColumn(String.Empty, HorizontalAlignment.Left, new StyleBrowserTreeTableViewRenderer(bSelectMode, bOmitVersions), TextBoxTreeTableViewEditor.TextBox, false);
			_bSelectMode = bSelectMode;
		}

		public void AttachToEvents()
		{
			_repository.StyleInstalled += OnStyleInstalled;
			_repository.StyleUninstalled += OnStyleUninstalled;   
		}

		public void DetachFromEvents()
		{
			_repository.StyleInstalled -= OnStyleInstalled;
			_repository.StyleUninstalled -= OnStyleUninstalled;   
		}

		public bool DisplayLocalizedNames
		{
			get { return _bDisplayLocalizedNames; }
		}

		#endregion // Construction

		#region "Public Members"

		public void SuspendUpdate()
		{
			++_nSuspendUpdate;
		}

		/// <summary>
		/// The counter is decremented before the check, so one call too many leaves it negative and
		/// throws. Queued installs are added only if they match the current source filter, and the
		/// tree is then sorted once for the whole batch.
		/// </summary>
		public void ResumeUpdate()
		{
			--_nSuspendUpdate;
			if (_nSuspendUpdate < 0)
			{
				throw new InvalidOperationException("Unbalanced calls to SuspendUpdate/ResumeUpdate");
			}

			foreach(RepositorySourceStyleEventArgs eventArgs in _deferredInstalledEventArgs)
			{
				if (_repositoryFilter == null || _repositoryFilter == eventArgs.RepositorySource)
				{
					IVisualizationStyle2 vs = eventArgs.VisualizationStyle as IVisualizationStyle2;
					AddNodesForStyle_Flat(new VisualizationStyleMetaInfo(vs), eventArgs.RepositorySource);
				}
			}
			_deferredInstalledEventArgs.Clear();

			Sort(null, true, StyleBrowserComparer.Singleton);
		}
		
		/// <summary>
		/// Resets every node and lookup and rebuilds the tree. allStyleVersions and repositories
		/// stay parallel, index for index, through every filter step, so each removal happens in
		/// both lists and runs from the end to keep indices valid. Returns the distinct company
		/// names of the styles that pass the filters, in no set order.
		/// </summary>
		public string[] Refill(IRepositorySource repositoryFilter, string stCompanyFilter, bool bExpertMode, bool bDisplayLocalizedNames)
		{
			_repositoryFilter = repositoryFilter;
			_bExpertMode = bExpertMode;
			_bDisplayLocalizedNames = bDisplayLocalizedNames;

			_allVersionNodes.Clear();
			_allNameCompanyVersionNodes.Clear();
			_nameCompanyNodes.Clear();
			_nameVersionCompanyNodes.Clear();

			UnderlyingModel.ClearRootNodes();

			List<IVisualizationStyleMetaInformation> allStyleVersions;
			List<IRepositorySource> repositories;
			if (repositoryFilter != null)
			{
				try
				{
					// With a single source, a failure is shown as a warning and the tree stays
					// empty.
					allStyleVersions = new List<IVisualizationStyleMetaInformation>(GetAllStylesUnchecked(repositoryFilter));
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Warning(e.Message, "VisualStyles_FilteredGetAllStyles_Warning");
					allStyleVersions = new List<IVisualizationStyleMetaInformation>();
				}

				repositories = new List<IRepositorySource>();
				foreach(IVisualizationStyleMetaInformation vsmi in allStyleVersions)
				{
					// Every style here came from the one filtered source.
					repositories.Add(repositoryFilter);
				}
			}
			else
			{
				IRepositorySourceCollection repositoriesCollection = _repository.Sources;
				Dictionary<string, string> dictStyleNameToCompanyNames = new Dictionary<string, string>();
				allStyleVersions = new List<IVisualizationStyleMetaInformation>();
				repositories = new List<IRepositorySource>();
				foreach(IRepositorySource repos in repositoriesCollection)
				{
					// A source that throws is skipped; styles it yielded before the exception stay
					// in both lists.
					try
					{
						foreach(IVisualizationStyleMetaInformation style in GetAllStylesUnchecked(repos))
						{
							if (!_bSelectMode || !dictStyleNameToCompanyNames.ContainsKey(style.Identification.DisplayName))
							{
								allStyleVersions.Add(style);
								repositories.Add(repos);
							}
						}
					}
					catch
					{
						// Skip this repository
					}
				}
			}

			if (stCompanyFilter != null)
			{
				for(int i = allStyleVersions.Count - 1; i >= 0; --i)
				{
					if (stCompanyFilter != allStyleVersions[i].Identification.Company)
					{
						allStyleVersions.RemoveAt(i);
						repositories.RemoveAt(i);
					}
				}
			}

			// Example: name "A" of company "X" in versions 1.0 and 2.0 both map to key "A;X"; the
			// first pass records 2.0, the second removes the 1.0 entry. Equal latest versions from
			// two sources are both kept.
			if (!bExpertMode)		// -> remove not-latest versions
			{
				Dictionary<String, Version> nameToLatestVersion = new Dictionary<string, Version>();
				foreach(IVisualizationStyleMetaInformation style in allStyleVersions)
				{
					string stNameCompany = String.Format("{0};{1}", style.Identification.Name, style.Identification.Company);
					Version currentLatestVersion;
					nameToLatestVersion.TryGetValue(stNameCompany, out currentLatestVersion);
					if (currentLatestVersion == null || currentLatestVersion < style.Identification.Version)
					{
						nameToLatestVersion[stNameCompany] = style.Identification.Version;
					}
				}

				for(int i = allStyleVersions.Count - 1; i >= 0; --i)
				{
					String stNameCompany = String.Format("{0};{1}", allStyleVersions[i].Identification.Name, allStyleVersions[i].Identification.Company);
					Version latestVersion = nameToLatestVersion[stNameCompany];
					if (allStyleVersions[i].Identification.Version != latestVersion)
					{
						allStyleVersions.RemoveAt(i);
						repositories.RemoveAt(i);
					}
				}
			}

			// Dictionary used as a set so each company is listed once.
			Dictionary<string, object> companies = new Dictionary<string, object>();
			foreach(IVisualizationStyleMetaInformation vsmi in allStyleVersions)
			{
				companies[vsmi.Identification.Company] = null;
			}

			Refill_Flat(allStyleVersions, repositories);
			Sort(null, true, StyleBrowserComparer.Singleton);

			string[] result = new string[companies.Count];
			companies.Keys.CopyTo(result, 0);
			return result;
		}

		/// <summary>
		/// Removes a root node and drops its entry from whichever lookup dictionary holds it, found
		/// by a linear search on the value.
		/// </summary>
		public void Remove(ITreeTableNode ttn)
		{
			UnderlyingModel.RemoveRootNode(ttn);
			if (ttn is StyleNameCompanyNode)
			{
				string stKey = null;
				foreach(KeyValuePair<String, StyleNameCompanyNode> kvp in _nameCompanyNodes)
				{
					if (kvp.Value == ttn)
					{
						stKey = kvp.Key;
						break;
					}
				}
				if (stKey != null)
				{
					_nameCompanyNodes.Remove(stKey);
				}
			}
			if (ttn is StyleNameVersionCompanyNode)
			{
				string stKey = null;
				foreach(KeyValuePair<String, StyleNameVersionCompanyNode> kvp in _nameVersionCompanyNodes)
				{
					if (kvp.Value == ttn)
					{
						stKey = kvp.Key;
						break;
					}
				}
				if (stKey != null)
				{
					_nameVersionCompanyNodes.Remove(stKey);
				}
			}
		}

		/// <summary>
		/// Uses the per-source query when the repository implements
		/// IVisualizationStylesRepository2; otherwise it lists all styles of the whole repository
		/// through GetAllStyles and wraps each identification in a VisualizationStyleMetaInfo.
		/// </summary>
		private IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked(IRepositorySource repos)
		{
			IVisualizationStylesRepository2 repository2 = _repository as IVisualizationStylesRepository2;
			if (repository2 != null)
			{
				return repository2.GetAllStylesUnchecked(repos);
			}
			else
			{
				return
					Fun.Map(
						delegate(IVisualizationStyleIdentification ident) { return new VisualizationStyleMetaInfo(ident); }, 
						_repository.GetAllStyles());
			}
		}
		
		private void Refill_Flat(List<IVisualizationStyleMetaInformation> styles, List<IRepositorySource> repositories)
		{
			for(int i = 0; i < styles.Count; ++i)
			{
				AddNodesForStyle_Flat(styles[i], repositories[i]);
			}
		}

		/// <summary>
		/// In expert mode, finds or creates the "Name (Company)" root and always adds a version
		/// node under it. Otherwise it creates a "Name, Version (Company)" root only if none exists
		/// yet, so a second source offering the same style version adds nothing.
		/// </summary>
		private void AddNodesForStyle_Flat(IVisualizationStyleMetaInformation style, IRepositorySource repos)
		{
			if (_bExpertMode)
			{
				string stKey = String.Format("{0} ({1})", style.Identification.Name, style.Identification.Company);
				StyleNameCompanyNode namecompanynode;
				if (!_nameCompanyNodes.TryGetValue(stKey, out namecompanynode))
				{
					namecompanynode = new StyleNameCompanyNode(this, null, style.Identification);
					UnderlyingModel.AddRootNode(namecompanynode);
					_nameCompanyNodes[stKey] = namecompanynode;
				}
				AddVersionNode(namecompanynode, style, repos);
				return;
			}
			else
			{
				string stKey = String.Format("{0}, {1} ({2})", style.Identification.Name, style.Identification.Version, style.Identification.Company);
				StyleNameVersionCompanyNode namecompanynode;
				if (!_nameVersionCompanyNodes.TryGetValue(stKey, out namecompanynode))
				{
					namecompanynode = new StyleNameVersionCompanyNode(this, null, style, repos);
					UnderlyingModel.AddRootNode(namecompanynode);
					_nameVersionCompanyNodes[stKey] = namecompanynode;
					_allNameCompanyVersionNodes.Add(namecompanynode);
				}
			}
		}

		private void AddVersionNode(StyleNameCompanyNode stcn, IVisualizationStyleMetaInformation style, IRepositorySource repos)
		{
			StyleVersionNode svn = stcn.AddVersion(style, repos);
			_allVersionNodes.Add(svn);
		}

		#endregion // Public Members

		#region "Event handling"

		/// <summary>
		/// Ignored when a source filter is set and the event comes from another source. Removes
		/// every version node and non-expert root whose display name matches the uninstalled style,
		/// walking backwards so RemoveAt keeps the remaining indices valid.
		/// </summary>
		private void OnStyleUninstalled(object sender, RepositorySourceStyleEventArgs e)
		{
			if (_repositoryFilter != null && e.RepositorySource != _repositoryFilter)
			{
				return;
			}
			for (int i = _allVersionNodes.Count - 1; i >= 0; --i)
			{
				if (_allVersionNodes[i].Style.DisplayName == e.VisualizationStyle.Identification.DisplayName)
				{
					_allVersionNodes[i].Remove();
					_allVersionNodes.RemoveAt(i);
				}
			}
			for (int i = _allNameCompanyVersionNodes.Count - 1; i >= 0; --i)
			{
				if (_allNameCompanyVersionNodes[i].Style.DisplayName == e.VisualizationStyle.Identification.DisplayName)
				{
					_allNameCompanyVersionNodes[i].Remove();
					_allNameCompanyVersionNodes.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// With no SuspendUpdate outstanding, the style is added and the tree re-sorted at once;
		/// otherwise the event is queued for ResumeUpdate.
		/// </summary>
		private void OnStyleInstalled(object sender, RepositorySourceStyleEventArgs e)
		{
			if (_nSuspendUpdate == 0)
			{
				IVisualizationStyle2 vs = e.VisualizationStyle as IVisualizationStyle2;
				AddNodesForStyle_Flat(new VisualizationStyleMetaInfo(vs), e.RepositorySource);
				Sort(null, true, StyleBrowserComparer.Singleton);
 
			}
			else
			{
				_deferredInstalledEventArgs.Add(e);
			}
		}

		#endregion // Event handling
	}
}
