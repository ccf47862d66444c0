using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal class TokenPredictorUtils
	{
		/// <summary>
		/// Sets the scanner to the position directly after the given token.
		/// </summary>
		public static void SetScannerToPositionAfterToken(IScanner scanner, IToken token)
		{
			// The extra read uses up the token itself, leaving the scanner just after it.
			scanner.SetPosition(token);
			IToken dummy;
			scanner.GetNext(out dummy);
		}
	}
}
