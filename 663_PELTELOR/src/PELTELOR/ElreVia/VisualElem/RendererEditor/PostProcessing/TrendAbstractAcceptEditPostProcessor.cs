/*
 * Shared helpers for the trend post-processors. One reads a member's value as non-null text. The
 * other keeps a stored trend recording name valid for a given application, by comparing it with
 * the trend recordings the data source reported in its last browse.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal abstract class TrendAbstractAcceptEditPostProcessor
	{
		/// <summary>
		/// Requires a non-null member; returns the ToString of its value, or an empty string when
		/// the value is null.
		/// </summary>
		protected string GetCurrentlyStoredValue(IVisualElemMember vem)
		{
			// Get the currently stored value
			string stCurrentlyStoredValue = null;
			if (null != vem.Value)
			{
				stCurrentlyStoredValue = vem.Value.ToString();
			}
			if (null == stCurrentlyStoredValue)
			{
				stCurrentlyStoredValue = string.Empty;
			}

			return stCurrentlyStoredValue;
		}

		protected void CheckAndAdjustTrendRecordingIfNecessary(IDataSourceObject datasource, IVisualElemMember vemTrendRecording, string stApplication)
		{
			// Update TrendRecording member if necessary:
			if (null != vemTrendRecording)
			{
				// Get the currently stored value
				string stCurrentlyStoredValue = GetCurrentlyStoredValue(vemTrendRecording);

				// collect all TrendRecordings of the application
				IEnumerable<IAdditionalBrowseInfo> infos = datasource.LastAdditionalBrowseInfoResult;
				List<string> lstRelevantTrendRecordings = new List<string>();
				foreach (IAdditionalBrowseInfo item in infos)
				{
					ITrendRecordingManagerInfo tscInfo = item as ITrendRecordingManagerInfo;
					// stApplication must be non-null, since Equals is called on it; only managers
					// of that application contribute names.
					if (null != tscInfo && stApplication.Equals(tscInfo.Application))
					{
						ITrendRecordingInfo[] trackingConfigurations = tscInfo.GetTrendRecordings();
						if (null != trackingConfigurations && 0 != trackingConfigurations.Length)
						{
							foreach (ITrendRecordingInfo configuration in trackingConfigurations)
							{
								lstRelevantTrendRecordings.Add(configuration.Name);
							}
						}
					}
				}

				// Only when some recordings are found and the stored name is not among them is the
				// member replaced, with the alphabetically first name. Example: found T2 and T1
				// with stored X gives T1. With none found, the value stays as it is.
				if (0 < lstRelevantTrendRecordings.Count)
				{
					lstRelevantTrendRecordings.Sort();
					if (!lstRelevantTrendRecordings.Contains(stCurrentlyStoredValue))
					{
						// Adjust trend recording if necessary:
						vemTrendRecording.Value = lstRelevantTrendRecordings[0];
					}
				}
			}
		}
	}
}
