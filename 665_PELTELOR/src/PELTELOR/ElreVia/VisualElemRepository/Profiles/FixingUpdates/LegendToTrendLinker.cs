namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// A check whether a Trend element exists that refers to a LegendDisplayer element with wrong relations in between first.
	/// If true all LegendDisplayer element relations are set again to be w/o errors.
	/// </summary>
	sealed class LegendToTrendLinker : IOneTimeProfileSwitchUpdater
	{
		private Version _libVersionOld;
		private Version _libVersionNew;

		/// <inheritdoc/>
		public void StartCheckForUpdate(int projectHandle)
		{
			// nothing to initialize
		}

		/// <inheritdoc/>
		public void EndCheckForUpdate()
		{
			// nothing to deinitialize
		}

		/// <inheritdoc/>
		public void Update(IVisualObject vo)
		{
			if (vo != null)
			{
				// mapping LegendDisplayer InstanceName to TrendElemName
				Dictionary<String, String> dictLDIn2TrendIN = new Dictionary<string, string>();

				// Two passes over the same list: every Trend reference is gathered first, so a
				// LegendDisplayer placed before its Trend is still linked.
				IVisualElemList vel = vo.VisualElemList;
				foreach (IVisualElem ve in vel)
				{
					// Find existing aggregated Trend elements first:
					if (ve.DescriptionTree != null && ve.DescriptionTree.TypeNodes != null && ve.ElementName.Equals("Trend"))
					{
						foreach (ITypeNode typenode in ve.DescriptionTree.TypeNodes)
						{
							// Only direct children of "m_AttachedElementInstances" are read;
							// deeper nesting is ignored.
							if (typenode.Name.Equals("m_AttachedElementInstances") && typenode.ChildCount > 0)
							{
								for (int i = 0; i < typenode.ChildCount; i++)
								{
									ITypeNode childNode = typenode.GetChild(i);
									if (childNode.Name.Equals("m_sLegendDisplayerInstanceName"))
									{
										IBasicTypeNode bNode = childNode as IBasicTypeNode;
										if (bNode != null)
										{
											String legendDiplayerInstanceName = bNode.Value as String;
											// An empty name is skipped, because it would link
											// every unnamed legend to a chart.
											if (!String.IsNullOrEmpty(legendDiplayerInstanceName))
											{
												// makes sure that only the first relation is considered in the dictionary!
												if (!dictLDIn2TrendIN.ContainsKey(legendDiplayerInstanceName))
												{
													dictLDIn2TrendIN.Add(legendDiplayerInstanceName, ve.InstanceName);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// now use the valid entries in the dict to update wrongly set relationships:
				if (0 < dictLDIn2TrendIN.Count)
				{
					foreach (IVisualElem ve in vel)
					{
						if (ve.DescriptionTree != null && ve.DescriptionTree.TypeNodes != null && ve.ElementName.Equals("LegendDisplayer"))
						{
							String expectedTrendElemName = null;
							// Legends that no Trend names keep their current link.
							if (dictLDIn2TrendIN.TryGetValue(ve.InstanceName, out expectedTrendElemName))
							{
								foreach (ITypeNode typenode in ve.DescriptionTree.TypeNodes)
								{
									// If there is in fact a reference prop defined, then update it with the obtained TrendElem if missing (just added in the latests Trend lib version as visible)
									if (typenode.Name.Equals("m_sLegendDisplayerClientInstanceName"))
									{
										// makes sure that the topmost possible variable is used to write the Trend name into!
										IVisualElemMember vem = (ve as IVisualElemMemberProvider).GetVisualElemMember(typenode.CRCIdNumber, null, true, expectedTrendElemName);
										// Falls back to the type node only when no member can be
										// provided; an empty name is never written there.
										if( vem == null )
										{
											IBasicTypeNode bNode = typenode as IBasicTypeNode;
											if (bNode != null && !String.IsNullOrEmpty(expectedTrendElemName))
											{
												bNode.Value = expectedTrendElemName;
											}
										}
										else
										{
											vem.Value = expectedTrendElemName;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <inheritdoc/>
		public bool IsToUpdate(IVisualObject vo)
		{
			bool b = false;
			if (null != _libVersionNew && null != _libVersionOld)
			{
				Version v = new Version(3, 5, 7, 0);
				// vo is used without a null check here, unlike in Update.
				IVisualElemList vel = vo.VisualElemList;
				if (vel != null && _libVersionOld < v && _libVersionNew >= v)
				{
					foreach (IVisualElem ve in vel)
					{
						// Stops at the first LegendDisplayer, so the whole list is not searched
						// once one is found.
						b = ve.ElementName.Equals("LegendDisplayer");
						if( b )
						{
							break;
						}
					}
				}
			}
			return b;
		}

		/// <inheritdoc/>
		public int Ordinal
		{
			get { return 3700; }
		}

		/// <inheritdoc/>
		public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
		{
			if (oldProfile != null)
			{
				foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
				{
					if (lib.Title.Equals("VisuElems"))
					{
						_libVersionOld = lib.Version;
						break;
					}
				}
			}
			if (newProfile != null)
			{
				foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
				{
					if (lib.Title.Equals("VisuElems"))
					{
						_libVersionNew = lib.Version;
						return;
					}
				}
			}
		}
	}
}
