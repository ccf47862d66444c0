/*
 * Keeps the application and trend recording members of the visual element consistent with a new
 * data source choice. PostProcess fetches both members and runs two steps on the value. One
 * handles a data source object and checks against its last browse result. The other handles an
 * application stub, the local application, and checks against that application's trend recording
 * objects. Each step returns at once when the value is not of its type.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class TrendDataSourceAcceptEditPostProcessor : TrendAbstractAcceptEditPostProcessor, IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal TrendDataSourceAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		#region IAcceptEditPostProcessor Members

		private void PostProcessDatasource(IDataSourceObject datasource, IVisualElemMember vemApplication, IVisualElemMember vemTrendRecording)
		{
			if (null != datasource && null != vemApplication)
			{
				// Never null, so the later Equals calls on it cannot fail.
				string stCurrentlyStoredApplication = GetCurrentlyStoredValue(vemApplication);

				// Collect all the relevant applications (applications with trendrecordings)
				List<string> lstRelevantTrendRecordingApplications = new List<string>();
				foreach (IAdditionalBrowseInfo item in datasource.LastAdditionalBrowseInfoResult)
				{
					ITrendRecordingManagerInfo tscInfo = item as ITrendRecordingManagerInfo;
					// Collects each application named by a trend recording manager in the browse
					// result, once each.
					if (null != tscInfo && !lstRelevantTrendRecordingApplications.Contains(tscInfo.Application))
					{
						lstRelevantTrendRecordingApplications.Add(tscInfo.Application);
					}
				}
				
				// If the stored application is not among them, the alphabetically first one is
				// stored; with none found, the stored application is kept.
				if (0 < lstRelevantTrendRecordingApplications.Count)
				{
					lstRelevantTrendRecordingApplications.Sort();
					if (!lstRelevantTrendRecordingApplications.Contains(stCurrentlyStoredApplication))
					{
						// Adjust application if necessary:
						stCurrentlyStoredApplication = lstRelevantTrendRecordingApplications[0];
						// The possibly replaced name is then used below to validate the trend
						// recording.
						vemApplication.Value = stCurrentlyStoredApplication;
					}
				}

				// Update TrendRecording member if necessary:
				CheckAndAdjustTrendRecordingIfNecessary(datasource, vemTrendRecording, stCurrentlyStoredApplication);
			}
		}
		
		private void PostProcessLocalApplication(IMetaObjectStub mosAppl, IVisualElemMember vemApplication, IVisualElemMember vemTrendRecording)
		{
			if (null != mosAppl && null != vemApplication)
			{
				// The local application is stored as an empty application name.
				vemApplication.Value = string.Empty;

				if( null != vemTrendRecording )
				{
					string stCurrentlyStoredTrendRecording = GetCurrentlyStoredValue(vemTrendRecording);
					List<string> lstRelevantTrendRecordings = new List<string>();

					// Recordings are gathered only when exactly one trend recording manager sits
					// below the application; otherwise the list stays empty.
					List<IMetaObjectStub> trmMains = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllMetaObjectStubs(mosAppl.ProjectHandle, typeof(ITrendRecordingManagerObject), mosAppl.ObjectGuid);
					if (null != trmMains && 1 == trmMains.Count)
					{
						List<IMetaObjectStub> trObjects = ((IObjectManagerUtilities)APEnvironment.ObjectMgrUtilities).GetAllMetaObjectStubs(mosAppl.ProjectHandle, typeof(ITrendRecordingObject2), trmMains[0].ObjectGuid);
						if (null != trObjects)
						{
							foreach (IMetaObjectStub mos in trObjects)
							{
								lstRelevantTrendRecordings.Add(mos.Name);
							}
						}
					}

					// Example: stored Rec9 with recordings Rec2 and Rec1 sets Rec1. No recordings
					// at all clear the member to empty. A stored name that is found is left alone.
					bool bChangeTrendRecordingName = false;
					string stNewTrendRecordingName = null;

					// Adjust trend recording if necessary:
					if (0 < lstRelevantTrendRecordings.Count)
					{
						lstRelevantTrendRecordings.Sort();
						if (!lstRelevantTrendRecordings.Contains(stCurrentlyStoredTrendRecording))
						{
							stNewTrendRecordingName = lstRelevantTrendRecordings[0];
							bChangeTrendRecordingName = true;
						}
					}
					else
					{
						stNewTrendRecordingName = string.Empty;
						bChangeTrendRecordingName = true;
					}
					
					if (bChangeTrendRecordingName)
					{
						vemTrendRecording.Value = stNewTrendRecordingName;
					}
				}
			}
		}
		
		public void PostProcess(object selectionPrerequisites, object value)
		{
			// Both members are fetched through the overload taking true and a null value, then
			// passed to both steps.
			IVisualElemMember vemApplication = _visuElem.GetVisualElemMember("m_sApplication", true, null);
			IVisualElemMember vemTrendRecording = _visuElem.GetVisualElemMember("m_sTrendRecording", true, null);
			PostProcessDatasource(value as IDataSourceObject, vemApplication, vemTrendRecording);
			PostProcessLocalApplication(value as IMetaObjectStub, vemApplication, vemTrendRecording);
		}

		#endregion
	}
}
