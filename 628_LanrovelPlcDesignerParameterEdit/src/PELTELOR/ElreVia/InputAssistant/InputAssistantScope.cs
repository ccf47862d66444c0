/*
 * Answers lookups for an input assistant working on one project object: it resolves type names to
 * signatures, signatures to project handles, structured-view nodes and icons, and lists variables
 * and sub-signatures. Inialize must run first. It wraps every precompile context the language
 * model reports, indexes library contexts by upper-cased library path and builds a LibraryScope
 * for each library item. The lookup methods then read those tables and memoize their own results
 * in dictionaries keyed by library path, item id or guid tuples. No cache is ever cleared, so an
 * instance reflects the project state at the time it was built and as its results were first
 * computed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

using Lanrovel.PlcDesigner.ParameterEditor.Plugin;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
	/// <summary>
	/// Both constructors delegate to Inialize; the handle, object guid and application guid list
	/// are fixed from then on, and every cached answer is computed relative to them.
	/// </summary>
	public class InputAssistantScope
	{
		private int _nProjectHandle = -1;
		private Guid _objectGuid = Guid.Empty;
		private readonly LDictionary<string, LibraryScope> _htLibScopes = new LDictionary<string, LibraryScope>();
		/// <summary>
		/// Sub-signature lists are keyed by the signature's PrecompileId and the application guid,
		/// not by object guid.
		/// </summary>
		private readonly LDictionary<Tuple<int, Guid>, List<ISignature>> _htSubSignatures = new LDictionary<Tuple<int, Guid>, List<ISignature>>();
		/// <summary>
		/// Variable arrays are keyed by the project id from the library path, the object guid and
		/// the application guid.
		/// </summary>
		private readonly LDictionary<Tuple<int, Guid, Guid>, IVariable2[]> _htAllVariables = new LDictionary<Tuple<int, Guid, Guid>, IVariable2[]>();

		private readonly LDictionary<string, int> _htProjectHandles = new LDictionary<string, int>();
		/// <summary>
		/// Keys come from Common.GetKey over the type text and the context, so one type name can
		/// map to different signatures in different contexts.
		/// </summary>
		private readonly LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>> _htSignatures = new LDictionary<string, KeyValuePair<ISignature, IPreCompileContext>>();
		private readonly LDictionary<long, string> _htResolvedLibraries = new LDictionary<long, string>();
		/// <summary>
		/// Memoized results of ILibManItem.GetDependencies, keyed by the item instance.
		/// </summary>
		private readonly LDictionary<ILibManItem, ILibManItem[]> _htLibDependencies = new LDictionary<ILibManItem, ILibManItem[]>();
		//<project name, precompile context for this project>
		private readonly Dictionary<string, IPreCompileContext> _htPccLibs = new Dictionary<string, IPreCompileContext>();

		/// <summary>
		/// Replaced in Inialize by the list passed in, which is null when the two-argument
		/// constructor is used.
		/// </summary>
		private IList<Guid> _liAppGuids = new LList<Guid>();
		/// <summary>
		/// Caches only the devices view for each project handle; the POU view is fetched anew on
		/// every GetSVNode call.
		/// </summary>
		private Dictionary<int, IStructuredView> _structuredViews = new Dictionary<int, IStructuredView>();
		private LDictionary<IPreCompileContext, IAPreCompileContext> _htRelevantPccs;
		private LDictionary<IPreCompileContext, IAPreCompileContext> _htAllPccs;
		private LDictionary<string, ILibManItem> _htLibManItems;

		public int ProjectHandle { get { return _nProjectHandle; } }
		public Guid ObjectGuid { get { return _objectGuid; } }
		public IList<Guid> AppGuids { get { return _liAppGuids; } }
		public LDictionary<IPreCompileContext, IAPreCompileContext> RelevantPreCompileContexts { get { return _htRelevantPccs; } }
		public LDictionary<IPreCompileContext, IAPreCompileContext> AllPreCompileContexts { get { return _htAllPccs; } }

		public InputAssistantScope(int nProjectHandle, Guid objectGuid)
		{
			Inialize(nProjectHandle, objectGuid, null);
		}

		public InputAssistantScope(int nProjectHandle, Guid objectGuid, IList<Guid> appGuids)
		{
			Inialize(nProjectHandle, objectGuid, appGuids);
		}

		/// <summary>
		/// The handle, guid and application list are assigned before the two helper calls because
		/// both receive this instance.
		/// </summary>
		internal void Inialize(int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_liAppGuids = liAppGuids;

			// Both tables built here are kept for the instance's lifetime; the library items drive
			// the scope construction at the end.
			_htRelevantPccs = InputAssistantDialog.GetPreCompileContexs(this);
			_htLibManItems = Common.GetLibManItems(this, true);

			// Each returned context gets exactly one IAPreCompileContext wrapper, so a context
			// listed twice still maps to a single entry.
			IPreCompileContext[] appPccs = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
			_htAllPccs = new LDictionary<IPreCompileContext, IAPreCompileContext>();
			foreach (IPreCompileContext pcc in appPccs)
			{
				if (!_htAllPccs.ContainsKey(pcc))
				{
					_htAllPccs[pcc] = new IAPreCompileContext(pcc);
				}

				// Upper-casing makes the path key case-insensitive; application contexts with an
				// empty path are not indexed.
				string stLibraryPath = pcc.LibraryPath.ToUpperInvariant();
				if (!string.IsNullOrEmpty(stLibraryPath))
				{
					if (!_htPccLibs.ContainsKey(stLibraryPath) == true)
					{
						_htPccLibs.Add(stLibraryPath, pcc);
					}
				}
			}

			// Shared scratch table, cleared before each new LibraryScope so that duplicate
			// tracking starts fresh for every top-level library.
			LDictionary<string, object> htDuplicates = new LDictionary<string, object>();
			foreach (string stProjectHandle in _htLibManItems.Keys)
			{
				if (!_htLibScopes.ContainsKey(stProjectHandle))
				{
					htDuplicates.Clear();
					// The scope is keyed by the same string as the library item; FindLibraryScope
					// and FindSignature later look it up by an upper-cased library path.
					LibraryScope objLibScope = new LibraryScope(_htLibManItems[stProjectHandle], this, htDuplicates);

					// Scopes that end up without a precompile context are dropped and are
					// invisible to every later lookup.
					if (objLibScope.PCC != null)
					{
						_htLibScopes.Add(stProjectHandle, objLibScope);
					}
				}
			}
		}

		#region Pcc

		/// <summary>
		/// The table stores upper-cased paths, and this lookup does not convert its argument, so
		/// callers must pass an upper-cased path or get null.
		/// </summary>
		public IPreCompileContext GetPCCByLibraryPath(string stLibraryPath)
		{
			if (_htPccLibs.ContainsKey(stLibraryPath) == true)
			{
				return _htPccLibs[stLibraryPath];
			}
			return null;
		}
		#endregion


		/// <summary>
		/// Calls GetDependencies on an item only once; later calls return the same array instance.
		/// </summary>
		public ILibManItem[] GetDependencies(ILibManItem libManItem)
		{
			if (_htLibDependencies.ContainsKey(libManItem) == true)
			{
				return _htLibDependencies[libManItem];
			}
			ILibManItem[] aLibManItem = libManItem.GetDependencies();
			_htLibDependencies[libManItem] = aLibManItem;
			return aLibManItem;
		}




		#region SV
		/// <summary>
		/// Signatures with the show-toplevel attribute get detached nodes built from their own
		/// names and guids, optionally under a parent node built the same way, without consulting
		/// any project view. Otherwise the node is looked up in the signature's project, first by
		/// object guid and then by message guid; -1 from GetProjectHandle yields null.
		/// </summary>
		public ISVNode GetSVNode(ISignature signature, ISignature signParent)
		{
			Debug.Assert(signature != null);

			ISVNode node = null;
			if (signature.HasAttribute("show-toplevel"))
			{
				ISVNode nodeParent = null;
				if (signParent != null)
				{
					nodeParent = new SVNode(signParent.OrgName, signParent.ObjectGuid, null);
				}

				node = new SVNode(signature.OrgName, signature.ObjectGuid, nodeParent as SVNode);
			}
			else
			{
				int nProjectHandle = GetProjectHandle(signature);
				if (nProjectHandle == -1)
				{
					return null;
				}

				node = GetSVNode(nProjectHandle, signature.ObjectGuid);
				if (node == null)
				{
					node = GetSVNode(nProjectHandle, signature.MessageGuid);
				}
			}
			return node;
		}


		/// <summary>
		/// Prefers a node that lives under a folder: it checks the devices view first and returns
		/// the node if any ancestor is a folder, then does the same in the POU view. If neither
		/// node has a folder ancestor, the devices node wins over the POU node, and null means the
		/// guid is absent from both views.
		/// </summary>
		private ISVNode GetSVNode(int nProjectHandle, Guid objectGuid)
		{
			IStructuredView structuredView = null;
			if (_structuredViews.ContainsKey(nProjectHandle))
			{
				structuredView = _structuredViews[nProjectHandle];
			}
			else
			{
				structuredView = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVDEVICES);

				_structuredViews.Add(nProjectHandle, structuredView);
			}
			Debug.Assert(structuredView != null);
			ISVNode nodeResult = structuredView.GetNode(objectGuid);
			if (nodeResult != null)
			{
				ISVNode nodeCurrent = nodeResult;
				while ((nodeCurrent = nodeCurrent.Parent) != null)
				{
					if (nodeCurrent.IsFolder == true)
					{
						return nodeResult;
					}
				}
			}

			structuredView = APEnvironment.ObjectMgr.GetStructuredView(nProjectHandle, Common.GUID_SVPOUS);

			Debug.Assert(structuredView != null);
			ISVNode nodeResultToplevels = structuredView.GetNode(objectGuid);
			if (nodeResultToplevels != null)
			{
				ISVNode nodeCurrent = nodeResultToplevels;
				while ((nodeCurrent = nodeCurrent.Parent) != null)
				{
					if (nodeCurrent.IsFolder == true)
					{
						return nodeResultToplevels;
					}
				}
			}
			return nodeResult ?? nodeResultToplevels;
		}


		public Icon GetIcon(ISignature sign)
		{
			return GetIcon(GetProjectHandle(sign), sign.ObjectGuid);
		}

		public Icon GetIcon(ISVNode svNode)
		{
			return GetIcon(svNode.ProjectHandle, svNode.ObjectGuid);
		}

		/// <summary>
		/// Null is returned both for a missing object and for any exception raised while fetching
		/// the stub or icon. The second GetIconForObject call, with the flag set to true, is tried
		/// only when the first returns null.
		/// </summary>
		private Icon GetIcon(int nProjectHandle, Guid objectGuid)
		{
			try
			{
				if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid) == false)
				{
					return null;
				}
				IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				Debug.Assert(obj != null);
				Icon icon = APEnvironment.Engine.Frame.GetIconForObject(obj, false);
				if (icon == null)
				{
					icon = APEnvironment.Engine.Frame.GetIconForObject(obj, true);
				}
				return icon;
			}
			catch
			{
				return null;
			}
		}
		#endregion


		/// <summary>
		/// Results are cached per library path, including -1 for paths that match no project. An
		/// empty library path means the primary project. Otherwise the path is matched
		/// case-insensitively against project ids, and if several projects match, the last one in
		/// enumeration order wins.
		/// </summary>
		public int GetProjectHandle(ISignature sign)
		{
			if (sign == null)
			{
				throw new ArgumentNullException("sign");
			}

			if (_htProjectHandles.ContainsKey(sign.LibraryPath))
			{
				return _htProjectHandles[sign.LibraryPath];
			}

			int nProjectHandle = -1;
			string stLibraryPath = sign.LibraryPath;
			if (string.IsNullOrEmpty(stLibraryPath) == true)
			{
				nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			else
			{
				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					if (string.Compare(project.Id, stLibraryPath, StringComparison.OrdinalIgnoreCase) == 0)
					{
						nProjectHandle = project.Handle;
					}
				}
			}

			_htProjectHandles[stLibraryPath] = nProjectHandle;

			return nProjectHandle;
		}


		#region SIG
		/// <summary>
		/// Searches the wrapped application and library contexts in dictionary order and returns
		/// the first hit; only when none knows the guid does it fall back to the language model
		/// manager's global search.
		/// </summary>
		public ISignature GetSignature(Guid objectGuid)
		{
			// _htAllPccs contains AppPccs + LibPccs 
			foreach (IAPreCompileContext pcc in _htAllPccs.Values)
			{
				ISignature sig = pcc.PCC.GetSignature(objectGuid);
				if (sig != null)
				{
					return sig;
				}
			}

			IPreCompileContext pccSignature;
			return APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out pccSignature);
		}

		/// <summary>
		/// True when both signatures are ISignature2 and either share an object guid, or the base
		/// chain of current's parent reaches param's parent. The first base step goes through
		/// PreCompileService with the context's application guid, and later steps go through
		/// LanguageModelMgr. A param without a parent guid is never inherited unless the guids
		/// match.
		/// </summary>
		public bool IsInherited(IPreCompileContext pcc ,ISignature signatureParam, ISignature signCurrentParam)
		{
			if (signatureParam != null && signCurrentParam != null)
			{
				if (signatureParam is ISignature2 signParam && signCurrentParam is ISignature2 signCurrent)
				{
					if (signCurrentParam.ObjectGuid == signatureParam.ObjectGuid)
					{
						return true;
					}

					if (signParam.ParentObjectGuid != Guid.Empty)
					{
						signParam = this.GetSignature(signParam.ParentObjectGuid) as ISignature2;
						// Current is lifted to its parent only when it has one, so a top-level
						// current walks its own base chain.
						if (signCurrent.ParentObjectGuid != Guid.Empty)
						{
						  signCurrent = this.GetSignature(signCurrent.ParentObjectGuid) as ISignature2;
						}

						for (ISignature2 signParent = APEnvironment.LMServiceProvider.PreCompileService.GetBaseSignature(signCurrent, pcc.ApplicationGuid); signParent != null; signParent = APEnvironment.LanguageModelMgr.GetBaseSignature(signParent) as ISignature2)
						{
							if (signParent.ObjectGuid == signParam.ObjectGuid)
							{
								return true;
							}
						}
					}
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks run from cheapest to costliest: the same object, current being a direct child of
		/// signature, or both being children of one non-empty parent. The inheritance walk runs
		/// only when bWithChilds is set.
		/// </summary>
		public bool IsTopLevel(IPreCompileContext pcc, ISignature signature, ISignature signCurrent, bool bWithChilds)
		{
			if (signature != null && signCurrent != null)
			{
				if (signCurrent.ObjectGuid == signature.ObjectGuid)
				{
					return true;
				}

				if (signCurrent.ParentObjectGuid == signature.ObjectGuid)
				{
					return true;
				}

				if (signCurrent.ParentObjectGuid != Guid.Empty && signCurrent.ParentObjectGuid == signature.ParentObjectGuid)
				{
					return true;
				}

				if (bWithChilds == true)
				{
					return IsInherited(pcc ,signature, signCurrent);
				}
			}
			return false;
		}


		/// <summary>
		/// Caches the language model's answer, including a null result; the ContainsKey guard keeps
		/// Add from seeing a duplicate key.
		/// </summary>
		public IVariable2[] GetAllVariables(ISignature sign, Guid guidApplication)
		{
			Tuple<int, Guid, Guid> key = Tuple.Create(PreCompileContextWalker.GetProjectByLibraryId(sign.LibraryPath), sign.ObjectGuid, guidApplication);
			if (_htAllVariables.ContainsKey(key))
			{
				return _htAllVariables[key];
			}

			IVariable2[] aVariable = APEnvironment.LanguageModelMgr.GetAllVariables(sign as ISignature2, guidApplication);

			_htAllVariables.Add(key, aVariable);
			return aVariable;
		}

		/// <summary>
		/// Reference, pointer and array types are unwrapped to their base while the base is an
		/// array, pointer or user type, so POINTER TO ARRAY OF MyType goes Pointer, Array, UserType
		/// before the lookup. Any other base yields null. For user types, pccFound is overwritten
		/// with the context where the signature was actually found.
		/// </summary>
		public ISignature FindSignature(IPreCompileContext pcc, IType type, out IPreCompileContext pccFound)
		{
			pccFound = pcc;

			switch (type.Class)
			{
				case TypeClass.UserType:
					{
						IUserdefType2 userType = type as IUserdefType2;

						string stUdt = userType.ToString();

						string key = Common.GetKey(stUdt, pcc);
						if (_htSignatures.ContainsKey(key))
						{
							KeyValuePair<ISignature, IPreCompileContext> pair = _htSignatures[key];
							pccFound = pair.Value;
							return pair.Key;
						}
						// A cache miss falls through to name resolution; failed lookups are not
						// cached and are retried on every call.
						ISignature signResult = FindSignature(pcc, stUdt, userType, out pccFound);
						if (signResult != null && pccFound != null)
						{
							// Resolving recurses on the alias's single member type, so the outer
							// key caches the final target while the inner type gets its own cache
							// entry.
							if (signResult.GetFlag(SignatureFlag.AliasOfAlias))
							{
								// Alias types which indirectly refer to another user type:
								// resolve the aliased type.
								IVariable[] aVariable = signResult.All;
								if (aVariable != null && aVariable.Length == 1)
								{
									if (aVariable[0].Type != null)
									{
										if (aVariable[0].Type.Class == TypeClass.UserType)
										{
											signResult = FindSignature(pcc, aVariable[0].Type, out pccFound);
										}
									}
								}
							}
						}

						if (signResult != null)
						{
							_htSignatures[key] = new KeyValuePair<ISignature, IPreCompileContext>(signResult, pccFound);
						}
						return signResult;
					}

				case TypeClass.Reference:
					{
						IReferenceType referenceType = type as IReferenceType;
						switch (referenceType.Base.Class)
						{
							case TypeClass.Array:
							case TypeClass.Pointer:
							case TypeClass.UserType:
								return FindSignature(pcc, referenceType.Base, out pccFound);
						}
						return null;
					}


				case TypeClass.Pointer:
					{
						IPointerType pointerType = type as IPointerType;
						switch (pointerType.Base.Class)
						{
							case TypeClass.Array:
							case TypeClass.Pointer:
							case TypeClass.UserType:
								return FindSignature(pcc, pointerType.Base, out pccFound);
						}
						return null;
					}

				case TypeClass.Array:
					{
						IArrayType arrayType = type as IArrayType;
						switch (arrayType.Base.Class)
						{
							case TypeClass.Array:
							case TypeClass.Pointer:
							case TypeClass.UserType:
								return FindSignature(pcc, arrayType.Base, out pccFound);
						}
						return null;
					}
			}

			return null;
		}

		/// <summary>
		/// Application contexts, whose library path is empty, search all top-level scopes for a
		/// matching namespace. A library context first finds its own scope and then a namespace
		/// reachable from it. The namespace is expected upper-cased, as the callers pass it.
		/// </summary>
		private LibraryScope FindLibraryScope(IPreCompileContext pcc, string stNamespace)
		{
			if (string.IsNullOrEmpty(pcc.LibraryPath))
			{
				foreach (LibraryScope libscope in _htLibScopes.Values)
				{
					if (libscope.Namespace == stNamespace)
					{
						return libscope;
					}
				}
			}
			else
			{
				LibraryScope ls = null;
				_htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out ls);
				if (ls != null)
				{
					return ls.GetLibScopeByNamespace(stNamespace) as LibraryScope;
				}
			}
			return null;
		}

		/// <summary>
		/// Dotted names are resolved through library namespaces; plain names are resolved in the
		/// given context first and then elsewhere.
		/// </summary>
		private ISignature FindSignature(IPreCompileContext pcc, string stType, IUserdefType2 typeUdt, out IPreCompileContext pccFound)
		{
			pccFound = null;
			if (stType.Contains("."))
			{
				string[] sa = stType.Split(new char[] { '.' });
				if (sa.Length == 0)
				{
					return null;
				}
				if (sa.Length == 1)
				{
					stType = sa[0];
				}
				else if (sa.Length > 1)
				{
					// For "LibA.Sub.MyType" the segments are LibA, Sub and MyType: the scope for
					// LIBA is found, SUB is descended into, and MyType is looked up there.
					LibraryScope scope = this.FindLibraryScope(pcc, sa[0].ToUpperInvariant());
					if (scope == null)
					{
						return null;
					}
					// An unknown middle segment stops the descent instead of failing, so the last
					// segment is searched in the deepest scope matched so far.
					for (int i = 1; i < sa.Length - 1; i++)
					{
						LibraryScope sc = scope.GetLibScopeByNamespace(sa[i].ToUpperInvariant()) as LibraryScope;
						if (sc == null)
						{
							break;
						}
						scope = sc;
					}
					return scope.FindSignature(sa[sa.Length - 1], out pccFound);
				}
			}
			
			// cases:
			//   1. current library
			//   2. signature is in another precompile context
			if (string.IsNullOrEmpty(pcc.LibraryPath))
			{
				ISignature sign = pcc.GetSignature(stType);
				if (sign != null)
				{
					pccFound = pcc;
					return sign;
				}

				// The order of the fallback search follows the dictionary's key order, so with
				// duplicate names the first context enumerated wins.
				foreach (IPreCompileContext preCompileContext in _htAllPccs.Keys)
				{
					if (preCompileContext != pcc)
					{
						sign = preCompileContext.GetSignature(stType);
						if (sign != null)
						{
							pccFound = preCompileContext;
							return sign;
						}
					}
				}
			}
			else
			{
				// A library context whose scope was dropped or never built returns null without
				// any fallback.
				LibraryScope scope = null;
				_htLibScopes.TryGetValue(pcc.LibraryPath.ToUpperInvariant(), out scope);
				if (scope != null)
				{
					ISignature sign = scope.FindSignature(stType, out pccFound);
					if (sign == null)
					{
						// On a miss, the search moves to every application context (non-empty
						// application guid, no library path) through the type-based overload,
						// which also reads and fills the signature cache.
						foreach (IPreCompileContext foreachPCC in  _htAllPccs.Keys)
						{
							if (foreachPCC.ApplicationGuid != Guid.Empty && string.IsNullOrEmpty(foreachPCC.LibraryPath))
							{
								ISignature signAll = this.FindSignature(foreachPCC, typeUdt, out pccFound);

								if (signAll != null)
								{
									return signAll;
								}
							}
						}
					}
					return sign;
				}
			}
			return null;
		}

		#endregion

		#region Misc

		/// <summary>
		/// Compares the upper-cased resolved name of each library item with the upper-cased library
		/// path of the context. When no item matches, a debug assert fires and an empty string is
		/// returned.
		/// </summary>
		public string GetNamespaceOfLibrary(IPreCompileContext pccLib)
		{
			foreach (ILibManItem item in _htLibManItems.Values)
			{
				if (GetLibraryPath(item) == pccLib.LibraryPath.ToUpperInvariant())
				{
					return item.Namespace;
				}
			}
			Debug.Assert(false, "Namespace not found");
			return string.Empty;
		}

		/// <summary>
		/// If item is a managed library, its display name (e.g. "Library, 1.0.0.0, Vendor"),
		/// if item is a placeholder, the display name of its effective resolution.
		/// if unresolved, item.Name
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public string GetLibraryPath(ILibManItem item)
		{
			// Only non-empty results are cached, so an item whose name resolves to empty is
			// recomputed on each call.
			if (_htResolvedLibraries.ContainsKey(item.Id))
			{
				return _htResolvedLibraries[item.Id];
			}

			string stName = string.Empty;

			try
			{
				if (item is IManagedLibManItem)
				{
					IManagedLibrary lib = ((IManagedLibManItem)item).ManagedLibrary;
					stName = lib == null ? item.Name : lib.DisplayName;
				}
				else if (item is IPlaceholderLibManItem)
				{
					ILibManItem2 item2 = item as ILibManItem2;
					if (item2 != null)
					{
						// Enforce load, so that EffectiveResolution
						// is computed
						try { item2.TryLoad(); } catch { }
					}
					IManagedLibrary lib = ((IPlaceholderLibManItem)item).EffectiveResolution;
					stName = lib == null ? item.Name : lib.DisplayName;
				}
				else
				{
					stName = item.Name;
				}
			}
			catch (Exception) { }

			// library paths are handled case-insensitively
			stName = stName.ToUpperInvariant();

			if (!string.IsNullOrEmpty(stName))
			{
				_htResolvedLibraries[item.Id] = stName;
			}
			return stName;
		}
		#endregion

		#region Subsig
		/// <summary>
		/// Yields all subsignatures of sign.
		///  
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		public IEnumerable<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc)
		{
			return GetAllSubSignatures(sign, pcc, pcc.ApplicationGuid);
		}

		/// <summary>
		/// Yields all subsignatures of sign.
		///  
		/// </summary>
		/// <param name="sign"></param>
		/// <returns></returns>
		public IEnumerable<ISignature> GetAllSubSignatures(ISignature sign, IPreCompileContext pcc, Guid applicationGuid)
		{
			// Null or non-ISignature6 input yields an empty sequence and is not cached.
			if (sign == null)  
			{
				return Array.Empty<ISignature>();
			}
			ISignature6 signature = sign as ISignature6;
			if (signature == null) 
			{
				return Array.Empty<ISignature>();
			}

			Tuple<int, Guid> key = Tuple.Create(signature.PrecompileId, applicationGuid);

			List<ISignature> llSignatures = null;
			if (_htSubSignatures.TryGetValue(key, out llSignatures))
			{
				return llSignatures;
			}
			ISignature[] aallMethodsfromLM = APEnvironment.LanguageModelMgr.GetAllMethods(signature as ISignature7, applicationGuid);
			ISignature[] aallMethods = aallMethodsfromLM;
			ISignature[] aPCC = pcc.GetSubSignatures(sign.ObjectGuid);

			llSignatures = new List<ISignature>();
			foreach (ISignature subSign in aallMethods)
			{
				bool fMethodFound = false;

				string stNameSubSign = subSign.Name;
				Guid guidSub = subSign.ParentObjectGuid;
				foreach (ISignature signIEC in aPCC)
				{
					if (signIEC.ParentObjectGuid != guidSub)
					{
						if (signIEC.Name == stNameSubSign)
						{
							fMethodFound = true;
							break;
						}
					}
				}
				if (!fMethodFound)
				{
					llSignatures.Add(subSign);
				}
			}

			_htSubSignatures[key] = llSignatures;
			return llSignatures;
		}
		/// <summary>
		/// Returns true, if for sign there are subsignatures accepted by the callback.
		/// </summary>
		/// <param name="pcc"></param>
		/// <param name="sign"></param>
		/// <returns></returns>
		public bool HasSubSignatures(IPreCompileContext pcc, ISignature sign, Common.CollectSubSignaturesCallback callbackSubSignature)
		{
			IEnumerable<ISignature> signatures = GetAllSubSignatures(sign, pcc);
			if (signatures != null)
			{
				if (signatures.Any())
				{
					foreach (ISignature subSign in signatures)
					{
						if (callbackSubSignature != null)
						{
							if (callbackSubSignature(pcc, sign, subSign) == true)
							{
								return true;
							}
						}
					}
					return false;
				}
			}

			return false;// default on empty pcc or if errors happen
		}

		#endregion


		/// <summary>
		/// Returns the wrapper created in Inialize, or null for a context that was not reported by
		/// the language model at that time.
		/// </summary>
		public IAPreCompileContext FindIAPCC(IPreCompileContext pcc)
		{
			if (_htAllPccs.ContainsKey(pcc))
			{
				return _htAllPccs[pcc];
			}
			return null;
		}
	}
}
