/*
 * Adapts an IFontDescription to IFontDesc and derives the flag value from the font style through
 * TraceComplexElementCall2.GetFontFlags.
 */
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisualElem;

using IFontDesc = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IFontDesc;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class FontDescBasedOnFontDescription: IFontDesc
	{
		#region Implementation of IFontDesc

		public string GetName(IGlobalContext globalContext)
		{
			return _fontDescription.Name;
		}

		public sbyte GetSize(IGlobalContext globalContext)
		{
			// Convert.ToSByte throws OverflowException for sizes outside -128 to 127.
			return System.Convert.ToSByte(_fontDescription.Size);
		}

		public long GetFlags(IGlobalContext globalContext)
		{
			return TraceComplexElementCall2.GetFontFlags(_fontDescription.Style);
		}

		#endregion

		internal FontDescBasedOnFontDescription(IFontDescription fontDescription)
		{
			_fontDescription = fontDescription;
		}

		private IFontDescription _fontDescription;
	}
}
