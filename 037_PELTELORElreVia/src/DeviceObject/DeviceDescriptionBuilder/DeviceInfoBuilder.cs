/*
 * Builds a DeviceInfo element. The constructors write Name, Description, Vendor, OrderNumber,
 * Image and Icon in that order, optionally followed by DefaultInstanceName. Later calls add
 * categories, families, extra files, sub-categories and custom types. Category, Family and
 * AdditionalFiles go through InsertChild, sub-categories are appended straight to the element, and
 * custom types go through CustomTypeHelper.
 */
using System.Xml;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	internal class DeviceInfoBuilder : BuilderBase,
		IBuilderDeviceInfo3
	{
		/// <summary>
		/// Child names handed to the base constructor for use alongside InsertChild; every instance
		/// shares this one array.
		/// </summary>
		static string[] s_childNames = new string[] { "Category", "Family", "AdditionalFiles", "Custom" };

		readonly CustomTypeHelper _customTypeHelper;
		NodeBuilder _xmlAdditionalFiles;

		#region IBuilderDeviceInfo

		/// <summary>
		/// Chains to the seven-argument constructor first, so DefaultInstanceName lands after Icon.
		/// </summary>
		public DeviceInfoBuilder(BuilderContext context, IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon, IBuilderStringRef defaultInstanceName)
			: this(context, name, description, vendor, stOrderNumber, image, icon)
		{
			AddStringRef(_xmlElement, "DefaultInstanceName", defaultInstanceName);
		}
		public DeviceInfoBuilder(BuilderContext context, IBuilderStringRef name, IBuilderStringRef description, IBuilderStringRef vendor, string stOrderNumber, IBuilderFileRef image, IBuilderFileRef icon)
			: base(context, s_childNames)
		{
			_xmlElement = new NodeBuilder("DeviceInfo");
			AddStringRef(_xmlElement, "Name", name);
			AddStringRef(_xmlElement, "Description", description);
			AddStringRef(_xmlElement, "Vendor", vendor);
			_xmlElement.AppendChild("OrderNumber", stOrderNumber);
			AddFileRef(_xmlElement, "Image", image);
			AddFileRef(_xmlElement, "Icon", icon);
			_customTypeHelper = new CustomTypeHelper(this);
		}
		public void AddCategory(int nCategory)
		{
			NodeBuilder xmlCategory = new NodeBuilder("Category", nCategory.ToString());
			InsertChild(xmlCategory);
		}
		public void AddFamily(string stFamily)
		{
			NodeBuilder xmlFamily = new NodeBuilder("Family", stFamily);
			InsertChild(xmlFamily);
		}
		public void AddFileRef(string stKey, IBuilderFileRef file)
		{
			// AdditionalFiles is created on first use only. Every later file becomes another File
			// child with its key attribute, and keys are not checked for duplicates.
			if (_xmlAdditionalFiles == null)
			{
				_xmlAdditionalFiles = new NodeBuilder("AdditionalFiles");
				InsertChild(_xmlAdditionalFiles);
			}
			AddFileRef(_xmlAdditionalFiles, "File", file).AddStringAttribute("key", stKey);
		}
		public void AddCustomType(XmlElement xmlCustomType)
		{
			_customTypeHelper.AddCustomType(xmlCustomType);
		}
		public void AddCustomType(string stCustomType)
		{
			_customTypeHelper.AddCustomType(stCustomType);
		}
		#endregion

		#region IBuilderDeviceInfo3 Members

		public void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory)
		{
			// AddStringRef returns the new node, so the TypeCategory attribute is set on it in one
			// chain.
			AddStringRef(_xmlElement, "SubCategory", subCategory).AddStringAttribute("TypeCategory", stTypeCategory);
		}

		public void AddSubCategory(IBuilderStringRef subCategory, string stTypeCategory, string stParentTypeCategory)
		{
			NodeBuilder xmlSubCategory = AddStringRef(_xmlElement, "SubCategory", subCategory);
			xmlSubCategory.AddStringAttribute("TypeCategory", stTypeCategory);
			xmlSubCategory.AddStringAttribute("ParentTypeCategory", stParentTypeCategory);
		}

		#endregion
	}
}
