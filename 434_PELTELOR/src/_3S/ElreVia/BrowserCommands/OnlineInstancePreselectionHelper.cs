/*
 * Works out the online instance path and the type name of the expression at a source position,
 * relative to the instance path of the online editor. Both results start empty and stay empty when
 * the editor has no instance path, when the identifier does not resolve, or when anything throws.
 * The identifier is resolved through the pre-compile context, and the first match supplies the
 * type. A rule is then picked by the kind of identifier: local variable, THIS/SUPER, a single name
 * (action or method, or one with a signature) or a dotted access. Most rules cut the instance path
 * at its last dot and append the expression. SplitInstancePath separates the device and
 * application prefix where globals need it.
 */
namespace PELTELOR.ElreVia.BrowserCommands {
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.PropertyObject;
	using PELTELOR.ElreVia.OnlineUI;
	using System;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.ObjectManager;

	internal static class OnlineInstancePreselectionHelper {
		internal static void GetOnlinePreselection(ISourcePosition sourcePosition, OnlineState onlineState, out string stPreselectedType, out string stInstancePath) {
			stPreselectedType = stInstancePath = string.Empty;
			if (string.IsNullOrEmpty(onlineState.InstancePath)) {
				return;
			}
			IExprement exprement;
			IPreCompileContext pcc;
			// The first overload finds the expression itself as an RValue and does nothing if no
			// expression or pcc is found.
			exprement = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(sourcePosition, WhatToFind.RValue, out pcc);
			if (pcc != null && exprement != null) {
				GetOnlinePreselection(sourcePosition, exprement, pcc, onlineState, out stPreselectedType, out stInstancePath);
			}
		}

		internal static void GetOnlinePreselection(ISourcePosition sourcePosition, IExprement exprement, IPreCompileContext pcc, OnlineState onlineState, out string stPreselectedType, out string stInstancePath) {
			stPreselectedType = stInstancePath = string.Empty;
			if (string.IsNullOrEmpty(onlineState.InstancePath)) {
				return; //no supported. because you can perform this action only for online objects
			}
			try {
				// Only the first identifier info is used; its type is set before the path rules
				// run, so a later exception still leaves the type filled in.
				IIdentifierInfo[] identInfos = pcc.GetIdentifierInfo(sourcePosition.ObjectGuid, exprement.ToString());
				if (identInfos == null || identInfos.Length == 0) {
					return;
				}
				var identInfo = identInfos[0];
				stPreselectedType = identInfo.Type.ToString();

				var flags = identInfo.Flags;
				if (flags.HasFlag(IdentifierInfoFlag.LocalVariable)) {
					stInstancePath = GetInstancePathForLocalVariable(sourcePosition, onlineState, identInfo);
				} else {
					// If the instance path has no dot, nLastDot is -1 and the later Substring
					// calls throw into the catch, leaving the path empty.
					var nLastDot = onlineState.InstancePath.LastIndexOf('.');
					var stExprement = exprement.ToString();
					// Replace removes every occurrence, so "THIS^.fb.x" becomes "fb.x" and is then
					// treated as a dotted access.
					stExprement = stExprement.Replace("THIS^.", "");
					stExprement = stExprement.Replace("SUPER^.", "");

					// A bare THIS or SUPER, or nothing left after stripping, refers to the current
					// instance itself.
					if (stExprement.Equals("THIS") || stExprement.Equals("SUPER") || stExprement.Length == 0) {
						stInstancePath = onlineState.InstancePath;
					} else if (stExprement.IndexOf('.') < 0) {
						if (IsActionOrMethod(exprement)) {
							// action or method from list not closed
							stInstancePath = GetInstancePathForActionOrMethod(pcc, sourcePosition, onlineState, stExprement, nLastDot);
						} else if (identInfo.Signature != null) {
							stInstancePath = EvaluateInstPathFromSignature(onlineState, nLastDot, pcc, sourcePosition, identInfo, stExprement);
						}
					} else {
						stInstancePath = GetInstancePathForCompoAccess(pcc, sourcePosition, onlineState, identInfo, nLastDot, stExprement);
					}
				}
			} catch {
				//ignore exceptions
			}
		}

		/// <summary>
		/// For an identifier from a library that is not compiled, with a non-empty library path,
		/// the name is qualified with the library's namespace and handled as a dotted access.
		/// Otherwise the path is cut at its last dot and the expression appended, with the
		/// signature's OrgName inserted when the identifier has a variable. For example,
		/// "Dev.App.PLC_PRG.fb" with OrgName "FB_T" and "x" gives "Dev.App.PLC_PRG.FB_T.x".
		/// </summary>
		private static string EvaluateInstPathFromSignature(OnlineState onlineState, int nLastDot, IPreCompileContext pcc, ISourcePosition sourcePosition, IIdentifierInfo identInfo, string stExprement) {
			if (identInfo.Signature is ISignature7 signature && signature.LibraryPath != string.Empty && !signature.IsCompiledLibraryObject) {
				var pcc2 = pcc as IPreCompileContext9;
				if (pcc2 != null) {
					string stNamespace;
					// The context's own namespace is used when the signature belongs to the same
					// library; otherwise the library table is asked.
					if (pcc2.LibraryPath == signature.LibraryPath) {
						stNamespace = pcc2.Namespace;
					} else {
						stNamespace = pcc2.LibraryTable.GetNamespaceOfLibrary(signature.LibraryPath, pcc2);
					}
					if (!string.IsNullOrEmpty(stNamespace)) {
						string fullPath = stNamespace + "." + stExprement;
						return GetInstancePathForCompoAccess(pcc, sourcePosition, onlineState, identInfo, nLastDot, fullPath);
					}
				}
			}
			if (identInfo.Variable != null) {
				return onlineState.InstancePath.Substring(0, nLastDot) + "." + identInfo.Signature.OrgName + "." + stExprement;
			} else {
				return onlineState.InstancePath.Substring(0, nLastDot) + "." + stExprement;
			}
		}

		/// <summary>
		/// True only when the expression is an IExpression6 whose containing signature is a method
		/// or an action.
		/// </summary>
		private static bool IsActionOrMethod(IExprement exprement) {
			if (exprement is IExpression6 exp && exp.IdentifierInfo?.ContainingSignature != null) {
				return exp.IdentifierInfo.ContainingSignature.POUType == Operator.Method || exp.IdentifierInfo.ContainingSignature.POUType == Operator.Action;
			}
			return false;
		}

		/// <summary>
		/// When the in-application part of the instance path resolves to exactly one method or
		/// action, the path already ends in that method, so its last segment is replaced. Otherwise
		/// the expression is appended. For example, "Dev.App.PLC_PRG.M" with "A" gives
		/// "Dev.App.PLC_PRG.A" if M is a method, else "Dev.App.PLC_PRG.M.A".
		/// </summary>
		private static string GetInstancePathForActionOrMethod(IPreCompileContext pcc, ISourcePosition sourcePosition, OnlineState onlineState, string stExprement, int nLastDot) {
			string instancePathWithoutDeviceAndApplicationPrefix;
			IIdentifierInfo[] identInfos;
			string deviceAndApplicationPrefix;
			SplitInstancePath(pcc, sourcePosition, onlineState.InstancePath, out deviceAndApplicationPrefix, out instancePathWithoutDeviceAndApplicationPrefix);
			identInfos = pcc.GetIdentifierInfo(sourcePosition.ObjectGuid, instancePathWithoutDeviceAndApplicationPrefix);
			// Beim letzten Typ abschneiden (bei einem Methodenaufruf: auf den Name des Aufrufenden appenden)
			if (1 == identInfos.Length && identInfos[0].Signature != null) { //Signature is action or Method
				if (Operator.Method == identInfos[0].Signature.POUType || Operator.Action == identInfos[0].Signature.POUType) {
					return onlineState.InstancePath.Substring(0, nLastDot) + "." + stExprement;
				}
			}
			// Default
			return onlineState.InstancePath + "." + stExprement;
		}

		/// <summary>
		/// If the object that declares the variable has a parent that is a POU, GVL or property
		/// object, the last segment of the instance path is dropped first. The name is then
		/// appended without its first dotted qualifier, so "M.x" adds "x".
		/// </summary>
		private static string GetInstancePathForLocalVariable(ISourcePosition sourcePosition, OnlineState onlineState, IIdentifierInfo identInfo) {
			string stInstancePath = onlineState.InstancePath;
			var declarationContainer = APEnvironment.ObjectMgr.GetMetaObjectStub(sourcePosition.ProjectHandle, sourcePosition.ObjectGuid);
			var declarationparent = APEnvironment.ObjectMgr.GetMetaObjectStub(sourcePosition.ProjectHandle, declarationContainer.ParentObjectGuid);
			if (declarationparent != null &&
				(typeof(IPOUObject).IsAssignableFrom(declarationparent.ObjectType) ||
					typeof(IGVLObject).IsAssignableFrom(declarationparent.ObjectType) ||
					typeof(IPropertyObject).IsAssignableFrom(declarationparent.ObjectType))
				) {
				int nLastDot = onlineState.InstancePath.LastIndexOf('.');
				stInstancePath = onlineState.InstancePath.Substring(0, nLastDot);
			}
			int dotIndex = identInfo.Name.IndexOf('.');
			if (dotIndex < 0) {
				return stInstancePath + "." + identInfo.Name;
			} else {
				return stInstancePath + "." + identInfo.Name.Substring(dotIndex + 1);
			}
		}

		private static string GetInstancePathForCompoAccess(IPreCompileContext pcc, ISourcePosition sourcePosition, OnlineState onlineState, IIdentifierInfo identInfo, int nLastDot, string stExprement) {
			string stDeviceAndApplicationPrefix;
			string stInstancePathWithoutDeviceAndApplicationPrefix;
			SplitInstancePath(pcc, sourcePosition, onlineState.InstancePath, out stDeviceAndApplicationPrefix, out stInstancePathWithoutDeviceAndApplicationPrefix);

			// Globals are addressed from the device and application prefix, for example
			// "Dev.App.GVL.g"; everything else is addressed relative to the parent of the current
			// instance.
			if ((int)IdentifierInfoFlag.Global == ((int)identInfo.Flags & (int)IdentifierInfoFlag.Global)) {
				return stDeviceAndApplicationPrefix + "." + stExprement;
			} else {
				return onlineState.InstancePath.Substring(0, nLastDot) + "." + stExprement;
			}
		}

		/// <summary>
		/// Split the given instance path into device/application prefix and the instance path within the application
		/// </summary>
		/// <param name="pcc">precompile context, very important</param>
		/// <param name="sourcePosition">sourceposition, very important, also the exact substring as source position is important</param>
		/// <param name="stInstancePath">the complete instance path to be examined</param>
		/// <param name="stDeviceAndApplicationPrefix">Device and application part of the instance path (both prefixes simple concatenated with '.')</param>
		/// <param name="stInstancePathWithoutDeviceAndApplicationPrefix">rest of instance path (without leading '.')</param>
		private static void SplitInstancePath(IPreCompileContext pcc, ISourcePosition sourcePosition, string stInstancePath, out string stDeviceAndApplicationPrefix, out string stInstancePathWithoutDeviceAndApplicationPrefix) {
			stDeviceAndApplicationPrefix = string.Empty;
			stInstancePathWithoutDeviceAndApplicationPrefix = string.Empty;
			// Tries ever shorter suffixes, starting after the first two nodes, until the
			// pre-compile context resolves one. For "Dev.App.PLC_PRG.fb", "PLC_PRG.fb" is tried
			// first; if it resolves, the prefix is "Dev.App".
			string[] nodes = stInstancePath.Split('.');
			// A path with two nodes or fewer skips the loop, so both outputs stay empty.
			int index = Math.Min(2, nodes.Length);
			bool resolvedType = false;
			while (resolvedType == false && index < nodes.Length) {
				stInstancePathWithoutDeviceAndApplicationPrefix = string.Join(".", nodes, index, nodes.Length - index);
				var idents = pcc.GetIdentifierInfo(sourcePosition.ObjectGuid, stInstancePathWithoutDeviceAndApplicationPrefix);
				resolvedType = idents != null && idents.Length != 0;
				if (resolvedType == false) {//could not resolve
					index++;
				}
			}
			if (resolvedType == true) { //instancepath for editor has been resolved
				stDeviceAndApplicationPrefix = string.Join(".", nodes, 0, index);
			} else {
				// When no suffix resolves, the last suffix tried is discarded so that both outputs
				// come back empty.
				stInstancePathWithoutDeviceAndApplicationPrefix = string.Empty;
			}
		}

	}
}
