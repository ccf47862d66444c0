namespace PELTELOR.ElreVia.LibManEditor
{
	#region Using Directives
	using System;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;
	#endregion

	/// <summary>
	/// Evaluation service for the libraries of the library manager.
	/// </summary>
	class LibManEvaluationService
	{
		/// <summary>
		/// When the caller passes an empty resolver guid, a placeholder whose resolver is this guid
		/// also counts as a match.
		/// </summary>
		static readonly Guid GUID_PLACEHOLDERRESOLUTION = new System.Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}");
		private LibManEvaluationService()
		{
		}
		/// <summary>
		/// The one and only instance of this service.
		/// </summary>
		internal static LibManEvaluationService Instance { get; } = new LibManEvaluationService();

		/// <summary>
		/// Tries to find a certain <see cref="IPlaceholderLibManItem"/> in the given <see cref="ILibManObject"/>-object.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="lmoGuid"></param>
		/// <param name="stPlaceholderName"></param>
		/// <param name="resolverGuid"></param>
		/// <returns></returns>
		internal IPlaceholderLibManItem FindPlaceholderLibraryInLibMan(int nProjectHandle, Guid lmoGuid,
			  string stPlaceholderName, Guid resolverGuid)
		{
			// Both asserts are debug-only; in release a missing object or a non-library-manager
			// object throws on the next lines.
			IMetaObject metaLmo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, lmoGuid);
			Debug.Assert(metaLmo != null);
			ILibManObject lmo = metaLmo.Object as ILibManObject;
			Debug.Assert(lmo != null);

			// GetAllLibraries(true) is called for every lookup, so each call walks the whole list
			// again.
			ILibManItem[] allLibraries = lmo.GetAllLibraries(true);
			Debug.Assert(allLibraries != null);
			foreach (ILibManItem lmi in allLibraries)
			{
				if (lmi is IPlaceholderLibManItem)
				{
					IPlaceholderLibManItem phlmi = (IPlaceholderLibManItem)lmi;
					// Placeholder names are compared ordinal and case-insensitive, so "Foo" and
					// "FOO" match; the first match wins.
					if (String.Compare(phlmi.PlaceholderName, stPlaceholderName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// check resolver guid, too
						if (!(phlmi is IPlaceholderLibManItem2)
							|| ((IPlaceholderLibManItem2)phlmi).ResolverGuid == resolverGuid
							|| (resolverGuid == System.Guid.Empty && ((IPlaceholderLibManItem2)phlmi).ResolverGuid == GUID_PLACEHOLDERRESOLUTION))
						{
							return phlmi;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Tries to find a certain <see cref="ILibManItem"/> in the given <see cref="ILibManObject"/>-object.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="libManObjectGuid"></param>
		/// <param name="stDisplayName"></param>
		/// <returns></returns>
		internal ILibManItem FindLibraryInLibMan(int nProjectHandle, Guid libManObjectGuid, string stDisplayName)
		{
			IMetaObject metaLmo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, libManObjectGuid);
			Debug.Assert(metaLmo != null);
			ILibManObject lmo = metaLmo.Object as ILibManObject;
			Debug.Assert(lmo != null);

			ILibManItem[] allLibraries = lmo.GetAllLibraries(true);
			Debug.Assert(allLibraries != null);
			foreach (ILibManItem lmi in allLibraries)
			{
				// Matches by display name, ordinal and case-insensitive; returns the first hit, or
				// null if none.
				if (String.Compare(lmi.Name, stDisplayName, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return lmi;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies the extended attributes of a <see cref="IExtendedLibManItemAttributes"/> instance.
		/// </summary>
		/// <param name="lmiSource">the source <see cref="IExtendedLibManItemAttributes"/> instance</param>
		/// <param name="lmiTarget">the target <see cref="IExtendedLibManItemAttributes"/> instance</param>
		private void CopyExtendedLibManItemAttributes(IExtendedLibManItemAttributes lmiSource, IExtendedLibManItemAttributes lmiTarget)
		{
			// Either side may lack the interface, since the caller passes the result of an "as"
			// cast; then nothing is copied.
			if (lmiSource != null && lmiTarget != null)
			{
				lmiTarget.HideWhenReferencedAsDependency = lmiSource.HideWhenReferencedAsDependency;
				lmiTarget.PublishSymbolsInContainer = lmiSource.PublishSymbolsInContainer;
			}
		}

		/// <summary>
		/// Copies the extended attribute of the given <see cref="IExtendedLibManItemAttributes2"/> instance.
		/// </summary>
		/// <param name="lmiSource"></param>
		/// <param name="lmiTarget"></param>
		private void CopyExtendedLibManItemAttributes2(IExtendedLibManItemAttributes2 lmiSource, IExtendedLibManItemAttributes2 lmiTarget)
		{
			if (lmiSource != null && lmiTarget != null)
			{
				lmiTarget.SystemLibrary = lmiSource.SystemLibrary;
			}
		}

		/// <summary>
		/// Copies the extended attribute of the given <see cref="IExtendedLibManItemAttributes3"/> instance.
		/// </summary>
		/// <param name="lmiSource"></param>
		/// <param name="lmiTarget"></param>
		private void CopyExtendedLibManItemAttributes3(IExtendedLibManItemAttributes3 lmiSource, IExtendedLibManItemAttributes3 lmiTarget)
		{
			if (lmiSource != null && lmiTarget != null)
			{
				lmiTarget.LinkAllContent = lmiSource.LinkAllContent;
			}
		}

		
		/// <summary>
		/// Copies the extended attribute of the given <see cref="IExtendedLibManItemAttributes4"/> instance.
		/// </summary>
		/// <param name="lmiSource"></param>
		/// <param name="lmiTarget"></param>
		private void CopyExtendedLibManItemAttributes4(IExtendedLibManItemAttributes4 lmiSource, IExtendedLibManItemAttributes4 lmiTarget)
		{
			if (lmiSource != null && lmiTarget != null)
			{
				lmiTarget.QualifiedOnly = lmiSource.QualifiedOnly;
			}
		}

		/// <summary>
		/// Copies the extended attribute of the given <see cref="IExtendedLibManItemAttributes5"/> instance.
		/// </summary>
		/// <param name="lmiSource"></param>
		/// <param name="lmiTarget"></param>
		private void CopyExtendedLibManItemAttributes5(IExtendedLibManItemAttributes5 lmiSource, IExtendedLibManItemAttributes5 lmiTarget)
		{
			if (lmiSource != null && lmiTarget != null)
			{
				lmiTarget.Optional = lmiSource.Optional;
			}
		}

		/// <summary>
		/// Copies all known <see cref="ILibManItem"/> properties from an lmi to another.
		/// </summary>
		/// <param name="lmiSource">the source <see cref="ILibManItem"/> instance to copy from</param>
		/// <param name="lmiTarget">the target <see cref="ILibManItem"/> instance to take over the properties from <paramref name="lmiSource"/></param>
		/// <param name="lmoSource">the source <see cref="ILibManObject"/> instance to copy from</param>
		/// <param name="lmoTarget">the target <see cref="ILibManObject"/> instance to take over the properties from <paramref name="lmiSource"/></param>
		internal void CopyLibManItemProperties(ILibManItem lmiSource, ILibManItem lmiTarget,
			ILibManObject lmoSource, ILibManObject lmoTarget)
		{
			if (lmiSource == null || lmiTarget == null)
			{
				return;
			}

			// The namespace is always copied; everything after depends on which interfaces the
			// items and objects support.
			lmiTarget.Namespace = lmiSource.Namespace;
			// Parameter values are copied only when both managers support ILibManObject11 and both
			// lists exist; keys from the source overwrite the target, and target keys missing in
			// the source are kept.
			var sourceParValues = (lmoSource as ILibManObject11)?.GetParameterValues(lmiSource.Name);
			var targetParValues = (lmoTarget as ILibManObject11)?.GetParameterValues(lmiTarget.Name);
			if (sourceParValues != null && targetParValues != null)
			{
				foreach (var sourceParValue in sourceParValues)
				{
					targetParValues[sourceParValue.Key] = sourceParValue.Value;
				}
			}

			// copy extended attributes
			CopyExtendedLibManItemAttributes(lmiSource as IExtendedLibManItemAttributes, lmiTarget as IExtendedLibManItemAttributes);
			CopyExtendedLibManItemAttributes2(lmiSource as IExtendedLibManItemAttributes2, lmiTarget as IExtendedLibManItemAttributes2);
			CopyExtendedLibManItemAttributes3(lmiSource as IExtendedLibManItemAttributes3, lmiTarget as IExtendedLibManItemAttributes3);
			CopyExtendedLibManItemAttributes4(lmiSource as IExtendedLibManItemAttributes4, lmiTarget as IExtendedLibManItemAttributes4);
			CopyExtendedLibManItemAttributes5(lmiSource as IExtendedLibManItemAttributes5, lmiTarget as IExtendedLibManItemAttributes5);

			// copy redundant libdata
			try
			{
				// Items that are not IArchivable, or that fail to give or take "Params", are
				// skipped without an error; a null value leaves the target unchanged.
				object oSourceParams = ((IArchivable)lmiSource).GetSerializableValue("Params");
				if (oSourceParams != null)
				{
					((IArchivable)lmiTarget).SetSerializableValue("Params", oSourceParams);
				}
			}
			catch
			{ // ignore
			}
		}

		/// <summary>
		/// Gets the display name for an ILibManItem, which can be a placeholder.
		/// </summary>
		/// <param name="lmo">the object containing the library</param>
		/// <param name="lmi">the library itself</param>
		internal string GetPlaceholderDisplayName(ILibManObject5 lmo, ILibManItem lmi)
		{
			// A resolution chosen for this item takes precedence; the redirection table of the
			// manager is used only when that gives no name.
			var library = lmi as IPlaceholderLibManItem4; 
			string stDisplayName = library?.EffectiveResolution?.DisplayName;
			if (string.IsNullOrEmpty(stDisplayName) && library != null)
			{
				// Normal resolution of placeholder. No conditional placeholders.
				stDisplayName = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(library.PlaceholderName);
			}

			// Never returns null: a non-placeholder item or an unresolved name gives an empty
			// string.
			if (string.IsNullOrEmpty(stDisplayName))
			{
				stDisplayName = string.Empty;
			}
			return stDisplayName;
		}
	}
}
