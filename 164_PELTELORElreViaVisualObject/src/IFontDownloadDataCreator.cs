/*
 * Contract for building font download data from a font description and writing it to a binary
 * stream.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System.IO;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFontDownloadDataCreator
	{
		void Initialize(string stFontname, int iFontsize, FontStyle eFontStyle, string stCharacterRangesToDownload);
		void Dump(BinaryWriter binWriter);
	}
}
