/*
 * Builds a device description from an XML DeviceInfo element and keeps localized text as string
 * references, which the stored string table resolves each time a property is read. The
 * constructors hand the reader to ReadDeviceInfo. It makes one pass over the children, fills
 * single values directly and collects repeated ones in lists that become arrays at the end. Icon
 * and image files are loaded on first access and cached until DestroyIcon or DestroyImage disposes
 * them. ExportForDeviceCache copies the parsed data into device-cache records, registering each
 * string reference in a shared dictionary and each localized file name through AddFileType.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceRepository.DeviceCacheClass;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Holds one device's parsed description; the string table given at construction is kept and
	/// used by every localized property afterwards.
	/// </summary>
	public class DeviceInfo : IDeviceInfo5
	{
		/// <summary>
		/// These references stay null when their child element is missing; Name, Description and
		/// Vendor pass them to the string table as they are, while DefaultInstanceName checks for
		/// null first.
		/// </summary>
		private StringRef _name;
		private StringRef _description;
		private StringRef _vendor;
		private string _stOrderNumber = "";
		private StringRef _defaultInstanceName;
		/// <summary>
		/// Stays false unless DefaultInstanceName carries a fixName attribute that bool.TryParse
		/// accepts; an unparseable value also leaves it false, because TryParse writes false on
		/// failure.
		/// </summary>
		private bool _bFixName;
		/// <summary>
		/// Set only by ReadFileRef; the Icon and Image getters reset them to null when loading
		/// fails, so a broken file is not opened again on later calls.
		/// </summary>
		private IRepositoryFileReference _iconFileRef;
		private IRepositoryFileReference _imageFileRef;
		/// <summary>
		/// Lazily created caches owned by this object and released through DestroyIcon and
		/// DestroyImage.
		/// </summary>
		private Icon _icon;
		private Image _image;
		/// <summary>
		/// Holds the CDATA text and outer XML of the Custom element's children joined together,
		/// with tabs removed.
		/// </summary>
		private string _stCustom = "";
		/// <summary>
		/// Assigned from the collecting lists at the end of ReadDeviceInfo, so after construction
		/// they are never null but may be empty.
		/// </summary>
		private int[] _categories;
		private Guid[] _hidecategories;
		private string[] _families;
		private LList<ISubTypeCategory> _liSubCategories = new LList<ISubTypeCategory>();
		/// <summary>
		/// Starts as an empty collection, but ReadFileRefCollection replaces it with null when
		/// AdditionalFiles is an empty element or cannot be read.
		/// </summary>
		private IRepositoryFileReferenceCollection _additionalFiles = new RepositoryFileReferenceCollection();
		private LocalizedStringTable _strings;
		
		/// <summary>
		/// Wraps the node in a reader and advances it once onto the element itself, which
		/// ReadDeviceInfo expects as the current node.
		/// </summary>
		internal DeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlNode xnDeviceInfo, IRepositorySource location, int nDefaultCategory)
		{
			XmlNodeReader reader = new XmlNodeReader(xnDeviceInfo);
			reader.Read();  ReadDeviceInfo(stringTable, fileTable, reader, location, nDefaultCategory);
		}

		/// <summary>
		/// The caller's reader must already be positioned on the DeviceInfo start element;
		/// afterwards it sits on the node after the matching end tag.
		/// </summary>
		internal DeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
		{
			ReadDeviceInfo(stringTable, fileTable, reader, location, nDefaultCategory);
		}
		
		/// <summary>
		/// Each case must leave the reader on the node after its child, or the loop would reprocess
		/// or skip a sibling. Unknown elements and non-element nodes are skipped. A repeated
		/// single-valued child such as Name overwrites the earlier one, while Category,
		/// HideCategory, Family and SubCategory accumulate.
		/// </summary>
		internal void ReadDeviceInfo(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, int nDefaultCategory)
		{
			Debug.Assert(reader.NodeType == XmlNodeType.Element);
			Debug.Assert(reader.IsEmptyElement == false);
			if (stringTable == null)
			{
				throw new ArgumentNullException("stringTable");
			}
			_strings = stringTable;
			
			LList<int> liCategories = new LList<int>();
			LList<Guid> _liHidecategories = new LList<Guid>();
			LList<string> liFamilies = new LList<string>();
			
			if (reader.IsEmptyElement == false)
			{
				reader.Read();
				// NodeType None marks the end of input, so truncated XML ends the loop instead of
				// looping forever.
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						string stInstanceNameAttributeValue;
						switch (reader.Name)
						{
							case "Name":
								_name = new StringRef(reader);
								break;
							case "Description":
								_description = new StringRef(reader);
								break;
							case "Vendor":
								_vendor = new StringRef(reader);
								break;
							case "OrderNumber":
								_stOrderNumber = reader.ReadElementString();
								break;
							case "Icon":
								_iconFileRef = ReadFileRef(reader, fileTable);
								break;
							case "Image":
								_imageFileRef = ReadFileRef(reader, fileTable);
								break;
							case "DefaultInstanceName":
								stInstanceNameAttributeValue = reader.GetAttribute("fixName");
								if (string.IsNullOrEmpty(stInstanceNameAttributeValue) == false) // for compatibility: if no attribute exists, Name will not change!
								{
									bool.TryParse(stInstanceNameAttributeValue, out _bFixName);
								}
								_defaultInstanceName = new StringRef(reader);
								break;
							case "Category":
								// Each text node inside Category is parsed as one integer, e.g.
								// "<Category> 4096 </Category>" adds 4096 after trimming; blank
								// text is ignored, but non-numeric text makes int.Parse throw out
								// of the constructor.
								if (reader.IsEmptyElement == false)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Text)
										{
											string stValue = reader.Value.Trim();
											if (stValue != string.Empty)
												liCategories.Add(int.Parse(stValue));
										}
										// Skip moves past the text node or a whole nested element,
										// so child elements and comments inside Category are
										// ignored.
										reader.Skip();
									}
								}
								// Moves off the Category end tag, or off the element itself when
								// it is empty.
								reader.Read();
								break;
							case "Family":
								liFamilies.Add(reader.ReadElementString());
								break;
							case "AdditionalFiles":
								_additionalFiles = ReadFileRefCollection(reader, fileTable);
								break;
							case "Custom":
								// _stCustom is reset only for a non-empty element, so an empty
								// Custom tag keeps the earlier value. CDATA content is appended as
								// text and child elements as their full markup, while whitespace
								// and other nodes are dropped.
								if (reader.IsEmptyElement == false)
								{
									reader.Read();
									_stCustom = string.Empty;
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.CDATA)
											_stCustom += reader.ReadContentAsString();
										else if (reader.NodeType == XmlNodeType.Element)
											_stCustom += reader.ReadOuterXml();
										else
											reader.Skip();
									}
								}
								reader.Read();
								// Only tab characters are removed, e.g. "\t<Item/>" becomes
								// "<Item/>"; line breaks and spaces stay.
								_stCustom = _stCustom.Replace("\t", "");
								break;
							case "SubCategory":
								// TypeCategory and ParentTypeCategory come from attributes and are
								// null when absent; ExportForDeviceCache later writes the parent
								// only when it is non-empty.
								SubtypeCategory myCategory = new SubtypeCategory();
								myCategory.SubTypeCategory = reader.GetAttribute("TypeCategory");
								myCategory.ParentSubTypeCategory = reader.GetAttribute("ParentTypeCategory");
								myCategory.SubCategory = new StringRef(reader);
								_liSubCategories.Add(myCategory);
								break;
							case "HideCategory":
								// Each text node is parsed as a GUID; text that Guid.TryParse
								// rejects is dropped without an error, unlike Category where bad
								// text throws.
								if (reader.IsEmptyElement == false)
								{
									reader.Read();
									while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
									{
										if (reader.NodeType == XmlNodeType.Text)
										{
											string stValue = reader.Value.Trim();
											// category GUID
											if (stValue != string.Empty)
											{
												Guid idCategory;
												if (Guid.TryParse(stValue, out idCategory))
													_liHidecategories.Add(idCategory);
											}
										}
										reader.Skip();
									}
								}
								reader.Read();
								break;
							default:
								reader.Skip();
								break;
						}
					}
					else
					{
						reader.Skip();
					}
				}
			}
			// Steps past the DeviceInfo end tag so the caller's reader continues with the
			// following sibling.
			reader.Read();
			
			// A device without a Category child falls back to nDefaultCategory, and a negative
			// default means no fallback; e.g. default 5 gives Categories {5}, while default -1
			// leaves it empty.
			if (liCategories.Count == 0 && nDefaultCategory >= 0)
			{
				liCategories.Add(nDefaultCategory);
			}
			
			_categories = new int[liCategories.Count];
			liCategories.CopyTo(_categories);
			
			_families = new string[liFamilies.Count];
			liFamilies.CopyTo(_families);
			
			_hidecategories = new Guid[_liHidecategories.Count];
			_liHidecategories.CopyTo(_hidecategories);
		}
		
		/// <summary>
		/// \~german Gerätename
		/// \~english Name of the device
		/// </summary>
		public string Name { get { return _strings.GetString(_name); } }
		/// <summary>
		/// \~german Geräte-Beschreibung
		/// \~english Description of the device
		/// </summary>
		public string Description { get { return _strings.GetString(_description); } }
		/// <summary>
		/// \~german Hersteller
		/// \~english Vendor
		/// </summary>
		public string Vendor 
		{ 
			// Maps several known vendor spellings, and a QA-department variant of them, to fixed
			// display names; any other vendor text is returned unchanged.
			get
			{
				string stVendor = _strings.GetString(_vendor);
				// Comparison ignores case and spaces, so "PELTELOR - Smart Software Solutions
				// GmbH" maps to the same name as the spaced-out variants below. Throws if the
				// string table returns null for the vendor.
				string stLower = stVendor.ToLowerInvariant().Replace(" ", "");
				if (stLower == "3ssmartsoftwaresolutionsgmbh" || stLower == "3s-smartsoftwaresolutionsgmbh" || stLower == "elreviagmbh")
				{
					stVendor = "ELREVIA";
				}
				else if (stLower == "3ssmartsoftwaresolutionsgmbh(qa-department)" || stLower == "3s-smartsoftwaresolutionsgmbh(qa-department)")
				{
					stVendor = "ELREVIA (QA-Department)";
				}

				return stVendor;
			}
		}
		/// <summary>
		/// \~german Liste der Kategorien, die nicht im Katalog angezeigt werden sollen - im XML-File stehen in den Tags
		///          GUIDs.
		///\~english A list of the categories which shall not be displayed in the device repository - in the XML file the categories
		///          are coded as GUIDs
		/// </summary>
		public Guid[] HideCategories { get { return _hidecategories; } }
		
		///\~german im XML-File können auch spezielle Subkategorien angegeben sein
		///\~english in the XML file also special subcategories can be given
		public IList<ISubTypeCategory> SubTypeCagegories { get { return _liSubCategories; } }


		/// <summary>
		/// \~german bestellbare Artikelnummer
		/// \~english matching code for ordering the device
		/// </summary>
		public string OrderNumber
		{ 
			get
			{
				return _stOrderNumber;
			}
		}

		/// <summary>
		/// \~german Liste der Kategorien des Geräts
		/// \~english A list of the categories of the device
		/// </summary>
		public int[] Categories
		{
			get
			{
				return _categories;
			}
		}
		/// <summary>
		/// \~german enthält die Liste mit Gerätefamilien, in die dieses Gerät eingeordnet werden kann - dient zum 
		///          indirekten Aufbau eines Devicebaums.
		///\~english the list with families in which this device should be included - used for indirect filling
		///          of the device tree.
		/// </summary>
		public string[] Families 
		{
			get
			{
				return _families;
			}
		}
		/// <summary>
		/// \~german Element mit Herstellerspezifische Daten.
		///\~english contains vendor specific information.
		/// </summary>
		public string Custom
		{
			get {
				return _stCustom;
			}
		}
		/// <summary>
		/// \~german Smallicon des Geräts bzw. der Geräteklasse.\n
		///          Das Icon wird auf Format 16x16 angepasst, falls es dies nicht bereits hat.
		///\~english Smallicon of the device or deviceclass.\n
		///          The icon will be scaled to the format 16x16 if it does not already fit.
		/// </summary>
		public Icon Icon
		{
			// Loads the icon on first access and returns the cached object afterwards. Any failure
			// writes to debug output, clears the file reference and yields null, so later calls
			// return null without reading the file again.
			get
			{
				if (_icon == null)
				{
					try
					{
						if (_iconFileRef != null && string.IsNullOrEmpty(_iconFileRef.Name) == false)
						{
							using (Stream stream = _iconFileRef.OpenFileStream())
							{
								if (stream != null)
								{
									// A malformed icon is rejected before the Icon constructor
									// sees it, with the same result as a load failure.
									if (!GraphicsHelper.IsWellformedIcon(stream))
                                    {
                                        Debug.WriteLine("Icon is not well-formed");
                                        _iconFileRef = null;
                                        _icon = null;
                                    }
                                    else
                                    {
                                        _icon = new Icon(stream);
                                        if (_icon.Height != 16 || _icon.Width != 16)
                                        {
                                            // The first icon is disposed before it is replaced;
                                            // the stream is rewound because the first Icon
                                            // constructor consumed it, and then the 16x16 variant
                                            // is requested.
                                            _icon.Dispose();
                                            try
                                            {
                                                stream.Position = 0;
                                                _icon = new Icon(stream, 16, 16);
                                            }
                                            catch
                                            {
                                            }
                                            // The sized constructor can still return another size
                                            // when the file holds no 16x16 image, e.g. only 32x32,
                                            // so the result is scaled down as a last step.
                                            if (_icon.Height != 16 || _icon.Width != 16)
                                                _icon = ScaleIconKeepAspect(_icon, 16);
                                        }
                                    }
								}
								else
								{
									_iconFileRef = null;
									_icon = null;
								}
							}
						}
					}
					catch (Exception e)
					{
						Debug.WriteLine(e);
						_iconFileRef = null;
						_icon = null;
					}
				}
				return _icon;
			}
		}
		
		/// <summary>
		/// Draws the icon into the top-left corner of a square bitmap, shrinking it by the larger
		/// of the two ratios so the whole image fits. The input icon is disposed, so callers must
		/// not use it afterwards.
		/// </summary>
		internal static Icon ScaleIconKeepAspect(Icon ico, int iNewSize)
		{
			if (ico == null)
				throw new ArgumentNullException("ico");
			if (iNewSize < 0)
				throw new ArgumentOutOfRangeException("iNewSize");
				
			using (Bitmap bmp = new Bitmap(iNewSize, iNewSize))
			{
				using (Graphics graph = Graphics.FromImage(bmp))
				{
					// Example: a 48x32 icon with iNewSize 16 gives factor max(3, 2) = 3 and a
					// 16x10 drawing; the rows below stay transparent in the new 32-bit bitmap.
					double factor = Math.Max((double)ico.Width / (double)iNewSize, (double)ico.Height / (double)iNewSize);
					int wd = (int)(ico.Width / factor);
					int hi = (int)(ico.Height / factor);
					
					graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
					graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
					graph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
					
					graph.DrawImage(ico.ToBitmap(), new Rectangle(0, 0, wd, hi));
					ico.Dispose();
				}
				// The icon is built from the bitmap before the using block disposes that bitmap.
				return GraphicsHelper.IconFromBitmap(bmp);
			}
		}
		
		/// <summary>
		/// \~german gibt die im XML-File angegebene Image-Datei zurück, falls verfügbar
		///\~english returns the image file given in the XML file if available
		/// </summary>
		public Image Image
		{
			get
			{
				// The decoded image is copied into a new Bitmap because an image from
				// Image.FromStream needs its stream, and the stream is closed when the using block
				// ends. On failure only the file reference is cleared, so later calls return null.
				if (_image == null)
				{
					try
					{
						if (_imageFileRef != null)
						{
							using (Stream stream = _imageFileRef.OpenFileStream())
							{
								if (stream != null)
								{
									System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
									_image = new Bitmap(img.Width, img.Height);
									Graphics gr = Graphics.FromImage(_image);
									gr.DrawImage(img, 0, 0, img.Width, img.Height);
									gr.Dispose();
									img.Dispose();
								}
								else
								{
									_image = null;
									_imageFileRef = null;
								}
							}
						}
					}
					catch
					{
						_imageFileRef = null;
					}
				}
				return _image;
			}
		}

		public IRepositoryFileReferenceCollection AdditionalFiles
		{
			get { return _additionalFiles; }
		}

		#region IDeviceInfo Members

		public string DefaultInstanceName
		{
			get
			{ 
				// default value is null!
				if (_defaultInstanceName == null)
					return null;
				return _strings.GetString(_defaultInstanceName);
			}
		}

		public bool FixName { get { return _bFixName; } }

		#endregion

		#region private methods

		/// <summary>
		/// Returns null instead of throwing when a reference element cannot be parsed, so one bad
		/// Icon or Image entry does not abort reading the whole device; the exception only goes to
		/// debug output.
		/// </summary>
		private IRepositoryFileReference ReadFileRef(XmlReader reader, LocalizedFileTable fileTable)
		{
			try
			{
				return new RepositoryFileReference(reader, fileTable);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				return null;
			}
		}
		
		/// <summary>
		/// An empty AdditionalFiles element is skipped and yields null, as does a parse error,
		/// replacing the default empty collection.
		/// </summary>
		private IRepositoryFileReferenceCollection ReadFileRefCollection(XmlReader reader, LocalizedFileTable fileTable)
		{
			try
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
					return null;
				}
				return new RepositoryFileReferenceCollection(reader, fileTable);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e);
				return null;
			}
		}

		#endregion
		
		internal LocalizedStringTable Strings
		{
			get { return _strings; }
		}
		
		/// <summary>
		/// Records one localized file name under the entry for stLanguage and creates that entry
		/// when it is missing. stName is split at ':' into namespace and identifier, e.g. "ns:icon"
		/// sets stNameSpace to "ns" and the identifier to "icon". A name without a colon leaves the
		/// namespace untouched and the identifier null. An entry already present with the same
		/// identifier, reference kind and value is not added twice, and empty values are ignored.
		/// </summary>
		internal void AddFileType(FileTypeNameSpace filetypelist, string stLanguage, string stName, string stValue)
		{
			if(string.IsNullOrEmpty(stValue))
				return;
				
			FileTypeLanguageList langlist = null;
			foreach(FileTypeLanguageList list in filetypelist.languages)
			{
				if(list.stLanguage == stLanguage)
				{
					langlist = list;
					break;
				}
			}
			if(langlist == null)
			{
				langlist = new FileTypeLanguageList();
				langlist.stLanguage = stLanguage;
				filetypelist.languages.Add(langlist);
			}
			
			FileType file = new FileType();
			file.fileref = FileTypeFileref.local;
			string[] arrStrings = stName.Split(':');
			if (arrStrings.Length > 1)
			{
				file.identifier = arrStrings[1];
				filetypelist.stNameSpace = arrStrings[0];
			}
			file.Item = stValue;
			
			bool bContains = false;
			foreach(FileType existing in langlist.filelist)
			{
				if(existing.identifier == file.identifier && existing.fileref == file.fileref && existing.Item == file.Item)
				{
					bContains = true;
					break;
				}
			}
			if(!bContains)
				langlist.filelist.Add(file);
		}

		internal void ExportForDeviceCache(DeviceCacheDescriptionDevicesDeviceDeviceInfo info, FileTypeNameSpace filetypelist, LDictionary<int, StringRef> dictStrings)
		{
			// Without a name nothing at all is exported, and info is left as it was.
			if (_name == null)
				return;
			
			// The key XORs the hashes of identifier and namespace; a key already present is not
			// replaced, so for equal keys the first registered reference wins.
			int iKey = _name.Identifier.GetHashCode() ^ _name.Namespace.GetHashCode();
			info.Name = new StringRefType();
			info.Name.name = _name.Namespace + ":" + _name.Identifier;
			info.Name.Value = _name.Default;
			if (!dictStrings.ContainsKey(iKey))
				dictStrings.Add(iKey, _name);
				
			
			if (_description != null)
			{
				iKey = _description.Identifier.GetHashCode() ^ _description.Namespace.GetHashCode();
				info.Description = new StringRefType();
				info.Description.name = _description.Namespace + ":" + _description.Identifier;
				info.Description.Value = _description.Default;
				if (!dictStrings.ContainsKey(iKey))
					dictStrings.Add(iKey, _description);
			}
			
			if (_vendor != null)
			{
				iKey = _vendor.Identifier.GetHashCode() ^ _vendor.Namespace.GetHashCode();
				info.Vendor = new StringRefType();
				info.Vendor.name = _vendor.Namespace + ":" + _vendor.Identifier;
				info.Vendor.Value = _vendor.Default;
				if (!dictStrings.ContainsKey(iKey))
					dictStrings.Add(iKey, _vendor);
			}
			
			info.OrderNumber = _stOrderNumber;
			
			if (_imageFileRef != null)
			{
				// The cast holds because _imageFileRef is only ever set by ReadFileRef, which
				// builds RepositoryFileReference objects.
				RepositoryFileReference fileref = (RepositoryFileReference)_imageFileRef;
				if (fileref.Name != null)
				{
					info.Image = new FileRefType();
					info.Image.name = fileref.Name;
					info.Image.Value = fileref.Default;
					// Each language that has a non-empty file name is added to the shared
					// file-type list.
					foreach(string language in fileref.GetFileName.GetLanguages)
					{
						string type = fileref.GetFileName.GetFileName(fileref.Name, language);
						if(!string.IsNullOrEmpty(type))
							AddFileType(filetypelist, language, fileref.Name, type);
					}
				}
			}
			
			// Handled like the image; an icon reference that a failed Icon load has cleared is no
			// longer exported.
			if (_iconFileRef != null)
			{
				RepositoryFileReference iconref = (RepositoryFileReference)_iconFileRef;
				if (iconref.Name != null)
				{
					info.Icon = new FileRefType();
					info.Icon.name = iconref.Name;
					info.Icon.Value = iconref.Default;
					foreach(string language in iconref.GetFileName.GetLanguages)
					{
						string type = iconref.GetFileName.GetFileName(iconref.Name, language);
						if(!string.IsNullOrEmpty(type))
							AddFileType(filetypelist, language, iconref.Name, type);
					}
				}
			}

			if (_defaultInstanceName != null)
			{
				info.DefaultInstanceName = new DeviceCacheDescriptionDevicesDeviceDeviceInfoDefaultInstanceName();
				info.DefaultInstanceName.name = _defaultInstanceName.Namespace + ":" + _defaultInstanceName.Identifier;
				info.DefaultInstanceName.Value = _defaultInstanceName.Default;
				info.DefaultInstanceName.fixName = _bFixName;
			}
			
			info.Category = _categories;
			info.Family = _families;
			// GUIDs are written through XmlConvert; with none, HideCategory stays unset rather
			// than becoming an empty array.
			if(_hidecategories != null && _hidecategories.Length > 0)
			{
				info.HideCategory = new string[_hidecategories.Length];
				for(int i = 0; i < _hidecategories.Length; i++)
				{
					info.HideCategory[i] = XmlConvert.ToString(_hidecategories[i]);
				}
			}
			
			// The custom text is parsed again as an XML fragment, and each top-level element
			// becomes its own XmlElement, while loose text between elements is dropped. Any parse
			// error leaves info.Custom unset.
			if (! string.IsNullOrEmpty(_stCustom))
			{
				try
				{
					XmlReaderSettings set = new XmlReaderSettings();
			   		set.ConformanceLevel = ConformanceLevel.Fragment;

					LList<XmlElement> li = new LList<XmlElement>();
					using (XmlReader reader = XmlReader.Create(new StringReader(_stCustom), set))
					{
						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.Element)
							{
								XmlDocument xml = new XmlDocument();
								xml.Load(reader.ReadSubtree());
								li.Add(xml.DocumentElement);
							}
						}
					}
					XmlElement[] arr = new XmlElement[li.Count];
					li.CopyTo(arr);
					
					info.Custom = new CustomType();
					info.Custom.Any = arr;
			
				}
				catch
				{
				}
			}
			
			// The array is sized from all keys and i advances for every key, so a key whose
			// reference cannot be fetched leaves a null slot at its index.
			if(_additionalFiles != null && _additionalFiles.FileRefKeys.Length > 0)
			{
				info.AdditionalFiles = new DeviceCacheDescriptionDevicesDeviceDeviceInfoFile[_additionalFiles.FileRefKeys.Length];
				int i = 0;
				foreach (string key in _additionalFiles.FileRefKeys)
				{
					RepositoryFileReference additional = null;
					try
					{
						// The concrete collection is queried through GetFileRef and any other
						// implementation through its indexer; a failing lookup leaves additional
						// null.
						if (_additionalFiles is RepositoryFileReferenceCollection)
							additional = (RepositoryFileReference)(_additionalFiles as RepositoryFileReferenceCollection).GetFileRef(key);
						else
							additional = (RepositoryFileReference)_additionalFiles[key];
					}
					catch
					{
					}
					
					if (additional != null)
					{
						DeviceCacheDescriptionDevicesDeviceDeviceInfoFile addinfo = new DeviceCacheDescriptionDevicesDeviceDeviceInfoFile();
						info.AdditionalFiles[i] = addinfo;
						addinfo.key = key;
						addinfo.name = additional.Name;
						addinfo.Value = additional.Default;
						foreach(string language in additional.GetFileName.GetLanguages)
						{
							// No emptiness check is needed here because AddFileType returns early
							// on an empty value.
							string type = additional.GetFileName.GetFileName(additional.Name, language);
							AddFileType(filetypelist, language, additional.Name, type);
						}
					}
					
					i++;
				}
			}
			
			// Subcategories are exported in list order; each display text is registered in
			// dictStrings under the same hash key scheme as the name.
			if(_liSubCategories.Count > 0)
			{
				info.SubCategory = new DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory[_liSubCategories.Count];
				int i = 0;
				foreach(ISubTypeCategory subType in _liSubCategories)
				{
					iKey = subType.SubCategory.Identifier.GetHashCode() ^ subType.SubCategory.Namespace.GetHashCode();
					
					info.SubCategory[i] = new DeviceCacheDescriptionDevicesDeviceDeviceInfoSubCategory();
					info.SubCategory[i].TypeCategory = subType.SubTypeCategory;
					if(!string.IsNullOrEmpty(subType.ParentSubTypeCategory))
						info.SubCategory[i].ParentTypeCategory = subType.ParentSubTypeCategory;
					info.SubCategory[i].name = subType.SubCategory.Namespace + ":" + subType.SubCategory.Identifier;
					info.SubCategory[i].Value = subType.SubCategory.Default;
					
					if (!dictStrings.ContainsKey(iKey))
						dictStrings.Add(iKey, subType.SubCategory as StringRef);
					
					i++;
				}
			}
		}
		
		
		/// <summary>
		/// Disposes the cached icon; the next Icon access loads it again if the file reference is
		/// still set.
		/// </summary>
		public void DestroyIcon()
		{
			if(_icon != null)
			{
				_icon.Dispose();
				_icon = null;
			}
		}
		
		/// <summary>
		/// Disposes the cached image; the next Image access loads it again if the file reference is
		/// still set.
		/// </summary>
		public void DestroyImage()
		{
			if(_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}
	}
}
