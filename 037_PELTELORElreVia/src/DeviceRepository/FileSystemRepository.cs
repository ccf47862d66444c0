/*
 * Stores and reads device descriptions in a file-system repository below the local path of the
 * location URL. Each device goes to Type\Id\Version\device.xml, with Id and Version escaped, and
 * each vendor to Additional\Vendors\VendorId\vendor.xml. ImportDevice parses the input and lets
 * matching customization factories rewrite it. It then clears the old device directory, decrypts
 * any EncryptedData section and copies or hardlinks the referenced local files through
 * UpdateFileRefs. Finally it writes the file, re-encrypted or as the verified signed text, and
 * parses the in-memory result. _dictHardlinks is static state shared by all imports until
 * ClearHardlinkDictionary is called. The read methods build paths with GetPath or GetVendorPath
 * and mostly return null when a file is missing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal static class FileSystemRepository
	{
		/// <summary>
		/// Label passed to the signature check when VerifyX509SignedXml gets no device to name.
		/// </summary>
		private const string IMPORT = "IMPORT";

		/// <summary>
		/// Win32 call that gives an existing file a second directory entry; a false result makes
		/// UpdateLocalFileRef fall back to copying.
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "CreateHardLink", CharSet = CharSet.Unicode)]
		private static extern bool CreateHardLink(string lpFileName, string lpExistingFileName, IntPtr lpSecurityAttributes);

		/// <summary>
		/// Maps a full source file path to the destination path of the first copy made from it.
		/// Only ClearHardlinkDictionary removes entries, so a recorded target is checked for
		/// existence and length before it is linked.
		/// </summary>
		internal static readonly LDictionary<string, string> _dictHardlinks = new LDictionary<string, string>();

		internal static void ClearHardlinkDictionary()
		{
			_dictHardlinks.Clear();
		}

		/// <summary>
		/// Resolves the node text against stSourcePath and, if that file exists, keeps only its
		/// file name. For example, "img\a.png" with source "C:\src" checks C:\src\img\a.png and
		/// writes "a.png". Nothing is copied, and any exception from an invalid path leaves the
		/// text unchanged.
		/// </summary>
		private static void TryUpdateFileRef(XmlNode node, string stSourcePath)
		{
			try
			{
				string path = node.InnerText;
				if (!LongPath.IsPathRooted(path))
				{
					path = LongPath.Combine(stSourcePath, path);
				}
				if (LongPathFile.Exists(path))
				{
					node.InnerText = LongPath.GetFileName(path);
				}
			}
			catch
			{
				//No exception here. Only of someone uses a local file, which does not exist
			}
		}

		private static void UpdateFileRefs(XmlNode node, string stInstallationPath, string stSourcePath, bool bReImport)
		{
			// Only elements carry fileref attributes or children to scan, so text and comment
			// nodes end the recursion here.
			if (node.NodeType != XmlNodeType.Element)
				return;
			XmlElement element = (XmlElement)node;
			// GetAttribute yields an empty string when the attribute is missing, which then fails
			// the "local" comparison below.
			string eltFileRef = element.GetAttribute("fileref");

			// File, Icon and Image elements that have a name attribute get their text reduced to a
			// bare file name when it points to an existing file.
			if (element.Name == "File" || element.Name == "Icon" || element.Name == "Image")
			{
				if (element.Attributes["name"] != null)
				{
					TryUpdateFileRef(node, stSourcePath);
				}
			}
			// A local reference is handled as a whole without visiting its children; every other
			// element recurses, so references nested at any depth are found.
			if (eltFileRef != null && eltFileRef == "local")
			{
				UpdateLocalFileRef(node, stInstallationPath, stSourcePath, bReImport);
			}
			else
			{
				foreach (XmlNode childNode in element.ChildNodes)
				{
					UpdateFileRefs(childNode, stInstallationPath, stSourcePath, bReImport);
				}
			}
		}

		/// <summary>
		/// Reads the LocalFile child and resolves it against stSourcePath. It then picks a free
		/// destination name in the installation directory, links or copies the file there, and
		/// rewrites LocalFile to the destination file name.
		/// </summary>
		private static void UpdateLocalFileRef(XmlNode node, string stInstallationPath, string stSourcePath, bool bReImport)
		{
			XmlNode xmlnodeLocalFileName = null;

			try
			{
				// The indexer gives null when there is no LocalFile child; the InnerText access
				// then throws, and the general catch appends an empty LocalFile.
				xmlnodeLocalFileName = node["LocalFile"];

				string stSourceFile = xmlnodeLocalFileName.InnerText;

				if (!LongPath.IsPathRooted(stSourceFile))
				{
					stSourceFile = LongPath.Combine(stSourcePath, stSourceFile);
				}
				string stFileName = LongPath.GetFileName(stSourceFile);

				string stExtension = Path.GetExtension(stFileName);
				string stName = Path.GetFileNameWithoutExtension(stFileName);

				string stDestFile = LongPath.Combine(stInstallationPath, stFileName);
				// Picks a name that is not taken yet: if pic.png exists it tries pic_1.png, then
				// pic_2.png, and so on. The counter starts at 1 on every call.
				for (int nFileNameCounter = 1; LongPathFile.Exists(stDestFile); ++nFileNameCounter)
				{
					var stNewFileName = String.Format("{0}_{1}{2}", stName, nFileNameCounter, stExtension);
					stDestFile = LongPath.Combine(stInstallationPath, stNewFileName);
				}
				if (LongPathFile.Exists(stSourceFile))
				{
					bool bHardlinkResult = false;
					FileInfo sourceFileInfo = new FileInfo(stSourceFile);
					string sourcePathDirName = LongPath.GetDirectoryName(stSourceFile);
					// Linking is tried only for files over 1000 bytes that lie directly in the
					// source directory, compared case-insensitively; other files are always
					// copied.
					if (sourceFileInfo.Length > 1000 && string.Compare(sourcePathDirName, stSourcePath, StringComparison.InvariantCultureIgnoreCase) == 0)
					{
						//we tries to make a HardLink and assumes that the file will not painfully deleted by someone
						string firstHardlink;
						// The first import of a source file only records its destination and
						// copies it. Later imports link to that recorded copy if it still exists
						// with the same length. A failed link does not change the recorded target.
						if (_dictHardlinks.TryGetValue(stSourceFile, out firstHardlink))
						{
							FileInfo firstHardlinkInfo = new FileInfo(firstHardlink);
							if (firstHardlinkInfo.Exists && sourceFileInfo.Length == firstHardlinkInfo.Length)
							{
								bHardlinkResult = CreateHardLink(stDestFile, firstHardlink, IntPtr.Zero);
							}
						}
						else
						{
							_dictHardlinks.Add(stSourceFile, stDestFile);
						}
					}
					if (!bHardlinkResult)
					{
						// Overwrite is off; the destination was chosen to be free, and if it
						// appears meanwhile the throw lands in the general catch, which blanks the
						// reference.
						LongPathFile.Copy(stSourceFile, stDestFile, false);
					}
				}
				else
				{
					// A missing source is reported as a warning only on a first import. The
					// reference is still rewritten below to the chosen name, although no file was
					// written.
					if (!bReImport)
					{
						DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode,
							String.Format(PELTELOR.ElreVia.DeviceRepository.Strings.MissingFile, stSourceFile), String.Empty, DeviceDescriptionMessageSeverity.Warning);
					}
				}
				xmlnodeLocalFileName.InnerText = LongPath.GetFileName(stDestFile);
			}
			catch (PathTooLongException ex)
			{
				// Path length failures surface as a repository exception naming the installation
				// path; any other failure just blanks the reference.
				throw new DeviceReopositoryException(stInstallationPath + Environment.NewLine + ex.Message);
			}
			catch (Exception)
			{
				// Ensures the element ends up with a LocalFile child even when it had none.
				if (xmlnodeLocalFileName == null)
				{
					xmlnodeLocalFileName = node.OwnerDocument.CreateElement("LocalFile");
					xmlnodeLocalFileName = node.AppendChild(xmlnodeLocalFileName);
				}
				xmlnodeLocalFileName.InnerText = string.Empty;
			}
		}

		#region Import

		internal static DeviceDescription ImportDevice(Stream stream, IRepositorySource location, DeviceDescription device, string stSourcePath, bool ReImport, Guid converterFactoryGuid)
		{
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(stream);
			// When a DOCTYPE with entities is present, the stream is parsed again from the start
			// with DTD processing and a resolver rooted at stSourcePath, so entity references
			// resolve against the source folder. This needs a seekable stream.
			if (xmldoc?.DocumentType?.Entities != null && xmldoc.DocumentType.Entities.Count >= 0)
			{
				//we have dynamic entities. So we have to load it again from abspath!
				stream.Position = 0;
				XmlReaderSettings prop = new XmlReaderSettings();
				prop.XmlResolver = new XmlDevDescResolver(stSourcePath);//setting a valid resolver, you can specifie the folder, where the .xml should be loaded from
				prop.DtdProcessing = DtdProcessing.Parse;//this property parse the dtd in the xml file.
				XmlReader reader = XmlReader.Create(stream, prop);
				xmldoc.Load(reader);

			}

			// Factories run in order, and each one sees the output of the previous one. A factory
			// that matches and returns true replaces the document, and the identification is
			// refreshed from Device/DeviceIdentification. Exceptions from a factory are swallowed
			// and the loop continues.
			foreach (IDevdescBuilderCustomizationFactory f in APEnvironment.CreateDevdescBuilderCustomizationFactories())
			{
				try
				{
					if (f.GetMatch(converterFactoryGuid, device.DeviceIdentification))
					{
						ChunkedMemoryStream chunkstream = new ChunkedMemoryStream();
						if (f.CustomizeDevdesc(xmldoc, chunkstream))
						{
							chunkstream.Position = 0;
							xmldoc = new XmlDocument();
							xmldoc.Load(chunkstream);
							var elementIdentification = xmldoc.DocumentElement["Device"]["DeviceIdentification"];
							if (elementIdentification != null)
							{
								device._identification = new DeviceIdentification(elementIdentification);
							}
						}
					}
				}
				catch
				{ }
			}

			// The target path is computed after customization, so a rewritten identification
			// decides the directory.
			string deviceFileName = GetPath(location, device.DeviceIdentification);
			string deviceDir = LongPath.GetDirectoryName(deviceFileName);

			// Clears any earlier copy of this device so leftover files cannot collide with the new
			// ones; a failure here is ignored.
			try { RemoveDevice(location, device.DeviceIdentification); }
			catch { }
			CreateDirectoryIfNotExisting(deviceDir);

			// Only the first EncryptedData element is handled. The algorithm is kept so that the
			// DeviceDescription element can be re-encrypted for saving and decrypted again
			// afterwards: the stored file stays encrypted while the returned description is read
			// from plaintext.
			XmlElement encryptedElement = xmldoc.GetElementsByTagName("EncryptedData")[0] as XmlElement;
			RijndaelManaged algorithm = null;
			if (encryptedElement != null)
			{
				algorithm = new RijndaelManaged();
				// A 32-byte key sets KeySize to 256, so Encrypt later picks the AES-256 method
				// URL.
				algorithm.Key = DEVICEKEY;
				Decrypt(xmldoc, algorithm);
			}
			string rootElement = string.Empty;
			// The signature is checked only when the input is a ChunkedMemoryStream and the use
			// case is enforced; the raw bytes are decoded as UTF-8 and verified as text.
			if (stream is ChunkedMemoryStream &&
				((ISecurityManager2)APEnvironment.SecurityMgr).X509CertificateProvider.IsUseCaseEnforced(X509UseCase.DeviceDescription))
			{
				rootElement = System.Text.Encoding.UTF8.GetString((stream as ChunkedMemoryStream).ToArray());
				VerifyX509SignedXml(null, rootElement);
			}
			var listDeviceDescriptions = xmldoc.GetElementsByTagName("DeviceDescription");
			if (listDeviceDescriptions.Count > 0)
			{
				// Runs after decryption so that references inside the encrypted section are
				// visible; only the first DeviceDescription subtree is scanned.
				UpdateFileRefs(listDeviceDescriptions[0], deviceDir, stSourcePath, ReImport);
			}

			if (algorithm != null)
			{
				Encrypt(xmldoc, "DeviceDescription", algorithm);
			}
			// Under enforcement, the text captured at the verification step is written in place of
			// the edited document, so the stored bytes are the ones whose signature was checked.
			if (((ISecurityManager2)APEnvironment.SecurityMgr).X509CertificateProvider.IsUseCaseEnforced(X509UseCase.DeviceDescription))
			{
				AuthFile.WriteAllText(deviceFileName, rootElement);
			}
			else
			{
				using (Stream outstream = OpenWrite(deviceFileName))
				{
					xmldoc.Save(outstream);
					outstream.Close();
				}
			}
			if (algorithm != null)
			{
				Decrypt(xmldoc, algorithm);
			}

			// The reader is moved onto the root element before parsing; false here differs from
			// the true passed when reading the cache.
			XmlNodeReader xmltextreader = new XmlNodeReader(xmldoc.DocumentElement);
			xmltextreader.Read();
			return DeviceDescriptionFile.ReadDeviceDescription(xmltextreader, location, false);
		}

		/// <summary>
		/// Deletes the version directory, then walks up through its parents, deleting each empty
		/// one. The walk stops at the first non-empty or missing directory, or once the path equals
		/// repositoryPath.
		/// </summary>
		internal static void RemoveDevice(IRepositorySource location, IDeviceIdentification id)
		{
			string stDirectory = LongPath.GetDirectoryName(GetPath(location, id));
			if (LongPathDirectory.Exists(stDirectory))
			{
				LongPathDirectory.Delete(stDirectory, true, true, true, false);

				//remove empty directories until the directory of location.LocationUrl is reached
				Uri uri = new Uri(location.LocationUrl);
				string repositoryPath = LongPath.GetDirectoryName(uri.LocalPath);

				repositoryPath = LongPath.Combine(repositoryPath, id.Type.ToString());

				string stPlacehodler = LongPath.GetDirectoryName(stDirectory);
				while (LongPathDirectory.Exists(stPlacehodler))
				{
					// A parent is deleted only if it has no entries left, so sibling versions or
					// ids keep their folders.
					if (LongPathDirectory.GetFileSystemEntries(stPlacehodler, "*", SearchOption.TopDirectoryOnly).Length == 0)
					{
						LongPathDirectory.Delete(stPlacehodler, true, true, true, false);
						stPlacehodler = LongPath.GetDirectoryName(stPlacehodler);
						if (String.Compare(repositoryPath, stPlacehodler, StringComparison.InvariantCultureIgnoreCase) == 0)
						{
							break;
						}
					}
					else
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Encrypt the specified element in the specified XmlDocument.
		/// </summary>
		/// <param Name="Doc">The document with the element to encrypt.</param>
		/// <param Name="ElementName">The element to encrypt.</param>
		/// <param Name="Key">The key with which to encrypt the element.</param>
		internal static void Encrypt(XmlDocument Doc, string ElementName, SymmetricAlgorithm Key)
		{
			// Check the arguments.  
			if (Doc == null)
				throw new ArgumentNullException("Doc");
			if (ElementName == null)
				throw new ArgumentNullException("ElementName");
			if (Key == null)
				throw new ArgumentNullException("Key");
			// Only the first element with that name is encrypted. With false, the whole element is
			// encrypted, matching XmlEncElementUrl and the ReplaceElement call below.
			XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementName)[0] as XmlElement;
			if (elementToEncrypt == null)
				throw new XmlException("The specified element was not found");

			//////////////////////////////////////////////////
			// Begin encryption. 
			//////////////////////////////////////////////////

			EncryptedXml eXml = new EncryptedXml();
			byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, Key, false);

			//////////////////////////////////////////////
			// Construct an EncryptedData object and populate
			// it with the desired encryption information.
			//////////////////////////////////////////////

			EncryptedData edElement = new EncryptedData();
			edElement.Type = EncryptedXml.XmlEncElementUrl;


			// Create an EncryptionMethod element so that the 
			// receiver knows which algorithm to use for decryption.
			string encryptionMethod = null;

			if (Key is TripleDES)
			{
				encryptionMethod = EncryptedXml.XmlEncTripleDESUrl;
			}
			else if (Key is DES)
			{
				encryptionMethod = EncryptedXml.XmlEncDESUrl;
			}
			if (Key is Rijndael)
			{
				// The method URL follows the key size; for example, a 256-bit key gives the
				// AES-256 URL.
				switch (Key.KeySize)
				{
					case 128:
						encryptionMethod = EncryptedXml.XmlEncAES128Url;
						break;
					case 192:
						encryptionMethod = EncryptedXml.XmlEncAES192Url;
						break;
					case 256:
						encryptionMethod = EncryptedXml.XmlEncAES256Url;
						break;
				}
			}
			else
			{
				// Throw an exception if the transform is not in the previous categories
				throw new CryptographicException("The specified algorithm is not supported for XML Encryption.");
			}

			edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);

			// Add the encrypted element data to the 
			// EncryptedData object.
			edElement.CipherData.CipherValue = encryptedElement;

			////////////////////////////////////////////////////
			// Replace the element from the original XmlDocument
			// object with the EncryptedData element.
			////////////////////////////////////////////////////
			EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);

		}

		/// <summary>
		/// Decrypt the encrypted section in the specified document.
		/// </summary>
		/// <param Name="Doc">The document with the encrypted section.</param>
		/// <param Name="Alg">The key with which to decrypt the element.</param>
		internal static void Decrypt(XmlDocument Doc, SymmetricAlgorithm Alg)
		{
			// Check the arguments.  
			if (Doc == null)
				throw new ArgumentNullException("Doc");
			if (Alg == null)
				throw new ArgumentNullException("Alg");

			// Find the EncryptedData element in the XmlDocument.
			XmlElement encryptedElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

			// If the EncryptedData element was not found, throw an exception.
			if (encryptedElement == null)
			{
				throw new XmlException("The EncryptedData element was not found.");
			}

			// Create an EncryptedData object and populate it.
			EncryptedData edElement = new EncryptedData();
			// Parses the EncryptedData element so that DecryptData knows the method and cipher
			// value; the key comes from Alg.
			edElement.LoadXml(encryptedElement);

			// Create a new EncryptedXml object.
			EncryptedXml exml = new EncryptedXml();

			// Decrypt the element using the symmetric key.
			byte[] rgbOutput = exml.DecryptData(edElement, Alg);

			// Replace the encryptedData element with the plaintext XML element.
			exml.ReplaceData(encryptedElement, rgbOutput);

		}

		/// <summary>
		/// Labels the check with the device name, id and version when all are present, otherwise
		/// with IMPORT. The algorithm, certificates and signing time returned by the security
		/// manager are discarded.
		/// </summary>
		internal static void VerifyX509SignedXml(IDeviceDescription device, string stInnerXml)
		{
			string stAlgorithm;
			X509Certificate2Collection certlist;
			DateTime signTime;
			string stRootElement = IMPORT;
			if (device != null && device.DeviceInfo != null && device.DeviceIdentification != null)
			{
				stRootElement = device.DeviceInfo.Name + " (ID: " + device.DeviceIdentification.Id + ", Versions: " + device.DeviceIdentification.Version + ")";
			}
			((ISecurityManager2)APEnvironment.SecurityMgr).VerifySignedXml(X509UseCase.DeviceDescription, stInnerXml, stRootElement, out stAlgorithm, out certlist, out signTime);
		}

		/// <summary>
		/// Requires exactly one Signature element, and throws for zero or for two or more; the
		/// result is whether it checks out against the given RSA key.
		/// </summary>
		internal static bool VerifyXml(XmlDocument Doc, RSA Key)
		{
			// Check the arguments.  
			if (Doc == null)
				throw new ArgumentException("Doc");
			if (Key == null)
				throw new ArgumentException("Key");

			// Create a new SignedXml object and pass it
			// the XML document class.
			SignedXml signedXml = new SignedXml(Doc);

			// Find the "Signature" node and create a new
			// XmlNodeList object.
			XmlNodeList nodeList = Doc.GetElementsByTagName("Signature");

			// Throw an exception if no signature was found.
			if (nodeList.Count <= 0)
			{
				throw new CryptographicException("Verification failed: No Signature was found in the document.");
			}

			// Throw an exception if more than one signature was found.
			if (nodeList.Count >= 2)
			{
				throw new CryptographicException("Verification failed: More that one signature was found for the document.");
			}

			// Load the first <signature> node.  
			signedXml.LoadXml((XmlElement)nodeList[0]);

			// Check the signature and return the result.
			return signedXml.CheckSignature(Key);
		}

		#endregion Import

		#region Local File

		/// <summary>
		/// Looks for stFileName in the device's version directory; it returns null if the file is
		/// absent, and the caller must dispose the stream.
		/// </summary>
		internal static Stream OpenLocalFile(IRepositorySource location, IDeviceIdentification id, string stFileName)
		{
			string stDevicePath = GetPath(location, id);
			string stDevice = LongPath.GetDirectoryName(stDevicePath);
			string stPath = LongPath.Combine(stDevice, stFileName);

			if (!LongPathFile.Exists(stPath))
			{
				return null;
			}
			return OpenRead(stPath);
		}

		/// <summary>
		/// Same lookup as OpenLocalFile, but returns the full path, or null.
		/// </summary>
		internal static string GetFilePath(IRepositorySource location, IDeviceIdentification id, string stFileName)
		{
			string stDevicePath = GetPath(location, id);
			string stDevice = LongPath.GetDirectoryName(stDevicePath);
			string stPath = LongPath.Combine(stDevice, stFileName);

			if (!LongPathFile.Exists(stPath))
			{
				return null;
			}
			return stPath;
		}

		#endregion Local File

		#region Cache Handling

		/// <summary>
		/// Reads the stream to its end so that malformed XML throws before any parsing, then
		/// rewinds it; this needs a seekable stream.
		/// </summary>
		internal static void CheckXmlFile(Stream stream)
		{
			XmlReader r = XmlReader.Create(stream);
			while (r.Read())
			{
			}
			stream.Position = 0;
		}

		/// <summary>
		/// A null result means reading failed, while an empty collection means no cache file
		/// exists. LastCacheWrite is set before parsing starts.
		/// </summary>
		internal static DeviceCollection GetAllDevicesFromCache(IRepositorySource location)
		{
			DeviceCollection devices = new DeviceCollection();
			try
			{
				string stCachePath = DeviceRepository.GetDeviceCachePath(location);
				if (LongPathFile.Exists(stCachePath))
				{
					if (location is RepositorySource)
					{
						(location as RepositorySource).LastCacheWrite = AuthFile.GetLastWriteTime(stCachePath);
					}
					using (Stream stream = OpenRead(stCachePath))
					{
						if (stream != null)
						{
							try
							{
								CheckXmlFile(stream);

								XmlTextReader reader = new XmlTextReader(stream);
								reader.Read();
								// Steps into the DeviceCacheDescription root, parses each Devices
								// element as a cached description and skips other nodes. It stops
								// at the first end element or at the end of input.
								while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
								{
									if (reader.NodeType == XmlNodeType.Element)
									{
										switch (reader.Name)
										{
											case "DeviceCacheDescription":
												reader.Read();
												break;
											case "Devices":
												DeviceDescription description = DeviceDescriptionFile.ReadDeviceDescription(reader, location, true);
												if (description != null)
												{
													devices.Add(description);
												}
												reader.Read();
												break;
										}
									}
									else
									{
										reader.Skip();
									}
								}
							}
							finally
							{
								stream.Close();
							}
						}
					}
				}
			}
			catch
			{
				devices = null;
			}
			return devices;
		}

		/// <summary>
		/// Search for a ist with all devices in ElreVia dir (device repository)
		/// </summary>
		/// <param Name="location"></param>
		/// <param Name="cb"></param>
		/// <returns></returns>
		internal static DeviceCollection GetAllDevices(IRepositorySource location, IProgressCallback cb)
		{
			Uri uri = new Uri(location.LocationUrl);
			Debug.Assert(uri.IsFile);

			DeviceCollection devices = new DeviceCollection();
			string[] rootdirs = LongPathDirectory.GetDirectories(uri.LocalPath, "*", SearchOption.TopDirectoryOnly);
			foreach (string stTypeDir in rootdirs)
			{
				if (stTypeDir.ToLowerInvariant().EndsWith("additional"))
				{
					continue;
				}

				string[] idDirs = LongPathDirectory.GetDirectories(stTypeDir, "*", SearchOption.TopDirectoryOnly);

				foreach (string stIdDir in idDirs)
				{
					string[] versionDirs = LongPathDirectory.GetDirectories(stIdDir, "*", SearchOption.TopDirectoryOnly);
					foreach (string stVersionDir in versionDirs)
					{
						// Pumps the UI message queue per version folder so the window stays
						// responsive during long scans.
						Application.DoEvents();
						string stDevicePath = LongPath.Combine(stVersionDir, "device.xml");
						DeviceDescription currentDescription = DeviceDescriptionFile.LoadDeviceDescription(stDevicePath, location);
						if (currentDescription != null)
						{
							devices.Add(currentDescription);
							cb.TaskProgress(currentDescription.DeviceInfo.Name);
						}
					}
				}
			}
			return devices;
		}

		/// <summary>
		/// Search for a device (device repository)
		/// </summary>
		/// <param Name="location"></param>
		/// <param Name="device"></param>
		/// <returns></returns>
		internal static DeviceDescription GetDeviceDescription(IRepositorySource location, IDeviceIdentification device)
		{
			try
			{
				string stFile = GetPath(location, device);
				if (LongPathFile.Exists(stFile))
				{
					return DeviceDescriptionFile.LoadDeviceDescription(stFile, location);
				}
				return null;
			}
			catch (Exception error)
			{
				Debug.WriteLine(error);
				return null;
			}
		}

		/// <summary>
		/// Same lookup as GetDeviceDescription, but returns a reader over the raw file, or null.
		/// </summary>
		internal static XmlReader GetXmlDeviceDescription(IRepositorySource location, IDeviceIdentification device)
		{
			try
			{
				string stFile = GetPath(location, device);
				if (LongPathFile.Exists(stFile))
				{
					return DeviceDescriptionFile.GetXmlDeviceDescription(stFile);
				}
				return null;
			}
			catch (Exception error)
			{
				Debug.WriteLine(error);
				return null;
			}
		}

		#endregion Cache Handling

		#region Import Vendor Description

		internal static void ImportVendorDescription(string stFile, IRepositorySource location, VendorDescription vendor)
		{
			// Passes the file's folder as the source path, and the stream is disposed once the
			// import returns.
			using (FileStream stream = OpenRead(stFile))
			{
				ImportVendorDescription(stream, location, vendor, LongPath.GetDirectoryName(stFile));
			}
		}

		#endregion Import Vendor Description

		#region SChnittstelle zu filesystem

		public static FileStream OpenRead(string stFile)
		{
			// Read-only, shares read access only, with a 10000-byte buffer.
			return LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.Read, 10000, FileOptions.None);
		}

		public static FileStream OpenWrite(string stFile)
		{
			// FileMode.Create truncates an existing file; no other handle may share it while it is
			// open.
			return LongPathFile.Open(stFile, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 1024, FileOptions.None);
		}

		/// <summary>
		/// Recurses upward first, so missing ancestors are created from the top down; the recursion
		/// ends at a root, whose parent name is empty.
		/// </summary>
		public static void CreateDirectoryIfNotExisting(string stDirectory)
		{
			if (!LongPathDirectory.Exists(stDirectory))
			{
				string stParent = LongPath.GetDirectoryName(stDirectory);
				if (!String.IsNullOrEmpty(stParent))
				{
					CreateDirectoryIfNotExisting(stParent);
				}

				LongPathDirectory.CreateDirectory(stDirectory, true, false);
			}
		}

		#endregion SChnittstelle zu filesystem

		#region Import Vendor Description

		/// <summary>
		/// Parses the input, which rejects malformed XML, then saves it over vendor.xml in the
		/// vendor's folder.
		/// </summary>
		internal static void ImportVendorDescription(Stream stream, IRepositorySource location, VendorDescription vendor, string stSourcePath)
		{
			string stFile = GetVendorPath(location, vendor.VendorId);

			string vendorDirectory = LongPath.GetDirectoryName(stFile);
			CreateDirectoryIfNotExisting(vendorDirectory);

			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(stream);

			using (Stream outstream = OpenWrite(stFile))
			{
				xmldoc.Save(outstream);
				outstream.Close();
			}
		}

		#endregion Import Vendor Description

		#region Remove Vendor Description

		/// <summary>
		/// Deletes the vendor id folder and then the Vendors folder if that is left empty; it goes
		/// up only one level.
		/// </summary>
		internal static void RemoveVendorDescription(IRepositorySource location, int nVendorId)
		{
			string stFile = GetVendorPath(location, nVendorId);
			string stDirectory = LongPath.GetDirectoryName(stFile);
			if (LongPathDirectory.Exists(stDirectory))
			{
				LongPathDirectory.Delete(stDirectory, true, true, true, false);
				string stDeviceTypeDir = LongPath.GetDirectoryName(stDirectory);
				if (LongPathDirectory.Exists(stDeviceTypeDir) &&
					LongPathDirectory.GetFileSystemEntries(stDeviceTypeDir, "*", SearchOption.TopDirectoryOnly).Length == 0)
				{
					LongPathDirectory.Delete(stDeviceTypeDir, true, true, true, false);
				}
			}
		}
		#endregion Remove Vendor Description

		#region Read Vendor Description

		internal static IVendorDescription GetVendorDescription(IRepositorySource location, int nVendorId)
		{
			try
			{
				string stFile = GetVendorPath(location, nVendorId);
				if (LongPathFile.Exists(stFile))
				{
					return VendorDescriptionFile.LoadVendorDescription(stFile);
				}
				return null;
			}
			catch (Exception error)
			{
				Debug.WriteLine(error);
				return null;
			}
		}

		#endregion Read Vendor Description

		/// <summary>
		/// Failures at every level are swallowed, so unreadable entries are skipped and a missing
		/// Vendors folder gives an empty list.
		/// </summary>
		internal static LList<IVendorDescription> GetAllVendorDescriptions(IRepositorySource location)
		{
			Uri uri = new Uri(location.LocationUrl);
			Debug.Assert(uri.IsFile);

			LList<IVendorDescription> vendors = new LList<IVendorDescription>();

			string stTypeDir = LongPath.Combine(uri.LocalPath, "Additional\\Vendors");
			try
			{
				string[] vendorDirs = LongPathDirectory.GetDirectories(stTypeDir, "*", SearchOption.TopDirectoryOnly);
				foreach (string stVendorDir in vendorDirs)
				{
					try
					{
						string[] versionDirs = LongPathDirectory.GetDirectories(stVendorDir, "*", SearchOption.TopDirectoryOnly);
						foreach (string stVersionDir in versionDirs)
						{
							try
							{
								string stDevicePath = LongPath.Combine(stVersionDir, "vendor.xml");
								vendors.Add(VendorDescriptionFile.LoadVendorDescription(stDevicePath));
							}
							catch
							{
							}
						}
					}
					catch
					{
					}
				}
			}
			catch
			{
			}
			return vendors;
		}

		#region HELPERMETHODEN

		/// <summary>
		/// Keeps ASCII letters, digits, underscore, hyphen, dot and space, and writes every other
		/// char as %XX per UTF-8 byte. For example, "A/b" becomes "A%2Fb" and "ü" becomes "%C3%BC".
		/// </summary>
		internal static string EscapeString(string stName)
		{
			Char[] tmp = new Char[1];
			LStringBuilder buffer = new LStringBuilder(stName.Length * 2);

			foreach (Char c in stName)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "_-. ".IndexOf(c) >= 0)
				{
					buffer.Append(c);
				}
				else
				{
					tmp[0] = c;
					foreach (Byte b in UTF8Encoding.UTF8.GetBytes(tmp))
					{
						buffer.AppendFormat("%{0:X2}", b);
					}
				}
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Builds &lt;root&gt;\Type\Id\Version\device.xml. For example, version "3.5 beta" stays
		/// "3.5 beta", while an id of "x:y" becomes "x%3Ay".
		/// </summary>
		public static string GetPath(IRepositorySource location, IDeviceIdentification id)
		{
			Uri uri = new Uri(location.LocationUrl);
			Debug.Assert(uri.IsFile);
			String repositoryPath = uri.LocalPath;

			String id_escaped = FileSystemRepository.EscapeString(id.Id);
			String version_escaped = FileSystemRepository.EscapeString(id.Version);

			return LongPath.Combine(repositoryPath, id.Type.ToString() + "\\" + id_escaped + "\\" + version_escaped + "\\device.xml");
		}

		/// <summary>
		/// For example, vendor 42 maps to &lt;root&gt;\Additional\Vendors\42\vendor.xml, inside the
		/// folder that GetAllDevices skips.
		/// </summary>
		private static string GetVendorPath(IRepositorySource location, int nVendorId)
		{
			Uri uri = new Uri(location.LocationUrl);
			Debug.Assert(uri.IsFile);
			return LongPath.Combine(uri.LocalPath, "Additional\\Vendors\\" + nVendorId.ToString() + "\\vendor.xml");
		}

		#endregion HELPERMETHODEN

		/// <summary>
		/// Symmetric key used during import to decrypt and re-encrypt device descriptions; its
		/// 32-byte length selects AES-256.
		/// </summary>
		internal static readonly byte[] DEVICEKEY = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	}
}
