using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.TraceObject
{
	/// <summary>
	/// Exposes the environment's type helper through the trace package's interface. Pointer checks
	/// are forwarded unchanged. Expression info is wrapped in IECExprInfo, and null is passed
	/// through when the lookup yields none.
	/// </summary>
	[TypeGuid("{300BD1EC-C424-4866-9450-25E331FF1ADE}")]
	internal class TraceTypeHelper : ITraceTypeHelper2
	{
		#region ITypeHelper Membe
		
		#region IECType and Pou

		public IIECExprInfo GetIECExprInfo(string stExpression, Guid gdApp)
		{
			LanguageModelUtilities.IIECExprInfo iecExprInfo = APEnvironment.TypeHelper.GetIECExprInfo(stExpression, gdApp);

			if (iecExprInfo == null)
				return null;

			return new IECExprInfo(iecExprInfo);
		}

		public bool IsPointerDeref(string stExp, out string stPointerExp)
		{
			return APEnvironment.TypeHelper.IsPointerDeref(stExp, out stPointerExp);
		}

		public bool ContainsPointerDeref(string stExp)
		{
			return APEnvironment.TypeHelper.ContainsPointerDeref(stExp);
		}
		#endregion

		#endregion
	}
}
