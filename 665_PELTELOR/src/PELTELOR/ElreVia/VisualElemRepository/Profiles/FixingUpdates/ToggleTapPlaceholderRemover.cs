namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	using System;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// This update task handles deletion of deprecated placeholder entries used in toggle/tap variable fields.
	/// </summary>
	sealed class ToggleTapPlaceholderRemover : IOneTimeProfileSwitchUpdater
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
			// Objects that do not implement IVisualObject6, null included, are left unchanged.
			IVisualObject6 wvo = vo as IVisualObject6;
			if (wvo != null)
			{
				// handle the placeholder as "set the member variable to null"
				foreach (IVisualElem element in wvo.GetVisualElems(EVisualElemType.All))
				{
					IVisualElem5 element5 = element as IVisualElem5;
					if (element5 != null)
					{
						IVisualElemMemberList members = element5.MemberList;
						for (int i = 0, n = members.Count; i < n; i++)
						{
							IVisualElemMember member = members.GetVisualElemMember(i);
							// Only string values that exactly equal one of the two placeholders
							// are cleared; other strings and non-string values are kept.
							if (member.Value != null && (member.Value is String))
							{
								if ("<toggle/tap variable>".Equals(member.Value) || "<NOT toggle/tap variable>".Equals(member.Value))
								{
									member.Value = null;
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
			// If either profile had no VisuElems library, its field stays null and no update is
			// requested.
			if (null != _libVersionNew && null != _libVersionOld)
			{
				Version v = new Version(3, 5, 7, 0);
				b = (_libVersionNew < v && _libVersionOld >= v);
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
					// The first library titled VisuElems supplies the version.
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
