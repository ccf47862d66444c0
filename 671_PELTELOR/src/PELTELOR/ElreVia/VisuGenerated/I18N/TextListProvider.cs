/*
 * Collects text list objects and text list containers from the open projects in a fixed search
 * order, without duplicates. GetTextListObjectsAndContainersInSearchOrder gathers metadata stubs
 * through CollectTextlistStubs in this order: objects with a parent object in the searching
 * project, then top-level objects there, then top-level objects of every other project. It then
 * filters them by application, skips names already taken in the same project, loads each object
 * and wraps it in a TextListObjectOrContainer. The older GetTextlistsInSearchOrder overloads reuse
 * that result and keep only plain text list objects.
 */
using System;
using System.Collections;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.TextList;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.I18N
{
	[TypeGuid("{876460A4-9BF4-4183-8522-465ACAD3BC37}")]
	public sealed class TextlistCollector : ITextlistCollector3, ITextlistCollector2, ITextlistCollector
	{
		#region ITextlistCollector Members

		/// <summary>
		/// Guid.Empty disables the application filter in the search, so text lists of every
		/// application are returned.
		/// </summary>
		public ITextListObject[] GetTextlistsInSearchOrder(int iSearchingProject)
		{
			return GetTextlistsInSearchOrder(iSearchingProject, Guid.Empty);
		}

		/// <summary>
		/// Keeps stubs whose type implements ITextListObject or ITextListObjectContainer. When
		/// bInApplication is true, only objects that have a parent object are kept; when false,
		/// only objects without one. If GetAllObjects yields null, the result is an empty list.
		/// </summary>
		private List<IMetaObjectStub> CollectTextlistStubs(int iProjectHandle, bool bInApplication)
		{
			List<IMetaObjectStub> TextlistStubs = new List<IMetaObjectStub>();
			Guid[] allObjects = PELTELOR.ElreVia.VisuGenerated.PluginAccess.ObjectManagerAccess.GetAllObjects(iProjectHandle);
			IMetaObjectStub metaObjStub = null;
			bool bApplicationCondition = false;
			if (null != allObjects)
			{
				foreach (Guid gdPubObjKey in allObjects)
				{
					metaObjStub = ObjectManagerAccess.GetMetaObjectStub(iProjectHandle, gdPubObjKey);
					if (bInApplication)
					{
						bApplicationCondition = (Guid.Empty != metaObjStub.ParentObjectGuid);
					}
					else
					{
						bApplicationCondition = (Guid.Empty == metaObjStub.ParentObjectGuid);
					}
					if (bApplicationCondition)
					{
						// The type test runs only after the parent test has passed, so a stub must
						// meet both conditions.
						bApplicationCondition = (typeof(ITextListObject).IsAssignableFrom(metaObjStub.ObjectType) ||
							typeof(ITextListObjectContainer).IsAssignableFrom(metaObjStub.ObjectType));
					}

					if (bApplicationCondition)
					{
						TextlistStubs.Add(metaObjStub);
					}
				}
			}
			return TextlistStubs;
		}

		#endregion

		#region ITextlistCollector2 Members

		/// <summary>
		/// Containers are dropped here even though they hold text lists; their lists are only
		/// reachable through GetTextListObjectsAndContainersInSearchOrder.
		/// </summary>
		public ITextListObject[] GetTextlistsInSearchOrder(int iSearchingProject, Guid appGuid)
		{
			ITextListObjectOrContainer[] tlohoc = this.GetTextListObjectsAndContainersInSearchOrder(iSearchingProject, appGuid);
			List<ITextListObject> tloholl = new List<ITextListObject>();
			foreach (ITextListObjectOrContainer loc in tlohoc)
			{
				if (null != loc.TextListObject)
				{
					tloholl.Add(loc.TextListObject);
				}
			}
			return tloholl.ToArray();
		}

		#endregion

		#region ITextlistCollector3

		public ITextListObjectOrContainer[] GetTextListObjectsAndContainersInSearchOrder(int iSearchingProject, Guid appGuid)
		{
			// application directly BELOW primary project
			List<IMetaObjectStub> tloStubInApp = this.CollectTextlistStubs(iSearchingProject, true);
			// non-lib in primary project.
			List<IMetaObjectStub> tloStubInPrimProject = this.CollectTextlistStubs(iSearchingProject, false);
			// The order of these AddRange calls decides which entry wins the name check below.
			// Within one project, a list under an application hides a same-named top-level list.
			List<IMetaObjectStub> tloStubsInSearchOrder = new List<IMetaObjectStub>();
			tloStubsInSearchOrder.AddRange(tloStubInApp);
			tloStubsInSearchOrder.AddRange(tloStubInPrimProject);
			
			// all other projects excluding the searching project
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				// The searching project's top-level objects were already collected above; skipping
				// it here keeps them from being gathered twice.
				if (project.Handle != iSearchingProject)
				{
					List<IMetaObjectStub> tloStubsOfOtherProjects = this.CollectTextlistStubs(project.Handle, false);
					tloStubsInSearchOrder.AddRange(tloStubsOfOtherProjects);
				}
			}

			List<ITextListObjectOrContainer> oTextListObjectsAndContainersInSearchOrder = new List<ITextListObjectOrContainer>();
			// remove multiple occurences of the same TextListObject
			Hashtable htAllTextListObjects = new Hashtable();
			foreach (IMetaObjectStub metaObjStub in tloStubsInSearchOrder)
			{
				Guid gdAppGuid = Utilities.GetApplicationGuid(metaObjStub);
				// The Guid.Empty is allowed for the gdAppGuid parameter! Then we won't filter objects by application!
				if (!((Guid.Empty != gdAppGuid) && (Guid.Empty != appGuid) && (gdAppGuid != appGuid)))
				{
                    // The key joins name and project handle. Same-named lists in different
                    // projects therefore all pass, while a second list of that name in the same
                    // project is skipped.
                    if (false == htAllTextListObjects.ContainsKey(metaObjStub.Name + "_" + metaObjStub.ProjectHandle.ToString()))
                    {
                        IMetaObject tloSearchEntry = ObjectManagerAccess.GetObjectToRead(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
                        ITextListObject tlo = null;
                        ITextListObjectContainer tloc = null;
                        if (null != tloSearchEntry)
                        {
                            // Every wrapper that gets added holds exactly one non-null reference.
                            // An object that is neither kind hits continue before its key is
                            // recorded.
                            if (null == (tlo = tloSearchEntry.Object as ITextListObject))
                            {
                                if (null == (tloc = tloSearchEntry.Object as ITextListObjectContainer))
                                {
                                    continue;
                                }
                            }
                            oTextListObjectsAndContainersInSearchOrder.Add(new TextListObjectOrContainer(tlo, tloc));
                            // The key is recorded only after a successful load, so an unreadable
                            // stub does not block a later stub with the same name and project.
                            htAllTextListObjects.Add(metaObjStub.Name + "_" + metaObjStub.ProjectHandle.ToString(), null);
                        }
                    }
				}
			}

			return oTextListObjectsAndContainersInSearchOrder.ToArray();
		}

		#endregion
	}

	#region TextlistEnumerator
	/// <summary>
	/// Holds either a textlist object or a textlist object container.
	/// </summary>
	internal class TextListObjectOrContainer : ITextListObjectOrContainer
	{
		private ITextListObject _tlo;
		private ITextListObjectContainer _tloc;

		/// <summary>
		/// The collector passes one non-null and one null argument; LanguageObject.AddTextlist
		/// checks TextListObject before TextListObjectContainer.
		/// </summary>
		public TextListObjectOrContainer(ITextListObject tlo, ITextListObjectContainer tloc)
		{
			_tlo = tlo;
			_tloc = tloc;
		}

		#region ITextListObjectOrContainer Members

		public ITextListObject TextListObject
		{
			get
			{
				return _tlo;
			}
			set
			{
				_tlo = value;
			}
		}

		public ITextListObjectContainer TextListObjectContainer
		{
			get
			{
				return _tloc;
			}
			set
			{
				_tloc = value;
			}
		}

		#endregion
	}
	#endregion
}
