/*
 * Builds the rows of a read-only tree table that groups device descriptions under categories,
 * subcategories and families. Group nodes share a base class that keeps an ordered child list,
 * which outside code fills through AddChildNode; device description nodes are leaves with no
 * children. Every node answers GetValue per column: group nodes fill only the name column with an
 * icon and a label, while description nodes also supply vendor, version, description and source.
 * Category, family and description nodes compare by name ignoring case, and CompareTo throws for
 * any other type, so only nodes of the same class can be ordered against each other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Base for every group row. Children stay in the order they were added, and no column can ever
	/// be edited. Subclasses supply both Parent and ParentNode, and each subclass returns the same
	/// object from the two.
	/// </summary>
	internal abstract class AbstractDeviceGroupNode : ITreeTableNode
	{
		/// <summary>
		/// Positions in this list are the indexes that GetIndex, GetChild and SwapChildren work
		/// with.
		/// </summary>
		private readonly LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();

		protected AbstractDeviceGroupNode()
		{
		}

		public abstract IDeviceCategory DeviceCategory
		{
			get;
		}

		public abstract IDeviceFamily DeviceFamily
		{
			get;
		}

		public abstract AbstractDeviceGroupNode ParentNode
		{
			get;
		}

		/// <summary>
		/// Null is rejected, but duplicates are not checked, so the same node added twice appears
		/// twice.
		/// </summary>
		public void AddChildNode(ITreeTableNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			_childNodes.Add(node);
		}

		/// <summary>
		/// The removed child keeps its own parent reference, because subclasses set the parent only
		/// in their constructors.
		/// </summary>
		public void RemoveChildNode(ITreeTableNode node)
		{
			_childNodes.Remove(node);
		}

		public abstract object GetValue(int nColumnIndex);

		public bool HasChildren
		{
			get
			{
				return (_childNodes.Count > 0);
			}
		}

		public int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}

		/// <summary>
		/// Always throws. IsEditable returns false for every column, so callers that check it first
		/// never reach this.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is not editable.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return this._childNodes.IndexOf(node);
		}

		/// <summary>
		/// Swaps through a temporary. Both indexes must be valid positions in the list, and equal
		/// indexes leave the order unchanged.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode item = this._childNodes[nIndex1];
			this._childNodes[nIndex1] = this._childNodes[nIndex2];
			this._childNodes[nIndex2] = item;
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return this._childNodes[nIndex];
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public abstract ITreeTableNode Parent { get; }
	}

	/// <summary>
	/// Group row for a real device category. The parent may be null for a top-level category, and
	/// DeviceFamily is always null.
	/// </summary>
	internal class DefinedDeviceCategoryNode : AbstractDeviceGroupNode, IComparable
	{
		private readonly AbstractDeviceGroupNode _parentNode;
		private readonly IDeviceCategory _deviceCategory;
		private readonly Image _image;

		public DefinedDeviceCategoryNode(AbstractDeviceGroupNode parentNode, IDeviceCategory deviceCategory)
		{
			if (deviceCategory == null)
			{
				throw new ArgumentNullException("deviceCategory");
			}

			_parentNode = parentNode;
			_deviceCategory = deviceCategory;

			// The fallback icon is chosen by category code: 4098 gives DEFAULT_SAFETY_ICON, 101033
			// or 101036 gives DEFAULT_SAFETYIO_ICON, and any other code keeps DEFAULT_ICON.
			IntPtr defaultIcon = DeviceRepositoryModel.DEFAULT_ICON.Handle;
			if (deviceCategory.Category == 4098)
			{
				defaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON.Handle;
			}
			if (deviceCategory.Category == 101033 || deviceCategory.Category == 101036)
			{
				defaultIcon = DeviceRepositoryModel.DEFAULT_SAFETYIO_ICON.Handle;
			}
			// The category's own SmallIcon takes priority over the fallback. The bitmap is built
			// once here and the same image is reused on every GetValue call.
			_image = Bitmap.FromHicon(_deviceCategory.SmallIcon != null ? _deviceCategory.SmallIcon.Handle : defaultIcon);
		}

		public override IDeviceCategory DeviceCategory
		{
			get
			{
				return _deviceCategory;
			}
		}

		public override IDeviceFamily DeviceFamily
		{
			get
			{
				return null;
			}
		}

		public override AbstractDeviceGroupNode ParentNode
		{
			get
			{
				return _parentNode;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
			{
				return new RepositoryIconLabelTreeTableViewCellData(_image, _deviceCategory.Name, string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		/// <summary>
		/// Compares names ordinally and ignores case, so "abc" and "ABC" return 0. Passing any
		/// other type throws ArgumentException instead of producing an order.
		/// </summary>
		public int CompareTo(object obj)
		{
			DefinedDeviceCategoryNode comp = obj as DefinedDeviceCategoryNode;
			if (comp == null)
			{
				throw new ArgumentException("obj is not DefinedDeviceCategoryNode");
			}
			return string.Compare(this.DeviceCategory.Name, comp.DeviceCategory.Name, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Group row with no category, family or parent. SubCategoryNode checks for this type so that
	/// subcategories placed under it get an empty parent GUID and type 0.
	/// </summary>
	internal class MiscellaneousDeviceCategoryNode : AbstractDeviceGroupNode
	{
		public MiscellaneousDeviceCategoryNode()
		{
		}

		public override IDeviceCategory DeviceCategory
		{
			get
			{
				return null;
			}
		}

		public override IDeviceFamily DeviceFamily
		{
			get
			{
				return null;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		public override AbstractDeviceGroupNode ParentNode
		{
			get
			{
				return null;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
			{
				// The label is looked up from resources, and a new bitmap is made from
				// DEFAULT_ICON on each call to the name column.
				var engine = (PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine;
				return new RepositoryIconLabelTreeTableViewCellData(Bitmap.FromHicon(DeviceRepositoryModel.DEFAULT_ICON.Handle),
					engine.ResourceManager.GetString(typeof(Strings), "MiscellaneousCategoryName"), string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Group row for a device family. Unlike category nodes it picks no icon by code: it uses the
	/// family's SmallIcon, or DEFAULT_ICON when that is null.
	/// </summary>
	internal class DeviceFamilyNode : AbstractDeviceGroupNode, IComparable
	{
		private readonly AbstractDeviceGroupNode _parentNode;
		private readonly IDeviceFamily _deviceFamily;
		private readonly Image _image;

		public DeviceFamilyNode(AbstractDeviceGroupNode parentNode, IDeviceFamily deviceFamily)
		{
			if (deviceFamily == null)
			{
				throw new ArgumentNullException("deviceFamily");
			}

			_parentNode = parentNode;
			_deviceFamily = deviceFamily;
			_image = Bitmap.FromHicon(_deviceFamily.SmallIcon != null ? _deviceFamily.SmallIcon.Handle : DeviceRepositoryModel.DEFAULT_ICON.Handle);
		}

		public override IDeviceCategory DeviceCategory
		{
			get
			{
				return null;
			}
		}

		public override IDeviceFamily DeviceFamily
		{
			get
			{
				return _deviceFamily;
			}
		}

		public override AbstractDeviceGroupNode ParentNode
		{
			get
			{
				return _parentNode;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
			{
				return new RepositoryIconLabelTreeTableViewCellData(_image, _deviceFamily.Name, string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		public int CompareTo(object obj)
		{
			DeviceFamilyNode comp = obj as DeviceFamilyNode;
			if (comp == null)
			{
				throw new ArgumentException("obj is not DeviceFamilyNode");
			}
			return string.Compare(this.DeviceFamily.Name, comp.DeviceFamily.Name, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// IDeviceCategory built for subcategory rows. Category is always 0 and there is no description
	/// or icon. ParentDeviceCategory and ParentType are given by the constructor, and Key is
	/// exposed only inside the assembly.
	/// </summary>
	internal class SubCategoryCategory : IDeviceCategory
	{
		private readonly string _stName;
		private readonly Guid _parentGuid;
		private readonly int _nParentType;
		private readonly string _stKey;

		public SubCategoryCategory(string stKey, string stName, Guid parentGuid, int nParentType)
		{
			_stKey = stKey;
			_stName = stName;
			_parentGuid = parentGuid;
			_nParentType = nParentType;
		}

		internal string Key
		{
			get
			{
				return _stKey;
			}
		}

		/// <summary>
		/// Because this returns 0, a subcategory nested under another subcategory gets ParentType
		/// 0. For example, a subcategory under category 4098 gets ParentType 4098, but a
		/// subcategory one level below that gets 0.
		/// </summary>
		public int Category
		{
			get
			{
				return 0;
			}
		}

		public Guid ParentDeviceCategory
		{
			get
			{
				return _parentGuid;
			}
		}

		public string Name
		{
			get
			{
				return _stName;
			}
		}

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return null;
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return null;
			}
		}

		public int ParentType
		{
			get
			{
				return _nParentType;
			}
		}
	}

	internal class SubCategoryNode : AbstractDeviceGroupNode
	{
		private readonly AbstractDeviceGroupNode _parentNode;
		private readonly string _stSubCategory;
		private readonly Image _image;
		private readonly SubCategoryCategory _deviceCategory;

		/// <summary>
		/// A parent with a category passes on its ParentDeviceCategory and its Category code. A
		/// Miscellaneous parent has no category, so only the second branch applies and gives
		/// Guid.Empty and 0. A null parent or a DeviceFamilyNode parent leaves DeviceCategory null.
		/// </summary>
		public SubCategoryNode(AbstractDeviceGroupNode parentNode, string stKey, string stSubCategory)
		{
			_parentNode = parentNode;
			_stSubCategory = stSubCategory;
			// Every subcategory shows the same folder icon, whatever its key or name.
			_image = Bitmap.FromHicon(DeviceRepositoryModel.FOLDER_ICON.Handle);
			if (parentNode != null && parentNode.DeviceCategory != null)
			{
				_deviceCategory = new SubCategoryCategory(stKey, stSubCategory, parentNode.DeviceCategory.ParentDeviceCategory, parentNode.DeviceCategory.Category);
			}
			if (parentNode is MiscellaneousDeviceCategoryNode)
			{
				_deviceCategory = new SubCategoryCategory(stKey, stSubCategory, Guid.Empty, 0);
			}
		}

		public override AbstractDeviceGroupNode ParentNode
		{
			get
			{
				return _parentNode;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
			{
				return new RepositoryIconLabelTreeTableViewCellData(_image, _stSubCategory, string.Empty);
			}
			else
			{
				return string.Empty;
			}
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		public override IDeviceCategory DeviceCategory
		{
			get
			{
				return _deviceCategory;
			}
		}

		public override IDeviceFamily DeviceFamily
		{
			get
			{
				return null;
			}
		}

		public string SubCategory
		{
			get
			{
				return _stSubCategory;
			}
		}
	}

	/// <summary>
	/// Leaf row for one device description and the repository source it came from. The child
	/// methods answer as if the list were empty: GetIndex returns -1, GetChild throws and
	/// SwapChildren does nothing.
	/// </summary>
	internal class DeviceDescriptionNode : ITreeTableNode, IComparable
	{
		private readonly AbstractDeviceGroupNode _parentNode;
		private readonly IDeviceDescription _deviceDescription;
		private readonly IRepositorySource _source;
		/// <summary>
		/// Not readonly: this is filled on the first name-column request by GetImage.
		/// </summary>
		private Image _image;

		public DeviceDescriptionNode(AbstractDeviceGroupNode parentNode, IDeviceDescription deviceDescription, IRepositorySource source)
		{
			if (deviceDescription == null)
			{
				throw new ArgumentNullException("deviceDescription");
			}
			_parentNode = parentNode;
			_deviceDescription = deviceDescription;
			_source = source;
		}

		/// <summary>
		/// Each category is checked in turn and a later match overwrites an earlier one. For
		/// example, categories [101033, 4098] end with DEFAULT_SAFETY_ICON. Codes 4098 and 21 give
		/// the same icon.
		/// </summary>
		private void GetImage()
		{
			// get default icon by device category
			Icon defaultIcon = DeviceRepositoryModel.DEFAULT_ICON;

			foreach (int category in _deviceDescription.DeviceInfo.Categories)
			{
				if (category == 4098)
				{
					defaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON;
				}
				if (category == 101033 || category == 101036)
				{
					defaultIcon = DeviceRepositoryModel.DEFAULT_SAFETYIO_ICON;
				}
				if (category == 21)
				{
					defaultIcon = DeviceRepositoryModel.DEFAULT_SAFETY_ICON;
				}
			}

			// get device icon
			Icon devIcon = _deviceDescription.DeviceInfo.Icon;

			// device icon has preference
			if (devIcon != null)
			{
				_image = devIcon.ToBitmap();
			}
			else
			{
				// fallback to category icon
				_image = defaultIcon != null ? defaultIcon.ToBitmap() : null;
			}

			// This runs only after _image has been built from devIcon, and only when the device
			// info implements IDeviceInfo3.
			if (devIcon != null && _deviceDescription.DeviceInfo is IDeviceInfo3)
			{
				(_deviceDescription.DeviceInfo as IDeviceInfo3).DestroyIcon();
			}
		}

		public IDeviceDescription DeviceDescription
		{
			get
			{
				return _deviceDescription;
			}
		}

		public IRepositorySource Source
		{
			get
			{
				return _source;
			}
		}

		public AbstractDeviceGroupNode ParentNode
		{
			get
			{
				return _parentNode;
			}
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
			{
				// If GetImage leaves _image null (no device icon and a null fallback), it runs
				// again on every call.
				if (_image == null)
				{
					GetImage();
				}
				Image warningIcon = null;
				string warningToolTip = string.Empty;
				// The four checks run in this order and each one overwrites the tooltip, so the
				// last check that is true decides the text. For example, an outdated converter
				// plus a missing converter shows ExternalConverterMissing. Every check uses the
				// same warning icon.
				if (APEnvironment.DeviceRepository.DevDescShouldReimport(_deviceDescription))
				{
					warningToolTip = Strings.DeviceOutdated;
					warningIcon = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
				}

				if (APEnvironment.DeviceRepository.DevDescInvalid(_deviceDescription))
				{
					// "\\r" is a literal backslash followed by r in the resource text, and it
					// becomes a real line break here.
					warningToolTip = Strings.DeviceInvalid.Replace("\\r", Environment.NewLine);
					warningIcon = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
				}

				if (APEnvironment.DeviceRepository.ExternalConverterShouldReimport(_deviceDescription))
				{
					warningToolTip = Strings.ExternalConverterOutdated.Replace("\\r", Environment.NewLine);
					warningIcon = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
				}

				if (APEnvironment.DeviceRepository.ExternalConverterMissing(_deviceDescription))
				{
					warningToolTip = Strings.ExternalConverterMissing.Replace("\\r", Environment.NewLine);
					warningIcon = Bitmap.FromHicon(DeviceRepositoryModel.WARNING_ICON.Handle);
				}

				var data = new RepositoryIconLabelTreeTableViewCellData(_image, _deviceDescription.DeviceInfo.Name, warningToolTip);

				// AdditionalImage is set only when at least one check fired.
				if (warningIcon != null)
				{
					data.AdditionalImage = warningIcon;
				}

				return data;
			}
			else if (nColumnIndex == DeviceRepositoryModel.COLIDX_VENDOR)
			{
				return _deviceDescription.DeviceInfo.Vendor;
			}
			else if (nColumnIndex == DeviceRepositoryModel.COLIDX_VERSION)
			{
				// When the version parses, it is shown in the form Version.ToString gives.
				// Otherwise the raw version string is shown unchanged.
				var version = DeviceIdentification.ParseVersion(_deviceDescription.DeviceIdentification.Version);
				if (version != null)
				{
					return version.ToString();
				}
				return _deviceDescription.DeviceIdentification.Version;
			}
			else if (nColumnIndex == DeviceRepositoryModel.COLIDX_DESCRIPTION)
			{
				return _deviceDescription.DeviceInfo.Description;
			}
			else if (nColumnIndex == DeviceRepositoryModel.COLIDX_SOURCE)
			{
				// A description with no source shows an empty source cell.
				if (_source == null)
				{
					return string.Empty;
				}
				return _source.RepositoryName;
			}
			else
			{
				return string.Empty;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		/// <summary>
		/// Names decide first, ignoring case. Ties fall to versions: when both parse they are
		/// compared as Version values, so parsed 1.10 against 1.9 gives 1, where string comparison
		/// would give -1.
		/// </summary>
		public int CompareTo(object obj)
		{
			DeviceDescriptionNode comp = obj as DeviceDescriptionNode;
			if (comp == null)
			{
				throw new ArgumentException("obj is not DeviceDescriptionNode");
			}
			int nResult = string.Compare(this.DeviceDescription.DeviceInfo.Name, comp.DeviceDescription.DeviceInfo.Name, StringComparison.OrdinalIgnoreCase);
			if (nResult == 0)
			{
				Version thisVersion = DeviceIdentification.ParseVersion(this.DeviceDescription.DeviceIdentification.Version);
				Version otherVersion = DeviceIdentification.ParseVersion(comp.DeviceDescription.DeviceIdentification.Version);
				if (thisVersion != null && otherVersion != null)
				{
					if (thisVersion < otherVersion)
					{
						nResult = -1;
					}
					else if (thisVersion == otherVersion)
					{
						nResult = 0;
					}
					else
					{
						nResult = 1;
					}
				}
				else
				{
					// If either version fails to parse, the raw strings are compared ordinally,
					// ignoring case.
					nResult = string.Compare(this.DeviceDescription.DeviceIdentification.Version, comp.DeviceDescription.DeviceIdentification.Version, StringComparison.OrdinalIgnoreCase);
				}
			}
			return nResult;
		}
	}
}
