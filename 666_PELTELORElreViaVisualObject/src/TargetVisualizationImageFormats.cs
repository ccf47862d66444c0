using System.Diagnostics;
using System.Drawing.Imaging;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// This helper class wraps parts of the information provided 
	/// by the target visualization resources.
	/// Since most of the information is needed often, this class simplifies 
	/// access by providing it in a more accessable way. 
	/// In Addition it provides the needed default information 
	/// if the target visualization resources are not available.
	/// </summary>
	internal class TargetVisualizationImageFormats
	{
		private readonly bool _nativePNGSupport;
		private readonly bool _nativeSVGSupport;
		private readonly bool _fullSVGSupport;
		private readonly string _imageFormatsToConvert;
		private readonly int _iColorDepth;
		private readonly string _bSupportedBMPBitCounts;

		internal TargetVisualizationImageFormats(IMetaObject mo)
		{
			// The settings are read once here, so later changes to the target settings are not
			// seen by an existing instance.
			Debug.Assert(mo != null, "mo != null");
			VisualizationTargetsettings ts = new VisualizationTargetsettings(mo);
			// The format names are compared exactly, so the device list must contain lower-case
			// "png" and "svg" to be matched.
			_nativePNGSupport = NativeImageFormatSupported("png", ts);
			_nativeSVGSupport = NativeImageFormatSupported("svg", ts);
			// A device without SVG support reports a profile other than Full, so this stays false.
			_fullSVGSupport = ts.SupportedSVGProfile == SVGProfileType.Full;
			_imageFormatsToConvert = ts.ImageFormatsToConvert;
			_iColorDepth = ts.ColorDepth;
			_bSupportedBMPBitCounts = ts.SupportedBMPBitCounts;
		}

		/// <summary>
		/// <para>The platform supports a native SVG format.</para>
		/// </summary>
		internal bool NativeSVGSupport
		{
			get { return _nativeSVGSupport; }
		}
		/// <summary>
		/// <para>The platform supports a native PNG format.</para>
		/// </summary>
		internal bool NativePNGSupport
		{
			get { return _nativePNGSupport; }
		}
		/// <summary>
		/// <para>The platform supports SVG full.<br/>If the platform doesn't support SVG the value is false.</para>
		/// </summary>
		internal bool FullSVGSupport
		{
			get { return _fullSVGSupport; }
		}
		/// <summary>
		/// <para>The extension of the replacement image for a SVG image (if the platform doesn't support svg).</para>
		/// </summary>
		internal string SVGReplacementExtension
		{
			get
			{
				// PNG keeps transparency when the device can show it; otherwise the rasterised SVG
				// falls back to BMP, which every target is taken to display.
				if (!_nativePNGSupport)
				{
					return "bmp";
				}
				return "png";
			}
		}
		/// <summary>
		/// <para>The file format of the replacement image for a SVG image (if the platform doesn't support svg).</para>
		/// </summary>
		internal ImageFormat SVGReplacementFormat
		{
			get
			{
				// Must give the same answer as SVGReplacementExtension, so the file's extension
				// always matches its encoding.
				if (!_nativePNGSupport)
				{
					return ImageFormat.Bmp;
				}
				return ImageFormat.Png;
			}
		}
		/// <summary>
		/// <para>The extension of the replacement image for a image (if the platform doesn't support it).</para>
		/// </summary>
		internal string ImageReplacementExtension
		{
			// Unsupported raster formats are always converted to BMP, whatever PNG support the
			// device has.
			get { return "bmp"; }
		}
		/// <summary>
		/// <para>The file format of the replacement image for a image (if the platform doesn't support it).</para>
		/// </summary>
		internal ImageFormat ImageReplacementFormat
		{
			get { return ImageFormat.Bmp; }
		}
		/// <summary>
		/// <para>The string of the supported image formats to convert.</para>
		/// </summary>
		internal string ImageFormatsToConvert
		{
			get { return _imageFormatsToConvert; }
		}
		/// <summary>
		/// <para>The color depth of the images.</para>
		/// </summary>
		internal int ColorDepth
		{
			get { return _iColorDepth; }
		}
		/// <summary>
		/// <para>The string of the supported BMP bit counts.</para>
		/// </summary>
		internal string SupportedBMPBitCounts
		{
			get { return _bSupportedBMPBitCounts; }
		}

		private bool NativeImageFormatSupported(string format, VisualizationTargetsettings ts)
		{
			Debug.Assert(format != null, "format != null");
			Debug.Assert(ts != null, "ts != null");
			// Uses reference-type Find returning null on no match; an empty format list therefore
			// means no native support.
			return Fun.Find<string>( s => s == format, ts.NativelySupportedImageFormats) != null;
		}
	}
}
