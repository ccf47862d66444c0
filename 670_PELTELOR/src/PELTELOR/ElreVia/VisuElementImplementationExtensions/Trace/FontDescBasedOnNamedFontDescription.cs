/*
 * Adapts an INamedFontDescription to IFontDesc, reading name and size directly and mapping its
 * style to flags with TraceComplexElementCall2.GetFontFlags.
 */
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisualElem;

using IFontDesc = PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IFontDesc;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class FontDescBasedOnNamedFontDescription: IFontDesc
	{
		#region Implementation of IFontDesc

		public string GetName(IGlobalContext globalContext)
		{
			return _namedFontDescription.Name;
		}

		public sbyte GetSize(IGlobalContext globalContext)
		{
			// Convert.ToSByte throws OverflowException for sizes outside -128 to 127.
			return System.Convert.ToSByte(_namedFontDescription.Size);
		}

		public long GetFlags(IGlobalContext globalContext)
		{
			return TraceComplexElementCall2.GetFontFlags(_namedFontDescription.Style);
		}

		#endregion

		internal FontDescBasedOnNamedFontDescription(INamedFontDescription namedFontDescription)
		{
			_namedFontDescription = namedFontDescription;
		}

		private INamedFontDescription _namedFontDescription;
	}
}
