/*
 * After an edit, resets the alarm groups and alarm classes members of the visual element to
 * "__All" wherever those members exist, ignoring both arguments it receives.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class AlarmAcceptEditPostProcessor : IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal AlarmAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		private void SetAll(string stCompletePath)
		{
			IVisualElemMember alarmGroups = _visuElem.GetVisualElemMember(stCompletePath);
			if (null != alarmGroups)
			{
				alarmGroups.Value = "__All";
			}
		}
		#region IAcceptEditPostProcessor Members

		public void PostProcess(object selectionPrerequisites, object value)
		{
			SetAll("AlarmConfiguration.AlarmGroups");
			SetAll("AlarmConfiguration.AlarmClasses");
		}

		#endregion
	}
}
