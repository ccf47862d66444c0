/*
 * Collects the text lists whose entries ComboBoxInteger elements filter, and stores a
 * ComboboxTextlistInfo for each in the constraint checker cache. Check is called node by node and
 * keeps the list name in _stTextlistName between calls. The m_pDynamicText..stTextList node
 * therefore has to be visited before the m_SubRange nodes that trigger the lookup.
 * GetTextlistInfos resolves a plain name in the element's project, or a dotted name as a path
 * through project and library. It then passes the result to StoreTextListInfo or
 * StoreTextListInfoFromLibrary. Text list enumerations found on nodes feed the same lookup, and
 * their stored entries are flagged.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	internal class ComboboxIntegerFilteredTextsChecker : StyleBaseConstraintChecker
	{
		#region Members
		/// <summary>
		/// Current text list name with its surrounding quotes removed. It is carried across Check
		/// calls and overwritten by enumeration lookups.
		/// </summary>
		private string _stTextlistName;
		/// <summary>
		/// Set to Guid.Empty in the constructor and never reassigned in this class; every lookup
		/// receives it as the application guid.
		/// </summary>
		private Guid _gdApplication;
		#endregion

		#region Ctor
		public ComboboxIntegerFilteredTextsChecker()
		{
			_gdApplication = Guid.Empty;
		}
		#endregion


		#region IVisualConstraintChecker Member
		public override bool CheckOnlyElement()
		{
			return false;
		}
		public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
		{
			// Nothing is collected unless CompilerVersions.GE_V35_5 holds.
			if (!CodeGeneration.CompilerVersions.GE_V35_5)
			{
				return;
			}

			if (elem.ElementName == "ComboBoxInteger")
			{
				// A quoted value loses one leading and one trailing single quote, so 'Colors'
				// becomes Colors; an unquoted value is kept as is.
				if (node.CompletePath.Equals("m_pDynamicText..stTextList") && node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null)
				{
					_stTextlistName = ((IBasicTypeNode)node).Value.ToString();
					if (_stTextlistName.StartsWith("'"))
					{
						_stTextlistName = _stTextlistName.Remove(0, 1);
					}

					if (_stTextlistName.EndsWith("'"))
					{
						_stTextlistName = _stTextlistName.Remove(_stTextlistName.Length - 1, 1);
					}
				}
				else if (node.CompletePath.Equals("m_pDynamicText..stTextList") && node is IBasicTypeNode && ((IBasicTypeNode)node).Value == null)
				{
					// A null list value clears the name, so later m_SubRange nodes of this element
					// find nothing to look up.
					_stTextlistName = null;
				}
				// Showing only existing texts triggers the lookup; GetTextlistInfos returns early
				// if no name has been captured.
				if (node.CompletePath.Equals("m_SubRange.bShowOnlyExistingTexts") && node is IBasicTypeNode &&
					((IBasicTypeNode)node).Value != null && ((IBasicTypeNode)node).Value.ToString().Equals("True"))
				{
					GetTextlistInfos();
				}
				else if (node.CompletePath.Equals("m_SubRange.bSubRange") && !string.IsNullOrEmpty(_stTextlistName)
					&& node is IBasicTypeNode && ((IBasicTypeNode)node).Value != null
					&& ((IBasicTypeNode)node).Value.ToString().Equals("False"))
				{
					// Reached when the sub-range is switched off and a name is known. This branch
					// is tested only if the bShowOnlyExistingTexts condition failed.
					GetTextlistInfos();
				}

				IBasicTypeNode bnNode = node as IBasicTypeNode;
				if (bnNode != null)
				{
					ITextListEnumerationInfo enumInfo = bnNode.Value as ITextListEnumerationInfo;
					if (enumInfo != null)
					{
						// Climbs to the root because the ComboBoxIntegerAnalyzeNumVar attribute is
						// checked on the top-level node, not on the node that carries the value.
						ITypeNode topLevelNode = node;
						while (topLevelNode.Parent != null)
						{
							topLevelNode = topLevelNode.Parent;
						}

						// Only enumerations that have a type and are not used as a normal enum are
						// looked up; the type's string form becomes the list name.
						if (enumInfo.Type != null && !enumInfo.UseAsNormalEnum && topLevelNode.Attributes.HasAttribute("ComboBoxIntegerAnalyzeNumVar"))
						{
							GetTextListInfosForTextListEnumeration(enumInfo.Type.ToString());
						}
					}
				}
			}
		}
		/// <summary>
		/// Left empty, so this checker does no setup at Init time.
		/// </summary>
		public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
		{
		}
		private void GetTextListInfosForTextListEnumeration(string stTextListName)
		{
			if (string.IsNullOrEmpty(stTextListName))
				return;

			// Replaces any name captured from stTextList, so later lookups for this element use
			// the enumeration's list name.
			_stTextlistName = stTextListName;
			GetTextlistInfos(true);
		}
		private void GetTextlistInfos()
		{
			GetTextlistInfos(false);
		}
		private void GetTextlistInfos(bool bBelongsToTextListEnumeration)
		{
			if (string.IsNullOrEmpty(_stTextlistName))
				return;

			// Splitting on '.' separates a plain name (one part) from a qualified path (two or
			// more parts); an empty name never gets this far.
			string[] splittedTextlistName = _stTextlistName.Split('.');
			string stTextlist;

			// The search for a plain list name runs in the project of _metaObject.
			int nProjectHandleElementToCheck = _metaObject.ProjectHandle;
			Guid gdGuidElementToCheck = _gdApplication;
			bool bAddMetaObject;

			switch (splittedTextlistName.Length)
			{
				case 1:
					if (APEnvironment.Engine.Projects.PrimaryProject.Handle !=
						nProjectHandleElementToCheck)
					{
						// the textlist is in a secondary project, so its path is prefixed with the project namespace
						if (!CodeGeneration.CompilerVersions.GE_V35_8)
						{
							// A lookup in a secondary project also requires GE_V35_8; without it
							// nothing is stored.
							return;
						}

						stTextlist = _stTextlistName;
						// Example: list Colors in a secondary project with namespace Lib is stored
						// as Lib.Colors. The search guid is then cleared, and the meta object is
						// read when the entry is stored.
						stTextlist = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(nProjectHandleElementToCheck,
							_gdApplication) + "." + stTextlist;
						bAddMetaObject = true;
						gdGuidElementToCheck = Guid.Empty;
					}
					else
					{
						stTextlist = _stTextlistName;
						bAddMetaObject = false;
					}

					if (bBelongsToTextListEnumeration)
					{
						IMetaObject metaObject;

						// Scans every text list container in the project and stores each
						// implementation whose name matches, so several matches produce several
						// cache entries.
						foreach (IMetaObjectStub stub in Utilities.FindObjectsByType(nProjectHandleElementToCheck, typeof(ITextListObjectContainer)))
						{
							metaObject = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
							if (metaObject != null)
							{
								if (metaObject.Object is ITextListObjectContainer)
								{
									foreach (ITextListObjectImplementation textListObject in ((ITextListObjectContainer)metaObject.Object).TextListObjectImplementations)
									{
										if (textListObject.TextListName.Equals(_stTextlistName))
										{
											StoreTextListInfo(stTextlist, nProjectHandleElementToCheck, bAddMetaObject, metaObject.ObjectGuid, true);
										}
									}
								}
							}
						}
					}
					else
					{
						// Only the first text list object with a matching name is stored; the loop
						// stops there.
						foreach (IMetaObjectStub stub in Utilities.FindObjectsByType(nProjectHandleElementToCheck, typeof(ITextListObject2), gdGuidElementToCheck))
						{
							if (stub.Name == _stTextlistName)
							{
								StoreTextListInfo(stTextlist, nProjectHandleElementToCheck, bAddMetaObject, stub.ObjectGuid, false);
								break;
							}
						}
					}
					break;
				// Handles names with two or more segments; without GE_V35_8 nothing is stored.
				default:
					if (CodeGeneration.CompilerVersions.GE_V35_8)
					{
						// The second segment is the expected list name: Lib.Colors yields Colors,
						// and A.B.C yields B.
						stTextlist = splittedTextlistName[1];
						int nFoundPrjHandle;
						Guid gdFoundGuid;

						// Both path lookups below take their library cache from this cast.
						VisualConstraintCheckerCache cache = _constraintCheckerCache as VisualConstraintCheckerCache;

						if (bBelongsToTextListEnumeration)
						{
							if (Utilities.FindTextListObjectContainerInProjectAndLibraryByPath(_stTextlistName, nProjectHandleElementToCheck, _gdApplication, cache.CachedInfo.LibCache, false, out nFoundPrjHandle, out gdFoundGuid))
							{
								IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nFoundPrjHandle, gdFoundGuid);
								if (metaObject != null)
								{
									if (metaObject.Object is ITextListObjectContainer)
									{
										foreach (var item in ((ITextListObjectContainer)metaObject.Object).TextListObjectImplementations)
										{
											if (item.TextListName.Equals(stTextlist))
											{
												this.StoreTextListInfoFromLibrary(nFoundPrjHandle, gdFoundGuid, true);
											}
										}
									}
								}
							}
						}
						else
						{
							if (Utilities.FindTextlistInProjectAndLibraryByPath(_stTextlistName, nProjectHandleElementToCheck, _gdApplication, cache.CachedInfo.LibCache, false, out nFoundPrjHandle, out gdFoundGuid))
							{
								// The found object is accepted only if its stub name equals the
								// second segment.
								if (APEnvironment.ObjectMgr.GetMetaObjectStub(nFoundPrjHandle, gdFoundGuid).Name == stTextlist)
								{
									this.StoreTextListInfoFromLibrary(nFoundPrjHandle, gdFoundGuid, false);
								}
							}
						}
					}
					break;
			}
		}

		/// <summary>
		/// Stores the full qualified _stTextlistName rather than the segment, together with the
		/// found guid and the object read from the found project.
		/// </summary>
		private void StoreTextListInfoFromLibrary(int iFoundPrjHandle, Guid gdFoundGuid, bool bBelongsToTextListEnumeration)
		{
			IVisualConstraintCheckerCache4 cache = _constraintCheckerCache as IVisualConstraintCheckerCache4;
			IMetaObject objectFromLibrary = APEnvironment.ObjectMgr.GetObjectToRead(iFoundPrjHandle, gdFoundGuid);
			ComboboxTextlistInfo itemToStore = new ComboboxTextlistInfo(_stTextlistName, gdFoundGuid, objectFromLibrary);
			itemToStore.BelongsToTextListEnumeration = bBelongsToTextListEnumeration;
			cache.StoreTextlistinfo(itemToStore);
		}

		private void StoreTextListInfo(string stTextlist, int nProjectHandleElementToCheck, bool bAddMetaObject, Guid guid, bool bBelongsToTextListEnumeration)
		{
			IVisualConstraintCheckerCache4 cache = _constraintCheckerCache as IVisualConstraintCheckerCache4;
			ComboboxTextlistInfo itemToStore = null;
			// Primary-project entries carry only the name and guid; secondary-project entries also
			// carry the meta object read from that project.
			if (!bAddMetaObject)
			{
				itemToStore = new ComboboxTextlistInfo(stTextlist, guid);
			}
			else
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandleElementToCheck, guid);
				itemToStore = new ComboboxTextlistInfo(stTextlist, guid, metaObject);
			}
			itemToStore.BelongsToTextListEnumeration = bBelongsToTextListEnumeration;
			cache.StoreTextlistinfo(itemToStore);
		}
		#endregion
	}
}
