/*
 * Adapts an IFontDesc2 to IFontDesc, passing name and flags straight through and converting the
 * size.
 */
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisualElem;

using IFontDesc = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IFontDesc;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class FontDescBasedOnFontDesc2: IFontDesc
	{
		#region Implementation of IFontDesc

		public string GetName(IGlobalContext globalContext)
		{
			return _fontDesc.Name;
		}

		public sbyte GetSize(IGlobalContext globalContext)
		{
			// Convert.ToSByte throws OverflowException for sizes outside -128 to 127.
			return System.Convert.ToSByte(_fontDesc.Size);
		}

		public long GetFlags(IGlobalContext globalContext)
		{
			return _fontDesc.Flags;
		}

		#endregion

		internal FontDescBasedOnFontDesc2(IFontDesc2 fontDesc)
		{
			_fontDesc = fontDesc;
		}

		private IFontDesc2 _fontDesc;
	}
}
