/*
 * Exposes the operator icons of the Safety resources as static fields, each operator in a gray and
 * a regular big variant. The values are read once, when the class is first used, so every caller
 * shares the same Icon instances. Disposing one of them would affect every other user.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    static class Icons
    {
        /// <summary>
        /// Each pair lists the gray variant first and the regular variant second. This holds for
        /// every operator below.
        /// </summary>
        internal static readonly System.Drawing.Icon OperatorEqGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorEqGrayBig;
        internal static readonly System.Drawing.Icon OperatorEqBig = PELTELOR.ElreVia.Safety.Resources.OperatorEqBig;

        internal static readonly System.Drawing.Icon OperatorNeGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorNeGrayBig;
        internal static readonly System.Drawing.Icon OperatorNeBig = PELTELOR.ElreVia.Safety.Resources.OperatorNeBig;

        internal static readonly System.Drawing.Icon OperatorLtGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorLtGrayBig;
        internal static readonly System.Drawing.Icon OperatorLtBig = PELTELOR.ElreVia.Safety.Resources.OperatorLtBig;

        internal static readonly System.Drawing.Icon OperatorGtGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorGtGrayBig;
        internal static readonly System.Drawing.Icon OperatorGtBig = PELTELOR.ElreVia.Safety.Resources.OperatorGtBig;

        internal static readonly System.Drawing.Icon OperatorLeGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorLeGrayBig;
        internal static readonly System.Drawing.Icon OperatorLeBig = PELTELOR.ElreVia.Safety.Resources.OperatorLeBig;

        internal static readonly System.Drawing.Icon OperatorGeGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorGeGrayBig;
        internal static readonly System.Drawing.Icon OperatorGeBig = PELTELOR.ElreVia.Safety.Resources.OperatorGeBig;

        /// <summary>
        /// The And, Or and Xor pairs follow the same pattern as the Eq through Ge pairs above.
        /// </summary>
        internal static readonly System.Drawing.Icon OperatorAndGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorAndGrayBig;
        internal static readonly System.Drawing.Icon OperatorAndBig = PELTELOR.ElreVia.Safety.Resources.OperatorAndBig;

        internal static readonly System.Drawing.Icon OperatorOrGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorOrGrayBig;
        internal static readonly System.Drawing.Icon OperatorOrBig = PELTELOR.ElreVia.Safety.Resources.OperatorOrBig;

        internal static readonly System.Drawing.Icon OperatorXorGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorXorGrayBig;
        internal static readonly System.Drawing.Icon OperatorXorBig = PELTELOR.ElreVia.Safety.Resources.OperatorXorBig;

        /// <summary>
        /// The Add, Sub, Mul and Div pairs complete the set of operator icons kept here.
        /// </summary>
        internal static readonly System.Drawing.Icon OperatorAddGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorAddGrayBig;
        internal static readonly System.Drawing.Icon OperatorAddBig = PELTELOR.ElreVia.Safety.Resources.OperatorAddBig;

        internal static readonly System.Drawing.Icon OperatorSubGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorSubGrayBig;
        internal static readonly System.Drawing.Icon OperatorSubBig = PELTELOR.ElreVia.Safety.Resources.OperatorSubBig;

        internal static readonly System.Drawing.Icon OperatorMulGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorMulGrayBig;
        internal static readonly System.Drawing.Icon OperatorMulBig = PELTELOR.ElreVia.Safety.Resources.OperatorMulBig;

        internal static readonly System.Drawing.Icon OperatorDivGrayBig = PELTELOR.ElreVia.Safety.Resources.OperatorDivGrayBig;
        internal static readonly System.Drawing.Icon OperatorDivBig = PELTELOR.ElreVia.Safety.Resources.OperatorDivBig;
    }
}
