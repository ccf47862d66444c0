/*
 * Builds interpreter byte code for a target. The two Create...ByteCode methods that take target
 * properties each configure a ByteCmdCreator from those properties and wrap it in a
 * ByteProgramCreator and an InterpreterCodeGenerator. They then run the generator and copy the
 * bytes collected in the ByteCmdCreator out to the caller. The read, write and force helpers
 * instead reuse a ByteCmdCreator the caller supplies, and return only the compiler's bool result
 * with its message.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	static class ByteCode
	{
		public static byte[] CreateAnyByteCode(MonH.TargetProps tpr,
			Guid guidApplication, IStatement state, IScope scope, IExpressionTypifier6 typifier,
			out string stErrorMsg)
		{
			// Word width is 8 when the target supports bytes and 16 otherwise. Pointer size,
			// runtime identification, byte order and the VF table flag are passed straight from
			// tpr.
			ByteCmdCreator bc = new ByteCmdCreator(
				tpr.bByteSupport ? 8 : 16,
				tpr.nPointerSizeBytes, tpr.vRuntimeIdentification,
								  				MonH.TargetByteOrderToByteOrder(tpr.targetByteOrder), tpr.bNewVFTable);
			ByteProgramCreator cg = new ByteProgramCreator(bc);

			InterpreterCodeGenerator codeGenerator = new InterpreterCodeGenerator(guidApplication, cg, bc, scope,
				typifier, state);

			bool bResult = codeGenerator.CreateCode(out stErrorMsg);

			byte[] byretCode = null;
			// The bytes are copied out of bc only when CreateCode returns false. Otherwise null is
			// returned and only stErrorMsg carries the generator's output.
			if (!bResult)
				byretCode = bc.ByteCode.ToArray();

			return byretCode;
		}

		public static byte[] CreateConditionByteCode(MonH.TargetProps tpr, Guid guidApplication, IStatement state,
			IScope scope, IExpressionTypifier6 typifier, out string stErrorMsg)
		{
			ByteCmdCreator bc = new ByteCmdCreator(
				tpr.bByteSupport ? 8 : 16,
				tpr.nPointerSizeBytes, tpr.vRuntimeIdentification,
												MonH.TargetByteOrderToByteOrder(tpr.targetByteOrder), tpr.bNewVFTable);
			ByteProgramCreator cg = new ByteProgramCreator(bc);

			InterpreterCodeGenerator codeGenerator = new InterpreterCodeGenerator(guidApplication, cg, bc, scope,
				typifier, state);

			// The setup matches CreateAnyByteCode, but CreateReadCode is called instead of
			// CreateCode. The same false-means-bytes rule then applies.
			bool bResult = codeGenerator.CreateReadCode(out stErrorMsg);

			byte[] byretCode = null;
			if (!bResult)
				byretCode = bc.ByteCode.ToArray();

			return byretCode;
		}

		public static bool CreateReadByteCode(ByteCmdCreator bc, IAddressInfo ai, out string stErrorMsg)
		{
			// A fresh ByteProgramCreator is made over the caller's bc, so nothing is returned here
			// except the compiler's result and message.
			ByteProgramCreator cg = new ByteProgramCreator(bc);
			return cg.CompileRead(ai, out stErrorMsg);
		}

		public static bool CreateWriteByteCode(ByteCmdCreator bc, IAddressInfo ai, out string stErrorMsg)
		{
			ByteProgramCreator cg = new ByteProgramCreator(bc);
			return cg.CompileWrite(ai, out stErrorMsg);
		}

		public static bool CreateForceByteCode(ByteCmdCreator bc, IAddressInfo ai, out string stErrorMsg)
		{
			ByteProgramCreator cg = new ByteProgramCreator(bc);
			return cg.CompileForce(ai, out stErrorMsg);
		}
	}
}
