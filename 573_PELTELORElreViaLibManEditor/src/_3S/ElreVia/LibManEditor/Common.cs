#region Using directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.Objects.Attributes;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Summary description for Common. 
	/// </summary>
	internal abstract class Common
	{
		private static readonly Guid GUID_DOCUMENTATIONPROPERTY = new Guid("{613C3058-08E8-47fc-A572-4B88D0C9FFC8}");
		public static readonly Guid GUID_PROJECTINFOOBJECT      = new Guid( "{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}" );
		
		public static readonly Version NULL_VERSION = new Version(0, 0, 0, 0);

		/// <summary>
		/// Returns the library managers of the project that have a parent object.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <returns>Guids of the library manager object items. Never returns null.</returns>
		internal static IList<Guid> GetAllLibMansFromDevices(int nProjectHandle)
		{
			LList<Guid> lmsList = new LList<Guid>();
			Guid[] objectIds = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			Debug.Assert(objectIds != null);
			foreach (Guid objectId in objectIds)
			{
				IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectId);
				Debug.Assert(mosChild != null);

				// only library managers that have a parent object
				if (typeof(ILibManObject).IsAssignableFrom(mosChild.ObjectType) && 
					(mosChild.ParentObjectGuid != Guid.Empty))
				{
					lmsList.Add(objectId);
				}
			}
			return lmsList;
		}

		/// <summary>
		/// Returns the nearest parent device object in the library manager tree view.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <param name="objectGuid">The Guid of the starting library manager.</param>
		/// <returns>The device object or null if not found.</returns>
		/// <remarks>
		/// <para>This is the complement to <see cref="GetOwningDeviceObjectGuid"/>.</para>
		/// <para>The starting library manager will also be found.</para>
		/// </remarks>
		internal static IDeviceObject GetOwningDeviceObject(int nProjectHandle, ref Guid objectGuid)
		{
			IDeviceObject owningDevice = null;
			if (nProjectHandle >= 0)
			{
				// objectGuid is passed by ref and is changed as the tree is walked: on success it
				// holds the device's Guid, otherwise Guid.Empty. A negative handle leaves it
				// unchanged.
				while (objectGuid != Guid.Empty)
				{
					IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					Debug.Assert(mosChild != null);
					if (typeof(IDeviceObject).IsAssignableFrom(mosChild.ObjectType))
					{
						// get (maybe simulated) device object
						owningDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
						break;
					}
					objectGuid = mosChild.ParentObjectGuid;
				}
			}
			return owningDevice;
		}

		/// <summary>
		/// Returns the Guid of the nearest parent device object.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <param name="objectGuid">The Guid of the starting library manager.</param>
		/// <returns>The Guid of the device object or System.Guid.Empty if not found.</returns>
		/// <remarks>
		/// <para>This is the complement to <see cref="GetOwningDeviceObject"/>.</para>
		/// <para>The starting library manager will also be found.</para>
		/// </remarks>
		internal static Guid GetOwningDeviceObjectGuid(int nProjectHandle, Guid objectGuid)
		{
			Guid owningDeviceGuid = Guid.Empty;
			if (nProjectHandle >= 0)
			{
				while (objectGuid != Guid.Empty)
				{
					IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					Debug.Assert(mosChild != null);
					if (typeof(IDeviceObject).IsAssignableFrom(mosChild.ObjectType))
					{
						owningDeviceGuid = objectGuid;
						break;
					}
					objectGuid = mosChild.ParentObjectGuid;
				}
			}
			return owningDeviceGuid;
		}

		/// <summary>
		/// The library profile manager.
		/// </summary>
		public static ILibraryProfileManager LibraryProfileMgr
		{
			get {return ((IManagedLibraryManager5) APEnvironment.ManagedLibraryMgr).LibraryProfileMgr;}
		}

		/// <summary>
		/// Provider for documenation information on libraries
		/// </summary>
		public static ILibraryDocumentationProvider LibraryDocumentationProvider
		{
			get {return ((IManagedLibraryManager10) APEnvironment.ManagedLibraryMgr).DocumentationProvider;}
		}

		/// <summary>
		/// Returns the documentation property of the meta object given by the project- and object-handle.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>	
		/// <param name="objectGuid">The Guid of the object.</param>	
		/// <param name="stObjectName">Returns the name of the object.</param>	
		/// <param name="bIsFolder">Returns true, if the meta object is a folder.</param>	
		/// <returns>The documentation property. Null, if an object with the given Guid does not exist or if the object does not provide any documentation.</returns>
		public static IDocumentationProperty GetDocumentationProperty(int nProjectHandle, Guid objectGuid, out string stObjectName, out bool bIsFolder)
		{
			IDocumentationProperty docProperty = null;
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObject	mObject = APEnvironment.ObjectMgr.GetObjectToRead (nProjectHandle, objectGuid);
				stObjectName = mObject.Name;
				bIsFolder	 = (mObject.Object is IFolderObject) ? true : false;
				docProperty	 = mObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;	
			}
			else
			{
				stObjectName = String.Empty;
				bIsFolder	 = false;
			}
			return docProperty;
		}

		/// <summary>
		/// Returns the documentation property of the meta object given by the project- and object-handle.
		/// </summary>
		/// <param name="mosObject">Meta object to get documentation from.</param>
		/// <returns>The documentation property. Null, if an object with the given Guid does not exist or if the object does not provide any documentation.</returns>
		public static IDocumentationProperty GetDocumentationProperty(IMetaObjectStub mosObject)
		{
			return mosObject.GetProperty(GUID_DOCUMENTATIONPROPERTY) as IDocumentationProperty;
		}

		/// <summary>
		/// Looks for the pre-compile context of the library specified by its resolution.
		/// </summary>
		/// <param name="stLibraryPath">The path of the library.</param>
		/// <returns>The pre-compile context.</returns>
		internal static IPreCompileContext FindPreCompileContext(string stLibraryPath)
		{
			IPreCompileContext[] contexts = APEnvironment.LanguageModelMgr.LibraryContexts;
			if (contexts == null)
				return null;

			IPreCompileContext foundContext = null;
			foreach (IPreCompileContext context in contexts)
			{
				if (String.Compare(context.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
				{
					foundContext = context;
					break;
				}
			}
			return foundContext;
		}

		/// <summary>
		/// Returns the signature of the object with the given Guid in the library of the given item or, if the object
		/// is a property of the parent object, the property information.
		/// </summary>
		/// <param name="item">The current library manager item.</param>
		/// <param name="objectGuid">Guid of the object we are searching for.</param>
		/// <param name="parentObjectGuid">Guid of the parent object, for identifying the POU, if the objectGuid is the folder object.</param>
		/// <returns>The signature and library path for the specified object.</returns>
		public static SignatureOrPropertyInfo GetSignatureOrPropertyInfo(ILibManItem item, Guid objectGuid, Guid parentObjectGuid)
		{   
			Debug.Assert(item != null);
			string stLibraryName;
			if (item is IManagedLibManItem)
				stLibraryName = ((IManagedLibManItem) item).ManagedLibrary.DisplayName;
			else if	(item is IPlaceholderLibManItem)
				stLibraryName = ((IPlaceholderLibManItem) item).EffectiveResolution.DisplayName;
			else
				stLibraryName = item.Name;
			// find the library context to the current library manager
			IPreCompileContext context = GetLibraryContext(stLibraryName);
			if (context == null)
				return null;

			// search the signature
			ISignature signature = context.GetSignature(objectGuid);
			if (signature != null)
			{	
				// A signature with this attribute is registered lazily; pushing the object's
				// language model registers the full signature, so the context is queried a second
				// time. If the project or provider cannot be found, the lazy signature is returned
				// as it is.
				if (signature.HasAttribute("delayed_languagemodel_provision"))
				{
					// this is a lazy signature, the signature has not been loaded at the library context creation,
					// we have to do it now... request the language model, this will register the signature at the
					// context.
					IProject project = VisibilityUtil.GetProject(signature);
					if (project != null)
					{	
						IMetaObject objInProject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, objectGuid);
						if (objInProject.Object is ILanguageModelProvider)
						{	
							APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider) objInProject.Object, false, true);
							signature = context.GetSignature(objectGuid);
						}
					}	
				}
					
				return new SignatureOrPropertyInfo(signature, context.LibraryPath);
			}

			// search the property
			signature = context.GetSignature(parentObjectGuid);
			if (signature != null && signature.All != null)
			{	
				// search for the current box
				foreach(IVariable variable in signature.All)
				{	
					// get the PropertyInformation
					if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) && variable.HasAttribute(CompileAttributes.ATTRIBUTE_MESSAGE_GUID))
					{	
						try
						{
							// The Guid constructor throws on a malformed attribute value; the
							// empty catch skips such a variable and the search goes on with the
							// next one.
							Guid boxGuid = new Guid(variable.GetAttributeValue(CompileAttributes.ATTRIBUTE_MESSAGE_GUID));
							// its the current box
							if (boxGuid == objectGuid)
							{
								// get getter and setter subsignatures
								ISignature getterSignature = null;
								ISignature setterSignature = null;
								ISignature[] subSignatures = context.GetSubSignatures(parentObjectGuid);
								foreach(ISignature subSig in subSignatures)
								{   
									// Property accessors are found by naming convention: a
									// property "Value" has subsignatures "__getValue" and
									// "__setValue". Either may be missing, in which case null is
									// passed on.
									if (subSig.OrgName == ("__get" + variable.OrgName))
										getterSignature = subSig;
									else if (subSig.OrgName == ("__set" + variable.OrgName))
										setterSignature = subSig;
								}

								return new SignatureOrPropertyInfo(new PropertyInfo(variable, getterSignature, setterSignature), context.LibraryPath, signature);
							}
						}
						catch
						{
						}
					}
				}
			}

			// not found
			return null;
		}

		/// <summary>
		/// Returns the owning application of a LibraryManager. Returns the actual application as fallback.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <returns>Application of the LibraryManager</returns>
		internal static Guid GetApplicationOfLibMan(ILibManEditor owner)
		{
			Guid libmanApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
			if (owner != null)
			{
				IMetaObjectStub objectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(owner.ProjectHandle, owner.ObjectGuid, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));
				if (objectStub != null)
					libmanApp = objectStub.ObjectGuid;
			}
			return libmanApp;
		}

		/// <summary>
		/// Converts an array of <see cref="ILibManItem"/> instances to a byte array to be stored in the system's clipboard.
		/// </summary>
		/// <param name="items">Array of ILibManItem instances to store in the clipboard byte array.</param>
		/// <returns>Returns converted byte array.</returns>
		public static byte[] LibManItemsToByteArray(ILibManItem[] items)
		{
			ChunkedMemoryStream memoryStream = new ChunkedMemoryStream();
			LibManItemCollection container   = new LibManItemCollection(items);
			IArchiveWriter archiveWriter	 = APEnvironment.CreateBinaryArchiveWriter();
			Debug.Assert(archiveWriter != null);
			// The reader is not given an encoding; both sides must agree on the archive format, so
			// the writer's Unicode setting should not be changed on its own.
			archiveWriter.Initialize(memoryStream, Encoding.Unicode);
			archiveWriter.Save(container);
			memoryStream.Close();
			// ToArray is called after Close, so this relies on ChunkedMemoryStream still returning
			// its data once closed.
			return memoryStream.ToArray();
		}

		/// <summary>
		/// Converts a byte array from the clipboard to an array of <see cref="ILibManItem"/> instances.
		/// </summary>
		/// <param name="data">Byte array to convert.</param>
		/// <returns>Returns the array of ILibManItem objects. May be null on error.</returns>
		public static ILibManItem[] ByteArrayToLibManItems(byte[] data)
		{
			ChunkedMemoryStream memoryStream = new ChunkedMemoryStream(data);
			IArchiveReader archiveReader     = APEnvironment.CreateBinaryArchiveReader();
			Debug.Assert(archiveReader != null);
			archiveReader.Initialize(memoryStream);
			// Data that is not a LibManItemCollection gives null instead of an exception.
			// Exceptions thrown by Load itself are not caught.
			LibManItemCollection container = archiveReader.Load() as LibManItemCollection;
			memoryStream.Close();
			if (container == null)
				return null;
			else
				return container.Items;
		}

		/// <summary>
		/// Normalizes a path.
		/// </summary>
		/// <param name="stPath">The input path.</param>
		/// <returns>Normalized path if the input could be normalized, otherwise the input.</returns>
		/// <remarks>Absolute file Uri's are converted to local paths, all other input is returned unchanged.</remarks>
		public static string NormalizePath(string stPath)
		{
			bool bDummy;
			return NormalizePath(stPath, out bDummy);
		}

		/// <summary>
		/// Normalizes a path.
		/// </summary>
		/// <param name="stPath">The input path.</param>
		/// <param name="bIsValid">Returns true if the input is an absolute Uri.</param>
		/// <returns>Normalized path if the input could be normalized, otherwise the input.</returns>
		/// <remarks>Absolute file Uri's are converted to local paths, all other input is returned unchanged.</remarks>
		public static string NormalizePath(string stPath, out bool bIsValid)
		{
			if(stPath == null)
			{
				bIsValid = false;
				return stPath;
			}

			Uri uri;
			bIsValid = Uri.TryCreate(stPath, UriKind.Absolute, out uri);

			// Only return Uri paths that are file system paths as local paths, e.g. "https://path/to/lib.compiled-library" should be left alone, otherwise
			// the library would be interpreted as file system path
			if (bIsValid)
			{
				// Absolute non-file URIs such as http locations are returned unchanged, although
				// bIsValid is still true for them.
				if (!uri.IsFile)
				{
					return stPath;
				}

				return uri.LocalPath;
			}

			return stPath;
		}

		/// <summary>
		/// Parses the given display name for the title and the version.
		/// </summary>
		/// <param name="stDisplayName">The display name 'title (x.y.z [company])' which should be parsed.</param>
		/// <param name="stTitle">Returns the title.</param>
		/// <param name="version">Returns the version.</param>
		/// <param name="stCompany">Returns the company.</param>
		/// <returns>True if it was possible to split the display name, otherwise false.</returns>
		/// <summary>
		/// As above, with the version as the part's own AbstractVersion (exact, newest or same as container).
		/// </summary>
		internal static bool ParseDisplayName(string stDisplayName, out string stTitle, out AbstractVersion version, out string stCompany)
		{
			version = null;
			if (!APEnvironment.DisplayNameParser.ParseDisplayName(stDisplayName, out stTitle, out string stVersion, out stCompany))
				return false;
			version = AbstractVersion.Parse(stVersion);
			return true;
		}

		public static bool ParseDisplayName(string stDisplayName, out string stTitle, out ILibraryVersion version, out string stCompany)
		{
			string stVersion;
			if (APEnvironment.DisplayNameParser.ParseDisplayName(stDisplayName, out stTitle, out stVersion, out stCompany))
			{
				// If the version part cannot be parsed, all outputs are reset to null so callers
				// never see a title without a version.
				if (!APEnvironment.VersionParser.TryParse(stVersion, out version))
				{
					stTitle   = null;
					version   = null;
					stCompany = null;
					return false;
				}

				return true;
			}

			stTitle   = null;
			version   = null;
			stCompany = null;
			return false;
		}

		/// <summary>
		/// Parses the given placeholder spec for the placeholder name and the default resolution.
		/// </summary>
		/// <param name="stPlaceholderSpec">The placeholder spec '#name#defaultresolution' which should be parsed.</param>
		/// <param name="stPlaceholderName">Returns the placeholder name.</param>
		/// <param name="stDefaultResolution">Returns the default resolution.</param>
		/// <returns>True if it was possible to split the placeholder spec, otherwise false.</returns>
		public static bool ParsePlaceholderSpec(string stPlaceholderSpec, out string stPlaceholderName, out string stDefaultResolution)
		{
			Debug.Assert(stPlaceholderSpec != null);
			stPlaceholderName       = null;
			stDefaultResolution     = null;
			if (!stPlaceholderSpec.StartsWith("#"))
				return false;

			// Exactly one '#' must follow the leading one. Example: "#Standard#Standard, 3.5 (X)"
			// gives name "Standard" and default resolution "Standard, 3.5 (X)"; "#a#b#c" or "#abc"
			// give false. Both parts may be empty, e.g. "##" succeeds with two empty strings.
			string[] placeholderSpec = stPlaceholderSpec.Substring(1).Split('#');
			Debug.Assert(placeholderSpec != null);
			if (placeholderSpec.Length == 2)
			{
				stPlaceholderName   = placeholderSpec[0];
				stDefaultResolution = placeholderSpec[1];
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the fully-qualified category name.
		/// </summary>
		/// <param name="categoryId">The GUID of the category.</param>
		/// <returns></returns>
		public static string GetCategoryDisplayName(Guid categoryId)
		{
			LStringBuilder stbFullName        = new LStringBuilder();
			// The loop walks from the category up to the root and prepends each name, so a chain
			// Root > Sub > Leaf gives "Root|Sub|Leaf". An unknown categoryId gives an empty
			// string.
			for (ILibraryCategory category = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(categoryId); category != null; category = APEnvironment.ManagedLibraryMgr.GetLibraryCategory(category.ParentCategoryId))
			{
				if (stbFullName.Length > 0)
					stbFullName.Insert(0, "|");
				stbFullName.Insert(0, category.GetLocalizedName(CultureInfo.CurrentUICulture, true));
				// This stops at the root without making one more lookup with Guid.Empty.
				if (category.ParentCategoryId == Guid.Empty)
					break;
			}
			return stbFullName.ToString();
		}

		/// <summary>
		/// Returns the categories for a given <paramref name="library"/>.
		/// </summary>
		/// <param name="library">The library for which to return the categories.</param>
		/// <returns>A collection of category names.</returns>
		public static ICollection<string> GetCategories(IManagedLibrary2 library)
		{
			if (library == null)
				throw new ArgumentNullException("library");

			LList<string> lstResult = new LList<string>();
			if (library.CategoryIds != null)
			{
				foreach(Guid guid in library.CategoryIds)
					lstResult.Add(GetCategoryDisplayName(guid));
			}
				
			return lstResult;
		}

		/// <summary>
		/// Gets lookup lists from the interface signature of a language model object for outputs, inputs, inout variables and all.
		/// </summary>
		/// <param name="precom">The pre-compile set.</param>
		/// <param name="signature">The signature instance object.</param>
		/// <param name="appGuid">The Guid of the application, if you do not want to use the Guid.Empty.</param>
		/// <param name="inputList">List with the input variables.</param>
		/// <param name="inOutList">List with the inout variables.</param>
		/// <param name="outputList">List with the output variables.</param>
		/// <param name="allList">List with all variables.</param>
		public static void GetAllVariables(ILMPreCompileSet precom, ISignature signature, Guid appGuid, 
			                               out IList<VariableInfo> inputList, out IList<VariableInfo> inOutList, out IList<VariableInfo> outputList, out IList<VariableInfo> allList)
		{
			if (signature == null)
				throw new ArgumentNullException("signature");

			inputList  = new LList<VariableInfo>();
			inOutList  = new LList<VariableInfo>();
			outputList = new LList<VariableInfo>();
			allList    = new LList<VariableInfo>();

			// A signature that is not ISignature2 gives four empty lists, not null.
			if (signature is ISignature2)
			{
				LList<VariableInfo> all = new LList<VariableInfo>();
				GetAllVariables(precom, (ISignature2) signature, appGuid, all, null, null);

				foreach(VariableInfo varInfo in all)
				{
					if (varInfo.Variable.GetFlag(VarFlag.InputValue))
					{
						inputList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.InOutValueRef))
					{
						inOutList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.OutputValue))
					{
						outputList.Add(varInfo);
						allList.Add(varInfo);
					}
					else if (varInfo.Variable.GetFlag(VarFlag.InternalValue) || varInfo.Variable.GetFlag(VarFlag.Temp) || varInfo.Variable.GetFlag(VarFlag.Constant))
					{
						allList.Add(varInfo);  
					}
				}
			}
		}

		private static void GetAllVariables(ILMPreCompileSet precom, ISignature2 signature, Guid appGuid, IList<VariableInfo> listToFill,
		                                    ISignature inheritedFrom, IExpression baseExpression)
		{
			ISignature2 baseSignature = APEnvironment.LMServiceProvider.PreCompileService.GetBaseSignature(signature, appGuid);
			if (baseSignature != null)
				GetAllVariables(precom, baseSignature, appGuid, listToFill, baseSignature, signature.BaseExpression);

			foreach(IVariable oneVars in signature.All)
				listToFill.Add(VariableInfo.Create(appGuid, precom, signature, oneVars, inheritedFrom));
		}

		internal static IPreCompileContext GetLibraryContext(string stLibraryPath)
		{
			// Unlike FindPreCompileContext, this does not check LibraryContexts for null, so a
			// null array makes the foreach throw.
			foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
			{
				if (String.Equals(context.LibraryPath, stLibraryPath, StringComparison.OrdinalIgnoreCase))
					return context;
			}
			return null;
		}

		/// <summary>
		/// Finds all placeholders to a given <paramref name="stDisplayName"/> in the given settings.
		/// </summary>
		/// <param name="targetSettings">Settings instance to search.</param>
		/// <param name="stDisplayName">Display name to search for.</param>
		/// <param name="stPlaceholderName">Name of the placeholder to the given display name.</param>
		/// <param name="stResolution">Effective resolution of the placeholder, i.e. the value from the redirection table if the redirect flag has been set.</param>
		/// <param name="stDefaultNamespace">Default namespace of the resolution, if any exists, null otherwise.</param>
		/// <returns>True if the placeholder has been found.</returns>
		internal static bool FindPlaceholderForLibrary(ITargetSettings targetSettings, string stDisplayName, out string stPlaceholderName,
		                                               out string stResolution, out string stDefaultNamespace)
		{
			stPlaceholderName    = null;
			stResolution         = null;
			stDefaultNamespace   = null;
			string stTitle;
			ILibraryVersion version;
			string stCompany;
			if (!ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany))
				return false;

			foreach (string stName in APEnvironment.PlaceholderResolution.GetPlaceholderNames(targetSettings))
			{
				try
				{
					// Wildcards are resolved.
					string stDefNs;
					// An empty default resolution is passed, so placeholders with no resolution in
					// the settings give an empty result and are skipped.
					string stCurrent = APEnvironment.PlaceholderResolution.ResolvePlaceholder(targetSettings, stName, string.Empty, out stDefNs);
					if (string.IsNullOrEmpty(stCurrent))
						continue;

					string stCurrentTitle;
					ILibraryVersion currentVersion;
					string stCurrentCompany;
					if (!ParseDisplayName(stCurrent, out stCurrentTitle, out currentVersion, out stCurrentCompany))
						continue;

					// Only title and company are compared; the version is ignored, so any version
					// of the library matches the first placeholder that resolves to the same title
					// and company, in the order the names are enumerated.
					if (stTitle == stCurrentTitle && stCompany == stCurrentCompany)
					{
						stPlaceholderName    = stName;
						stResolution         = stCurrent;
						stDefaultNamespace   = stDefNs;
						return true;
					}
				}
				catch (FormatException)
				{
					// Library id in the placeholder is broken, e.g. missing or wrong wildcard.
				}
			}

			return false;
		}

		/// <summary>
		/// Returns POU type string for a POU signature.
		/// </summary>
		/// <param name="signature">Signature from DUT view to determine the type from.</param>
		/// <returns>POU type string.</returns>
		internal static string GetPOUTypeString(ISignature signature)
		{
			return ((IPreCompileUtilities11) APEnvironment.LanguageModelUtilities.PreCompileUtils).GetPOUTypeString(signature);
		}

		/// <summary>
		/// Returns visibility flags of a POU signature.
		/// </summary>
		/// <param name="signature">Signature.</param>
		/// <returns>Visibility flags of the <paramref name="signature"/>. Empty, if signature has no visibility flags (or none of SignatureFlag.Final, SignatureFlag.Abstract, etc.).</returns>
		internal static SignatureFlag ExtractVisibilityFlags(ISignature signature)
		{
			SignatureFlag signatureFlags = (SignatureFlag) 0;
			if (signature != null)
			{
				if (signature.GetFlag(SignatureFlag.Final))
					signatureFlags |= SignatureFlag.Final;
				if (signature.GetFlag(SignatureFlag.Abstract))
					signatureFlags |= SignatureFlag.Abstract;
				if (signature.GetFlag(SignatureFlag.Internal))
					signatureFlags |= SignatureFlag.Internal;
				if (signature.GetFlag(SignatureFlag.Protected))
					signatureFlags |= SignatureFlag.Protected;
				if (signature.GetFlag(SignatureFlag.Private))
					signatureFlags |= SignatureFlag.Private;
			}

			return signatureFlags;
		}

		internal static string GetVisibilityString(ISignature signature)
		{
			return GetVisibilityString(ExtractVisibilityFlags(signature));
		}

		internal static string GetVisibilityString(SignatureFlag signatureFlag)
		{
			string stVisibility = string.Empty;
			// The output order is fixed (FINAL, ABSTRACT, INTERNAL, PRIVATE, PROTECTED) and is
			// independent of the order of the flag bits. Trim removes the leading space; no flags
			// give an empty string.
			if ((signatureFlag & SignatureFlag.Final) != 0)
				stVisibility += " FINAL";
			if ((signatureFlag & SignatureFlag.Abstract) != 0)
				stVisibility += " ABSTRACT";
			if ((signatureFlag & SignatureFlag.Internal) != 0)
				stVisibility += " INTERNAL";
			if ((signatureFlag & SignatureFlag.Private) != 0)
				stVisibility += " PRIVATE";
			if ((signatureFlag & SignatureFlag.Protected) != 0)
				stVisibility += " PROTECTED";

			return stVisibility.Trim();
		}

		/// <summary>
		/// Returns the Guid of the direct parent object.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <param name="objectGuid">The Guid of the library manager.</param>
		/// <returns>The Guid of the parent or System.Guid.Empty if not found.</returns>
		internal static Guid GetParentObjectGuid(int nProjectHandle, Guid objectGuid)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
				return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid;
			return Guid.Empty;
		}

		/// <summary>
		/// Returns the PLC title, version and vendor in one string.
		/// </summary>
		/// <param name="projectHandle">The project handle.</param>
		/// <returns>String representation of project title, version and vendor or string.Empty, if something goes wrong (e.g. no ProjectInfoObject found in tree).</returns>
		public static string GetDisplayName(int projectHandle)
		{
			// GetObjectToRead is called without ExistsObject, so a project with no information
			// object fails here, not at the null check below.
			IMetaObject mosProjectInfo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, GUID_PROJECTINFOOBJECT);
			// may e.g. be a device without project information object
			Debug.Assert(mosProjectInfo != null);
			IProjectInfoObject projectInfo = mosProjectInfo.Object as IProjectInfoObject;
			if (projectInfo == null)
				return string.Empty;

			string stTitle       = projectInfo.GetValue("Title") as string;
			IVersion version     = projectInfo.GetValue("Version") as IVersion;
			string stVendor      = projectInfo.GetValue("Company") as string;

			return string.Format("{0}, {1} ({2})", stTitle, version, stVendor);
		}

		/// <summary>
		/// Returns a list of all blacklisted libraries in the device description of the <paramref name="lmo"/> or null if none are blacklisted.
		/// </summary>
		/// <param name="lmo">The library manager object.</param>
		/// <returns>List of all blacklisted libraries or null.</returns>
		internal static IList<string> GetBlacklistedLibrariesForLibManObject(ILibManObject lmo)
		{
			IList<string> blacklist = null;
			if (lmo != null && lmo.MetaObject != null)
			{
				// Search for the device to get the target settings from.
				IDeviceIdentification devId = GetDeviceIdentification(GetParentDeviceObject(lmo.MetaObject.ProjectHandle, lmo.MetaObject.ObjectGuid));
				if (devId != null)
				{
					ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId);
					// This repeats part of the checks in GetBlacklistedLibrariesFromDeviceDescr,
					// so a device without a library-management section never reaches it.
					if (settings != null && settings.Sections != null && settings.Sections["library-management"] != null
					    && settings.Sections["library-management"].SubSections != null)
						blacklist = GetBlacklistedLibrariesFromDeviceDescr(settings);
				}
			}
			return blacklist;
		}

		/// <summary>
		/// Returns a list of all blacklisted libraries in the device description of the <paramref name="targetSettings"/> or null if none are blacklisted.
		/// Only a simple filter engine is supported that only allow wildcards for the version.
		/// </summary>
		/// <param name="targetSettings">Target settings used to get blacklisted library settings from.</param>
		/// <returns>List of all blacklisted libraries or null.</returns>
		internal static IList<string> GetBlacklistedLibrariesFromDeviceDescr(ITargetSettings targetSettings)
		{
			IList<string> blacklist = null;
			if (targetSettings != null && targetSettings.Sections["library-management"] != null
			    && targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"] != null
			    && targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"].Settings != null)
			{
				foreach (ITargetSetting setting in targetSettings.Sections["library-management"].SubSections["blacklisted-libraries"].Settings)
				{
					// Fullname, version and company have to be concatenated in single value as we currently have no sub sections nor some grouping settings to determine which settings belongs to a single library.
					if (setting.DefaultValue is string)
					{
						string stEntry = setting.DefaultValue.ToString();
						// Only the wildcard version filter 'Title, * (Company)' is supported currently. I.e. ' (' is used to be able to detect illegal syntax.
						if (stEntry.Contains(", * ("))
						{
							if (blacklist == null)
								blacklist = new LList<string>();
							blacklist.Add(stEntry);
						}
					}
				}
			}
			return blacklist;
		}

		/// <summary>
		/// Determines whether the library given by <paramref name="stDisplayName"/> is contained
		/// (directly or by 'Title, * (Company)') in the <paramref name="blacklistedLibraries"/> or not.
		/// </summary>
		/// <param name="stDisplayName">Display name of the library to check (Format: 'Title, x.y.z (Company)').</param>
		/// <param name="blacklistedLibraries">List of blacklisted libraries to check against.</param>
		/// <returns>True, if the library is in the blacklist.</returns>
		internal static bool IsLibraryBlacklistedInDeviceDescr(string stDisplayName, IList<string> blacklistedLibraries)
		{
			if (blacklistedLibraries == null || blacklistedLibraries.Count == 0 || string.IsNullOrEmpty(stDisplayName))
				return false;

			// First search direct match.
			if (blacklistedLibraries.Contains(stDisplayName))
				return true;

			// Now check if the library is contained using wildcards.
			string[] stNameVersionCompany = stDisplayName.Split(',', '(');
			// Splitting on ',' and '(' yields exactly three parts only for the form 'Title, x.y.z
			// (Company)'. Example: "Util, 3.5.1 (Acme)" gives "Util", " 3.5.1 ", "Acme)"; the
			// lookup key becomes "Util, * (Acme)", so part two already carries the closing
			// bracket. A title or company that itself contains ',' or '(' gives more than three
			// parts and never matches a wildcard entry.
			return stNameVersionCompany.Length == 3 && !string.IsNullOrEmpty(stNameVersionCompany[0]) && !string.IsNullOrEmpty(stNameVersionCompany[2]) &&
			       blacklistedLibraries.Contains(stNameVersionCompany[0] + ", * (" + stNameVersionCompany[2]);
		}

		/// <summary>
		/// Returns the nearest parent device object in the library manager tree view.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project.</param>
		/// <param name="objectGuid">The Guid of the starting library manager or parent object (if included).</param>
		/// <returns>Meta object stub of the device object or null if not found.</returns>
		internal static IMetaObjectStub GetParentDeviceObject(int nProjectHandle, Guid objectGuid)
		{
			// Unlike GetOwningDeviceObjectGuid, there is no check on the project handle here; the
			// walk ends when the Guid reaches Guid.Empty.
			while (objectGuid != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(mos != null);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
					return mos;
				objectGuid = mos.ParentObjectGuid;
			}

			return null;
		}

		internal static IDeviceIdentification GetDeviceIdentification(IMetaObjectStub mos)
		{
			if (mos == null)
				return null;

			// Unfortunately the devices do not have a common interface where a DeviceIdentification property is defined.
			// So the object is queried for several implemented property interfaces.

			// First check the properties as it is faster and might return a device identification that might not even be contained in the object itself. 
			foreach (IObjectProperty property in mos.Properties)
			{
				if (property is IDeviceProperty)
					return ((IDeviceProperty) property).DeviceIdentification;
			}

			// If the device does not provide a device property, search them manually.
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);

			// As standard device objects might be simulated we need to get the non-simulating interface from them.
			if (mo.Object is IDeviceObject5)
				return ((IDeviceObject5) mo.Object).DeviceIdentificationNoSimulation;

			if (mo.Object is IDeviceObject)
				return ((IDeviceObject) mo.Object).DeviceIdentification;

			return null;
		}

		/// <summary>
		/// Returns whether the given library is verified and signed with an untrusted self-signed certificate.
		/// </summary>
		/// <param name="library">Library to check for being self-signed</param>
		/// <returns>True, if the library is verified and its certificate is an untrusted self-signed certificate, otherwise false</returns>
		internal static bool UsesUntrustedSelfSignedCertificate(IManagedLibrary library)
		{
			bool bResult = false;

			if (library is IManagedLibrary6 libV6 
				&& libV6.SupportsVerification 
				&& libV6.IsVerified() 
				&& (libV6.Certificate != null))
			{
				bResult = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(libV6.Certificate);								
			}

			return bResult;
		}

		/// <summary>
		/// Get the referenced Library if available, also the corresponding Repository
		/// </summary>
		/// <param name="libManItem">Source</param>
		/// <param name="repository">Returned repository</param>
		/// <returns>Referenced library, can be null if nothing is available</returns>
		internal static IManagedLibrary GetReferencedLibrary(ILibManItem libManItem, out IManagedLibraryRepository repository)
		{
			repository = null;
			IManagedLibrary library = null;
			try
			{
				if (libManItem.FileReference != null)
				{
					// The managed library name is tried first, then the effective resolution of a
					// placeholder. Items with neither give null and leave repository null.
					string stDisplayName = ((libManItem as IManagedLibManItem)?.ManagedLibrary?.DisplayName);
					if (String.IsNullOrEmpty(stDisplayName))
						stDisplayName = ((libManItem as IPlaceholderLibManItem)?.EffectiveResolution?.DisplayName);
					if (!String.IsNullOrEmpty(stDisplayName))
						library = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out repository);
				}
			}
			catch (LibManException)
			{
				return null;
			}
			return library;
		}
		
		/// <summary>
		///  Checks whether the timestamp of the library is expired<br/>
		///  See 
		///  https://tools.ietf.org/id/draft-ietf-lamps-cmp-timestamp-server-05.html#rfc.section.5 
		///  and 
		///  https://tools.ietf.org/id/draft-ietf-lamps-cmp-timestamp-server-05.html#rfc.appendix.A
		///  </summary>
		///  <param name="lib7">The library to check</param>
		///  <returns>Expired or not</returns>
		internal static bool IsTSACertificateExpired(IManagedLibrary7 lib7)
		{
			bool bResult = false;

			if (lib7 != null && lib7.SupportsTimestamping && lib7.TSACertificate != null)
			{
				// The local time is compared with NotBefore and NotAfter, which X509Certificate2
				// reports in local time as well. A certificate that is not yet valid counts as
				// expired too.
				bResult = DateTime.Now < lib7.TSACertificate.NotBefore ||
						  lib7.TSACertificate.NotAfter < DateTime.Now;
			}

			return bResult;
		}

		/// <summary>
		/// Returns whether the timestamp is a self-signed certificate
		/// </summary>
		/// <param name="lib7">The library to check</param>
		/// <returns>Untrusted self-signed certificate or not</returns>
		internal static bool IsUntrustedSelfSignedTSACertificate(IManagedLibrary7 lib7)
		{
			bool bResult = false;

			if (lib7 != null && lib7.SupportsTimestamping && lib7.TSACertificate != null)
			{
				bResult = APEnvironment.SecurityMgr.IsUntrustedSelfSignedCertificate(lib7.TSACertificate);
			}

			return bResult;
		}

		/// <summary>
		/// In case the TSA Cert is the same like cert, reset the expired flag
		/// </summary>
		/// <param name="cert">Library Signing Certificate</param>
		/// <param name="lib">Library where to reset the StClass Expired flag</param>
		internal static void ResetExpiredFlag(X509Certificate2 cert, IManagedLibrary lib)
		{
			if (lib is IManagedLibrary9 lib9
				&& lib9.HasVerificationState(ESignedLibraryVerificationStates.StClassExpired)
				&& lib9.SupportsTimestamping)
			{
				X509Certificate2 tsaCert = lib9.TSACertificate;
				// Thumbprints are hex strings, so the case-insensitive comparison makes upper- and
				// lower-case forms equal. cert must not be null, otherwise its Thumbprint access
				// throws.
				if (tsaCert != null && tsaCert.Thumbprint.Equals(cert.Thumbprint, StringComparison.InvariantCultureIgnoreCase))
					lib9.SetCertificateExpired(false);
			}
		}

		/// <summary>
		/// Check if the Certificate is usefull to check in case the SignerCertificateVerificationFailed Flag is set
		/// </summary>
		/// <param name="lib9">the library which should get checked</param>
		/// <returns>true if the Signing Certificate should be checked or not</returns>
		internal static bool IsCertificateWorthToCheck (IManagedLibrary9 lib9)
		{
			// Returns true only when the SignerCertificateVerificationFailed bit is clear. lib9
			// must not be null.
			return (ESignedLibraryVerificationStates.SignerCertificateVerificationFailed & lib9.VerificationState) == 0;
		}

		/// <summary>
		/// Determines whether the given library <paramref name="library"/> is a library written in source code.
		/// </summary>
		/// <param name="library">Library to check</param>
		/// <returns>True if the library is a source library, false in any other case</returns>
		internal static bool IsSourceLibrary(IManagedLibrary library)
		{
			return library is IManagedLibrary9 source && !source.IsCompiledLibrary();
		}

		/// <summary>
		/// Determines whether the given library is a library written in source code.
		/// </summary>
		/// <param name="lmi">LibraryManagerItem to check</param>
		/// <returns>True if the library is a source library, false in any other case</returns>
		internal static bool IsSourceLibrary(ILibManItem lmi)
		{
			if (lmi?.FileReference == null)
				return false;

			string stPath = lmi.FileReference.GetAbsolutePath(false);
			if (string.IsNullOrEmpty(stPath))
				return false;

			return !APEnvironment.CompiledLibraryCreator.IsCompiledLibraryPath(stPath);
		}

		/// <summary>
		/// Gets the ForeColor-Brush for the given <paramref name="node"/>.
		/// </summary>
		/// <param name="node">Node to get the ForeColor for.</param>
		/// <returns>The brush or null on error.</returns>
		internal static Brush GetForeColorBrush(TreeTableViewNode node)
		{
			LibManCtrl.LibraryTreeNode libNode = (node.View.GetModelNode(node) as LibManCtrl.LibraryTreeNode);

			LibManCtrl.LibraryInfo libraryInfo = null;
			bool unavailable = false;
			try
			{
				libraryInfo = (libNode != null) ? libNode.GetLibraryInfoSafe() : null;
			}
			catch (LibManException exception)
			{
				if ((ELibManExceptionReason.LibraryUnavailable == exception.Reason))
					unavailable = true;
			}

			// An unavailable library throws from GetLibraryInfoSafe, leaves libraryInfo null, and
			// is drawn in gray below. libNode is not null here, because the exception can only
			// come from the call on a non-null node.
			if(unavailable)
				libNode.RaiseChangedInCaseOfUnavailableLibrary();

			if ((libraryInfo == null) || (libraryInfo.ErrorState == LibManCtrl.LibraryErrorState.Error))
				return new SolidBrush(Color.Gray);

			if(LibManCtrl.LibraryState.Unavailable == libraryInfo.State)
				libNode.RaiseChangedInCaseOfUnavailableLibrary();

			// Each call creates a new SolidBrush, so the caller owns it and has to dispose it.
			return new SolidBrush(libNode.SystemLibrary ? Color.Gray : Color.Black);
		}

		/// <summary>
		/// Gets the referenced managed library of a library manager item or null, if the library manager item is no managed library manager item or no managed library is referenced anymore.
		/// </summary>
		/// <param name="item">LibManItem to get managed library from.</param>
		/// <param name="bVerifiedLib">True if library is certificate verified, otherwise false.</param>
		/// <param name="bIncomplete">True if the library is incomplete, otherwise false.</param>
		/// <returns>Referenced managed library or null.</returns>
		internal static IManagedLibrary GetManagedLibrary(ILibManItem item, out bool bVerifiedLib, out bool bIncomplete)
		{
			IManagedLibrary managedLibrary = null;
			IManagedLibManItem managedItem = item as IManagedLibManItem;
			if (managedItem == null)
			{
				IPlaceholderLibManItem placeholderItem = item as IPlaceholderLibManItem;
				if (placeholderItem == null)
				{
					SynthesizedLibManItem synthesizedItem = item as SynthesizedLibManItem;
					if (synthesizedItem != null)
						managedLibrary = synthesizedItem.ManagedLibrary;
				}
				else
					// default to effective resolution on missing managed library.
					managedLibrary = placeholderItem.EffectiveResolution;
			}
			else
				managedLibrary = managedItem.ManagedLibrary;

			bVerifiedLib = false;
			// A library is treated as verified only if it has a certificate and passes IsVerified;
			// older library interfaces always give false.
			if (managedLibrary is IManagedLibrary6 managedLibV6)
				bVerifiedLib = (managedLibV6.Certificate != null) && managedLibV6.IsVerified();

			// Check for incomplete libraries.
			bIncomplete = (managedLibrary is IManagedLibrary8 managedLibWithIncompleteFlag) && managedLibWithIncompleteFlag.Incomplete;

			return managedLibrary;
		}

		internal static string GetDisplayNameForPlaceholderItem(ILibManItem lmi)
		{
			// Only placeholder items whose name begins with '#' and has at least one more
			// character get a display text. Example: "#Std" with resolution "Std, 3.5 (X)" gives
			// "Std = Std, 3.5 (X)". Every other item gives an empty string.
			if (lmi is IPlaceholderLibManItem && (lmi.Name != null) && (lmi.Name.Length > 1) && (lmi.Name.StartsWith("#")))
			{
				string stEffectiveResolution = null;
				if (((IPlaceholderLibManItem) lmi).EffectiveResolution != null)
					stEffectiveResolution = ((IPlaceholderLibManItem) lmi).EffectiveResolution.DisplayName;
				else if (!string.IsNullOrEmpty(((IPlaceholderLibManItem) lmi).DefaultResolution))
					stEffectiveResolution = ((IPlaceholderLibManItem) lmi).DefaultResolution;
				else
					return lmi.Name;
				return lmi.Name.Substring(1) + " = " + stEffectiveResolution;
			}

			return string.Empty;
		}

		/// <summary>
		/// Checks if the <paramref name="lmi"/> is an unbound placeholder, i.e. no placeholder redirection is defined for it.
		/// </summary>
		/// <param name="lmo">Library manager object instance.</param>
		/// <param name="lmi">Library manager item to check for being an unbound placeholder.</param>
		/// <param name="stEffectiveResolutionDisplayName">Returns the display name of the effective resolution or, if there is none,
		/// of the redirected resolution of the placeholder, otherwise an empty string.</param>
		/// <returns>True, if the <paramref name="lmi"/> is an unbound placeholder.</returns>
		internal static bool IsUnboundPlaceholder(ILibManObject5 lmo, ILibManItem lmi, out string stEffectiveResolutionDisplayName)
		{
			bool bUnbound = false;
			stEffectiveResolutionDisplayName = string.Empty;
			// The item counts as unbound when no resolution exists apart from redirection but an
			// effective or redirected resolution name is still present. lmo must not be null when
			// this branch is reached.
			if (lmi is IPlaceholderLibManItem4 placeholder4 && placeholder4.EffectiveResolutionIgnoreRedirection == null)
			{
				stEffectiveResolutionDisplayName = ((IPlaceholderLibManItem) placeholder4).EffectiveResolution?.DisplayName;
				if (string.IsNullOrEmpty(stEffectiveResolutionDisplayName))
					stEffectiveResolutionDisplayName =
						lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(((IPlaceholderLibManItem)placeholder4).PlaceholderName);
				if (!string.IsNullOrEmpty(stEffectiveResolutionDisplayName))
					bUnbound = true;
			}
			return bUnbound ;
		}

		/// <summary>
		/// Tests for structural equality of <paramref name="left"/> and <paramref name="right"/> dictionaries.
		/// </summary>
		/// <typeparam name="TKey">Type of the hashtable key.</typeparam>
		/// <typeparam name="TValue">Type of the hashtable value.</typeparam>
		/// <param name="left">First hashtable to test.</param>
		/// <param name="right">Second hashtable to test.</param>
		/// <param name="valueComparer">Comparer used for the hashtable value data type.</param>
		/// <returns>True if structural equality holds, otherwise false.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="left"/>, <paramref name="right"/> or <paramref name="valueComparer"/> is null.</exception>
		public static bool EqualsDictionary<TKey, TValue>(Dictionary<TKey,TValue> left, Dictionary<TKey,TValue> right, IEqualityComparer<TValue> valueComparer)
		{
			if (left == null)
				throw new ArgumentNullException("left");

			if (right == null)
				throw new ArgumentNullException("right");

			if (valueComparer == null)
				throw new ArgumentNullException("valueComparer");

			// Optimization if the references are equal
			if (ReferenceEquals(left, right))
				return true;

			// Test the length.
			if (left.Count != right.Count)
				return false;

			// Iterate over the collection and check the value length of all elements
			foreach (KeyValuePair<TKey, TValue> pair in left)
			{
				TValue rightValue;
				// TryGetValue is used instead of ContainsKey plus indexer so that a present key
				// with a default value (for example null) is still compared rather than treated as
				// missing.
				if (!right.TryGetValue(pair.Key, out rightValue))
					return false;

				if (!valueComparer.Equals(pair.Value, rightValue))
					return false;
			}

			// As both dictionaries exhibit the same length, checking the left dictionary for containing all elements of the right dictionary is sufficient.
			foreach (KeyValuePair<TKey, TValue> pair in right)
			{
				if (!left.ContainsKey(pair.Key))
					return false;
			}

			return true;
		}
		internal static Image GetImage(string stIconName)
		{
			// The resource name is built from the fixed namespace prefix, so stIconName must
			// include the file name exactly as embedded, e.g. "Item.ico".
			return Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(
				typeof(Common),"_3S.ElreVia.LibManEditor.Resources." + stIconName).Handle);
		}

		/// <summary>
		/// A collection of <see cref="ILibManItem"/>.
		/// </summary>
		[TypeGuid("{55EF1583-AFDC-4af3-8996-263C58C2FB97}")]
		[StorageVersion("3.3.0.0")]
		public class LibManItemCollection : GenericObject2
		{
			/// <summary>
			/// List of ILibManItem instances. 
			/// </summary>
			[DefaultSerialization("Items")]
			[StorageVersion("3.3.0.0")]
			[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
			public LList<ILibManItem> _itemList = new LList<ILibManItem>();
		
			/// <summary>
			/// Ctor for loading a LibManItemCollection.
			/// </summary>
			public LibManItemCollection()
			{}

			/// <summary>
			/// Creates a new LibManItemCollection given by the parameter.
			/// </summary>
			/// <param name="items">The array for initialize this instance.</param>
			public LibManItemCollection(ILibManItem[] items)
			{
				// A null array makes AddRange throw.
				_itemList.AddRange(items);
			}

			/// <summary>
			/// Returns the Items.
			/// </summary>
			public ILibManItem[] Items
			{
				// A new array is returned on every access, so changing it does not change the
				// collection.
				get {return _itemList.ToArray();}
			}
		}
	}
	
}
