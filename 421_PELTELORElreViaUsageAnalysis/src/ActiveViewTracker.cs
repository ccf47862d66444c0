/*
 * Measures how long each kind of view stays open and adds up the time per view description. Frame
 * open and close events feed a dictionary of open views keyed by view type, project handle and
 * object GUID. Closing a view moves its elapsed time into a second dictionary keyed by a
 * descriptive string. ToRequest snapshots only those totals under the shared lock, so views that
 * are still open contribute nothing yet. The static Merge sums snapshots from several sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.UsageAnalysis
{
	class ActiveViewTracker
	{
		/// <summary>
		/// Identifies one open view: two keys are equal only when type name, project handle and
		/// object GUID all match. Views that are not editor views, or that lack an editor, all get
		/// the same fallback handle and GUID, so two open views of such a type map to one key.
		/// </summary>
		class CurrentlyOpenKey
		{
			public CurrentlyOpenKey(IView view)
			{
				ViewType = view.GetType().FullName;
				ProjectHandle = (view as IEditorView)?.Editor?.ProjectHandle ?? -1;
				ObjectGuid = (view as IEditorView)?.Editor?.ObjectGuid ?? Guid.Empty;
			}
			
			public string ViewType { get; }
			public int ProjectHandle { get;}
			public Guid ObjectGuid { get; }

			public override bool Equals(object obj)
			{
				if ((obj as CurrentlyOpenKey)?.ViewType != ViewType) return false;
				if ((obj as CurrentlyOpenKey)?.ProjectHandle != ProjectHandle) return false;
				if ((obj as CurrentlyOpenKey)?.ObjectGuid != ObjectGuid) return false;
				return true;
			}
			/// <summary>
			/// ProjectHandle is left out of the hash, but equal keys still share the other two
			/// values, so hashing stays consistent with Equals.
			/// </summary>
			public override int GetHashCode()
			{
				return ViewType.GetHashCode() ^ ObjectGuid.GetHashCode();
			}
		}
		
		class CurrentlyOpenValue
		{
			public CurrentlyOpenValue(string identification, DateTime openSince)
			{
				Identification = identification;
				OpenSince = openSince;
			}
			public string Identification { get; }
			public DateTime OpenSince { get; }
		}
		
		/// <summary>
		/// Views seen opening and not yet closed, each with its description and start time.
		/// </summary>
		Dictionary<CurrentlyOpenKey, CurrentlyOpenValue> _currentlyOpen = new Dictionary<CurrentlyOpenKey, CurrentlyOpenValue>();
		/// <summary>
		/// Total open time per description; entries only grow and are never removed.
		/// </summary>
		Dictionary<string, TimeSpan> _summarizedDurations = new Dictionary<string, TimeSpan>();
		/// <summary>
		/// Guards both dictionaries, because ToRequest is called from the periodic save timer while
		/// the open and close events arrive from the frame.
		/// </summary>
		object _lock = new object();
		
		public ActiveViewTracker()
		{
			APEnvironment.Engine.Frame.ViewOpened += OnViewOpened;
			APEnvironment.Engine.Frame.ViewClosed += OnViewClosed;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			
			// just in case we do not yet catch all events
			var currentViews = APEnvironment.Engine.Frame.GetViews();
			// Seeds the views already open at construction. The TryGetValue check in OnViewOpened
			// keeps a later open event for the same view from resetting its start time.
			foreach (var view in currentViews)
			{
				OnViewOpened(this, new ViewEventArgs(view));
			}

		}

		void OnPrimaryProjectSwitched(Core.IProject oldProject, Core.IProject newProject)
		{
		}
		
		public ViewDurationRequest[] ToRequest()
		{
			lock(_lock)
			{
				return _summarizedDurations.Select(kvp => new ViewDurationRequest()
				{
					Identification = kvp.Key,
					SummarizedDuration = kvp.Value
				}).ToArray();
			}
		}
		
		/// <summary>
		/// Sums durations per description across snapshots. For example, [{A, 2 min}] and [{A, 3
		/// min}, {B, 1 min}] give A 5 min and B 1 min.
		/// </summary>
		public static ViewDurationRequest[] Merge(IEnumerable<ViewDurationRequest[]> requests)
		{
			var summarized = new Dictionary<string, TimeSpan>();
			foreach(var array in requests)
			{
				foreach(var request in array)
				{
					TimeSpan durationSum;
					if (!summarized.TryGetValue(request.Identification, out durationSum))
					{
						durationSum = TimeSpan.Zero;
					}
					durationSum += request.SummarizedDuration;
					summarized[request.Identification] = durationSum;
				}
			}
			return summarized.Select(kvp => new ViewDurationRequest()
			{
				Identification = kvp.Key,
				SummarizedDuration = kvp.Value
			}).ToArray();
		}
		
		void OnViewOpened(object sender, ViewEventArgs e)
		{
			lock(_lock)
			{
				var key = new CurrentlyOpenKey(e.View);
				CurrentlyOpenValue value;
				
				// A repeated open for a key that is already tracked is ignored, so the first start
				// time is kept.
				if(!_currentlyOpen.TryGetValue(key, out value))
				{
					var identification = GetViewIdentification(e.View);
					var openSince = DateTime.Now;
					value = new CurrentlyOpenValue(identification, openSince);
					_currentlyOpen[key] = value;
				}
			}
			
		}
		
		void OnViewClosed(object sender, ViewEventArgs e)
		{
			lock(_lock)
			{
				var key = new CurrentlyOpenKey(e.View);
				CurrentlyOpenValue value;
				// A close with no matching open is ignored. For example, a view opened at 10:00
				// and closed at 10:05, with 3 minutes already stored under its description, leaves
				// 8 minutes.
				if (_currentlyOpen.TryGetValue(key, out value))
				{
					_currentlyOpen.Remove(key);
					TimeSpan summarizedDuration;
					if (!_summarizedDurations.TryGetValue(value.Identification, out summarizedDuration))
					{
						summarizedDuration = TimeSpan.Zero;
					}
					summarizedDuration = summarizedDuration + (DateTime.Now - value.OpenSince);
					_summarizedDurations[value.Identification] = summarizedDuration;
				}
			}
		}
		
		/// <summary>
		/// Builds a description such as "ViewType: A; ObjectType: B; EmbeddedObjectType[0]: C".
		/// Object and embedded types are added only for editor views whose object exists. Any
		/// exception returns an empty string instead of escaping the event handler.
		/// </summary>
		static string GetViewIdentification(IView view)
		{		
			try
			{
				var result = new StringBuilder();
				result.AppendFormat("ViewType: {0}", view.GetType().FullName);
				
				var editorView = view as IEditorView;
				if(editorView != null && editorView.Editor != null)
				{
					// try to request object or embedded object
					var projectHandle = editorView.Editor.ProjectHandle;
					var objectGuid = editorView.Editor.ObjectGuid;
					
					if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
					{
						var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
						result.AppendFormat("; ObjectType: {0}", metaObjectStub.ObjectType.FullName);
						if (metaObjectStub.EmbeddedObjectTypes != null)
						{
							for(int i = 0; i < metaObjectStub.EmbeddedObjectTypes.Length; i++)
							{
								result.AppendFormat("; EmbeddedObjectType[{0}]: {1}", i, metaObjectStub.EmbeddedObjectTypes[i].FullName);
							}
						}
					}
				}
				
				return result.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}
	}
}
