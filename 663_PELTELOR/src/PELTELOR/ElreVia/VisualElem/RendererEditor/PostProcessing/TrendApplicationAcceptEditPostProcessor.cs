/*
 * Post-processes an application choice. With a data source as the prerequisite and an application
 * name as the value, it brings the trend recording member in line with that application's
 * recordings. In any other case it clears the trend recording member, if present.
 */
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class TrendApplicationAcceptEditPostProcessor : TrendAbstractAcceptEditPostProcessor, IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal TrendApplicationAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		#region IAcceptEditPostProcessor Members

		public void PostProcess(object selectionPrerequisites, object value)
		{
			IVisualElemMember vemTrendRecording = _visuElem.GetVisualElemMember("m_sTrendRecording");
			IDataSourceObject datasource = selectionPrerequisites as IDataSourceObject;
			string stApplication = value as string;
			if (null != datasource && null != stApplication)
			{
				CheckAndAdjustTrendRecordingIfNecessary(datasource, vemTrendRecording, stApplication);
			}
			else
			{
				if (null != vemTrendRecording)
				{
					vemTrendRecording.Value = string.Empty;
				}
			}
		}

		#endregion

	}
}
