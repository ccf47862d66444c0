/*
 * Builds a package component from its XML element and turns each section into its in-memory form:
 * child components, required component ids, dependencies, items, an optional profile selection
 * list and post-install actions. Each section name is checked against a fixed allowed set before
 * it is read. Child components are built recursively with this instance as parent and are
 * registered with the owning package. That registration is what later lets RequiredComponents turn
 * the stored ids into component objects on first access. Item elements map to concrete item
 * classes by name, and names not handled here go to the extension item factories from the
 * environment.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
namespace PELTELOR.ElreVia.PackageManagement
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be covered by FENVAVEL-77536")]
    class Component : IComponent2, IComponent3, IComponent4, IComponent5, IComponent6, IHasAssociatedOnlineHelpTopic
	{
        #region private fields

        /// <summary>
        /// Owning package; the constructor also uses it for string tables and the base directory,
        /// and RequiredComponents uses it to look up components by id.
        /// </summary>
        private readonly Package _package;
        private int _nId;
        private ILocalizedString _lstName;
        private ILocalizedString _lstDescription;
        /// <summary>
        /// Cache for the Icon property, built from _iconBytes on first read; the bytes are the
        /// stored form of the icon.
        /// </summary>
        private Icon _icon;
        private byte[] _iconBytes;
        private bool _bSelectable;
        private bool _bSelectedByDefault;
        private Component _parentComponent;
        private Component[] _childComponents;
        /// <summary>
        /// Ids as read from RequiredComponents/ComponentId; _requiredComponents below holds their
        /// resolved form and stays null until RequiredComponents is first read.
        /// </summary>
        private int[] _requiredComponentIds;
        private IComponent[] _requiredComponents;
        private IDependency[] _dependencies;
        private IItem[] _items;
        private IProfileSelectionList _profileSelectionList;
        private IPostInstallAction[] _postInstallActions;

		#endregion

		#region constructors
		internal Component(XmlElement element, Package package, Component parentComponent)
		{
			// parentComponent is not checked, since a top-level component has no parent and is
			// passed null.
			if (element == null)
				throw new ArgumentNullException("element");
			if (package == null)
				throw new ArgumentNullException("package");
			_package = package;
			_parentComponent = parentComponent;
			
			#region read general
			// The element may hold only these sections and no attributes; General and Items are
			// read as required, the others as optional.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "General", "ChildComponents", "RequiredComponents",
				"Dependencies", "Items", "ProfileSelectionList", "PostInstallActions");
			XmlElement eleGeneral = XmlHelper.GetRequiredSingleElement(element, "General");
			// [FENVAVEL-60949]
			XmlHelper.CheckAllowedElementsNoAttributes(eleGeneral, "Id", "Name", "Description", "Icon", "Selectable",
				"SelectedByDefault", "Annotation", Element_RequiredCompilerVersion);
			// Id and Name are required and Name is resolved through the package string table.
			// Description falls back to an empty string, and Icon bytes are loaded relative to the
			// package base directory. Selectable and SelectedByDefault default to true when
			// absent.
			_nId = XmlHelper.GetRequiredIntElement(eleGeneral, "Id");
			_lstName = XmlHelper.GetRequiredLocalizedStringElement(eleGeneral, "Name", package.StringTable);
			_lstDescription = XmlHelper.GetOptionalLocalizedStringElement(eleGeneral, "Description", String.Empty,
				package.StringTable);
			_iconBytes = XmlHelper.GetOptionalIconElement(eleGeneral, "Icon", package.BaseDirectory);
			_bSelectable = XmlHelper.GetOptionalBoolElement(eleGeneral, "Selectable", true);
			_bSelectedByDefault = XmlHelper.GetOptionalBoolElement(eleGeneral, "SelectedByDefault", true);

			// [FENVAVEL-60949]
			RequiredCompilerVersion = XmlHelper.GetOptionalVersionElement(eleGeneral, Element_RequiredCompilerVersion, null);

			#endregion

			#region read child components
			XmlElement eleChildComponents = XmlHelper.GetOptionalSingleElement(element, "ChildComponents");
			List<Component> listChildren = new List<Component>();
			if (eleChildComponents != null)
			{
				XmlHelper.CheckAllowedElementsNoAttributes(eleChildComponents, "Component");
				foreach (XmlNode n in eleChildComponents.ChildNodes)
				{
					// Whitespace, comment and other non-element nodes are skipped here and in
					// every loop below.
					if (n.NodeType != XmlNodeType.Element)
					    continue;
					// The child's own constructor registers its children before returning, so
					// deeper components reach RegisterComponent before their parent does.
					Component newComponent = new Component((XmlElement)n, package, this);
					listChildren.Add(newComponent);
					package.RegisterComponent(newComponent);
				}
			}
			_childComponents = listChildren.ToArray();
			#endregion
			#region read required components ids
			XmlElement eleRequiredComponents = XmlHelper.GetOptionalSingleElement(element, "RequiredComponents");
			List<int> listRequiredComponentIds = new List<int>();
			if (eleRequiredComponents != null)
			{
				XmlHelper.CheckAllowedElementsNoAttributes(eleRequiredComponents, "ComponentId");
				foreach (XmlNode n in eleRequiredComponents.ChildNodes)
				{
					if (n.NodeType != XmlNodeType.Element)
                        continue;
					XmlElement element2 = (XmlElement)n;
					// A ComponentId may carry only its text, with no child elements and no
					// attributes.
					XmlHelper.CheckAllowedElements(element2);
					XmlHelper.CheckAllowedAttributes(element2);
					string stComponentId = element2.InnerText;
					try
					{
						// int.Parse allows surrounding whitespace and a sign, so " 12 " gives 12.
						// Text such as "12a" or a value above int.MaxValue fails, and any such
						// failure is rethrown as an XmlSchemaException naming the element.
						int nComponentId = int.Parse(stComponentId);
						listRequiredComponentIds.Add(nComponentId);
					}
					catch
					{
						throw new XmlSchemaException(String.Format(Properties.Resources.ElementIsNotAnInt, n.Name));
					}
				}
			}
			// Only ids are kept at this point; RequiredComponents resolves them later through the
			// package, so an id may name a component that is parsed after this one.
			_requiredComponentIds = listRequiredComponentIds.ToArray();
			#endregion
			#region read dependencies
			XmlElement eleDependencies = XmlHelper.GetOptionalSingleElement(element, "Dependencies");
			List<IDependency> listDependencies = new List<IDependency>();
			if (eleDependencies != null)
			{
				XmlHelper.CheckAllowedElementsNoAttributes(eleDependencies, "MinimumProfile", "MinimumPlugInVersion",
					"External", "MaximumPlugInVersion");
				foreach (XmlNode n in eleDependencies.ChildNodes)
				{
					if (n.NodeType != XmlNodeType.Element)
						continue;
					// Dependencies keep their XML order; a name not matched below throws an
					// XmlSchemaException naming both it and the Dependencies element.
					switch (n.Name)
					{
						case "MinimumProfile":
							listDependencies.Add(new MinimumProfileDependency((XmlElement)n, package));
							break;
						case "MinimumPlugInVersion":
							listDependencies.Add(new MinimumPlugInVersionDependency((XmlElement)n));
							break;
						case "MaximumPlugInVersion":
							listDependencies.Add(new MaximumPlugInVersionDependency((XmlElement)n));
							break;
						case "External":
							listDependencies.Add(new ExternalDependency((XmlElement)n, package));
							break;
						default:
							throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement,
								n.Name, eleDependencies.Name));
					}
				}
			}
			_dependencies = listDependencies.ToArray();
			#endregion
			#region read items
			// Items is required, but an empty Items element is accepted and yields an empty array.
			XmlElement eleItems = XmlHelper.GetRequiredSingleElement(element, "Items");
			List<IItem> listItems = new List<IItem>();
			List<string> listAllowedItemElements = new List<string>(new string[] { "PlugIn", "Library", 
				"DeviceDescription", "VendorDescription", "Profile", "InformationalProfile", "ProfileChange", "File",
				"PlatformSpecificFile", "AddMenuCommand", "AddToolbarCommand", "AssignShortcut", "AddView", "OnlineHelpFile", "OnlineHelpMerge",
				"MenuConfiguration", "ToolbarConfiguration", "KeyboardConfiguration", "VisualizationExtension", "Option", "LibraryProfile",
				"VisualizationStyle", "ExternalCall", "Folder", "PlugInResourceFile", "InterfaceResourceFile", 
				"GACResourceFile", "OnlineHelpStructure", "UnassignShortcut", "CompatibilityInterfaceFile", "InterfaceFile",
				"VisualizationProfile", "Link", "VisualizationHtml5Control"});
			// add names of the extension items for validation
			IEnumerable<string> extensionItems = APEnvironment.ExtensionItemFactories.OfType<IPackageManagerExtensionItemFactory2>().SelectMany(p => p.SupportedItems);
			// Names supplied by IPackageManagerExtensionItemFactory2 factories are added so the
			// check below lets them through. A name that is also a built-in case is still handled
			// by that case, because the switch matches it first.
			listAllowedItemElements.AddRange(extensionItems);
			XmlHelper.CheckAllowedElementsNoAttributes(eleItems, listAllowedItemElements.ToArray());
			foreach (XmlNode n in eleItems.ChildNodes)
			{
				if (n.NodeType != XmlNodeType.Element)
				    continue;
				IItem item;
				switch (n.Name)
				{
					case "PlugIn":
						item = new PlugInItem((XmlElement)n, package);
						break;
					case "Library":
						item = new LibraryItem((XmlElement)n, package);
						break;
					case "DeviceDescription":
						item = new DeviceDescriptionItem((XmlElement)n, package);
						break;
					case "VendorDescription":
						item = new VendorDescriptionItem((XmlElement)n, package);
						break;
					case "Profile":
						item = new ProfileItem((XmlElement) n, package);
						break;
					case "InformationalProfile":
						item = new InformationalProfileItem((XmlElement)n, package);
						break;
					case "ProfileChange":
						item = new ProfileChangeItem((XmlElement)n);
						break;
					case "File":
						item = new FileItem((XmlElement)n, package);
						break;
					case "PlatformSpecificFile":
					    item = new PlatformSpecificFileItem((XmlElement)n, package);
					    break;
				    case "AddMenuCommand":
						item = new AddMenuCommandItem((XmlElement)n, package);
						break;
					case "AddToolbarCommand":
						item = new AddToolbarCommandItem((XmlElement)n, package);
						break;
					case "AssignShortcut":
						item = new AssignShortcutItem((XmlElement)n);
						break;
					case "UnassignShortcut":
						item = new UnassignShortcutItem((XmlElement)n);
						break;
					case "AddView":
						item = new AddViewItem((XmlElement)n);
						break;
					case "OnlineHelpFile":
						item = new OnlineHelpFileItem((XmlElement)n, package);
						break;
					case "OnlineHelpMerge":
						item = new OnlineHelpMergeItem((XmlElement)n, package);
						break;
					case "MenuConfiguration":
						item = new MenuConfigurationItem((XmlElement)n, package);
						break;
					case "ToolbarConfiguration":
						item = new ToolbarConfigurationItem((XmlElement)n, package);
						break;
					case "KeyboardConfiguration":
						item = new KeyboardConfigurationItem((XmlElement)n, package);
						break;
					case "Option":
						item = new OptionItem((XmlElement)n, package);
						break;
					case "LibraryProfile":
						item = new LibraryProfileItem((XmlElement)n, package);
						break;
					case "ExternalCall":
                        item = new ExternalCallItem((XmlElement)n, package);
					    break;
					case "Folder":
						item = new FolderItem((XmlElement)n, package);
						break;
					case "PlugInResourceFile":
						item = new PlugInResourceFileItem((XmlElement)n, package);
						break;
					case "InterfaceResourceFile":
						item = new InterfaceResourceFileItem((XmlElement)n, package);
						break;
					case "GACResourceFile":
						item = new GACResourceFileItem((XmlElement)n, package);
						break;
					case "OnlineHelpStructure":
						item = new OnlineHelpStructureItem((XmlElement)n, package);
						break;
					case "CompatibilityInterfaceFile":
						item = new CompatibilityInterfaceFileItem((XmlElement)n, package);
						break;
					case "InterfaceFile":
						item = new InterfaceFileItem((XmlElement)n, package);
						break;
					case "Link":
						// Each Link item gets its own installation context created for the
						// package.
						IPackageInstallationContext context = APEnvironment.PackageEngine.CreateContext(package);
						item = new LinkItem((XmlElement)n, context);
						break;

					default:
						// At last try extension item factories
					    item = APEnvironment.ExtensionItemFactories.Select(itemFactory => itemFactory.Create(n as XmlElement, package, new PackageManagerExtensionHelper())).FirstOrDefault(it => it != null);
					    // Visualization element names that no factory creates raise an
					    // InvalidOperationException with a dedicated message instead of the
					    // generic unknown-element error.
					    if (item == null && n.Name == "VisualizationHtml5Control")
					    {
					        throw new InvalidOperationException(string.Format(Strings.PackageContains_0_Item_Visu_Required, n.Name));
					    }

                        if (item == null)
					    {
							if (n.Name == "VisualizationStyle" || n.Name == "VisualizationExtensions")
							{
								throw new InvalidOperationException(string.Format(Strings.PackageContains_0_Item_Visu_Required, n.Name));
							}
					    }

					    // Any remaining name that no factory handled is reported as an unknown
					    // element inside Items.
					    if (item == null)
					    {
					        throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement,
					            n.Name, eleItems.Name));
                        }

						break;
				}
				if (item != null)
                    listItems.Add(item);
				// All other elements throw an XmlSchemaException in CheckAllowedElements.
			}
			_items = listItems.ToArray();
			#endregion
			#region read profile selection list

			// When this section is absent the property stays null, whereas absent array sections
			// become empty arrays.
			XmlElement eleProfileSelectionList = XmlHelper.GetOptionalSingleElement(element, "ProfileSelectionList");
			if (eleProfileSelectionList != null)
				_profileSelectionList = new ProfileSelectionList(eleProfileSelectionList);
			#endregion
			#region read post-install actions
			XmlElement eleOpenProjects = XmlHelper.GetOptionalSingleElement(element, "PostInstallActions");
			List<IPostInstallAction> listOpenProjects = new List<IPostInstallAction>();
			if (eleOpenProjects != null)
			{
				XmlHelper.CheckAllowedElementsNoAttributes(eleOpenProjects, "OpenProject");
				foreach (XmlNode n in eleOpenProjects.ChildNodes)
				{
					if (n.NodeType != XmlNodeType.Element)
						continue;
					IPostInstallAction item;
					// OpenProject actions are handed this component; OpenProject is the only
					// action name accepted.
					if (n.Name == "OpenProject")
                        item = new OpenProjectPostInstallAction((XmlElement)n, this);
                    else
                        throw new XmlSchemaException(String.Format(Properties.Resources.UnknownElement,
                            n.Name, eleOpenProjects.Name));
                    listOpenProjects.Add(item);
				}
			}
			_postInstallActions = listOpenProjects.ToArray();
			#endregion
		}
		#endregion

		#region visualization reference

		/// <summary>
		/// Adds a reference to the visualization package unless the package already has one. An
		/// existing reference matches either by its text id, compared without regard to case, or by
		/// an id that parses as the visualization GUID. The new reference is bounded by the given
		/// version and 4.255.255.255. The list is copied, extended and assigned back, so
		/// ReferencedPackages receives a new collection.
		/// </summary>
		private void CreateVisuReference(Package package, Version from)
		{
			Guid idVisuPackage = new Guid("3328F7BD-A81C-4F41-8EE9-4D5A588A4882");
			string stVisuPackageId = "ELREVIA.Visualization";
			bool bAlreadyReferenced = package.ReferencedPackages.Any(p =>
			{
				Guid guid;
				return p.Id.Equals(stVisuPackageId, StringComparison.InvariantCultureIgnoreCase) ||
					(Guid.TryParse(p.Id, out guid) && guid == idVisuPackage);
			});
			if (!bAlreadyReferenced)
			{
				NewestBetweenVersionConstraint constraint = new NewestBetweenVersionConstraint(from, new Version(4, 255, 255, 255));
				ReferenceInformation reference = new ReferenceInformation(stVisuPackageId, constraint, false);
				List<IReferenceInformation> listReferences = new List<IReferenceInformation>(package.ReferencedPackages);
				listReferences.Add(reference);
				package.ReferencedPackages = listReferences;
			}
		}

		#endregion

		#region IComponent Members

		public int Id
		{
			get
			{
				return _nId;
			}
			set
			{
				_nId = value;
			}
		}

		public ILocalizedString Name
		{
			get
			{
				return _lstName;
			}
			set
			{
				_lstName = value;
			}
		}

		public ILocalizedString Description
		{
			get
			{
				return _lstDescription;
			}
			set
			{
				_lstDescription = value;
			}
		}

		public Icon Icon
		{
			// Builds the icon from the stored bytes on first read and caches it; with no bytes it
			// returns null and builds nothing.
			get { return _icon ?? (_icon = (_iconBytes == null ? null : _iconBytes.ToIcon())); }
			// Stores the new icon as bytes and drops the cached icon, so the next read rebuilds it
			// from those bytes; setting null clears both.
			set { _iconBytes = value != null ? value.ToBytes() : null; _icon = null; }
		}

		public bool Selectable
		{
			get
			{
				return _bSelectable;
			}
			set
			{
				_bSelectable = value;
			}
		}

		public bool SelectedByDefault
		{
			get
			{
				return _bSelectedByDefault;
			}
			set
			{
				_bSelectedByDefault = value;
			}
		}

		public IComponent ParentComponent
		{
			get
			{
				return _parentComponent;
			}
			set
			{
				// The value must be a Component or null; any other IComponent implementation
				// causes an InvalidCastException.
				_parentComponent = (Component)value;
			}
		}

		public IComponent[] ChildComponents
		{
			get
			{
				return _childComponents;
			}
			set
			{
				// The array must be a Component[] at runtime; an IComponent[] holding Component
				// objects still fails the cast.
				_childComponents = (Component[])value;
			}
		}

		public IComponent[] RequiredComponents
		{
			get
			{
				// Resolves every id through the package on first read and caches the result. For
				// ids [3, 7] with no component 7 registered, the cache is reset and an
				// XmlSchemaException naming 7 is thrown.
				if (_requiredComponents == null)
				{
					_requiredComponents = new IComponent[_requiredComponentIds.Length];
					for (int i = 0; i < _requiredComponentIds.Length; i++)
					{
						_requiredComponents[i] = _package.FindComponent(_requiredComponentIds[i]);
						if (_requiredComponents[i] == null)
						{
							// Resetting the cache keeps a partly filled array from being returned
							// by later reads, which retry the whole lookup instead.
							_requiredComponents = null;
							throw new XmlSchemaException(String.Format(Properties.Resources.UnresolvedComponentReference,
								_requiredComponentIds[i]));
						}
					}
				}
				return _requiredComponents;
			}
			set
			{
				// Replaces the resolved array directly; the stored ids are left unchanged.
				_requiredComponents = value;
			}
		}

		public IDependency[] Dependencies
		{
			get
			{
				return _dependencies;
			}
			set
			{
				_dependencies = value;
			}
		}

		public IItem[] Items
		{
			get
			{
				return _items;
			}
			set
			{
				_items = value;
			}
		}

		internal FileItem FindFileItem(int nFileItemId)
		{
			return Component.FindFileItem(this, nFileItemId);
		}

		/// <summary>
		/// Searches only the given component's own items, not its children, and returns the first
		/// FileItem with the matching id, or null when the component or its items are null.
		/// </summary>
		private static FileItem FindFileItem(IComponent component, int nFileItemId)
		{
			if (component != null && component.Items != null)
			{
				foreach (IItem item in component.Items)
				{
					if (item is FileItem && ((FileItem)item).Id == nFileItemId)
						return (FileItem)item;
				}
			}
			return null;
		}

		public IProfileSelectionList ProfileSelectionList
		{
			get
			{
				return _profileSelectionList;
			}
			set
			{
				_profileSelectionList = value;
			}
		}

		public IPostInstallAction[] PostInstallActions
		{
			get
			{
				return _postInstallActions;
			}
			set
			{
				_postInstallActions = value;
			}
		}

		#endregion

		#region IPackageDesignEntity Members

        public IPackage3 Package
		{
			get { return _package; }
		}

		public bool AcceptsChild(object child)
		{
			// Components can contain items, child components, dependencies and post-install
			// actions; any other object, and null, is refused.
			if (child is IItem || child is IComponent || child is IDependency || child is IPostInstallAction)
				return true;
			else
				return false;
		}

		#endregion

		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// No keyword is given; the help topic is identified only by the fixed URL below.
		/// </summary>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			return @"ELREVIA_Package_Designer.chm::/PD_Component.htm";
		}

		#endregion

		#region indirect access to private fields and properties

		public int[] RequiredComponentIds
		{
			get
			{
				return this._requiredComponentIds;
			}
			set
			{
				// Setting new ids leaves an already cached RequiredComponents array as it is.
				this._requiredComponentIds = value;
			}
		}

        // [FENVAVEL-60949]
		#region RequiredCompilerVersion

        private const string Element_RequiredCompilerVersion = @"RequiredCompilerVersion";
        #region Properties
        
        /// <summary>
        /// Read from the optional element in General; null when that element is absent.
        /// </summary>
        public Version RequiredCompilerVersion
        { get; set; }
        
        #endregion

        #endregion
		#endregion
	}
}
