/*
 * A 64-bit flag enum whose members combine with bitwise or.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	[Flags]
	public enum VisuConversionFlags : long
	{
		GenerateVisualElementFactory = 0x1000000000L,
		GenerateVisualizationInstance = 0x2000000000L,
		GeneratePaintResult = 0x4000000000L,
		/// <summary>
		/// This value contains all three generation bits above, plus lower bits that no member here
		/// names.
		/// </summary>
		GenerateAllPublicAccess = 0x7000000910L,
	}
}
