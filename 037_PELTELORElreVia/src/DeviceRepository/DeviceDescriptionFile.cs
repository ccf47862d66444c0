/*
 * Turns device description XML into DeviceDescription objects. GetXmlDeviceDescription finds the
 * DeviceDescription element in a stream and returns a reader placed on it, decrypting an
 * EncryptedData document with FileSystemRepository.DEVICEKEY when needed. ReadDeviceDescription
 * then walks that element's children: it fills a string table and a file table, builds the device
 * and its modules, and records plugin versions and extra import files. The LoadDeviceDescription
 * overloads chain these steps. AdditionalFiles is static and emptied at the start of every
 * ReadDeviceDescription call, so it reflects only the most recent read.
 */
using System;
using System.IO;
using System.Xml;
using System.Resources;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Security;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	public static class DeviceDescriptionFile
	{
		internal static DeviceDescription LoadDeviceDescription (Stream stream, IRepositorySource location)
		{
			return ReadDeviceDescription (GetXmlDeviceDescription (stream), location, false);
		}

		/// <summary>
		/// Returns null when the file does not exist. The finally block closes the stream whether
		/// loading returns or throws; the description has been fully read by then.
		/// </summary>
		internal static DeviceDescription LoadDeviceDescription (string stPath, IRepositorySource location)
		{			
			FileStream stream = null;
			try
			{
				if (LongPathFile.Exists (stPath))
				{
					stream = FileSystemRepository.OpenRead (stPath);
					return LoadDeviceDescription (stream, location);
				}
			}
			finally
			{
				if (stream != null)
					stream.Close();
			}
			return null;
		}

		internal static XmlReader GetXmlDeviceDescription (Stream stream)
		{
			XmlTextReader xmlReader = new XmlTextReader(stream);
			// With no resolver, external DTDs and entities are not fetched while scanning.
			xmlReader.XmlResolver = null;
			while (xmlReader.Read ())
			{
				if (xmlReader.NodeType != XmlNodeType.Element)
					continue;

				if(xmlReader.Name.Equals("DeviceDescription"))
				{
					XmlReader reader = xmlReader.ReadSubtree();
					reader.Read();
					return reader;
				}
				
				// The encrypted form is reloaded from position 0 into an XmlDocument, so the
				// stream must be seekable. After decryption, the first DeviceDescription element
				// anywhere is preferred. Failing that, the document's first child is used only if
				// it has that name; otherwise the loop ends and the exception below is thrown.
				if (xmlReader.Name.Equals("EncryptedData"))
				{
					XmlDocument doc = new XmlDocument();
					RijndaelManaged rm = new RijndaelManaged();
					rm.Key = FileSystemRepository.DEVICEKEY;
					stream.Position = 0;
					doc.Load (stream);
					FileSystemRepository.Decrypt(doc, rm);
					XmlNodeList elements = doc.GetElementsByTagName("DeviceDescription");
					if(elements != null && elements.Count > 0)
					{
						XmlNodeReader reader = new XmlNodeReader(elements[0]);
						reader.Read();
						return reader;
					}
					
					XmlNode deviceDesc = doc.FirstChild;
					if(deviceDesc == null || !deviceDesc.Name.Equals("DeviceDescription"))
						break;
						
					XmlNodeReader rd = new XmlNodeReader(deviceDesc);
					rd.Read();
					return rd;
				}
				
				// Any other element is skipped with its whole subtree, so a DeviceDescription
				// nested inside it is never found.
				xmlReader.Skip();
			}
			
			throw new XmlException ("Invalid device description: Node 'DeviceDescription' not found.");
		}


		private static LDictionary<string, Guid> _dictAdditionalFiles = new LDictionary<string, Guid>();

		public static LDictionary<string, Guid> AdditionalFiles { get { return _dictAdditionalFiles; } }

		internal static XmlDocument GetXmlDeviceDescriptionDoc(string stFile)
		{
			XmlDocument doc = new XmlDocument ();
			using (Stream stream = FileSystemRepository.OpenRead (stFile))
				doc.Load (stream);
			
			// Decrypts only when an EncryptedData element appears somewhere in the document;
			// otherwise the parsed document is returned as loaded.
			XmlNodeList elements = doc.GetElementsByTagName("EncryptedData");
				if(elements != null && elements.Count > 0)
			{
				RijndaelManaged rm = new RijndaelManaged();
				rm.Key = FileSystemRepository.DEVICEKEY;
				FileSystemRepository.Decrypt(doc, rm);
			}
			
			return doc;
		}
		
		internal static XmlReader GetXmlDeviceDescription (string stPath)
		{
			// The file is copied into memory and its handle released before parsing. Unlike the
			// stream overload, this one has no branch for encrypted content.
			ChunkedMemoryStream stream = new ChunkedMemoryStream();
			using (FileStream fs = FileSystemRepository.OpenRead (stPath))
				fs.CopyTo (stream);

			stream.Seek (0, SeekOrigin.Begin);

			XmlTextReader xmlReader = new XmlTextReader(stream);
			xmlReader.XmlResolver = null;
			while (xmlReader.Read ())
			{
				if(xmlReader.NodeType == XmlNodeType.Element)
				{
					if(xmlReader.Name.Equals("DeviceDescription"))
					{
						XmlReader reader = xmlReader.ReadSubtree();
						reader.Read();
						return reader;
					}
					
					xmlReader.Skip();
				}
			}
			
			throw new XmlException ("Invalid device description: Node 'DeviceDescription' not found.");
		}


		internal static DeviceDescription ReadDeviceDescription(XmlReader reader, IRepositorySource location, bool bReadCache)
		{
			DeviceDescription devDes = null;
			
			LocalizedStringTable stringTable = new LocalizedStringTable();
			LocalizedFileTable fileTable = new LocalizedFileTable(location);

			_dictAdditionalFiles.Clear();

			// Moves from the DeviceDescription element to its first child. The loop then runs
			// until that element's end tag or the end of input.
			reader.Read();
			
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
			{
				// Entity references are expanded when possible. A failure is swallowed, and the
				// node then falls through to the Skip below.
				if (reader.NodeType == XmlNodeType.EntityReference) // surrogate pair
				{
					try
					{
						reader.ResolveEntity(); 
						reader.Read(); 
					}
					catch {}
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch(reader.Name)
					{
						case "Files":
							XmlReader fileReader = reader.ReadSubtree();
							fileReader.Read();
							fileTable.AddFileTable(fileReader);
							reader.Skip();
							break;
						
						case "Strings":
							XmlReader stringReader = reader.ReadSubtree();
							stringReader.Read();
							stringTable.AddStringTable(stringReader, true);
							reader.Skip();
							break;
							
						// The Modules case relies on this device having been read first, because
						// it passes devDes as the master of every module.
						case "Device":
							XmlReader deviceReader = reader.ReadSubtree();
							deviceReader.Read();
							devDes = new DeviceDescription(stringTable, fileTable, deviceReader, location);
							
							if (reader.NodeType == XmlNodeType.EndElement)
								reader.Skip();
							break;
						
						case "Modules":
							XmlReader modulesReader = reader.ReadSubtree();
							modulesReader.Read();
							ReadModules(devDes, stringTable, fileTable, reader, location, bReadCache);
							
							if (reader.NodeType == XmlNodeType.EndElement)
								reader.Skip();
							break;
						case "ImportPluginVersion":
							XmlReader rIpg = reader.ReadSubtree();
							rIpg.Read();

							string stValid = rIpg.GetAttribute("DevDescInvalid");
							rIpg.Read();
							if (!rIpg.IsEmptyElement)
							{
								while (rIpg.NodeType != XmlNodeType.EndElement && rIpg.NodeType != XmlNodeType.None)
								{
									if (rIpg.NodeType == XmlNodeType.Text)
									{
										string sVal = rIpg.Value;
										try
										{
											if (devDes != null)
											{
												devDes.ImportPluginVersion = new Version(sVal);

												if (!string.IsNullOrEmpty(stValid))
												{
													bool bValValue;
													Boolean.TryParse(stValid, out bValValue);
													devDes.DevDescInvalid = bValValue;
												}

											}
										}
										catch
										{
										}
										rIpg.Read();
									}
									else
									{
										rIpg.Skip();
									}
								}

							}

							if (reader.NodeType == XmlNodeType.EndElement || reader.IsEmptyElement)
								reader.Skip();
							break;
						case "ExternalConverterPluginVersion":
							XmlReader rExConvPlg = reader.ReadSubtree();
							rExConvPlg.Read();

							string strValid = rExConvPlg.GetAttribute("DevDescInvalid");
							rExConvPlg.Read();
							// An empty element marks the converter invalid with version 0.0.0.0.
							// Any occurrence of the element sets
							// ExternalConverterPluginVersionSpecified once the device exists.
							if ( reader.IsEmptyElement )
							{
							    reader.Read();
								if (devDes != null)
								{
									devDes.ExternalConverterInvalid = true;
									devDes.ExternalConverterPluginVersion = new System.Version(0, 0, 0, 0);
								}
							}

							if ( devDes != null )								
							    devDes.ExternalConverterPluginVersionSpecified = true;

							if (!rExConvPlg.IsEmptyElement)
							{
								while (rExConvPlg.NodeType != XmlNodeType.EndElement && rExConvPlg.NodeType != XmlNodeType.None)
								{
									if (rExConvPlg.NodeType == XmlNodeType.Text)
									{
										string sVal = rExConvPlg.Value;
										try
										{
											if (devDes != null)
											{
												devDes.ExternalConverterPluginVersion = new Version(sVal);

												if (!string.IsNullOrEmpty(strValid))
												{
													bool bValValue;
													Boolean.TryParse(strValid, out bValValue);
													devDes.ExternalConverterInvalid = bValValue;

												}

											}
										}
										catch
										{
										}
										rExConvPlg.Read();
									}
									else
									{
										rExConvPlg.Skip();
									}
								}

							}
							if (reader.NodeType == XmlNodeType.EndElement )
							{
								reader.Skip();
							}

							break;
						case "AdditionalFileToImport":
							// A missing or malformed converterFactoryGuid leaves Guid.Empty.
							// ReadElementContentAsString also moves the reader past the element.
							string convFactoryGuid = reader.GetAttribute("converterFactoryGuid");
							string FileName = reader.ReadElementContentAsString();
							Guid guid = Guid.Empty;
							if (!string.IsNullOrEmpty(convFactoryGuid))
							{
								try
								{
									guid = new Guid(convFactoryGuid);
								}
								catch
								{ }
							}
							_dictAdditionalFiles.Add(FileName, guid);
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else
					reader.Skip();
			}

			if (devDes == null)
				throw new XmlException ("Missing node <Device>");
				
			// The file table is tied to the device's identification only after the whole section
			// has been read.
			fileTable.DeviceIdentification = devDes.DeviceIdentification;
			return devDes;
		}

		private static void ReadModules (DeviceDescription device, LocalizedStringTable stringTable, LocalizedFileTable fileTable,
											XmlReader reader, IRepositorySource location, bool bReadCache)
		{
			// Expects the reader on the Modules element. Each Module element becomes a
			// ModuleDescription registered with the device, which checks ModuleId uniqueness
			// unless bReadCache is set; other nodes are skipped.
			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Module")
					{
						ModuleDescription module = new ModuleDescription(device, stringTable, fileTable, reader, location);
						device.AddModule (module, bReadCache);
					}
					else
					{
						reader.Skip();
					}
				}
			}

			// Steps past the Modules end tag, or past the element itself when it is empty.
			reader.Read();
		}
	}

}
