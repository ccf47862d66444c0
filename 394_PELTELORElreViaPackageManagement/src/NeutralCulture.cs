/*
 * Invariant-based culture whose Name and DisplayName both return "Neutral" instead of the
 * invariant culture's own values.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
	using System.Globalization;

	internal class NeutralCulture : CultureInfo
	{
		public NeutralCulture()
			: base("", true)
		{
		}

		public override string DisplayName
		{
			get
			{
				return "Neutral";
			}
		}

		public override string Name
		{
			get
			{
				return DisplayName;
			}
		}
	}
}
