namespace DorsaVo
{
	using System;
	using System.Globalization;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.Schema;
	using System.Xml.XPath;

	/// <summary>
	/// Contains predefine methods that can be usefull for handling and working on LXD objects.
	/// </summary>
	public class LXDServiceProvider
	{
		/// <summary>
		/// A DateTimeFormatInfo created with the parameterless constructor is culture-independent,
		/// so the sortable pattern below does not vary with the machine locale.
		/// </summary>
		internal static readonly DateTimeFormatInfo DTFI = new DateTimeFormatInfo();

		#region MergeModule

		/// <summary>
		/// Merges a list of (passive) device modules into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="passiveDeviceModules">List of modules to be added to the target.</param>
		/// <remarks>This function calls the shortend MergeModule function.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModules(LXD lxd, ICollection<LXDPassiveDeviceModule> passiveDeviceModules)
		{
			// Slot 0 means IndexDependsOnSlot objects keep their own Index.
			LXDServiceProvider.MergeModules(lxd, passiveDeviceModules, 0);
		}

		/// <summary>
		/// Merges a list of (passive) device modules into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="passiveDeviceModules">List of modules to be added to the target.</param>
		/// <param name="slotIndex">Index offset for objects that depend on the slot.</param>
		/// <remarks>All necessary template definitions are merged, too.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModules(LXD lxd, ICollection<LXDPassiveDeviceModule> passiveDeviceModules, int slotIndex)
		{
			LXDDevice targetDevice = lxd.Device;
			// Modules are merged in collection order, so earlier modules claim conflicting indexes
			// first.
			foreach (LXDPassiveDeviceModule passiveDevice in passiveDeviceModules)
			{
				LXDServiceProvider.MergeModule(targetDevice, passiveDevice.ObjectList, passiveDevice.ObjectExtensionList, slotIndex);
			}
		}

		/// <summary>
		/// Merges a (passive) device module into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="lxdPassiveDeviceModule">Module to be added to the target.</param>
		/// <remarks>This function calls the shortend MergeModule function.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModule(LXD lxd, LXDPassiveDeviceModule lxdPassiveDeviceModule)
		{
			LXDServiceProvider.MergeModule(lxd.Device, lxdPassiveDeviceModule.ObjectList, lxdPassiveDeviceModule.ObjectExtensionList, 0);
		}

		/// <summary>
		/// Merges a (passive) device module into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="lxdPassiveDeviceModule">Module to be added to the target.</param>
		/// <param name="slotIndex">Index offset for objects that depend on the slot.</param>
		/// <remarks>All necessary template definitions are merged, too.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModule(LXD lxd, LXDPassiveDeviceModule lxdPassiveDeviceModule, int slotIndex)
		{
			LXDServiceProvider.MergeModule(lxd.Device, lxdPassiveDeviceModule.ObjectList, lxdPassiveDeviceModule.ObjectExtensionList, slotIndex);
		}

		/// <summary>
		/// Merges a device module into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="lxdDeviceModule">Module to be added to the target.</param>
		/// <remarks>This function calls the shortend MergeModule function.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModule(LXD lxd, LXDDeviceModule lxdDeviceModule)
		{
			LXDServiceProvider.MergeModule(lxd.Device, lxdDeviceModule.ObjectList, lxdDeviceModule.ObjectExtensionList, 0);
		}

		/// <summary>
		/// Merges a device module into a lxd.
		/// </summary>
		/// <param name="lxd">Target lxd device.</param>
		/// <param name="lxdDeviceModule">Module to be added to the target.</param>
		/// <param name="slotIndex">Index offset for objects that depend on the slot.</param>
		/// <remarks>All necessary template definitions are merged, too.</remarks>
		/// <exception cref="Exception">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		/// <exception cref="NotImplementedException">Base Exception</exception>
		/// <exception cref="NullReferenceException">Base Exception</exception>
		/// <exception cref="SystemException">Base Exception</exception>
		/// <exception cref="IndexOutOfRangeException">Base Exception</exception>
		/// <exception cref="InvalidCastException">Base Exception</exception>
		/// <exception cref="ArgumentException">Base Exception</exception>
		/// <exception cref="ArgumentNullException">Base Exception</exception>
		/// <exception cref="ArgumentOutOfRangeException">Base Exception</exception>
		/// <exception cref="ApplicationException">Base Exception</exception>
		public static void MergeModule(LXD lxd, LXDDeviceModule lxdDeviceModule, int slotIndex)
		{
			LXDServiceProvider.MergeModule(lxd.Device, lxdDeviceModule.ObjectList, lxdDeviceModule.ObjectExtensionList, slotIndex);
		}

		/// <summary>
		/// Order matters. New objects are added first, so extensions in the same module can target
		/// them. Bit extensions are only counted, and turned into sub objects at the end.
		/// </summary>
		private static void MergeModule(
			LXDDevice lxdDevice,
			LXDObjectList lxdObjectList,
			LXDObjectExtensionList lxdObjectExtensionList,
			int slotNumber)
		{
			// step 1: merge object list
			if (lxdObjectList != null)
			{
				foreach (LXDObject newObject in lxdObjectList.Objects)
				{
					// The target index starts from the module's own Index. Only IndexDependsOnSlot
					// shifts it, so with Index 0x10 and slotNumber 3 the object goes to 0x13.
					int freeIndex = newObject.Index;

					// The literal is the receiver, so a null MergeType simply compares as unequal.
					if ("IndexDependsOnSlot".Equals(newObject.MergeType))
					{
						// mergeType defines a fixed offset so just add the slotNumber
						freeIndex += slotNumber;
					}

					// On a collision, only FlexibleMainIndex objects are relocated. Every other
					// object is skipped, and its templates are not copied either. A free target
					// index is always taken as is.
					if (lxdDevice.ObjectList.GetObject(freeIndex) != null)
					{
						// object with desired index exists already
						if (newObject.MergeType != null && newObject.MergeType.Equals("FlexibleMainIndex"))
						{
							// mergeType "FlexibleMainIndex" define that this object can be copied into the next free address
							freeIndex = LXDServiceProvider.GetNextFreeIndex(lxdDevice, newObject.Index);
						}
						else
						{
							// destination address not free but no FlexibleMainIndex -> do nothing with this object
							continue;
						}
					}

					// DeepClone creates the copy through CreateChild of the device object list, so
					// it is attached there before its Index is overwritten. The copied Index
					// attribute is replaced by the free index.
					LXDObject lxdObjectTarget = (LXDObject)LXDServiceProvider.DeepClone(newObject, lxdDevice.ObjectList);
					lxdObjectTarget.Index = freeIndex;

					// Templates are looked up from the source object, not the clone, so the search
					// walks up the module's own parent chain.
					if (newObject.IsRecordObject)
					{
						// for record objects the referenced templates are in sub objects
						foreach (LXDSingleRecordSubObject subObject in newObject.SubObjectRecord.SubObjects)
						{
							LXDServiceProvider.CopyModuleTemplatesToDevice(subObject, lxdDevice);
						}
					}
					else
					{
						// for all other object types template references are in one place
						LXDServiceProvider.CopyModuleTemplatesToDevice(newObject, lxdDevice);
					}
				}
			}

			if (lxdObjectExtensionList != null)
			{
				#region extend array objects

				foreach (LXDArrayObjectExtension arrayObjectExtension in lxdObjectExtensionList.ArrayObjectExtensions)
				{
					// Extensions whose Index has no object on the device are ignored. The same
					// applies to record and bit extensions below.
					var originalObject = lxdDevice.ObjectList.GetObject(arrayObjectExtension.Index);
					if (originalObject != null)
					{
						// array object or creation of array object required
						var subIndex = LXDServiceProvider.GetNextFreeArraySubIndex(originalObject);
						LXDServiceProvider.InsertSingleArraySubObjects(arrayObjectExtension, subIndex, originalObject.SubObjectArray);
					}
				}

				#endregion

				#region extend record objects

				foreach (LXDRecordObjectExtension recordObjectExtension in lxdObjectExtensionList.RecordObjectExtensions)
				{
					var originalObject = lxdDevice.ObjectList.GetObject(recordObjectExtension.Index);
					if (originalObject != null)
					{
						var subIndex = LXDServiceProvider.GetNextFreeRecordSubIndex(originalObject);
						LXDServiceProvider.InsertSingleRecordSubObjects(recordObjectExtension, subIndex, originalObject.SubObjectRecord);
					}
				}

				#endregion

				#region collect array bit extensions

				foreach (LXDArrayBitExtension arrayBitExtension in lxdObjectExtensionList.ArrayBitExtensions)
				{
					LXDObject originalObject = lxdDevice.ObjectList.GetObject(arrayBitExtension.Index);

					if (null != originalObject)
					{
						// The tag is created lazily at 0 bits. Later extensions for the same
						// index, from this call or an earlier one, keep adding to the same count.
						ArrayExtensionTag arrayExtensionTag = null;

						if (originalObject.Tag is ArrayExtensionTag)
						{
							arrayExtensionTag = (ArrayExtensionTag)(originalObject.Tag);
						}
						else
						{
							arrayExtensionTag = new ArrayExtensionTag(0);
							originalObject.Tag = arrayExtensionTag;
						}

						int oldBitCount = arrayExtensionTag.Bits;
						int additionalPaddingBits = 0;

						// Bits fill bytes from the low end. A new field may not straddle a byte
						// boundary, so when the partly used last byte cannot hold it, the
						// remaining bits of that byte are skipped. With 13 bits used, 5 bits sit
						// in the partial byte. A 4-bit field gives 5 + 4 = 9 > 8, so the padding
						// is 3 and the total becomes 13 + 3 + 4 = 20. A 3-bit field gives exactly
						// 8, so there is no padding and the total is 16. When the old count is a
						// multiple of 8 there is never any padding.
						int overflowBits = oldBitCount % 8;

						if (0 < overflowBits && (overflowBits + arrayBitExtension.BitCount) > 8)
						{
							// insert a gap after the last complete byte, so the new field does not overlap a byte boundary
							additionalPaddingBits = 8 - overflowBits;
						}

						arrayExtensionTag.Bits = oldBitCount + additionalPaddingBits + arrayBitExtension.BitCount;
					}
				}

				#endregion
			}

			// This runs on every merge, even without an extension list, because tags stay on the
			// objects. Subtracting the bits already expanded keeps a repeated call from adding sub
			// objects a second time.
			ExpandSingleArrayBits(lxdDevice);
		}

		/// <summary>
		/// Probes baseIndex, baseIndex + 1, and so on, and returns the first index without an
		/// object. -1 is returned only if the loop runs out.
		/// </summary>
		private static int GetNextFreeIndex(LXDDevice lxdDevice, int baseIndex)
		{
			// find free index with upaddressing from the index of the target device
			for (int newIndex = 0; newIndex < Int32.MaxValue; newIndex++)
			{
				if (lxdDevice.ObjectList.GetObject(baseIndex + newIndex) == null)
				{
					return baseIndex + newIndex;
				}
			}
			return -1;
		}

		private static int GetNextFreeArraySubIndex(LXDObject lxdObject)
		{
			// here starts 0x001 in an existing array
			for (int newArraySubIndex = 1; newArraySubIndex < Int32.MaxValue; newArraySubIndex++)
			{
				if (lxdObject.GetArraySubObject(newArraySubIndex) == null)
				{
					return newArraySubIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Same rule as for arrays: the first record sub index from 1 upward that has no sub
		/// object.
		/// </summary>
		private static int GetNextFreeRecordSubIndex(LXDObject lxdObject)
		{
			for (int newSubIndex = 1; newSubIndex < Int32.MaxValue; newSubIndex++)
			{
				if (lxdObject.GetRecordSubObject(newSubIndex) == null)
				{
					return newSubIndex;
				}
			}
			return -1;
		}

		/// <summary>
		/// Builds a full copy below parent: element name, attributes, CDATA and all descendants,
		/// recursively. The copy is attached as it is created, and the return value is the new top
		/// element.
		/// </summary>
		private static LXDElement DeepClone(LXDElement lxdElement, LXDElement parent)
		{
			LXDElement newElement = parent.CreateChild(lxdElement.ElementName);
			newElement.ElementName = lxdElement.ElementName;
			CopyAttributes(lxdElement, newElement);
			newElement.CDATA = lxdElement.CDATA;
			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				LXDServiceProvider.DeepClone(lxdElement.GetChild(i), newElement);
			}
			return newElement;
		}

		/// <summary>
		/// Copies attributes and child elements only. The target keeps its own element name and
		/// CDATA.
		/// </summary>
		private static void CopyElementContent(LXDElement lxdElementSource, LXDElement lxdElementTarget)
		{
			LXDServiceProvider.CopyAttributes(lxdElementSource, lxdElementTarget);
			for (int i = 0; i < lxdElementSource.ChildCount; i++)
			{
				LXDServiceProvider.DeepClone(lxdElementSource.GetChild(i), lxdElementTarget);
			}
		}

		private static void CopyAttributes(LXDElement lxdElementSource, LXDElement lxdElementTarget)
		{
			for (int i = 0; i < lxdElementSource.AttributesCount; i++)
			{
				string key = lxdElementSource.GetAttributeKey(i);
				string value = lxdElementSource.GetAttributeValue(i);
				lxdElementTarget.AddAttribute(key, value);
			}
		}

		/// <summary>
		/// helper function to search recursively for template definitions when merging objectlists from modules
		/// </summary>
		/// <param name="lxdObjectElementsGroup"></param>
		/// <param name="lxdDevice"></param>
		private static void CopyModuleTemplatesToDevice(
			LXDObjectElementsGroup lxdObjectElementsGroup,
			LXDDevice lxdDevice)
		{
			if (lxdObjectElementsGroup.RefTemplates != null)
			{
				foreach (LXDRefTemplate refTemplate in lxdObjectElementsGroup.RefTemplates)
				{
					LXDServiceProvider.CopyModuleTemplateToDevice(refTemplate, lxdDevice);
				}
			}
		}

		/// <summary>
		/// helper function to search recursively for template definitions when merging objectlists from modules
		/// </summary>
		/// <param name="lxdRefTemplate"></param>
		/// <param name="lxdDevice"></param>
		private static void CopyModuleTemplateToDevice(
			LXDRefTemplate lxdRefTemplate,
			LXDDevice lxdDevice)
		{
			LXDObjectList objectList = lxdDevice.ObjectList;
			// A template already on the device wins. A module template with the same name is then
			// not copied, so the device keeps its own definition.
			LXDObjectTemplate foundTemplate = objectList.GetObjectTemplate(lxdRefTemplate.Name);
			if (foundTemplate != null)
			{
				return;
			}

			// Walks from the reference up through its parents until a passive module object list,
			// an extension list or an object list knows the name. The loop ends at the root, where
			// Parent is null, and then nothing is copied.
			LXDElement lxdElement = lxdRefTemplate;
			while (foundTemplate == null)
			{
				if (lxdElement == null)
				{
					break;
				}
				if (lxdElement is LXDPassiveDeviceModule)
				{
					LXDObjectList lxdObjectList = ((LXDPassiveDeviceModule)lxdElement).ObjectList;
					if (lxdObjectList != null)
					{
						foundTemplate = lxdObjectList.GetObjectTemplate(lxdRefTemplate.Name);
					}
				}
				if (lxdElement is LXDObjectExtensionList)
				{
					foundTemplate = ((LXDObjectExtensionList)lxdElement).GetObjectTemplate(lxdRefTemplate.Name);
				}
				if (lxdElement is LXDObjectList)
				{
					foundTemplate = ((LXDObjectList)lxdElement).GetObjectTemplate(lxdRefTemplate.Name);
				}
				if (foundTemplate == null)
				{
					lxdElement = lxdElement.Parent;
				}
			}

			if (foundTemplate != null)
			{
				LXDServiceProvider.DeepClone(foundTemplate, objectList);
			}
		}

		private static void InsertSingleArraySubObjects(
			LXDArrayObjectExtension lxdArrayObjectExtension,
			int subIndex,
			LXDSubObjectArray lxdSubObjectArray)
		{
			for (int i = 0; i < lxdArrayObjectExtension.SubObjectCount; i++)
			{
				// Each sub object gets the next consecutive sub index: with subIndex 3 and
				// SubObjectCount 2, these are 3 and 4. Count is raised by one per insert so it
				// matches the number of children.
				LXDSingleArraySubObject newSubObject = (LXDSingleArraySubObject)lxdSubObjectArray.CreateChild("SubObject");
				newSubObject.ElementName = "SubObject";

				newSubObject.RID = lxdArrayObjectExtension.RID;
				newSubObject.SubIndex = subIndex + i;
				if (lxdArrayObjectExtension.DefaultValue != null)
				{
					newSubObject.DefaultValue = lxdArrayObjectExtension.DefaultValue;
				}

				newSubObject.CDATA = lxdArrayObjectExtension.CDATA;
				newSubObject.Text = lxdArrayObjectExtension.Text;
				newSubObject.DefaultValue = lxdArrayObjectExtension.DefaultValue;

				lxdSubObjectArray.Count += 1;

				// replace '$' with subIndex
				if (newSubObject.CDATA != null)
				{
					// Each '$' becomes the decimal sub index, so "Channel $" at sub index 4 reads
					// "Channel 4".
					newSubObject.CDATA = newSubObject.CDATA.Replace("$", newSubObject.SubIndex.ToString());
				}
				if (newSubObject.Text != null)
				{
					newSubObject.Text = newSubObject.Text.Replace("$", newSubObject.SubIndex.ToString());
				}
			}
		}

		private static void InsertSingleRecordSubObjects(
			LXDRecordObjectExtension lxdRecordObjectExtension,
			int subIndex,
			LXDSubObjectRecord lxdSubObjectRecord)
		{
			for (int i = 0; i < lxdRecordObjectExtension.SubObjectCount; i++)
			{
				LXDSingleRecordSubObject newSubObject = (LXDSingleRecordSubObject)lxdSubObjectRecord.CreateChild("SubObject");
				newSubObject.ElementName = "SubObject";
				newSubObject.SubIndex = subIndex + i;

				// CopyElementContent copies every attribute of the extension, including its Index
				// and SubObjectCount, which describe the extension rather than a sub object. That
				// is why both are removed next.
				LXDServiceProvider.CopyElementContent(lxdRecordObjectExtension, newSubObject);

				// claenup attributes which are not required for sub objects
				newSubObject.RemoveAttribute("Index");
				newSubObject.RemoveAttribute("SubObjectCount");

				// subobject is complete, so it is save to replace the '$' in the content now
				CopyModuleTemplatesToDevice(lxdRecordObjectExtension, (LXDDevice)lxdSubObjectRecord.Parent.Parent.Parent);

				if (newSubObject.CDATA != null)
				{
					newSubObject.CDATA = newSubObject.CDATA.Replace("$", newSubObject.SubIndex.ToString());
				}
				if (newSubObject.Text != null)
				{
					newSubObject.Text = newSubObject.Text.Replace("$", newSubObject.SubIndex.ToString());
				}
			}
		}

		private static void ExpandSingleArrayBits(LXDDevice lxdDevice)
		{
			// all objects that contain a tagged ArrayExtensionTag are expanded
			foreach (LXDObject lxdObject in lxdDevice.ObjectList.Objects)
			{
				// Only objects that got a bit extension in this or an earlier merge carry the tag.
				var arrayExtensionTag = lxdObject.Tag as ArrayExtensionTag;
				if (null != arrayExtensionTag)
				{
					var subObjectArray = lxdObject.SubObjectArray;
					int subIndex = GetNextFreeArraySubIndex(lxdObject);
					// Every existing sub object is counted as one value of the data type, so the bits
					// already covered are (first free sub index - 1) * value size in bits. With a 1-byte
					// type, sub indices 1 and 2 present and a tag of 20 bits, 16 bits are covered and 4 remain.
					int bitsAlreadyExpanded = (subIndex - 1) * lxdObject.DataType.GetByteLength() * 8;
					int bits = arrayExtensionTag.Bits - bitsAlreadyExpanded;
					// Each new sub object takes one value of the object's data type. With a 1-byte
					// type, 4 remaining bits need one sub object. With a 2-byte type, 20 remaining
					// bits need two, because 20 - 16 = 4 is still above zero. The loop ends only
					// if GetByteLength returns more than zero.
					int sizeOfValue = lxdObject.DataType.GetByteLength() * 8;

					while (bits > 0)
					{
						// New sub objects take name, RID, text and default from the object itself,
						// since bit extensions carry no text of their own.
						var newSubObject = (LXDSingleArraySubObject)subObjectArray.CreateChild("SubObject");
						newSubObject.ElementName = "SubObject";

						newSubObject.SubIndex = subIndex;
						newSubObject.RID = lxdObject.NameElement.RID;
						newSubObject.CDATA = lxdObject.NameElement.CDATA;
						newSubObject.Text = lxdObject.NameElement.Text;
						newSubObject.DefaultValue = lxdObject.Default;

						subObjectArray.Count += 1;

						subIndex++;
						bits -= sizeOfValue;
					}
				}
			}
		}

		#endregion

		#region MergeStringTable

		/// <summary>
		/// Merges the contents of a source string table into a target string table.
		/// </summary>
		/// <param name="target">Target string table.</param>
		/// <param name="source">Source string table.</param>
		/// <remarks>This function checks for existing RIDs. Duplicates and ignored, the original entries are left untouched.</remarks>
		public static void MergeStringTable(LXDStringTable target, LXDStringTable source)
		{
			// Only RID and CDATA are passed on. Per the remarks, an RID already in the target
			// keeps its existing text.
			foreach (LXDLocalizedElement lxdTableEntry in source.StringTableEntries)
			{
				target.AddStringTableEntry(
					lxdTableEntry.RID,
					lxdTableEntry.CDATA);
			}
		}

		#endregion

		#region GetAllChildRIDsOf

		/// <summary>
		/// Returns all RID texts (and all of the sub-LXDElements) defined for the LXDElement used as parameter.
		/// This can be used to create a list of RIDs, which might be defined in an LXD(StringTable)
		/// </summary>
		/// <param name="lxdElement">Pass any LXD element. All RIDs that are defined exactly for this parameter
		/// LXDElement, plus for all LXDElements which are below in the XML tree are returned.
		/// </param>
		/// <returns>list of and the sub-LXDElements</returns>
		public static StringCollection GetAllChildRIDsOf(LXDElement lxdElement)
		{
			var allRids = new StringCollection();

			if (lxdElement != null)
			{
				CollectAllChildRIDsOf(lxdElement, allRids);
			}
			return allRids;
		}

		/// <summary>
		/// Depth-first and pre-order. Duplicate RIDs are added again, since StringCollection keeps
		/// duplicates.
		/// </summary>
		private static void CollectAllChildRIDsOf(LXDElement lxdElement, StringCollection currentList)
		{
			if (lxdElement.HasAttribute("RID"))
			{
				currentList.Add(lxdElement.GetAttributeValue("RID"));
			}

			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				CollectAllChildRIDsOf(lxdElement.GetChild(i), currentList);
			}
		}
		#endregion

		#region FindRidTexts

		/// <summary>
		/// This is a recursive function. It finds all RID texts in the subordinated xsd tree and returns them, with the
		/// RIDs as keys in a dictionary.
		/// </summary>
		/// <param name="alreadyFoundTexts">found Keys/RIDs and texts will be put in this dictionary.</param>
		/// <param name="lxdElement">LXDElement for which the subordinated tree of elements will be searched.</param>
		public static void FindRidTexts(Dictionary<string, string> alreadyFoundTexts, LXDElement lxdElement)
		{
			// Null or empty RIDs are skipped. The same RID with the same text is accepted, and the
			// same RID with a different text throws ApplicationException.
			string actualRID = lxdElement.GetAttributeValue("RID");
			if (actualRID != null && !actualRID.Equals(string.Empty))
			{
				if (!alreadyFoundTexts.ContainsKey(actualRID))
				{
					alreadyFoundTexts.Add(actualRID, lxdElement.CDATA);
				}
				else if (!alreadyFoundTexts[actualRID].Equals(lxdElement.CDATA))
				{ // same RID is used for different texts:
					throw new ApplicationException(string.Format("RID \"{0}\" is already used for \"{1}\", but also assigned to \"{2}\"!", actualRID, alreadyFoundTexts[actualRID], lxdElement.CDATA));
				}
			}
			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				FindRidTexts(alreadyFoundTexts, lxdElement.GetChild(i));
			}
		}

		/// <summary>
		/// This is a recursive function. It finds all RID texts in the subordinated xsd tree and returns them, with the
		/// RIDs as keys in a dictionary.
		/// </summary>
		/// <param name="alreadyFoundTexts">found Keys/RIDs and texts will be put in this dictionary.</param>
		/// <param name="lxdElement">LXDElement for which the subordinated tree of elements will be searched.</param>
		/// <param name="cultureInfo">CultureInfo defines the language for the value. This matters only for LXD String Table files.</param>
		public static void FindRidTexts(Dictionary<string, string> alreadyFoundTexts, LXDElement lxdElement, CultureInfo cultureInfo)
		{
			string actualRID = lxdElement.GetAttributeValue("RID");
			if (actualRID != null && !actualRID.Equals(string.Empty))
			{
				// Uses the localized text for the culture, with the element's CDATA as fallback.
				// The duplicate check therefore compares localized texts.
				string actualText = lxdElement.EnclosingLXD.GetLocalizedString(actualRID, cultureInfo, lxdElement.CDATA);

				if (!alreadyFoundTexts.ContainsKey(actualRID))
				{
					alreadyFoundTexts.Add(actualRID, actualText);
				}
				else if (!alreadyFoundTexts[actualRID].Equals(actualText))
				{ // same RID is used for different texts:
					throw new ApplicationException(string.Format("RID \"{0}\" is already used for \"{1}\", but also assigned to \"{2}\"!", actualRID, alreadyFoundTexts[actualRID], lxdElement.CDATA));
				}
			}
			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				FindRidTexts(alreadyFoundTexts, lxdElement.GetChild(i), cultureInfo);
			}
		}

		#endregion FindRidTexts

		#region ExportStringTable

		/// <summary>
		/// This function creates a LXD string table file for LXD files (Objects and/or Codes). Another LXD file must be used
		/// to specify the language with parameter lang. A LXD file from which all texts are collected and checked for matching
		/// translations is the param lxdValues.
		/// </summary>
		/// <param name="lxd">source lxd file</param>
		/// <param name="culture">targeted culture</param>
		/// <returns>string table file.</returns>
		/// <exception cref="ArgumentNullException">if culture is null</exception>
		/// <exception cref="FormatException">if source document is a string table document (not supported)</exception>
		public static LXD ExportStringTable(LXD lxd, CultureInfo culture)
		{
			return ExportStringTable(lxd, culture, false);
		}

		/// <summary>
		/// This function creates a LXD string table file for LXD files (Objects and/or Codes). Another LXD file must be used
		/// to specify the language with parameter lang. A LXD file from which all texts are collected and checked for matching
		/// translations is the param lxdValues.
		/// </summary>
		/// <param name="lxd">source lxd file</param>
		/// <param name="culture">targeted culture</param>
		/// <param name="dictionaryEntriesOnly">true if translation dictionary entries should be removed</param>
		/// <returns>string table file.</returns>
		/// <exception cref="ArgumentNullException">if culture is null</exception>
		/// <exception cref="FormatException">if source document is a string table document (not supported)</exception>
		public static LXD ExportStringTable(LXD lxd, CultureInfo culture, bool dictionaryEntriesOnly)
		{
			// now start to create LXDStringTable:
			LXD lxdStringTable = new LXD();
			// The language of the generated table is the culture name, for example "de-DE".
			lxdStringTable.SchemaVersion = "1.0";
			lxdStringTable.Lang = culture.ToString();

			// create a description info section
			if (lxd.DescriptionInformation != null)
			{
				LXDDescriptionInfo tableDescriptionInfo = new LXDDescriptionInfo(lxdStringTable);

				// Even if the current LXD document doesn't contain a description info section,
				// the document version is always initialized with a version number.
				tableDescriptionInfo.DocumentVersion = new Version(1, 0, 0, 0).ToString();
				if (!string.IsNullOrEmpty(lxd.DescriptionInformation.DocumentVersion))
				{
					// copy document version from LXD to exported lxd file for comparison purposes
					tableDescriptionInfo.DocumentVersion = lxd.DescriptionInformation.DocumentVersion;
				}

				// The generation date of the current LXD document is always initialized with the generation date of the document which has been used
				//for the export.
				tableDescriptionInfo.Creation = DateTime.UtcNow.ToString(LXDServiceProvider.DTFI.SortableDateTimePattern);
				if (!string.IsNullOrEmpty(lxd.DescriptionInformation.Creation))
				{
					// copy creation date from LXD to exported lxd file for comparison purposes
					tableDescriptionInfo.Creation = lxd.DescriptionInformation.Creation;
				}

				// add notifications
				if (lxd.DescriptionInformation.Modifications != null)
				{
					// Source modifications are copied one by one. Without any, a single generated
					// entry is added so the table has a modification record.
					foreach (LXDModification modification in lxd.DescriptionInformation.Modifications)
					{
						LXDModification lxdModification = new LXDModification(tableDescriptionInfo);
						lxdModification.DateTime = modification.DateTime;
						if (!string.IsNullOrEmpty(modification.ShortComment))
						{
							lxdModification.ShortComment = modification.ShortComment;
						}
						lxdModification.Text = modification.Text;
					}
				}
				else
				{
					LXDModification lxdModification = new LXDModification(tableDescriptionInfo);
					lxdModification.DateTime = DateTime.UtcNow.ToString(LXDServiceProvider.DTFI.SortableDateTimePattern);
					lxdModification.Text = "(Re)generated on " + Environment.MachineName;
				}
			}

			// all entries collected so far are stored in a dictionary, as this supports searching for existing entries; all entries are
			// destined by their RIDs:
			var rid_string_dictionary = new Dictionary<string, string>();

			// Only descendants of the root are scanned, so an RID on the root element itself is
			// not exported.
			LXDServiceProvider.ExportStrings(lxd, rid_string_dictionary, culture, dictionaryEntriesOnly);

			var lxdStringTableNode = new LXDStringTable(lxdStringTable);

			foreach (KeyValuePair<string,string> keyValuePair in rid_string_dictionary)
			{
				lxdStringTableNode.AddStringTableEntry(keyValuePair.Key, keyValuePair.Value);
			}

			if (!lxd.IsStringTable)
			{
				// Preview RIDs are separated only when the source is a regular document. A string
				// table source has no preview RIDs to apply.
				lxdStringTableNode.SeparatePreviewStrings(lxd.GetPreviewRIDs());
			}

			return lxdStringTable;
		}

		/// <summary>
		/// This is a recursive function which collects all RID attributes in the object tree.
		/// Due to the possible multilingual handling of LXD files, there are potentially more than one values for the
		/// same RID. To achieve language-dependent values, we can get them from the StringTable with respect to the selected
		/// LocaleID.
		/// </summary>
		/// <param name="lxdElement">The XML node of the source LXD object</param>
		/// <param name="stringTable">a dictionary that contains RIDs</param>
		/// <param name="culture">targeted culture</param>
		/// <param name="dictionaryEntriesOnly">true if only translated entries should be collected</param>
		private static void ExportStrings(LXDElement lxdElement, IDictionary<string, string> stringTable, CultureInfo culture, bool dictionaryEntriesOnly)
		{
			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				LXDElement lxdChildElement = lxdElement.GetChild(i);
				// Only elements with both CDATA and an RID count. The first occurrence of an RID
				// decides its text.
				if (lxdChildElement.CDATA != null && lxdChildElement.HasAttribute("RID"))
				{
					string rid = lxdChildElement.GetAttributeValue("RID");
					if (!stringTable.ContainsKey(rid))
					{
						string cdata = lxdElement.EnclosingLXD.GetLocalizedString(rid, culture, lxdChildElement.CDATA);
						// With dictionaryEntriesOnly, an entry whose localized text equals its
						// CDATA has no translation and is left out. It is not recorded, so a later
						// occurrence of the same RID is checked again.
						if (!dictionaryEntriesOnly || !cdata.Equals(lxdChildElement.CDATA))
						{
							stringTable.Add(rid, cdata);
						}
					}
				}
				if (0 < lxdChildElement.ChildCount)
				{
					ExportStrings(lxdChildElement, stringTable, culture, dictionaryEntriesOnly);
				}
			}
		}

		#endregion ExportStringTable

		#region ReplaceRidText

		/// <summary>
		/// This is a recursive function. It searches for all LXD elements that match the RID given in the first parameter, and replaces
		/// their texts with the text given as second parameter.
		/// </summary>
		/// <param name="ridToBeSearched">RID that is used as search pattern. If LXD elements are found that match with, the next parameter
		/// will be used to replace their CDATA or text values</param>
		/// <param name="newText">The value to replace CDATA or XML-text values in the found elements.</param>
		/// <param name="lxdElement">Pass the root LXD element (usually an LXD object) here. After the function call is finished, all
		/// text/CDATA values in the subordinated hierarchy will be updated.</param>
		public static void ReplaceRidTexts(string ridToBeSearched, string newText, LXDElement lxdElement)
		{
			string actualRID = lxdElement.GetAttributeValue("RID");
			// Every element with a matching RID is updated. Recursion continues below a match,
			// since children may reuse the RID.
			if (actualRID != null && actualRID.Equals(ridToBeSearched))
			{ // if code with yet unknown RID attribute value matches the actual one
				if (!string.Equals(lxdElement.CDATA, newText))
				{
					lxdElement.CDATA = newText;
				}
			}
			for (int i = 0; i < lxdElement.ChildCount; i++)
			{
				LXDServiceProvider.ReplaceRidTexts(ridToBeSearched, newText, lxdElement.GetChild(i));
			}
		}
		#endregion

		#region ResolveTemplateElement
		/// <summary>
		/// resolve a specific element - the first element with the specified name is returned
		/// the template definitions are used to find the element if it's not directly defined in this instance
		/// this should also resolve the element if a the overridden element is Empty of type
		/// </summary>
		/// <param name="lxdCodeElements">code element, that should contain the searched element</param>
		/// <param name="elementName">name of the element</param>
		/// <returns></returns>
		public static LXDElement ResolveTemplateElement(LXDCodeElementsGroup lxdCodeElements, string elementName)
		{
			if (lxdCodeElements == null)
			{
				return null;
			}
			if (lxdCodeElements.RefTemplates == null)
			{
				return null;
			}
			for (int i = 0; i < lxdCodeElements.ChildCount; i++)
			{ // look for a template element, not for referenced template elements
				LXDElement child = lxdCodeElements.GetChild(i);
				if (child.ElementName == elementName)
				{
					return child;
				}
			}

			// Templates are found by walking up from the referencing element, so a code list
			// closer to it shadows one higher up with the same name.
			foreach (LXDRefTemplate refTemplate in lxdCodeElements.RefTemplates)
			{
				LXDCodeTemplate template = LXDServiceProvider.SearchCodeTemplate(lxdCodeElements, refTemplate.Name);
				if (template != null)
				{
					var result = LXDServiceProvider.ResolveTemplateElement(template, elementName);
					if (result != null)
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// resolve a specific child element - the first element with the specified name is returned
		/// the template definitions are used to find the element if it's not directly defined in this instance
		/// this should also resolve the element if a the overridden element is Empty of type
		/// </summary>
		/// <param name="lxdObjectElements">object element, that should contain the searched element</param>
		/// <param name="elementName">name of the element</param>
		/// <returns></returns>
		public static LXDElement ResolveTemplateElement(LXDObjectElementsGroup lxdObjectElements, string elementName)
		{
			if (lxdObjectElements == null)
			{
				return null;
			}
			if (lxdObjectElements.RefTemplates == null)
			{
				return null;
			}
			for (int i = 0; i < lxdObjectElements.ChildCount; i++)
			{ // look for a template element, not for referenced template elements
				LXDElement child = lxdObjectElements.GetChild(i);
				if (child.ElementName == elementName)
				{
					return child;
				}
			}

			foreach (LXDRefTemplate refTemplate in lxdObjectElements.RefTemplates)
			{
				LXDObjectTemplate template = LXDServiceProvider.SearchObjectTemplate(lxdObjectElements, refTemplate.Name);
				if (template != null)
				{
					var result = LXDServiceProvider.ResolveTemplateElement(template, elementName);
					if (result != null)
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// resolve a central element on object or template level. The function returns
		/// the first available element from LocalOverrides or base RefTemplate
		/// </summary>
		/// <param name="lxdElements">code element on template or object level, that should contain the searched element</param>
		public static TElementType ResolveTemplateElement<TElementType>(LXDElement lxdElements)
			where TElementType : LXDElement
		{
			var code = lxdElements as LXDCodeElementsGroup;
			if (null != code)
			{
				return ResolveTemplateElement<TElementType>(code);
			}

			var obj = lxdElements as LXDObjectElementsGroup;
			if (null != obj)
			{
				return ResolveTemplateElement<TElementType>(obj);
			}

			return null;
		}

		/// <summary>
		/// resolve a specific element - the first element with the specified type is returned
		/// the template definitions are used to find the element if it's not directly defined in this instance
		/// this should also resolve the element if a the overridden element is Empty of type
		/// </summary>
		/// <param name="lxdCodeElements">code element, that should contain the searched element</param>
		public static TElementType ResolveTemplateElement<TElementType>(LXDCodeElementsGroup lxdCodeElements)
			where TElementType : LXDElement
		{
			if (lxdCodeElements == null)
			{
				return null;
			}
			if (lxdCodeElements.RefTemplates == null)
			{
				return null;
			}
			// Matches by runtime type, so a subclass of TElementType also counts as found.
			for (int i = 0; i < lxdCodeElements.ChildCount; i++)
			{ // look for a template element, not for referenced template elements
				LXDElement child = lxdCodeElements.GetChild(i);
				if (child is TElementType)
				{
					return (TElementType)child;
				}
			}

			foreach (LXDRefTemplate refTemplate in lxdCodeElements.RefTemplates)
			{
				LXDCodeTemplate template = LXDServiceProvider.SearchCodeTemplate(lxdCodeElements, refTemplate.Name);
				if (template != null)
				{
					var result = LXDServiceProvider.ResolveTemplateElement<TElementType>(template);
					if (result != null)
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// resolve a specific child element - the first element with the specified type is returned
		/// the template definitions are used to find the element if it's not directly defined in this instance
		/// this should also resolve the element if a the overridden element is Empty of type
		/// </summary>
		/// <param name="lxdObjectElements">object element, that should contain the searched element</param>
		/// <returns></returns>
		public static TElementType ResolveTemplateElement<TElementType>(LXDObjectElementsGroup lxdObjectElements)
			where TElementType : LXDElement
		{
			if (lxdObjectElements == null)
			{
				return null;
			}
			if (lxdObjectElements.RefTemplates == null)
			{
				return null;
			}
			for (int i = 0; i < lxdObjectElements.ChildCount; i++)
			{ // look for a template element, not for referenced template elements
				LXDElement child = lxdObjectElements.GetChild(i);
				if (child is TElementType)
				{
					return (TElementType)child;
				}
			}

			foreach (LXDRefTemplate refTemplate in lxdObjectElements.RefTemplates)
			{
				LXDObjectTemplate template = LXDServiceProvider.SearchObjectTemplate(lxdObjectElements, refTemplate.Name);
				if (template != null)
				{
					var result = LXDServiceProvider.ResolveTemplateElement<TElementType>(template);
					if (result != null)
					{
						return result;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Checks the code list at each level (code list, device module or device specific) and
		/// then moves to the parent. Returns null once the root is passed.
		/// </summary>
		private static LXDCodeTemplate SearchCodeTemplate(LXDElement startElement, string templateName)
		{
			if (startElement == null)
			{
				return null;
			}
			LXDCodeList codeList = null;
			if (startElement is LXDCodeList)
			{
				codeList = (LXDCodeList)startElement;
			}
			if (startElement is LXDDeviceModule)
			{
				codeList = ((LXDDeviceModule)startElement).CodeList;
			}
			if (startElement is LXDBaseDeviceSpecific)
			{
				codeList = ((LXDBaseDeviceSpecific)startElement).CodeList;
			}
			if (codeList != null)
			{
				LXDCodeTemplate template = codeList.GetCodeTemplate(templateName);
				if (template != null)
				{
					return template;
				}
			}
			return LXDServiceProvider.SearchCodeTemplate(startElement.Parent, templateName);
		}

		/// <summary>
		/// Only LXDObjectList levels hold object templates. All other ancestors are just passed
		/// through.
		/// </summary>
		private static LXDObjectTemplate SearchObjectTemplate(LXDElement startElement, string templateName)
		{
			if (startElement == null)
			{
				return null;
			}
			LXDObjectList objectList = null;
			if (startElement is LXDObjectList)
			{
				objectList = (LXDObjectList)startElement;
			}
			if (objectList != null)
			{
				LXDObjectTemplate template = objectList.GetObjectTemplate(templateName);
				if (template != null)
				{
					return template;
				}
			}
			return LXDServiceProvider.SearchObjectTemplate(startElement.Parent, templateName);
		}
		#endregion ResolveTemplateElement

		#region GetValueDataType

		/// <summary>
		/// Converts a LXD data type element value to a .NET data type.
		/// </summary>
		/// <param name="lxdElement">The LXD element.</param>
		/// <returns>The data type used to transfer this value.</returns>
		public static Type GetValueDataType(LXDElement lxdElement)
		{
			Type dataType = null;

			var lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);
			if (lxdDataType == null)
			{
				return dataType;
			}

			// Both naming families map to the same .NET types: INT32VH and INTEGER_32 both give
			// Int32. An unknown name leaves null unless a factor or step below forces double.
			switch (lxdDataType.Value.ToUpperInvariant())
			{
				case "INT32VD":
					dataType = typeof(Int32);
					break;

				case "INT32VH":
					dataType = typeof(Int32);
					break;

				case "INT16VH":
					dataType = typeof(Int16);
					break;

				case "INT8VH":
					dataType = typeof(SByte);
					break;

				case "UINT32VH":
					dataType = typeof(UInt32);
					break;

				case "UINT16VH":
					dataType = typeof(UInt16);
					break;

				case "UINT8VH":
					dataType = typeof(Byte);
					break;

				case "VSTRING":
					dataType = typeof(String);
					break;

				case "OSTRING":
					dataType = typeof(Byte[]);
					break;

				case "UNSIGNED_64":
					dataType = typeof(UInt64);
					break;

				case "UNSIGNED_32":
					dataType = typeof(UInt32);
					break;

				case "UNSIGNED_16":
					dataType = typeof(UInt16);
					break;

				case "UNSIGNED_8":
					dataType = typeof(Byte);
					break;

				case "INTEGER_64":
					dataType = typeof(Int64);
					break;

				case "INTEGER_32":
					dataType = typeof(Int32);
					break;

				case "INTEGER_16":
					dataType = typeof(Int16);
					break;

				case "INTEGER_8":
					dataType = typeof(SByte);
					break;

				case "BITFIELD_8":
					dataType = typeof(Byte);
					break;

				case "BITFIELD_16":
					dataType = typeof(UInt16);
					break;

				case "BITFIELD_32":
					dataType = typeof(UInt32);
					break;

				case "BITFIELD_64":
					dataType = typeof(UInt64);
					break;

				case "VISIBLE_STRING":
					dataType = typeof(String);
					break;

				case "OCTET_STRING":
					dataType = typeof(Byte[]);
					break;

				case "FLOAT_32":
					dataType = typeof(Single);
					break;

				case "FLOAT_64":
					dataType = typeof(Double);
					break;

				case "DATE":
					dataType = typeof(DateTime);
					break;

				default:
					break;
			}

			// if it has a visible factor it gets a double value
			var factor = LXDServiceProvider.ResolveTemplateElement<LXDDisplayFactor>(lxdElement);
			// Only the exact string "1" keeps the base type. "10" or "1.0" switches to double.
			if (factor != null && factor.Denominator != null && !factor.Denominator.Equals("1"))
			{
				dataType = typeof(double);
			}

			// if it has minor steps it gets a double value
			var limits = LXDServiceProvider.ResolveTemplateElement<LXDLimits>(lxdElement);
			// A step such as "0.5" switches to double. "1" or ".5" does not.
			if (limits != null && limits.Step != null && limits.Step.StartsWith("0.", StringComparison.OrdinalIgnoreCase))
			{
				dataType = typeof(double);
			}

			return dataType;
		}

		/// <summary>
		/// Converts a LXD data value to a .NET data value. Typically a decimal string (always in InvariantCulture) is converted
		/// to a specific destination type which is used to transfer this value.
		/// </summary>
		/// <param name="destinationType">The target type.</param>
		/// <param name="value">The value in the LXD type format (which is decimal by default).</param>
		/// <returns>The value in .NET data type format.</returns>
		public static object ParseValueString(Type destinationType, string value)
		{
			// A null value or a null type gives null rather than an exception.
			if (value == null || destinationType == null)
			{
				return null;
			}

			CultureInfo cultureInfo = LXD.NUMERICFORMATPROVIDER;

			NumberStyles numberStyle = NumberStyles.Number;
			if (destinationType != typeof(string) && value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				numberStyle = NumberStyles.HexNumber;
				value = value.Substring(2);
			}

			switch (Type.GetTypeCode(destinationType))
			{
				case TypeCode.SByte:
					return SByte.Parse(value, numberStyle, cultureInfo);

				case TypeCode.Int16:
					return Int16.Parse(value, numberStyle, cultureInfo);

				case TypeCode.Int32:
					return Int32.Parse(value, numberStyle, cultureInfo);

				case TypeCode.Int64:
					return Int64.Parse(value, numberStyle, cultureInfo);

				case TypeCode.Byte:
					return Byte.Parse(value, numberStyle, cultureInfo);

				// Boolean ignores style and culture and accepts only "True" or "False", in any
				// letter case.
				case TypeCode.Boolean:
					return Boolean.Parse(value);

				case TypeCode.UInt16:
					return UInt16.Parse(value, numberStyle, cultureInfo);

				case TypeCode.UInt32:
					return UInt32.Parse(value, numberStyle, cultureInfo);

				case TypeCode.UInt64:
					return UInt64.Parse(value, numberStyle, cultureInfo);

				// Floating types also accept exponents, so "1.5E3" parses as 1500.
				case TypeCode.Double:
					return numberStyle == NumberStyles.HexNumber ? (double)Int64.Parse(value, numberStyle, cultureInfo) : Double.Parse(value, numberStyle | NumberStyles.AllowExponent, cultureInfo);

				case TypeCode.Single:
					return numberStyle == NumberStyles.HexNumber ? (float)Int64.Parse(value, numberStyle, cultureInfo) : Single.Parse(value, numberStyle | NumberStyles.AllowExponent, cultureInfo);

				case TypeCode.String:
					return value;

				case TypeCode.DateTime:
					return DateTime.Parse(value, cultureInfo, DateTimeStyles.None);

				// byte[] has TypeCode.Object, which is why it is handled under default.
				default:
					if (destinationType == typeof(byte[]))
					{
						return ParseArray(value);
					}
					else
					{
						throw new FormatException("Can not convert to type: " + destinationType);
					}
			}
		}

		/// <summary>
		/// This function creates a byte[] from the string hexString.
		/// </summary>
		/// <param name="hexString">The string that should be parsed to the object array.</param>
		/// <returns>A new byte array containing the hexadecimal value of hexString.</returns>
		private static byte[] ParseArray(string hexString)
		{
			string parseString = hexString.ToUpperInvariant();
			// Two hex digits make one byte, and a trailing odd digit becomes its own byte. "ABC"
			// gives two bytes: 0xAB and 0x0C. An empty string gives an empty array.
			byte[] resultArray = new byte[(parseString.Length + 1) / 2];

			for (int i = 0; i < resultArray.Length; i++)
			{
				string sub;
				if (parseString.Length >= i * 2 + 2)
				{
					sub = parseString.Substring(i * 2, 2);
				}
				else
				{
					sub = parseString.Substring(i * 2, 1);
				}
				resultArray[i] = Byte.Parse(sub, NumberStyles.HexNumber, LXD.NUMERICFORMATPROVIDER);
			}
			return resultArray;
		}

		#endregion GetValueDataType

		#region GenerateDefaultValue
		/// <summary>
		/// Defines "all" default value attribute combinations for a certain LXDCode.
		/// </summary>
		/// <param name="lxdCode">Source element.</param>
		/// <param name="subIndex">Array sub index or record sub index.</param>
		/// <returns>The default value string.</returns>
		public static string GetDefaultValue(LXDCode lxdCode, int subIndex)
		{
			// An explicit default is looked up according to the code kind. Simple and record
			// defaults are resolved through templates, while array sub codes are read directly. An
			// empty Value counts as missing.
			if (lxdCode.IsSimpleCode)
			{
				var defaultElement = LXDServiceProvider.ResolveTemplateElement(lxdCode, "Default");
				if (null != defaultElement)
				{
					// Template found
					string defaultValue = defaultElement.GetAttributeValue("Value");
					if (defaultValue != null && !defaultValue.Equals(string.Empty))
					{
						return defaultValue;
					}
				}
			}
			else if (lxdCode.IsArrayCode)
			{
				var defaultElement = lxdCode.GetArraySubCode(subIndex);
				if (null != defaultElement)
				{
					// Template found
					string defaultValue = defaultElement.DefaultValue;
					if (defaultValue != null && !defaultValue.Equals(string.Empty))
					{
						return defaultValue;
					}
				}
			}
			else if(lxdCode.IsRecordCode)
			{
				var defaultSubElement = lxdCode.GetRecordSubCode(subIndex);
				if (null != defaultSubElement)
				{
					var defaultElement = LXDServiceProvider.ResolveTemplateElement(defaultSubElement, "Default");
					if (null != defaultElement)
					{
						// Template found
						string defaultValue = defaultElement.GetAttributeValue("Value");
						if (defaultValue != null && !defaultValue.Equals(string.Empty))
						{
							return defaultValue;
						}
					}
				}
			}

			// Searching for a base DataType (since single byte was not preconfigured)
			var lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdCode);
			if (lxdDataType == null)
			{
				return "0"; // no type defined, default is zero value
			}

			switch (lxdDataType.Value.ToUpperInvariant())
			{
				default:
					break;

				case "VSTRING":
				case "VISIBLE_STRING":
					{
						return "";
					}

				case "OSTRING":
				case "OCTET_STRING":
					{
						return "";
					}
			}
			return "0";
		}

		/// <summary>
		/// Defines "all" default value attribute combinations for a certain LXDObject.
		/// </summary>
		/// <param name="lxdObject">Source element.</param>
		/// <param name="subIndex">Array sub index or record sub index.</param>
		/// <returns>The default value string.</returns>
		public static string GetDefaultValue(LXDObject lxdObject, int subIndex)
		{
			// Same rules as for codes: the explicit default first, then "" for string types and
			// "0" for all others.
			if (lxdObject.IsSimpleObject)
			{
				var defaultElement = LXDServiceProvider.ResolveTemplateElement(lxdObject, "Default");
				if (null != defaultElement)
				{
					// Template found
					string defaultValue = defaultElement.GetAttributeValue("Value");
					if (defaultValue != null && !defaultValue.Equals(string.Empty))
					{
						return defaultValue;
					}
				}
			}
			else if (lxdObject.IsArrayObject)
			{
				var defaultElement = lxdObject.GetArraySubObject(subIndex);
				if (null != defaultElement)
				{
					// Template found
					string defaultValue = defaultElement.DefaultValue;
					if (defaultValue != null && !defaultValue.Equals(string.Empty))
					{
						return defaultValue;
					}
				}
			}
			else if (lxdObject.IsRecordObject)
			{
				var defaultSubElement = lxdObject.GetRecordSubObject(subIndex);
				if (null != defaultSubElement)
				{
					var defaultElement = LXDServiceProvider.ResolveTemplateElement(defaultSubElement, "Default");
					if (null != defaultElement)
					{
						// Template found
						string defaultValue = defaultElement.GetAttributeValue("Value");
						if (defaultValue != null && !defaultValue.Equals(string.Empty))
						{
							return defaultValue;
						}
					}
				}
			}

			// Searching for a base DataType (since single byte was not preconfigured)
			var lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdObject);
			if (lxdDataType == null)
			{
				return "0"; // no type defined, default is zero value
			}

			switch (lxdDataType.Value.ToUpperInvariant())
			{
				default:
					break;

				case "VSTRING":
				case "VISIBLE_STRING":
					{
						return "";
					}

				case "OSTRING":
				case "OCTET_STRING":
					{
						return "";
					}
			}
			return "0";
		}

		/// <summary>
		/// merge DescriptiveData, increment version and copy modification section
		/// </summary>
		/// <param name="original">document to copy descriptive data from</param>
		/// <param name="successor">document to update with descriptive data from document (original)</param>
		private static void MergeDescriptiveData(LXD original, LXD successor)
		{
			// if type does not match - do not update
			if (original.DescriptionInformation == null)
			{
				return;
			}

			if (!string.IsNullOrEmpty(original.DescriptionInformation.DocumentVersion))
			{
				// old document version is available - calculate next version number
				var originalVersion = new Version(original.DescriptionInformation.DocumentVersion);
				var successorVersion = new Version(originalVersion.Major, originalVersion.Minor, Math.Max(originalVersion.Build, 0), originalVersion.Revision + 1);
				successor.DescriptionInformation.DocumentVersion = successorVersion.ToString();
			}

			if (!string.IsNullOrEmpty(original.DescriptionInformation.Creation))
			{
				successor.DescriptionInformation.Creation = original.DescriptionInformation.Creation;
			}

			if (!string.IsNullOrEmpty(original.DescriptionInformation.DescriptionFile))
			{
				successor.DescriptionInformation.DescriptionFile = original.DescriptionInformation.DescriptionFile;
			}

			// A modification counts as already present when its DateTime string matches one in the
			// successor. Only the missing ones are cloned, and sorting afterwards restores order.
			foreach (LXDModification modification in original.DescriptionInformation.Modifications)
			{
				bool modificationExists = false;
				foreach (LXDModification successorModification in successor.DescriptionInformation.Modifications)
				{
					// check if modification data-time matches and interpret as a duplication
					if (successorModification.DateTime.Equals(modification.DateTime))
					{
						modificationExists = true;
						break;
					}
				}
				if (!modificationExists)
				{
					modification.CloneTo(successor.DescriptionInformation);
				}
			}

			successor.DescriptionInformation.SortChildElements();
		}

		#endregion GenerateDefaultValue

		#region Compare and update LXD-File

		/// <summary>
		/// defines all modes to compare lxd documents
		/// </summary>
		public enum LXDCompareMode
		{
			CompleteContent = 0,
			IgnoreDescriptiveData = 1,
			Binary = 2
		}

		/// <summary>
		/// defines all update modes to provide optional additional information to
		/// overwrite target lxd document with modifications of source lxd document
		///
		/// </summary>
		public enum LXDUpdateMode
		{
			Binary = 0,
			MergeDescriptiveData = 1
		}

		/// <summary>
		/// a helper function to compare a lxd file with an existing target
		/// the target file is created if it doesn't exists
		///
		/// this could be use especially by the built process for device descriptions
		/// - the lxd version number could be stable even if device description was build multiple times
		/// - the version number is incremented only if the file has really modifications
		///
		/// </summary>
		/// <param name="sourceFile">source file to compare with</param>
		/// <param name="targetFile">target file to update with comparison results</param>
		/// <param name="compareMode">compare mode defines how the source and the target should be compared</param>
		/// <param name="updateMode">update mode defines what should be updated if compare action has translated source and target to be different</param>
		/// <param name="lxdSchema">known xml schema which should be used to validate source file</param>
		/// <returns>true if differences are detected and the update mode was executed, else: false</returns>
		/// <exception cref="ArgumentNullException">lxdSchema</exception>
		/// <exception cref="ArgumentException">parameter error, file error, io-errors, ...</exception>
		/// <exception cref="ApplicationException">parameter error, file error, comparison result error, io-errors, too many cylces while merging, ...</exception>
		/// <remarks>by default all validation option are enabled</remarks>
		public static bool CompareAndUpdateLXDFile(FileInfo sourceFile, FileInfo targetFile, LXDCompareMode compareMode, LXDUpdateMode updateMode, XmlSchema lxdSchema)
		{
			// Both extra validation steps are enabled by default.
			var lxdValidationOptions = new LxdValidationOptions()
			{
				BeyondSchemaValidation = true,
				CheckStringPool = true
			};
			return CompareAndUpdateLXDFile(sourceFile, targetFile, compareMode, updateMode, lxdSchema, lxdValidationOptions);
		}

		/// <summary>
		/// a helper function to compare a lxd file with an existing target
		/// the target file is created if it doesn't exists
		///
		/// this could be use especially by the built process for device descriptions
		/// - the lxd version number could be stable even if device description was build multiple times
		/// - the version number is incremented only if the file has really modifications
		///
		/// </summary>
		/// <param name="sourceFile">source file to compare with</param>
		/// <param name="targetFile">target file to update with comparison results</param>
		/// <param name="compareMode">compare mode defines how the source and the target should be compared</param>
		/// <param name="updateMode">update mode defines what should be updated if compare action has translated source and target to be different</param>
		/// <param name="lxdSchema">known xml schema which should be used to validate source file</param>
		/// <param name="lxdValidationOptions">offers options to adjust the validation process</param>
		/// <returns>true if differences are detected and the update mode was executed, else: false</returns>
		/// <exception cref="ArgumentNullException">lxdSchema</exception>
		/// <exception cref="ArgumentException">parameter error, file error, io-errors, ...</exception>
		/// <exception cref="ApplicationException">parameter error, file error, comparison result error, io-errors, too many cylces while merging, ...</exception>
		/// <remarks>by default all validation option are enabled</remarks>
		public static bool CompareAndUpdateLXDFile(FileInfo sourceFile, FileInfo targetFile, LXDCompareMode compareMode, LXDUpdateMode updateMode, XmlSchema lxdSchema, LxdValidationOptions lxdValidationOptions)
		{
			// The source is validated before the target is touched, so an invalid source never
			// changes the stored file.
			if (!sourceFile.Exists)
			{
				throw new ApplicationException("File not found:\n" + sourceFile.FullName);
			}

			if (lxdSchema == null)
			{
				throw new ArgumentNullException("lxdSchema");
			}

			try
			{
				LXDValidator.Validate(new string[] { sourceFile.FullName }, lxdSchema, lxdValidationOptions);
			}
			catch (Exception ex)
			{
				// Any validation failure surfaces as ApplicationException carrying the file name
				// and the inner message.
				throw new ApplicationException("Invalid LXD file: \n\"" + sourceFile.FullName + "\"\n\n" + ex.Message);
			}

			if (string.IsNullOrEmpty(targetFile.DirectoryName))
			{
				throw new ApplicationException("Invalid target directory");
			}
			if (!Directory.Exists(targetFile.DirectoryName))
			{
				Directory.CreateDirectory(targetFile.DirectoryName);
			}

			// If version-Files do not exist yet, lxd-file stays untouched but compiled file is copied to version folder
			if (!targetFile.Exists)
			{
				sourceFile.CopyTo(targetFile.FullName, true);
				return true;
			}

			LXDReader lxdReader = new LXDReader();
			LXD createdLxd = lxdReader.Read(sourceFile.FullName);
			LXD existingLxd = lxdReader.Read(targetFile.FullName);

			// Returning false leaves the stored file, and with it its version number, untouched.
			if (compareMode.Equals(LXDCompareMode.CompleteContent))
			{ // it takes files to compare with version files
				if (createdLxd.IdenticalWith(existingLxd, false))
				{ // just file modification - content unchanged
					return false;
				}
			}
			else if (compareMode.Equals(LXDCompareMode.IgnoreDescriptiveData))
			{
				// The only difference from CompleteContent is the flag passed to IdenticalWith.
				if (createdLxd.IdenticalWith(existingLxd, true))
				{ // just file modification - content unchanged
					return false;
				}
			}
			else if (compareMode.Equals(LXDCompareMode.Binary))
			{ // compare byteotherwise compare whole structure
				// Equal checksums are taken as equal content.
				uint createdCRC = Checksum.GetCRCChecksum(sourceFile);
				uint existingCRC = Checksum.GetCRCChecksum(targetFile);

				if (createdCRC == existingCRC)
				{ // just file modification - content unchanged
					return false;
				}
			}
			else
			{
				throw new ApplicationException("Invalid compare mode!");
			}


			if (compareMode.Equals(LXDCompareMode.Binary) && !updateMode.Equals(LXDUpdateMode.Binary))
			{ // set update mode to binary as you compare the byte representation, which is untouched in all other cases
				updateMode = LXDUpdateMode.Binary;
			}


			if (updateMode.Equals(LXDUpdateMode.Binary))
			{
				sourceFile.CopyTo(targetFile.FullName, true);
			}
			else if (updateMode.Equals(LXDUpdateMode.MergeDescriptiveData))
			{
				// The stored document supplies the version, creation date and history. The new
				// content is then written over the target, and the source file itself is not
				// changed.
				LXDServiceProvider.MergeDescriptiveData(existingLxd, createdLxd);

				LXDWriter lxdWriter = new LXDWriter();
				lxdWriter.Write(createdLxd, targetFile.FullName);
			}
			else
			{
				throw new ApplicationException("Update mode is null or has unexpected value!");
			}

			return true;
		}

		#endregion

		#region Write methods for "pure" XML strings for LXDObjects and LXDSingleRecordSubobjects

		/// <summary>
		/// Writes the LXD object defined by parameter lxdObject as string into the XmlWriter provided by paramter xmlWriter. This could for example be
		/// used to put LXD objects into installation files for objects, which have to be transferred to a DC.
		/// </summary>
		/// <param name="xmlWriter">XmlWriter openned by programmer using this function</param>
		/// <param name="lxdObject">object that should be written into XmlWriter</param>
		public static void Write(XmlWriter xmlWriter, LXDObject lxdObject)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (lxdObject == null)
			{
				throw new ArgumentNullException("lxdObject");
			}
			// Always written with the fixed LXD.CiEnUs culture, whatever the caller's culture.
			lxdObject.Write(xmlWriter, LXD.CiEnUs);
		}

		/// <summary>
		/// Writes the LXD record sub object defined by parameter lxdSingleRecordSubObject
		/// as string into the XmlWriter provided by paramter xmlWriter. This could for example be
		/// used to put LXD objects into installation files for objects, which have to be transferred to a DC.
		/// </summary>
		/// <param name="xmlWriter">XmlWriter openned by programmer using this function</param>
		/// <param name="lxdSingleRecordSubObject">object that should be written into XmlWriter</param>
		public static void Write(XmlWriter xmlWriter, LXDSingleRecordSubObject lxdSingleRecordSubObject)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (lxdSingleRecordSubObject == null)
			{
				throw new ArgumentNullException("lxdSingleRecordSubObject");
			}
			lxdSingleRecordSubObject.Write(xmlWriter, LXD.CiEnUs);
		}

		/// <summary>
		/// This function returns the text strings used in the LXD object, which references string table entries using RIDs.
		/// There's no problem if the same RID is referenced multiple times, as they are put into a dictionary indexed by RIDs.
		/// They are put as XML text. Example is:
		/// <Entry RID="NAME - 00">
		/// <![CDATA[Object name]]>
		/// </Entry>
		/// <Entry RID="NAME - 01">
		/// <![CDATA[Parameter name]]>
		/// </Entry
		/// </summary>
		/// <param name="xmlWriter">XmlWriter that should receive the string table entries in XML text format.</param>
		/// <param name="lxdObject">The LXD object containing RIDs and texts used in lxd-files</param>
		/// <param name="culture">The culture specifies the language of the values. This matters only if LXD files are used with StringTable entries and
		/// there are more than one language contained in the LXD Code/Object files.</param>
		public static void WriteStringTableEntries(XmlWriter xmlWriter, LXDObject lxdObject, CultureInfo culture)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (lxdObject == null)
			{
				throw new ArgumentNullException("lxdObject");
			}
			var ridsAndTexts = new Dictionary<string, string>();
			// Repeated RIDs are fine only with identical localized texts. Differing ones throw
			// ApplicationException from FindRidTexts before anything is written.
			LXDServiceProvider.FindRidTexts(ridsAndTexts, lxdObject, culture);
			WriteStringTableEntries(xmlWriter, ridsAndTexts);
		}

		/// <summary>
		/// This function returns the text strings used in the LXD RecordSubObject, which references string table entries using RIDs.
		/// There's no problem if the same RID is referenced multiple times, as they are put into a dictionary indexed by RIDs.
		/// They are put as XML text. Example is:
		/// <Entry RID="NAME - 00">
		/// <![CDATA[Object name]]>
		/// </Entry>
		/// <Entry RID="NAME - 01">
		/// <![CDATA[Parameter name]]>
		/// </Entry
		/// </summary>
		/// <param name="xmlWriter">XmlWriter that should receive the string table entries in XML text format.</param>
		/// <param name="lxdSingleRecordSubObject">The LXD object containing RIDs and texts used in lxd-files</param>
		/// <param name="culture">The culture specifies the language of the values. This matters only if LXD files are used with StringTable entries and
		/// there are more than one language contained in the LXD Code/Object files.</param>
		public static void WriteStringTableEntries(XmlWriter xmlWriter, LXDSingleRecordSubObject lxdSingleRecordSubObject, CultureInfo culture)
		{
			if (xmlWriter == null)
			{
				throw new ArgumentNullException("xmlWriter");
			}
			if (lxdSingleRecordSubObject == null)
			{
				throw new ArgumentNullException("lxdSingleRecordSubObject");
			}
			var ridsAndTexts = new Dictionary<string, string>();
			LXDServiceProvider.FindRidTexts(ridsAndTexts, lxdSingleRecordSubObject, culture);
			WriteStringTableEntries(xmlWriter, ridsAndTexts);
		}

		/// <summary>
		/// writes all ridsAndTexts into the provided xmlWriter
		/// </summary>
		/// <param name="xmlWriter">destination xml writer</param>
		/// <param name="ridsAndTexts">dictionary which provides cdata per rid</param>
		private static void WriteStringTableEntries(XmlWriter xmlWriter, IDictionary<string, string> ridsAndTexts)
		{
			// Entries are written in dictionary enumeration order, one Entry element with an RID
			// attribute and CDATA text per RID.
			foreach (KeyValuePair<string, string> keyValuePair in ridsAndTexts)
			{
				xmlWriter.WriteStartElement("Entry");
				xmlWriter.WriteAttributeString("RID", keyValuePair.Key);
				xmlWriter.WriteCData(keyValuePair.Value);
				xmlWriter.WriteEndElement();
			}
		}
		#endregion

		#region ArrayExtensionTag class
		/// <summary>
		/// Carries the accumulated bit count of all array bit extensions for one object. It lives
		/// in LXDObject.Tag from the collect step until ExpandSingleArrayBits. Nothing here clears
		/// it.
		/// </summary>
		private class ArrayExtensionTag
		{
			private int bits;

			public ArrayExtensionTag(int bits)
			{
				this.bits = bits;
			}

			public int Bits
			{
				get { return this.bits; }
				set { this.bits = value; }
			}
		}
		#endregion ArrayExtensionTag class

	}
}
