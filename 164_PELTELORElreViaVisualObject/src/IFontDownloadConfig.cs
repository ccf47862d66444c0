using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
/// <summary>Robust interface of the class FontDownloadConfig</summary>	
	[ReleasedInterface("VisualObject", null, null)]
    public interface IFontDownloadConfig
	{
		/// <summary>Property for object IFontDownloadConfig member m_eFontDownloadSetting</summary>
        FontDownloadSetting FontDownloadSetting {get; set;}
		/// <summary>Property for object IFontDownloadConfig member m_stRangeToDownload</summary>
        string FontDownloadRange {get; set;}
	}
}
