using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualObject;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Class to share the visu find & access algos implementation for different kinds of visu elements.
	/// Takes care of caching the algorithm object.
	/// </summary>
	internal static class VisuInstanceNameBuilder
	{
		#region private helper

		/// <remarks> Not thread save. Has to be made thread save if a multithreaded access on visu
		/// element objects is supported by the ElreVia core. </remarks>
		class Cache
		{
			/// <summary>
			/// Algorithm object tied to one primary project; it is recreated when that project
			/// changes or after any invalidation.
			/// </summary>
			IVisualObjectSearchAlgorithms2 _algorithm = null;
			int _algosPrimaryProjectHandle = 0;
			internal Cache()
			{
				// Subscribes for the whole process lifetime from the static field below; nothing
				// here unsubscribes.
				APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
				APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
				APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
				APEnvironment.ObjectMgr.ObjectMoved += OnObjectMoved;
				APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;
				APEnvironment.ObjectMgr.ProjectLoaded += OnProjectLoaded;
			}
			
			internal IVisualObjectSearchAlgorithms2 Algorithms
			{
				get
				{
					// The handle comparison makes the cache rebuild when another project becomes
					// primary.
					if (_algorithm == null ||APEnvironment.Engine.Projects.PrimaryProject == null || 
						_algosPrimaryProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
					{
						_algorithm = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
						_algosPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					}
					return _algorithm;
				}
			}
			#region cache maintenance

			private void Invalidate()
			{
				_algorithm = null;
			}

			void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
			{
				this.Invalidate();
			}

			void OnProjectClosed(object sender, ProjectClosedEventArgs e)
			{
				this.Invalidate();
			}

			void OnObjectMoved(object sender, ObjectMovedEventArgs e)
			{
				if (this.IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
					this.Invalidate();
			}

			void OnObjectModified(object sender, ObjectModifiedEventArgs e)
			{
				if (this.IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
					this.Invalidate();
			}

			void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
			{
				// The removed object can no longer be looked up by guid, so its type is read from
				// the event's object instead.
				if (this.IsRelevantObjectType(e.MetaObject.Object.GetType()))
					this.Invalidate();
			}

			void OnObjectAdded(object sender, ObjectEventArgs e)
			{
				if (this.IsRelevantObject(e.ProjectHandle, e.ObjectGuid))
					this.Invalidate();
			}

			private bool IsRelevantObject(int projectHandle, Guid objectGuid)
			{
				IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				return IsRelevantObjectType(m.ObjectType);
			}

			/// <summary>
			/// Only library manager and device objects change where a visualization is found, so
			/// other edits keep the cache.
			/// </summary>
			private bool IsRelevantObjectType(Type type)
			{
				return typeof(ILibManObject).IsAssignableFrom(type)
				   || typeof(IDeviceObject).IsAssignableFrom(type);
			}

			#endregion

		}
		static Cache s_SearchAlgosCache = new Cache();

		#endregion

		/// <summary>
		/// Returns the placeholder "xxx" when the data lacks the newer interface. Visualizations
		/// are searched in the application that is the parent of the owning object.
		/// </summary>
		public static string BuildInstanceName(IInputCodeGenerationData data, string stQualifiedVisuName)
		{
			IInputCodeGenerationData5 data5 = data as IInputCodeGenerationData5;
			if (data5 == null)
				return "xxx";
			// standard ElreVia visu elements: search visualizations in owning application of owning object
			Guid gdSearchApp = Guid.Empty;
			if (APEnvironment.ObjectMgr.ExistsObject(data5.ProjectHandle, data5.OwningObject))
				gdSearchApp = APEnvironment.ObjectMgr.GetMetaObjectStub(data5.ProjectHandle, data5.OwningObject).ParentObjectGuid;
			return BuildInstanceName(data5.ProjectHandle, gdSearchApp, stQualifiedVisuName);
		}

		// name and context of the setvisu function call, or visu element (group etc).
		private static string BuildInstanceName(int nProjectHandle, Guid gdSearchApplication, string stQualifiedVisuName)
		{
			// Returns empty for a null or empty name. Only the last dot-separated part becomes the
			// visualization name, for example "Lib.Sub.Main" gives "Main".
			if (String.IsNullOrEmpty(stQualifiedVisuName))
				return String.Empty;
			string[] Qualifiers = stQualifiedVisuName.Split('.');

			// Where is the visu?
			int nDestinationHandle;
			Guid gdDestinationObject;
			string stLibraryId = null;
			bool isFound = false;
			// For a non-primary project on newer compilers the search ignores the application and
			// looks in the project itself.
			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != nProjectHandle &&
                    CompilerVersions.GE_V35_2)
			{
                isFound = s_SearchAlgosCache.Algorithms.FindVisualization(stQualifiedVisuName, 
							nProjectHandle, out nDestinationHandle, out gdDestinationObject);
			}
            else
			{
				isFound = s_SearchAlgosCache.Algorithms.FindVisualization(stQualifiedVisuName, 
							nProjectHandle, gdSearchApplication, out nDestinationHandle, out gdDestinationObject);
            }
			// use the library id in the instance name
			if (isFound)
			{
				IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(nDestinationHandle);
				if (proj != null && proj.Library)
					stLibraryId = proj.Id;
			}
			return DoBuildInstanceName(stLibraryId, Qualifiers[Qualifiers.Length - 1]);
		}

		// builds (hopefully) the correct instance name
		// instance names depend on user specified strings (project id aka library id, application name, object name) so they need to be escaped appropriately (see InstanceNameBuilder.ReplaceNonAlphaNumericsBy_x)
		private static string DoBuildInstanceName(string stLibId, string stVisuName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("__VisuInitInstantiation_Gvl.");
			if (!CompilerVersions.GE_V35_16)
				sb.Append("__VisuInitInstantiation_Instance.");
			if (CompilerVersions.GE_V35_16)
				sb.Append("visu__inst__");
			else
				sb.Append("inst__");
			if (stLibId != null)
				sb.Append(VisuUtilities.LanguageModelUtils.EscapeProjectId(stLibId));

			sb.Append(stVisuName);
			return sb.ToString();
		}
	}
}
