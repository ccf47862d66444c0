/*
 * Resolves the trace object configured on a visualization element and serves data derived from it.
 * That data is the trace name, the matching trace record, a plot library set up from that record,
 * and the type of a traced variable. Resolution runs lazily on the first call to GetTraceObject or
 * GetTrace and is cached, together with the record name taken from the configured path. Problems
 * are reported to the message manager rather than thrown.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TraceObject;


namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace.Obsolete
{
	#region TraceComplexElementCallDelegate Class
	[TypeGuid("{33A9F00F-4C4B-40f8-A4D1-8F3BEBD53D88}")]
	internal sealed class TraceComplexElementCallDelegate : PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.ITraceComplexElementCallDelegate
	{
		#region Private Memebers

		/// <summary>
		/// Set after the first resolution attempt, whether it succeeded or not, so errors are
		/// reported only once and later calls return the cached values, which stay null after a
		/// failure.
		/// </summary>
		private bool      bInitialized;
		
		private ITraceObject5 pTrace;

		// If, under the visualization element path there is a simple instance,
		// then this means a draw space inside the trace.
		private string    stDrawSpace;
		
		private string    stTrace;

		#endregion

		#region Private Method Declaration


		/// <summary>
		/// Reads the element's Trace member, expecting a name and GUID pair. A configured name
		/// A.B.Rec gives the draw space Rec; a name without a dot is used whole, because
		/// LastIndexOf returns -1.
		/// </summary>
		private void DetermineValues(IVisualElem pVisElement,
			IComplexElementCallInitializeParameters initParams)
		{
			if(!this.bInitialized)
			{
				IVisualElemMember viselemMem = pVisElement.GetVisualElemMember("Trace");
				if(viselemMem != null && viselemMem.Value != null &&
					viselemMem.Value is INameGuidObject)
				{
					INameGuidObject ngo = (INameGuidObject)viselemMem.Value;
					Guid guidTrace = ngo.Guid;
					string stAppPathName = ngo.Name;
					this.stDrawSpace = stAppPathName.Substring(stAppPathName.LastIndexOf('.') + 1);

					// An empty GUID, an unknown object and a non-trace object each produce an
					// error and leave the trace and its name unset.
					if(Guid.Empty != guidTrace)
					{
						if (APEnvironment.ObjectMgr.ExistsObject(initParams.VisuContainingProjectHandle, guidTrace) == true)
						{
							IMetaObject metaTrace = APEnvironment.ObjectMgr.GetObjectToRead(initParams.VisuContainingProjectHandle, guidTrace);
							if (metaTrace.Object is ITraceObject)
							{
								this.pTrace = (ITraceObject5)metaTrace.Object;
								this.stTrace = this.pTrace.MetaObject.Name;
							}
							else
							{
								initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceInvalidObjectConfigured_Error, initParams.SourcePosition);
							}
						}
						else
						{
							initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceConfiguredTraceNotExisting_Error, initParams.SourcePosition);
						}
					}
					else
					{
						initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceConfiguredTraceNotExisting_Error, initParams.SourcePosition);
					}
				}
				else
				{
					initParams.VisuMessageManager.AddError(StringsVisuElementImplementationExtensions.TraceNoTraceConfigured_Error, initParams.SourcePosition);
				}

				this.bInitialized = true;
			}
		}

		#endregion

		#region ITraceComplexElementCallDelegate Members


		public ITraceObject  GetTraceObject(IVisualElem pVisElement,
			IComplexElementCallInitializeParameters initParams)
		{
			this.DetermineValues(pVisElement, initParams);	
			return this.pTrace;
		}
		public string GetTrace(IVisualElem pVisElement,
		    IComplexElementCallInitializeParameters initParams)
		{
			this.DetermineValues(pVisElement, initParams);
			return this.stTrace;
		}
		
		public ITraceRecord GetTraceRecord(ITraceObject5 pTraceObject)
		{
			ITraceRecord pTraceRecord = null;
			if(pTraceObject is ITraceObject6){
				pTraceRecord = ((ITraceObject6) this.pTrace).Record;
			}
			else{
				// Older trace objects are searched by comparing record names with the draw space;
				// with duplicate names the last match wins, and no match yields null.
				ITraceRecordList pTraceRecordList = pTraceObject.RecordList;
				for(int i=0; i<pTraceRecordList.Count; i++)
				{
					if( pTraceRecordList[i].stRecordName.Equals(this.stDrawSpace) )
					{
						pTraceRecord = pTraceRecordList[i];
					}
				}
			}
			return pTraceRecord;
		}

		public PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IPlotLib GetPlotLib(ITraceObject traceObject,ITraceRecord traceRecord)
		{
			// The plot configuration comes from the legacy accessor when the record supports it,
			// and otherwise from the record's own table.
			PELTELOR.ElreVia.VisuInterfaceExtensions.Trace.IPlotLib  pPlotLib = APEnvironment.CreatePlotlib();
			ITraceRecord4 traceRecord4 = traceRecord as ITraceRecord4;
			System.Collections.Hashtable htPlotLib = (traceRecord4 != null)
				? traceRecord4.GetLegacyPlotLibConfig()
				: traceRecord.htPlotLib;

			pPlotLib.Initialize(htPlotLib);
			return pPlotLib;
		}

		public string GetVariableType(	IComplexElementCallInitializeParameters			initParams,
										ITraceRecord									traceRecord,
										string       stVariable)
		{
			Guid		onlineApp			= initParams.OnlineApplication;
			IVarRef		varRef				= null;	

			// ask languagemodel about type of variable
			try
			{
				varRef = ((ILanguageModelManager21) APEnvironment.LanguageModelMgr).GetVarReference(onlineApp, stVariable);
			}
			catch
			{
				// in case of an invalid input
			}


			// return type
			if (varRef == null || varRef.WatchExpression == null || varRef.WatchExpression.Type == null)
			{
				// Null marks an unknown type; TraceMonitoringVariables reports it as a missing
				// variable and skips its registration.
				return null;
			}
			else
			{
				// The type is returned as text, which the caller inserts into a cast expression.
				return varRef.WatchExpression.Type.ToString();
			}
		}

		#endregion


	}
	#endregion
}
