/*
 * Static helpers that gather what a documentation export needs from the language model and project
 * objects. Variables are collected through a signature's base chain, and each base is resolved by
 * looking up its base expression in the precompile context of the signature's project or library.
 * Attributes, doc and comment texts, scope labels, access modifiers and declaration headers are
 * read from signatures and variables. Image helpers write PNG files under a root folder and return
 * forward-slash links relative to it, and GetRelativeImagePath builds a folder path from an
 * object's parent folders. No method keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TargetSettings;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static class DocumentationContributionHelper
	{
		/// <summary>
		/// GetRelativeImagePath reads an object's folder property under GUID_FOLDER_PROPERTY and
		/// passes SV_POU to GetParentObject while it walks up the folders.
		/// </summary>
		internal readonly static Guid GUID_FOLDER_PROPERTY = new Guid("{829a18f2-c514-4f6e-9634-1df173429203}");
		internal readonly static Guid GUID_VISUALPROPERTY = new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");
		internal readonly static Guid SV_POU = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        /// <summary>
        /// Attribute keys holding the normal comment and the documentation comment; GetAttributes
        /// skips them, and GetDoc and GetComment read them.
        /// </summary>
        internal readonly static string Comment = "''NORMAL__COMMENT";
        internal readonly static string Doc = "''DOCU__COMMENT";

		internal const string OBJECTTYPE_GLOBALTEXTLIST = "GlobalTextList";
		internal const string OBJECTTYPE_COMMONTEXTLIST = "TextList";
		internal const string OBJECTTYPE_GLOBALIMAGEPOOL = "GlobalImagePool";
		internal const string OBJECTTYPE_COMMONIMAGEPOOL = "ImagePool";
		internal const string OBJECTTYPE_VISUALIZATION = "Visualization";
		internal const string OBJECTTYPE_DATATYPES = "DataTypes";
		internal const string VISUALIZATIONS = "Visualizations";
		internal const string IMAGEPOOLS = "ImagePools";
		internal const string TEXTLISTS = "TextLists";

		/// <summary>
		/// Returns the first object in the project's enumeration that is a library manager with no
		/// parent object, or Guid.Empty when there is none.
		/// </summary>
		internal static Guid GetPoolLibMan(int nProjectHandle)
		{
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(ILibManObject).IsAssignableFrom(metaObject.ObjectType) && metaObject.ParentObjectGuid == Guid.Empty)
				{
					return guid;
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Looks up the signature named by BaseExpression with a global search in a precompile
		/// scope of the signature's own context. Returns null when the signature, the base
		/// expression or the context is missing; otherwise returns the search result cast to
		/// ISignature2.
		/// </summary>
		public static ISignature2 GetBaseSignature(ISignature2 signature)
		{
            if (signature == null)
            {
                return null;
            }

            if (signature.BaseExpression == null)
            {
                return null;
            }

            IPreCompileContext2 precompileContext = GetPrecompileContextOfSignature(signature);

            if (precompileContext == null)
            {
                return null;
            }

            return (precompileContext.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2).FindSignatureGlobal(signature.BaseExpression) as ISignature2;
		}

        /// <summary>
        /// Project signatures, which have an empty library path, get their context from
        /// FindSignature by object guid. Library signatures use the first IPreCompileContext2
        /// library context whose path matches case-insensitively.
        /// </summary>
        private static IPreCompileContext2 GetPrecompileContextOfSignature(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(signature.LibraryPath))
            {
                APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out IPreCompileContext precompileContext);
                return precompileContext as IPreCompileContext2;
            }
            else
            {
                foreach (IPreCompileContext context in APEnvironment.LanguageModelMgr.LibraryContexts)
                {
                    if (!(context is IPreCompileContext2 precompileContext))
                    {
                        continue;
                    }

                    if (string.Equals(signature.LibraryPath, context.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return precompileContext;
                    }
                }

                return null;
            }
        }

        internal static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// A null signature throws, and a signature that is not ISignature2 yields an empty list.
        /// Otherwise the recursive overload fills a temporary list, whose entries are then added to
        /// the returned one.
        /// </summary>
        internal static IList<VariableInfo> GetAllVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, IDictionary<string, string> namespaces)
		{
			if (signature == null)
			{
				throw new System.ArgumentNullException("signature");
			}

			IList<VariableInfo> lstVariables = new LList<VariableInfo>();
            
            if (signature is ISignature2 signature2)
			{
				LList<VariableInfo> lstWithInheritedVariables = new LList<VariableInfo>();
				GetAllVariables(signature2, lstWithInheritedVariables, null, namespaces);
				foreach (VariableInfo singleInfo in lstWithInheritedVariables)
				{
					lstVariables.Add(singleInfo);
				}
			}
 
			return lstVariables;
		}

		/// <summary>
		/// Recurses into the base before adding this signature's variables, so the list runs from
		/// the deepest base to the signature itself. Example: C extends B, which extends A. The
		/// call on C recurses with B's name, and B recurses with A's name. A's variables are added
		/// tagged A, then B's tagged B, then C's with the caller's value, null at the top.
		/// </summary>
		internal static void GetAllVariables(ISignature2 signature, IList<VariableInfo> listToFill, string stInheritedFrom, IDictionary<string, string> namespaces)
		{
			ISignature2 signatureBase = GetBaseSignature(signature);

			string stNamespace = string.Empty;

			if (signatureBase != null)
			{
				GetAllVariables(signatureBase, listToFill, signatureBase.OrgName, namespaces);						
			}

			// The key is the signature's library path in lower case, so the map needs lowercased
			// library paths as keys to match.
			namespaces.TryGetValue(signature.LibraryPath.ToLowerInvariant(), out stNamespace);
			foreach (IVariable singleVariable in signature.All)
			{
				listToFill.Add(new VariableInfo(singleVariable, stInheritedFrom, stNamespace));
			}
		}

		/// <summary>
		/// Copies every attribute into a name-keyed map except the normal and documentation
		/// comments. The overloads below list only attribute names and fetch each value by name.
		/// </summary>
		internal static IDictionary<string, DocumentationAttribute> GetAttributes(IVisualInterfaceVariable4 variable)
		{
			IDictionary<string, DocumentationAttribute> docAttributes = new LDictionary<string, DocumentationAttribute>();
			foreach (KeyValuePair<string, string> pair in variable.Attributes)
			{
				if (pair.Key == Comment || pair.Key == Doc)
				{
					continue;
				}
				DocumentationAttribute docAttribute = new DocumentationAttribute(pair.Key, pair.Value);
				docAttributes.Add(pair.Key, docAttribute);
			}


			return docAttributes;
		}

		internal static IDictionary<string, DocumentationAttribute> GetAttributes(IVariable variable)
		{
			IDictionary<string, DocumentationAttribute> docAttributes = new LDictionary<string, DocumentationAttribute>();
			foreach (string stAttribute in variable.Attributes)
			{
				string stValue = variable.GetAttributeValue(stAttribute);
				if (stAttribute == Comment || stAttribute == Doc)
				{
					continue;
				}
				DocumentationAttribute docAttribute = new DocumentationAttribute(stAttribute, stValue);
				docAttributes.Add(stAttribute, docAttribute);
			}


			return docAttributes;
		}

        internal static IDictionary<string, DocumentationAttribute> GetAttributes(ISignature signature)
		{
			IDictionary<string, DocumentationAttribute> docAttributes = new LDictionary<string, DocumentationAttribute>();
			foreach (string stAttribute in signature.Attributes)
			{
				string stValue = signature.GetAttributeValue(stAttribute);
				if (stAttribute == Comment || stAttribute == Doc)
				{
					continue;
				}
				DocumentationAttribute docAttribute = new DocumentationAttribute(stAttribute, stValue);
				docAttributes.Add(stAttribute, docAttribute);
			}

			return docAttributes;
		}

		/// <summary>
		/// Output and VarInOut both become inOut; any operator kind not tested here gives an empty
		/// list.
		/// </summary>
		internal static IList<string> GetScope(PELTELOR.ElreVia.Core.LanguageModel.Operator optType)
		{
			IList<string> lstScope = new LList<string>();
			if (optType == Operator.Input)
			{
				lstScope.Add("input");
			}
			else if (optType == Operator.Output || optType == Operator.VarInOut)
			{
				lstScope.Add("inOut");
			}
			else if (optType == Operator.Local)
			{
				lstScope.Add("local");
			}
			return lstScope;
		}

		/// <summary>
		/// Adds one label per matching flag in a fixed order, with return first when bReturn is
		/// set; a constant input gives constant, then input. RetainPersist or Hold give persistent,
		/// and Retain adds retain on its own, so a variable with both RetainPersist and Retain gets
		/// both labels.
		/// </summary>
		internal static IList<string> GetScope(PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, bool bReturn)
		{
			IList<string> lstScope = new LList<string>();
			if (bReturn)
			{
				lstScope.Add("return");
			}

			if (variable.GetFlag(VarFlag.Constant))
			{
				lstScope.Add("constant");
			}

			if (variable.GetFlag(VarFlag.External))
			{
				lstScope.Add("external");
			}

			if (variable.GetFlag(VarFlag.Inout))
			{
				lstScope.Add("inOut");
			}

			if (variable.GetFlag(VarFlag.Input))
			{
				lstScope.Add("input");
			}

			if (variable.GetFlag(VarFlag.Local))
			{
				lstScope.Add("local");
			}

			if (variable.GetFlag(VarFlag.Output))
			{
				lstScope.Add("output");
			}

			if (variable.GetFlag(VarFlag.RetainPersist) || variable.GetFlag(VarFlag.Hold))
			{
				lstScope.Add("persistent");
			}
			if (variable.GetFlag(VarFlag.Retain))
			{
				lstScope.Add("retain");
			}

			if (variable.GetFlag(VarFlag.Temp))
			{
				lstScope.Add("temp");
			}

			if (variable.GetFlag(VarFlag.IsInterfaceVariable))
			{
				lstScope.Add("access");
			}

			if (variable.GetFlag(VarFlag.Global))
			{
				lstScope.Add("global");
			}

			if (variable.GetFlag(VarFlag.Static))
			{
				lstScope.Add("static");
			}

			return lstScope;
		}

		internal static string SaveImage(IImagePoolItem3 singleItem, string stListname, string path, string rootPath)
		{
			// Item 5 of list Pool is saved as Pool_5.png.
			string stFilename = string.Format("{0}_{1}", stListname, singleItem.ID);
			return SaveImage(singleItem.ImageInfo.Image, stFilename, path, rootPath);
		}

		/// <summary>
		/// With rootPath C:\out, path img\pool and name Pool_5, the file is written to
		/// C:\out\img\pool\Pool_5.png and the result is img/pool/Pool_5.png. With an empty path the
		/// file goes straight into rootPath and the result is Pool_5.png. A null rootPath makes a
		/// non-empty path stand alone.
		/// </summary>
		internal static string SaveImage(System.Drawing.Image image, string stName, string path, string rootPath)
		{
			string stFullPath = "";
			if (string.IsNullOrEmpty(path))
			{
				stFullPath = rootPath;

            }
			else
			{
                if (rootPath != null)
                {
                    stFullPath = string.Format("{0}\\{1}", rootPath, path);
                }
                else
                {
                    stFullPath = path;
                }
			}
			if (!System.IO.Directory.Exists(stFullPath))
				System.IO.Directory.CreateDirectory(stFullPath);
			
			stFullPath = string.Format("{0}\\{1}.png", stFullPath, stName);
			image.Save(stFullPath, System.Drawing.Imaging.ImageFormat.Png);
			string stLinkPath;
			if (string.IsNullOrEmpty(path))
			{
				stLinkPath = string.Format("{0}.png", stName);
			}
			else
			{
				stLinkPath = path;
				stLinkPath = stLinkPath.Replace('\\', '/');
				stLinkPath = string.Format("{0}/{1}.png", stLinkPath, stName);
			}
			return stLinkPath;
		}

		/// <summary>
		/// Returns the full text for text-based declaration objects and null for any other kind;
		/// GetSTImplementation does the same for ST implementations.
		/// </summary>
		internal static string GetSTDeclaration(IVarDeclObject implObj)
		{
			if (implObj is ITextVarDeclObject)
			{	
				return (implObj as ITextVarDeclObject).TextDocument.Text.ToString();
            }
            return null;
		}

		internal static string GetSTImplementation(IImplementationObject implObj)
		{
			if (implObj is ISTImplementationObject)
			{
				return (implObj as ISTImplementationObject).TextDocument.Text.ToString();
            }
            return null;
		}

		/// <summary>
		/// Labels come in the order Final, Internal, Protected, Private, and a signature with none
		/// of these flags gives an empty list.
		/// </summary>
		internal static IList<string> GetAccessModifiers(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			Debug.Assert(signature != null);
			IList<string> lstAccessModifiers = new LList<string>();

			if (signature.GetFlag(SignatureFlag.Final))
			{
				lstAccessModifiers.Add("Final");
			}

			if (signature.GetFlag(SignatureFlag.Internal))
			{
				lstAccessModifiers.Add("Internal");
			}

			if (signature.GetFlag(SignatureFlag.Protected))
			{
				lstAccessModifiers.Add("Protected");
			}

			if (signature.GetFlag(SignatureFlag.Private))
			{
				lstAccessModifiers.Add("Private");
			}

			return lstAccessModifiers;
		}

		/// <summary>
		/// Parses the base expression text to split class and namespace. A system scope expression
		/// becomes its base name with namespace __SYSTEM. A component access X.Y becomes class Y
		/// with namespace X. Anything else is kept whole as a simple type. Returns null when there
		/// is no base.
		/// </summary>
		internal static ITypeNodeVisu GetExtends(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			Debug.Assert(signature != null);

			if (signature is ISignature2 && (signature as ISignature2).BaseExpression != null)
			{
				string stExtendedPath = (signature as ISignature2).BaseExpression.ToString();
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExtendedPath, false, false, false, false);
				Debug.Assert(scanner != null);

				IParser2 parser = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2);

				Debug.Assert(parser != null);

				IExpression expParent = parser.ParseExpression();

				if (expParent is ISystemScopeExpression)
				{
					return new TypeSimpleWithNamespaceVisu((expParent as ISystemScopeExpression).Base.ToString(), "__SYSTEM", stExtendedPath);
				}
				else if (expParent is ICompoAccessExpression)
				{
					ICompoAccessExpression expCompo = (expParent as ICompoAccessExpression);
					return new TypeSimpleWithNamespaceVisu(expCompo.Right.ToString(), expCompo.Left.ToString(), stExtendedPath);
				}
				else
				{
					return new TypeSimpleVisu(stExtendedPath);
				}
			}
            return null;
		}

		/// <summary>
		/// When a return type is given, the header is built from the arguments alone, varDeclObj is
		/// ignored, and the type and modifiers are upper-cased. Type method, modifiers Protected
		/// and Final, name Foo and return INT give METHOD PROTECTED FINAL Foo : INT; with no
		/// modifiers the result is METHOD Foo : INT. Otherwise the result is the header text of a
		/// text declaration, or an empty string.
		/// </summary>
		internal static string GetObjectDeclarationString(IVarDeclObject varDeclObj, string stObjectType = null, List<string> accessModifiers = null, string stObjectName = null, string stReturnType = null)
        {
			string stDeclaration = string.Empty;

			ITextVarDeclObject textVarDecl = varDeclObj as ITextVarDeclObject;

			if (!string.IsNullOrEmpty(stReturnType))
			{
                Debug.Assert(stObjectType != null);
                Debug.Assert(stObjectName != null);

                string stModifiers = string.Empty;
				if (accessModifiers != null)
				{
					stModifiers = string.Join(" ", accessModifiers);
				}
				if (string.IsNullOrWhiteSpace(stModifiers))
				{
					return string.Format("{0} {1} : {2}", stObjectType.ToUpperInvariant(), stObjectName, stReturnType);
				}
				else
				{
					return string.Format("{0} {1} {2} : {3}", stObjectType.ToUpperInvariant(), stModifiers.ToUpperInvariant(), stObjectName, stReturnType);
				}				
			}

			if (textVarDecl != null)
			{
				DeclarationModel model = new DeclarationModel();
				stDeclaration = model.GetHeaderText(((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)varDeclObj).TextDocument);
			}

			return stDeclaration;
		}

		/// <summary>
		/// Returns an empty string when the attribute is absent; the overloads below do the same
		/// for variables and for the normal comment.
		/// </summary>
		internal static string GetDoc(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			if (signature.HasAttribute(DocumentationContributionHelper.Doc))
			{
				return signature.GetAttributeValue(DocumentationContributionHelper.Doc);
			}
			return string.Empty;
		}

		internal static string GetDoc(PELTELOR.ElreVia.Core.LanguageModel.IVariable variable)
		{
			if (variable.HasAttribute(DocumentationContributionHelper.Doc))
			{
				return variable.GetAttributeValue(DocumentationContributionHelper.Doc);
			}
			return string.Empty;
		}

		internal static string GetComment(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature)
		{
			if (signature.HasAttribute(DocumentationContributionHelper.Comment))
			{
				return signature.GetAttributeValue(DocumentationContributionHelper.Comment);
			}
			return string.Empty;
		}

		/// <summary>
		/// Walks up the folder parents, putting each parent's name in front, so an object in folder
		/// Sub inside folder Top yields Top\Sub. The walk stops at the first missing folder
		/// property or empty parent guid, and a null object gives an empty string.
		/// </summary>
		internal static string GetRelativeImagePath(IMetaObject meta)
		{
			if (meta == null)
			{
				return string.Empty;
			}
			string path = string.Empty;
			// Any exception while reading properties or stubs ends the walk, and the path built so
			// far is returned.
			try
			{
				ISVFoldersProperty folder = meta.GetProperty(GUID_FOLDER_PROPERTY) as ISVFoldersProperty;
				while (folder != null)
				{
					Guid parentGuid = folder.GetParentObject(SV_POU);
					if (parentGuid == Guid.Empty)
					{
						break;
					}
					IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(meta.ProjectHandle, parentGuid);
					if (path == string.Empty)
					{
						path = parentStub.Name;
					}
					else
					{
						path = Path.Combine(parentStub.Name, path);
					}
					folder = parentStub.GetProperty(GUID_FOLDER_PROPERTY) as ISVFoldersProperty;
				}
				if (path != string.Empty)
				{
					// Each character that Path reports as invalid is replaced by an underscore.
					foreach (char invalidChar in Path.GetInvalidPathChars())
					{
						path = path.Replace(invalidChar.ToString(), "_");
                    }
				}
			}
			catch
			{
			}
			return path;
        }
	}
}
