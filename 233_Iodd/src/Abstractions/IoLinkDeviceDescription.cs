/*
 * Extends the shared description with device-level data: identity, vendor, device variants with
 * their image files, process data and variables. Per-product queries look up a DeviceVariant by
 * product id and fall back to the first variant or the device-level name. GetVariableDescriptions
 * merges the referenced standard variables, adjusted by each reference's defaults, length limits
 * and value constraints, with the direct parameter overlay and the device's own variables. The
 * static Read methods fill internal state from parsed XML objects while IoDevice is still set, and
 * ReleaseIoDevice can drop that parsed root afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace Iodd.Abstractions
{
	public class IoLinkDeviceDescription : IoLinkDescriptionBase
	{
		#region Group A. Public properties
		public Features Features { get; internal set; }
		public PdCollectionDescription PdCollectionDescription { get; internal set; }
		public IoddIdentifier Identifier { get; private set; }
		public string DeviceName { get; internal set; }
		public string FallbackDeviceName { get; internal set; }
		public string DeviceFamily { get; internal set; }
		public string Vendor { get; internal set; }
		public string VendorText { get; internal set; }
		/// <summary>
		/// Evaluated on each get: non-null only when the description file has a directory, a logo
		/// name is set, and the combined path exists on disk.
		/// </summary>
		public string VendorLogoFilePath {
			get
			{
				if (this.FileInfo?.DirectoryName == null)
				{
					return null;
				}

				if (string.IsNullOrEmpty(this.VendorLogoName))
				{
					return null;
				}

				var filePath = Path.Combine(this.FileInfo.DirectoryName, this.VendorLogoName);
				if (!File.Exists(filePath))
				{
					return null;
				}

				return filePath;
			}
		}
		public IList<DeviceVariant> DeviceVariants { get; internal set; }
		public Iodd.Abstractions.Menu.UserInterface UserInterface { get; internal set; }
		#endregion

		#region Group A. Internal properties
		internal string VendorLogoName { get; set; }
		/// <summary>
		/// A typed view of RootElement; setting it replaces RootElement, so clearing it also
		/// removes the root used by the base text lookups.
		/// </summary>
		internal IoDevice IoDevice { get => this.RootElement as IoDevice; set { this.RootElement = value; } }
		internal IList<StandardVariableReference> StandardVariableReferences { get; set; }
		internal VariableDescription DirectParameterOverlay { get; set; }
		internal IDictionary<string, string> DeviceNameTranslations { get; set; }
		internal IDictionary<string, string> DeviceFamilyTranslations { get; set; }
		internal IList<string> DeviceVariantConnectionPictureFiles { get; set; }
		#endregion

		#region Constructor method
		public IoLinkDeviceDescription(FileInfo fileInfo)
		{
			FileInfo = fileInfo;
		}
		#endregion

		#region Group B. Public methods
		/// <summary>
		/// An unknown or null product id falls back to the first variant's icon path; null when
		/// DeviceVariants is null.
		/// </summary>
		public string GetDeviceIconFilePath(string productId)
		{
			var deviceVariant = GetDeviceVariant(productId);
			if (deviceVariant == null)
			{
				// Fallback: represent
				var firstDeviceVariant = this.DeviceVariants?.First();
				return firstDeviceVariant?.DeviceIconFilePath;
			}

			return deviceVariant.DeviceIconFilePath;
		}
		/// <summary>
		/// Loads the image from disk on every call; null when no icon path resolves.
		/// </summary>
		public Image GetDeviceIcon(string productId)
		{
			var deviceIconFilePath = GetDeviceIconFilePath(productId);
			if (deviceIconFilePath == null)
			{
				return null;
			}
			return GetImage(deviceIconFilePath);
		}
		public string GetDeviceSymbolFilePath(string productId)
		{
			var deviceVariant = GetDeviceVariant(productId);
			if (deviceVariant == null)
			{
				// Fallback: represent
				var firstDeviceVariant = this.DeviceVariants?.First();
				return firstDeviceVariant?.DeviceSymbolFilePath;
			}

			return deviceVariant.DeviceSymbolFilePath;
		}
		public Image GetDeviceSymbol(string productId)
		{
			string deviceSymbolFilePath = GetDeviceSymbolFilePath(productId);
			if (deviceSymbolFilePath == null)
			{
				return null;
			}
			return GetImage(deviceSymbolFilePath);
		}
		/// <summary>
		/// A matching variant's Name wins when non-empty; otherwise the device-level DeviceName is
		/// returned.
		/// </summary>
		public string GetDeviceName(string productId)
		{
			var deviceVariant = GetDeviceVariant(productId);
			if (deviceVariant == null)
			{
				return this.DeviceName;
			}
			if (string.IsNullOrEmpty(deviceVariant.Name))
			{
				// the Name attribute of DeviceVariant is optional
				return this.DeviceName;
			}
			return deviceVariant.Name;
		}

		/// <summary>
		/// An unknown product id yields DeviceName, while a matching variant yields its Description
		/// even when that is null.
		/// </summary>
		public string GetDescription(string productId)
		{
			var deviceVariant = GetDeviceVariant(productId);
			if (deviceVariant == null)
			{
				return this.DeviceName;
			}
			return deviceVariant.Description;
		}

		/// <summary>
		/// Linear search by Id in which the first match wins; null when the id or the process data
		/// collection is missing.
		/// </summary>
		public PdDescription GetPdDescription(string id)
		{
			if (id == null)
			{
				return null;
			}

			if (PdCollectionDescription == null)
			{
				return null;
			}

			foreach (var pdDescription in PdCollectionDescription.ProcessDataDescriptions)
			{
				if (pdDescription.Id.Equals(id))
				{
					return pdDescription;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new dictionary on each call, inserting in this order: referenced standard
		/// variables, then the direct parameter overlay, then the device's own variables. A
		/// repeated id across these sources makes Dictionary.Add throw ArgumentException. Each
		/// standard variable gets a new VariableDescription built from the standard one, which the
		/// reference's settings then adjust.
		/// </summary>
		public IDictionary<string, VariableDescription> GetVariableDescriptions(IoddStandards ioddStandards)
		{
			var result = new Dictionary<string, VariableDescription>();

			// The standard block runs only when the standard definitions hold at least one
			// variable item and the references were read, though matching is done against
			// ioddStandards.VariableDescriptions.
			if (ioddStandards?.IoddStandardDefinitions?.VariableCollection?.VariableItems != null
				&& ioddStandards.IoddStandardDefinitions.VariableCollection.VariableItems.Any()
				&& this.StandardVariableReferences != null)
			{
				foreach (var standardVariableReference in this.StandardVariableReferences)
				{
					foreach (var standardVariableDescription in ioddStandards.VariableDescriptions.Values)
					{
						if (standardVariableDescription.Id.Equals(standardVariableReference.Id))
						{
							var variableDescription = new VariableDescription(standardVariableDescription);

							// A.2.2 Defaults and fixes
							if (variableDescription.StructureType == VariableDescription.VariableStructureType.Array)
							{
								if (standardVariableReference.DefaultValue != null)
								{
									variableDescription.DefaultValue = standardVariableReference.DefaultValue;
								}

								if (standardVariableReference.FixedLengthRestriction != null)
								{
									variableDescription.Count = standardVariableReference.FixedLengthRestriction;
									while (variableDescription.VariableItemDescriptionList.Count > standardVariableReference.FixedLengthRestriction)
									{
										variableDescription.VariableItemDescriptionList.RemoveAt(variableDescription.VariableItemDescriptionList.Count - 1);
									}
								}
								if (standardVariableReference.ExcludedFromDataStorage != null)
								{
									variableDescription.ExcludedFromDataStorage = standardVariableReference.ExcludedFromDataStorage.Value;
								}
							}
							else if (variableDescription.StructureType == VariableDescription.VariableStructureType.Record)
							{
								if (variableDescription.VariableItemDescriptionList != null)
								{
									foreach (var variableItemDescription in variableDescription.VariableItemDescriptionList)
									{
										if (standardVariableReference.StandardRecordItemReferences != null)
										{
											foreach (var standardRecordItemReference in standardVariableReference.StandardRecordItemReferences)
											{
												if (standardRecordItemReference.SubIndex == variableItemDescription.SubIndex)
												{
													if (standardRecordItemReference.DefaultValue != null)
													{
														variableItemDescription.DefaultValue = standardRecordItemReference.DefaultValue;
													}

													if (standardRecordItemReference.SingleValueTexts == null
														&& standardRecordItemReference.ValueRangeTexts == null
														&& standardRecordItemReference.StandardSingleValueReferences == null)
													{
														break;
													}

													var referredVariableItemDescription = standardVariableDescription.GetItemDescription(standardRecordItemReference.SubIndex);
													if (referredVariableItemDescription == null)
													{
														break;
													}

													var valueConstraints = ValueConstraints.Read(standardRecordItemReference, referredVariableItemDescription);
													if (valueConstraints == null)
													{
														break;
													}

													variableItemDescription.ValueConstraints = valueConstraints;
													break;
												}
											}
										}
									}
								}
							}
							else
							{
								// Simple variables are described by a single item at position 0,
								// which these adjustments assume exists.
								if (standardVariableReference.DefaultValue != null)
								{
									variableDescription.DefaultValue = standardVariableReference.DefaultValue;
								}

								if (standardVariableReference.FixedLengthRestriction != null)
								{
									var itemDescription = variableDescription.VariableItemDescriptionList[0];
									// Only string-like items take a fixed length; BitLength
									// becomes bytes times 8, so a length of 16 gives 128 bits.
									if (itemDescription.DataType == VariableItemDescription.VariableItemDataType.OctetString
										|| itemDescription.DataType == VariableItemDescription.VariableItemDataType.String)
									{
										itemDescription.FixedLength = standardVariableReference.FixedLengthRestriction;
										if (itemDescription.FixedLength != null)
										{
											itemDescription.BitLength = itemDescription.FixedLength.Value * 8;
										}
									}
								}

								if (standardVariableReference.ExcludedFromDataStorage != null)
								{
									variableDescription.ExcludedFromDataStorage = standardVariableReference.ExcludedFromDataStorage.Value;
								}

								if (standardVariableReference.SingleValueTexts != null
									|| standardVariableReference.ValueRangeTexts != null
									|| standardVariableReference.StandardSingleValueReferences != null)
								{
									// Constraints are read against the standard's item but stored
									// on item 0 of the new description.
									var itemDescription = standardVariableDescription.VariableItemDescriptionList[0];
									var valueConstraints = ValueConstraints.Read(standardVariableReference, itemDescription);
									if (valueConstraints != null)
									{
										variableDescription.VariableItemDescriptionList[0].ValueConstraints = valueConstraints;
									}
								}
							}
							// The bit length comes from the input side of the first process data
							// entry. A single item at subindex 0 gets the same bit length and a
							// FixedLength in whole bytes, so 24 bits give 3, and with integer
							// division 12 bits give 1.
							if (standardVariableReference.Id.Equals(V_ProcessDataInput))
							{
								var pdiDescription = this.PdCollectionDescription?.ProcessDataDescriptions?.First()?.PdiInDescription;
								if (pdiDescription != null)
								{
									variableDescription.BitLength = pdiDescription.BitLength;
									// single field at 0 (needed for GUI)
									if (variableDescription.VariableItemDescriptionList != null
										&& 1 == variableDescription.VariableItemDescriptionList.Count
										&& variableDescription.VariableItemDescriptionList[0].SubIndex == 0)
									{
										variableDescription.VariableItemDescriptionList[0].BitLength = pdiDescription.BitLength;
										variableDescription.VariableItemDescriptionList[0].FixedLength = pdiDescription.BitLength / 8;
									}
								}
							}
							// Same adjustment as for the input variable, using the output side of
							// the first process data entry.
							if (standardVariableReference.Id.Equals(V_ProcessDataOutput))
							{
								var pdiDescription = this.PdCollectionDescription?.ProcessDataDescriptions?.First()?.PdiOutDescription;
								if (pdiDescription != null)
								{
									variableDescription.BitLength = pdiDescription.BitLength;
									// single field at 0 (needed for GUI)
									if (variableDescription.VariableItemDescriptionList != null
										&& 1 == variableDescription.VariableItemDescriptionList.Count
										&& variableDescription.VariableItemDescriptionList[0].SubIndex == 0)
									{
										variableDescription.VariableItemDescriptionList[0].BitLength = pdiDescription.BitLength;
										variableDescription.VariableItemDescriptionList[0].FixedLength = pdiDescription.BitLength / 8;
									}
								}
							}
							result.Add(variableDescription.Id, variableDescription);
							// Stops after the first standard description whose Id matches, so each
							// reference contributes at most one entry.
							break;
						}
					}
				}
			}

			if (this.DirectParameterOverlay != null)
			{
				result.Add(this.DirectParameterOverlay.Id, this.DirectParameterOverlay);
			}

			if (this.VariableDescriptions != null)
			{
				foreach (var kvPair in this.VariableDescriptions)
				{
					result.Add(kvPair.Key, kvPair.Value);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the internal dictionary itself, keyed by process data item Id, so changes made
		/// by callers affect this description.
		/// </summary>
		public IDictionary<string, VariableDescription> GetProcessDataInVariableDescriptions()
		{
			return this.ProcessDataInVariables;
		}

		public IDictionary<string, VariableDescription> GetProcessDataOutVariableDescriptions()
		{
			return this.ProcessDataOutVariables;
		}

		public Image GetVendorIcon()
		{
			return GetImage(VendorLogoFilePath);
		}

		/// <summary>
		/// Null when no translation is stored for the language.
		/// </summary>
		public string GetLocalizedDeviceName(string languageId)
		{
			if (!this.DeviceNameTranslations.TryGetValue(languageId, out var deviceName))
			{
				return null;
			}
			return deviceName;
		}
		#endregion

		#region Group C. Overridden methods
		/// <summary>
		/// Linear scan of the device function's datatype collection matching DatatypeId against
		/// each Id. It returns null when the reference or the collection is missing, including
		/// after the IoDevice has been released.
		/// </summary>
		internal override DatatypeT GetDataType(DatatypeRefT datatypeRef)
		{
			if (datatypeRef == null || this.IoDevice?.ProfileBody?.DeviceFunction?.DatatypeCollection?.DatatypeItems == null)
			{
				return null;
			}

			foreach (var datatype in this.IoDevice.ProfileBody.DeviceFunction.DatatypeCollection.DatatypeItems)
			{
				if (datatypeRef.DatatypeId.Equals(datatype.Id))
				{
					return datatype;
				}
			}
			return null;
		}

		#endregion

		#region Group D. Internal methods

		/// <summary>
		/// Leaves DirectParameterOverlay unset when no overlay is given; otherwise reads it with
		/// index 1 and no default value.
		/// </summary>
		internal static void ReadDirectParameterOverlay(IoLinkDeviceDescription ioLinkDeviceDescription, AbstractVariableT directParameterOverlay, string languageId)
		{
			if (directParameterOverlay == null)
			{
				return;
			}

			ioLinkDeviceDescription.DirectParameterOverlay = VariableDescription.Read(ioLinkDeviceDescription, directParameterOverlay, 1, null, languageId);
		}

		/// <summary>
		/// Always replaces the list, which is empty when stdVariableRefs is null; references that
		/// fail to read are dropped.
		/// </summary>
		internal static void ReadStandardVariableReferences(IoLinkDeviceDescription ioLinkDeviceDescription, IEnumerable<StdVariableRefT> stdVariableRefs, string languageId)
		{
			var referenceList = new List<StandardVariableReference>();

			if (stdVariableRefs != null)
			{
				foreach (var stdVariableRefT in stdVariableRefs)
				{
					var reference = StandardVariableReference.Read(ioLinkDeviceDescription, stdVariableRefT, languageId);
					if (reference != null)
					{
						referenceList.Add(reference);
					}
				}
			}
			ioLinkDeviceDescription.StandardVariableReferences = referenceList;
		}

		/// <summary>
		/// For each process data item, its input and output variables are stored under the item's
		/// Id using the fixed indices below. A later item with the same Id overwrites the earlier
		/// one, and nothing is read when IoDevice or the collection is missing.
		/// </summary>
		internal static void ReadProcessDataVariables(IoLinkDeviceDescription ioLinkDeviceDescription, string languageId)
		{
			var processDataItems = ioLinkDeviceDescription?.IoDevice?.ProfileBody?.DeviceFunction?.ProcessDataCollection?.ProcessDataItems;
			if (processDataItems == null)
			{
				return;
			}

			foreach (var processDataItem in processDataItems)
			{
				if (processDataItem.ProcessDataIn != null)
				{
					var vd = VariableDescription.ReadFromProcessDataItem(ioLinkDeviceDescription, processDataItem.ProcessDataIn, V_ProcessDataInput_Index, VariableDescription.AccessRights.ReadOnly, languageId);
					if (vd != null)
					{
						ioLinkDeviceDescription.ProcessDataInVariables[processDataItem.Id] = vd;
					}
				}
				if (processDataItem.ProcessDataOut != null)
				{
					var vd = VariableDescription.ReadFromProcessDataItem(ioLinkDeviceDescription, processDataItem.ProcessDataOut, V_ProcessDataOutput_Index, VariableDescription.AccessRights.ReadOnly, languageId);
					if (vd != null)
					{
						ioLinkDeviceDescription.ProcessDataOutVariables[processDataItem.Id] = vd;
					}
				}
			}
		}

		internal void SetIdentifier(uint vendorId, uint deviceId, IoddIdentifier.ProfileRevision revision, string documentVersion)
		{
			this.Identifier = new IoddIdentifier(vendorId, deviceId, revision, documentVersion);
		}

		/// <summary>
		/// Collects image paths without duplicates: the vendor logo, each variant's icon and symbol
		/// paths, and connection pictures resolved against the description's directory. Only the
		/// vendor logo and connection pictures are checked for existence here. The result is empty
		/// when the description file is missing.
		/// </summary>
		internal IEnumerable<String> SearchRelatedImageFiles()
		{
			var result = new List<string>();
			if (this.FileInfo == null || !this.FileInfo.Exists || string.IsNullOrEmpty(this.FileInfo.DirectoryName))
			{
				return result;
			}

			var ioddDirectory = this.FileInfo.DirectoryName;
			if (this.VendorLogoFilePath != null)
			{
				result.Add(this.VendorLogoFilePath);
			}
			if (this.DeviceVariants != null && 0 < this.DeviceVariants.Count)
			{
				foreach (var deviceVariant in this.DeviceVariants)
				{
					if (deviceVariant?.DeviceIconFilePath != null && !result.Contains(deviceVariant.DeviceIconFilePath))
					{
						result.Add(deviceVariant.DeviceIconFilePath);
					}
					if (deviceVariant?.DeviceSymbolFilePath != null && !result.Contains(deviceVariant.DeviceSymbolFilePath))
					{
						result.Add(deviceVariant.DeviceSymbolFilePath);
					}
				}
			}
			if (this.DeviceVariantConnectionPictureFiles != null)
			{
				foreach (var deviceVariantConnectionPictureFile in this.DeviceVariantConnectionPictureFiles)
				{
					if (!string.IsNullOrEmpty(deviceVariantConnectionPictureFile))
					{
						var filePath = Path.Combine(ioddDirectory, deviceVariantConnectionPictureFile);
						if (File.Exists(filePath) && !result.Contains(filePath))
						{
							result.Add(filePath);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns this so it can be chained. Once released, GetDataType returns null and the base
		/// text lookups have no root element to consult.
		/// </summary>
		internal IoLinkDeviceDescription ReleaseIoDevice(bool releaseIoDevice)
		{
			if (releaseIoDevice)
			{
				this.IoDevice = null;
			}

			return this;
		}
		#endregion

		#region Group E. Private methods
		/// <summary>
		/// Loads the image with Image.FromFile; a null path gives null.
		/// </summary>
		static private Image GetImage(string filePath)
		{
			Image result = null;
			if (filePath != null)
			{
				result = Image.FromFile(filePath);
			}

			return result;
		}

		/// <summary>
		/// Exact string comparison on ProductId in which the first match wins; null for a null id,
		/// no match, or no variants.
		/// </summary>
		private DeviceVariant GetDeviceVariant(string productId)
		{
			if (this.DeviceVariants == null || this.DeviceVariants.Count == 0)
			{
				return null;
			}

			if (productId != null)
			{
				foreach (var deviceVariant in this.DeviceVariants)
				{
					if (deviceVariant.ProductId == productId)
					{
						return deviceVariant;
					}
				}
			}

			return null;
		}
		#endregion

		#region Nested objects
		/// <summary>
		/// The id strings are matched in GetVariableDescriptions, and the indices are passed to
		/// ReadProcessDataVariables.
		/// </summary>
		public const string V_ProcessDataInput = "V_ProcessDataInput";
		public const ushort V_ProcessDataInput_Index = 40;
		public const string V_ProcessDataOutput = "V_ProcessDataOutput";
		public const ushort V_ProcessDataOutput_Index = 41;

		/// <summary>
		/// Initialised non-null so ReadProcessDataVariables can assign entries without creating the
		/// dictionaries first.
		/// </summary>
		internal IDictionary<string, VariableDescription> ProcessDataInVariables { get; set; } = new Dictionary<string, VariableDescription>();
		internal IDictionary<string, VariableDescription> ProcessDataOutVariables { get; set; } = new Dictionary<string, VariableDescription>();

		#endregion
	}
}
