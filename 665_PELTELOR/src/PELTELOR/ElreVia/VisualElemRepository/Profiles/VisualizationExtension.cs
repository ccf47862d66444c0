namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using System;
	using Strings = global::PELTELOR.ElreVia.VisualElemRepository.Strings;


	/// <summary>
	/// This profile is used for extensions like device profiles. Visualization Extensions are supplied by the device vendor,
	/// they can be imported as *.db files and exported by visualization elements repository manager.
	/// </summary>
	[TypeGuid("{6D42E918-E6A5-4b2c-917B-E0731B766B1F}")]
	[StorageVersion("3.4.1.0")]
	public class VisualizationExtension : VisualizationProfile, IVisualizationExtension2
	{

		/// <summary>
		/// Name of company supplying extension.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("Company")]
		[StorageVersion("3.4.1.0")]
		protected string _stCompany;

		/// <summary>
		/// Version of the extension.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("Version")]
		[StorageVersion("3.4.1.0")]
		protected string _stVersion;


		/// <summary>
		/// An extensions capability to be active and simulated.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Reference)]
		[DefaultSerialization("Active")]
		[StorageVersion("3.4.1.0")]
		protected bool _bActive;

		protected string _stProfilePathToLink;

		protected bool _bActivatedByDevice;


		/// <summary>
		/// Constructor.
		/// </summary>
		public VisualizationExtension()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public VisualizationExtension(string stCompany, string stName, string stVersion, RepositorySource source) : base(stName, source)
		{
			_stCompany = stCompany;
			_stVersion = stVersion;
			// New extensions start inactive, and activation is left to the caller through Active.
			_bActive = false;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public VisualizationExtension(string stCompany, string stName, string stVersion, RepositorySource source, ProfileInformation profileInfo) : base(stName, source, profileInfo)
		{
			_stCompany = stCompany;
			_stVersion = stVersion;
			_bActive = false;
		}

		#region IVisualizationExtension implementation
		/// <summary>
		/// Returns the vendor company name.
		/// </summary>
		public string Company
		{
			get { return _stCompany; }
		}

		/// <summary>
		/// Returns the version.
		/// </summary>
		public string Version
		{
			get { return _stVersion; }
		}

		/// <summary>
		/// If true, the extension is activated in the current project.
		/// </summary>
		public bool Active
		{
			get
			{
				return _bActive;
			}
			set
			{
				_bActive = value;
			}
		}
		/// <summary>
		/// Returns the name and vendor for display in the extension manager's extension list.
		/// </summary>
		public string DisplayName
		{
			get { return this.ToString(); }
		}

		/// <summary>
		/// Returns the proposed db file name for export.
		/// </summary>
		public string FileName
		{
			// The parts are joined with no separator: name "Panel Kit", version "1.2.0" and
			// company "Vendor X" give "Panel_Kit1_2_0Vendor_X". A null name, version or company
			// throws.
			get { return Name.Replace(' ', '_') + Version.Replace('.', '_') + Company.Replace(' ', '_'); }
		}
		/// <summary>
		/// The path of the device profile that was linked together with this visualization profile.
		/// </summary>
		public string ProfilePathToLink
		{
			get { return _stProfilePathToLink; }
			set { _stProfilePathToLink = value; }
		}

		/// <summary>
		/// Orders by libraries first, then by company, name and version concatenated and compared
		/// ascending, ignoring case. Because the parts are joined, "AB" + "C" and "A" + "BC"
		/// compare equal.
		/// </summary>
		public virtual int CompareTo(VisualizationExtension other)
		{
			if (other == null)
				return 1;

			int comparisonResult = LibrariesComparison.DefaultComparer.Compare(_profileInfo.Libraries, other._profileInfo.Libraries);
			if (comparisonResult != 0)
				return comparisonResult;

			return string.Compare(_stCompany + _stName + _stVersion, other._stCompany + other._stName + other._stVersion, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Implementation of the IComparable interface
		/// </summary>
		/// <param name="obj">The visualization profile to compare to</param>
		/// <returns>==0 if equal</returns>
		public override int CompareTo (object obj)
		{
			// Any object that is not an extension, a plain VisualizationProfile included, is
			// treated as null and gives 1.
			return CompareTo(obj as VisualizationExtension);
		}

		/// <summary>
		/// Basically the same as <c>CompareTo(other) == 0</c>. But if its implementation requires an
		/// IEqualityComparer, this method can be implemented using <c>comparer.Equals</c>.
		/// <para>Compares two IVisualizationProfile instances, whereas <c>CompareTo</c> is used for ordering a
		/// sequence of visualization profiles.</para>
		/// </summary>
		/// <param name="other">The one to compare this instance to. If null, method returns false.</param>
		/// <returns>true if equal</returns>
		public override bool IsEqual(IVisualizationProfile other)
		{
			// Unlike the base class, the one-argument overload compares names as well.
			return IsEqual(other, true);
		}

		/// <summary>
		/// Basically the same as <c>CompareTo(other) == 0</c>. But if its implementation requires an
		/// IEqualityComparer, this method can be implemented using <c>comparer.Equals</c>.
		/// <para>Compares two IVisualizationProfile instances, whereas <c>CompareTo</c> is used for ordering a
		/// sequence of visualization profiles. If <paramref name="bCompareNameToo"/> is true, the display names
		/// are compared as well.
		/// </para>
		/// </summary>
		/// <param name="other">The one to compare this instance to. If null, method returns false.</param>
		/// <param name="bCompareNameToo">If false the name of the visualization profile is not considered in the compare.</param>
		/// <returns>true if equal</returns>
		public override bool IsEqual(IVisualizationProfile other, bool bCompareNameToo)
		{
			VisualizationExtension otherAsExtension = other as VisualizationExtension;
			if (otherAsExtension == null)
				return false;

			if (!_profileInfo.IsEqual(otherAsExtension._profileInfo))
				return false;

			if (!bCompareNameToo)
				return true;

			// DisplayName holds name, version and company, so all three must match, ignoring case.
			return DisplayName.Equals(otherAsExtension.DisplayName, StringComparison.OrdinalIgnoreCase);
		}
		#endregion

		/// <summary>
		/// Returns the name of the extension for the extension manager.
		/// </summary>
		public override string ToString()
		{
			// Gives, for example, "Panel Kit, 1.2.0 (Vendor X)". DisplayName and the name check in
			// IsEqual both rely on this format.
			return Name + ", " + Version + " (" + Company + ")";
		}

		/// <summary>
		/// Used to indicate if extension was added by device properties and has to be handled accordingly.
		/// </summary>
		public bool ActivatedByDevice
		{
			get
			{
				return _bActivatedByDevice;
			}
			set
			{
				_bActivatedByDevice = value;
			}
		}
	}

}
