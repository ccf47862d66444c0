namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core;
	using System;
	using Strings = global::PELTELOR.ElreVia.VisualElemRepository.Strings;


	/// <summary>
	/// This profile is used when a legacy profile is imported. It is just a place holder and won't be exported as db file. 
	/// </summary>
	[TypeGuid("{46AE4E99-77BD-4c16-84AC-A5709529516B}")]
	[StorageVersion("3.3.0.0")]
	public class LegacyProfile : VisualizationProfile
	{
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public LegacyProfile()
		{
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		public LegacyProfile(RepositorySource srcParent) : base(LegacyName, srcParent, ProfileInformation.CreateEmpty())
		{
		}
		/// <summary>
		/// Localized display name; it must not be empty, because the base constructor rejects an
		/// empty name.
		/// </summary>
		static string LegacyName
		{
			get { return Strings.Legacy_Profile; }
		}

		#region IRepositoryProfile implementation
		/// <summary>
		/// Returns the libraries defined in the profile.
		/// </summary>
		public override IVisualizationLibrary[] Libraries
		{
			get
			{
				// Returns a new empty array on each call, and the profile information is never
				// consulted.
				return new IVisualizationLibrary[0];
			}
		}
		public override int CompareTo(VisualizationProfile other)
		{
			// Anything that is not a legacy profile, null included, gets -1, so legacy profiles
			// sort first. The base CompareTo returns 1 against a legacy profile to match.
			if (!(other is LegacyProfile))
				return -1;
			return 0;
		}


		/// <summary>
		/// Implementation of the IComparable interface
		/// </summary>
		/// <param name="obj">The visualization profile to compare to</param>
		/// <returns>==0 if equal</returns>
		public override int CompareTo (object obj)
		{
			if (obj == null)
  				return 1;
			return CompareTo(obj as VisualizationProfile);
		}

		/// <summary>
		/// Basically the same as <c>CompareTo(other) == 0</c>. But if its implementation requires an
		/// IEqualityComparer, this method can be implemented using <c>comparer.Equals</c>.
		/// <para>Compares two IVisualizationProfile instances, whereas <c>CompareTo</c> is used for ordering a
		/// sequence of visualization profiles. Any two legacy profiles are considered equal.</para>
		/// </summary>
		/// <param name="other">The one to compare this instance to. If null, method returns false.</param>
		/// <returns>true if equal</returns>
		public override bool IsEqual(IVisualizationProfile other)
		{
			// Only the type counts; name and profile information are ignored.
			return other is LegacyProfile;
		}

		#endregion
	}
}
