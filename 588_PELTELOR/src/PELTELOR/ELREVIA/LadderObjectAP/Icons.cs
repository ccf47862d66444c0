/*
 * Exposes icon resources as static readonly fields. Each resource property is read once, during
 * type initialization, and every caller then shares the same Icon instance. The ladder icon serves
 * the implementation object factory, and the operator icons come in pairs.
 */
using System.Drawing;
using PELTELOR.ELREVIA.LadderObjectAP.Properties;

namespace PELTELOR.ELREVIA.LadderObjectAP
{
	/// <summary>
	/// Static and internal, so the icons stay inside this assembly and no instance can be created.
	/// </summary>
	internal static class Icons
	{
		/// <summary>
		/// The factory returns this one instance for both its small icon and its large icon.
		/// </summary>
		internal static readonly Icon LadderSmall = Resources.LDSmall;

		/// <summary>
		/// Each operator has two fields side by side, a GrayBig variant and a Big variant, both
		/// read from resource properties with the same names; a new operator needs both entries to
		/// keep the pairs complete.
		/// </summary>
		internal static readonly Icon OperatorEqGrayBig = Resources.OperatorEqGrayBig;
		internal static readonly Icon OperatorEqBig = Resources.OperatorEqBig;

		internal static readonly Icon OperatorNeGrayBig = Resources.OperatorNeGrayBig;
		internal static readonly Icon OperatorNeBig = Resources.OperatorNeBig;

		internal static readonly Icon OperatorLtGrayBig = Resources.OperatorLtGrayBig;
		internal static readonly Icon OperatorLtBig = Resources.OperatorLtBig;

		internal static readonly Icon OperatorGtGrayBig = Resources.OperatorGtGrayBig;
		internal static readonly Icon OperatorGtBig = Resources.OperatorGtBig;

		internal static readonly Icon OperatorLeGrayBig = Resources.OperatorLeGrayBig;
		internal static readonly Icon OperatorLeBig = Resources.OperatorLeBig;

		internal static readonly Icon OperatorGeGrayBig = Resources.OperatorGeGrayBig;
		internal static readonly Icon OperatorGeBig = Resources.OperatorGeBig;

		internal static readonly Icon OperatorAndGrayBig = Resources.OperatorAndGrayBig;
		internal static readonly Icon OperatorAndBig = Resources.OperatorAndBig;

		internal static readonly Icon OperatorOrGrayBig = Resources.OperatorOrGrayBig;
		internal static readonly Icon OperatorOrBig = Resources.OperatorOrBig;

		internal static readonly Icon OperatorXorGrayBig = Resources.OperatorXorGrayBig;
		internal static readonly Icon OperatorXorBig = Resources.OperatorXorBig;

		internal static readonly Icon OperatorAddGrayBig = Resources.OperatorAddGrayBig;
		internal static readonly Icon OperatorAddBig = Resources.OperatorAddBig;

		internal static readonly Icon OperatorSubGrayBig = Resources.OperatorSubGrayBig;
		internal static readonly Icon OperatorSubBig = Resources.OperatorSubBig;

		internal static readonly Icon OperatorMulGrayBig = Resources.OperatorMulGrayBig;
		internal static readonly Icon OperatorMulBig = Resources.OperatorMulBig;

		internal static readonly Icon OperatorDivGrayBig = Resources.OperatorDivGrayBig;
		internal static readonly Icon OperatorDivBig = Resources.OperatorDivBig;
	}
}
