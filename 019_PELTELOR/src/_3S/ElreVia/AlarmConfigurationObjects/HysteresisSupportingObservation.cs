/*
 * Adds an optional hysteresis percentage to expression observations and builds the IEC 61131-3
 * text that applies it to a limit comparison. The two limit helpers produce a SEL expression that
 * shifts the compared limit by the hysteresis share of its magnitude, lowering it for upper limits
 * and raising it for lower ones. When lazy variables are supplied, fixed slots replace the raw
 * texts: slot 0 for the observed expression, slot 1 for the hysteresis and a caller-given slot for
 * the comparison value. RequiredLazyVariables tells callers how many slots to provide.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	internal abstract class HysteresisSupportingObservation : ExpressionObservation, IHysteresisSupportingObservation2
	{
		#region Fields

		[DefaultSerialization("Hysteresis")]
		[StorageVersion("3.4.3.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication]
		protected string _stHysteresis;

		#endregion 

		#region IHysteresisSupportingObservation

		public abstract string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);
		public abstract string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition tablePosition);

		public string Hysteresis
		{
			get { return _stHysteresis; }
			set { _stHysteresis = value; }
		}

		/// <summary>
		/// Result order is the base expression first, then the hysteresis, which goes in through
		/// Utils.AddExpression as a numeric literal kind.
		/// </summary>
		public override ICollection<string> DetermineExpressions()
		{
			List<string> lstExpressions = new List<string>();

			lstExpressions.AddRange(base.DetermineExpressions());

			CodeGeneration.Utils.AddExpression(lstExpressions, _stHysteresis, EKindOfLiteral.Numeric);

			return lstExpressions;
		}

		protected string GetExpressionForHysteresisExpression(string stPositionPragma, string stLazyVariable = null)
		{
			string stExpression = _stExpression;

			if (CompilerVersions.GE_V35)
			{
				stExpression = string.Format("ANY_TO_REAL({0}{1})", stPositionPragma, RequiredLazyVariables() == 0 || stLazyVariable == null ? stExpression : stLazyVariable);
			}

			return stExpression;
		}

		protected string GetUpperLimitHysteresisExpression(string stExpressionPragma,
			string stComparisonOperator,
			string stHysteresisExpressionPragma,
			string stExpressionToComparePragma,
			string stExpressionToCompare,
			IList<string> lStLazyVariables,
			int iExpressionIndex)
		{
			// The comparison value comes from lazy slot iExpressionIndex when the list is long
			// enough, otherwise from the raw text.
			string stComLazyVar = lStLazyVariables != null && lStLazyVariables.Count > iExpressionIndex ? lStLazyVariables[iExpressionIndex] : stExpressionToCompare;

			string stTrueCase = string.Format("{1} {2} ((100.0 - {3}{4}) / 100.0) * {5}{6}",
				stExpressionPragma,
				GetExpressionForHysteresisExpression(stExpressionPragma, lStLazyVariables != null && lStLazyVariables.Count > 0 ? lStLazyVariables[0] : null),
				stComparisonOperator,
				stHysteresisExpressionPragma,
				lStLazyVariables != null && lStLazyVariables.Count > 1 ? lStLazyVariables[1] : _stHysteresis,
				stExpressionToComparePragma,
				stComLazyVar);

			string stFalseCase = string.Format("{1} {2} ((100.0 + {3}{4}) / 100.0) * {5}{6}",
																								stExpressionPragma,
				GetExpressionForHysteresisExpression(stExpressionPragma, lStLazyVariables != null && lStLazyVariables.Count > 0 ? lStLazyVariables[0] : null),
																								stComparisonOperator,
																								stHysteresisExpressionPragma,
				lStLazyVariables != null && lStLazyVariables.Count > 1 ? lStLazyVariables[1] : _stHysteresis,
																								stExpressionToComparePragma,
																								stComLazyVar);

			// SEL returns its last argument when the guard is TRUE, so a non-negative limit uses
			// (100 - h) percent: limit 50 with hysteresis 10 gives Expr > 0.9 * 50 = 45. A
			// negative limit takes the other branch: -50 with 10 gives 1.1 * -50 = -55. Either way
			// the threshold moves down by 10% of its magnitude.
			string strResult = string.Format("SEL(0 <= {0}{1},{2},{3})", stExpressionToComparePragma, stComLazyVar, stFalseCase, stTrueCase);
			return strResult;
		}

		protected string GetLowerLimitHysteresisExpression(string stExpressionPragma,
			string stComparisonOperator,
			string stHysteresisExpressionPragma,
			string stExpressionToComparePragma,
			string stExpressionToCompare,
			IList<string> lStLazyVariables,
			int iExpressionIndex)
		{
			string stComLazyVar = lStLazyVariables != null && lStLazyVariables.Count > iExpressionIndex ? lStLazyVariables[iExpressionIndex] : stExpressionToCompare;

			string stTrueCase = string.Format("{1} {2} ((100.0 + {3}{4}) / 100.0) * {5}{6}",
																								  stExpressionPragma,
				GetExpressionForHysteresisExpression(stExpressionPragma, lStLazyVariables != null && lStLazyVariables.Count > 0 ? lStLazyVariables[0] : null),
				                                                                  stComparisonOperator,
				                                                                  stHysteresisExpressionPragma,
				lStLazyVariables != null && lStLazyVariables.Count > 1 ? lStLazyVariables[1] : _stHysteresis,
				                                                                  stExpressionToComparePragma,
				                                                                  stComLazyVar);

			string stFalseCase = string.Format("{1} {2} ((100.0 - {3}{4}) / 100.0) * {5}{6}",
			                                                                    stExpressionPragma,
				GetExpressionForHysteresisExpression(stExpressionPragma, lStLazyVariables != null && lStLazyVariables.Count > 0 ? lStLazyVariables[0] : null),
			                                                                    stComparisonOperator,
			                                                                    stHysteresisExpressionPragma,
				lStLazyVariables != null && lStLazyVariables.Count > 1 ? lStLazyVariables[1] : _stHysteresis,
			                                                                    stExpressionToComparePragma,
			                                                                    stComLazyVar);

			// Mirror of the upper-limit form with the signs swapped, so the threshold moves up:
			// limit 50 with hysteresis 10 becomes 55, and limit -50 becomes -45.
			string strResult = string.Format("SEL(0 <= {0}{1},{2},{3})", stExpressionToComparePragma, stComLazyVar, stFalseCase, stTrueCase);
			return strResult;
		}

		public abstract string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition tablePosition, IList<string> lStLazyVariables);

		/// <summary>
		/// Two slots, expression and hysteresis, once a hysteresis is set. Without one no lazy
		/// variables are needed, and the helpers above use the raw texts.
		/// </summary>
		public virtual int RequiredLazyVariables()
		{
			if (!string.IsNullOrEmpty(_stHysteresis))
			{
				return 2;
			}

			return 0;
		}
		#endregion
	}
}
