/*
 * Finds a library project's namespace path by scanning the project objects directly, with no
 * cache. Starting from the primary project, it collects library managers that are top-level or
 * that sit under the given application, or all library managers when constructed with true. It
 * first checks each library item's project id against the target. If none match, it recurses into
 * every referenced library project, keeping the current path on a stack of namespaces. A match
 * joins the stack outermost-first with dots. No match gives null, and a target that is not a
 * library gives an empty string.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// This class is obsolete due to a bad performance. Please use the class
	/// <see cref="NamespacesSearcher"/> instead.
	/// </summary>
	[Obsolete("This class is obsolete due to a bad performance. Please use the class NamespacesSearcher instead.")]
	public class NamespacesSearcher_Obsolete
	{
		private bool _bAllApplications;
		public NamespacesSearcher_Obsolete() : this(false)
		{
		}
		public NamespacesSearcher_Obsolete(bool bAllApplications)
		{
			this._bAllApplications = bAllApplications;
		}
		public string GetNamespaceFromProject(int iProjectHandleToSearchFor, Guid gdSearchingApplication)
		{
			// The handle is resolved to a project first, and an unknown handle throws.
			Core.IProject projectByHandle = APEnvironment.Engine.Projects.GetProjectByHandle(iProjectHandleToSearchFor);
			if (projectByHandle == null)
			{
				throw new Core.Objects.InvalidProjectHandleException(iProjectHandleToSearchFor);
			}
			return this.GetNamespaceFromProject(projectByHandle, gdSearchingApplication);
		}
		public string GetNamespaceFromProject(Core.IProject projectToSearchFor, Guid gdSearchingApplication)
		{
			if (projectToSearchFor == null)
			{
				throw new ArgumentNullException("projectToSearchFor");
			}
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				throw new InvalidOperationException("GetNamespaceFromProject only allowed if there is a primary project");
			}
			if (!projectToSearchFor.Library)
			{
				return string.Empty;
			}
			// The stack holds the path being explored, with the deepest namespace on top.
			Stack<string> stack = new Stack<string>();
			if (this.GetNamespaceFromProjectRecursive(stack, APEnvironment.Engine.Projects.PrimaryProject, gdSearchingApplication, projectToSearchFor))
			{
				// Stack.ToArray lists the top first, so reversing puts the outermost namespace
				// first. For example, pushes of "A" then "B" give ["B","A"], reversed to "A.B".
				string[] array = stack.ToArray();
				// The capacity is only an estimate of about 20 characters per segment.
				StringBuilder stringBuilder = new StringBuilder(array.Length * 20);
				Array.Reverse(array);
				for (int i = 0; i < array.Length; i++)
				{
					stringBuilder.Append(array[i]);
					if (i < array.Length - 1)
					{
						stringBuilder.Append(".");
					}
				}
				return stringBuilder.ToString();
			}
			return null;
		}
		private bool GetNamespaceFromProjectRecursive(Stack<string> stNamespacePath, Core.IProject proToLookIn, Guid gdAllowedApplicationGuid, Core.IProject proToLookFor)
		{
			Debug.Assert(proToLookFor != null);
			Debug.Assert(proToLookIn != null);
			Debug.Assert(stNamespacePath != null);
			Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(proToLookIn.Handle);
			List<ILibManObject> list = new List<ILibManObject>();
			foreach (Guid guid in allObjects)
			{
				Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(proToLookIn.Handle, guid);
				if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					// A library manager counts if it is top-level, sits under the allowed
					// application, or if the instance was built to accept all applications.
					if (metaObjectStub.ParentObjectGuid == Guid.Empty || metaObjectStub.ParentObjectGuid == gdAllowedApplicationGuid || this._bAllApplications)
					{
						Core.Objects.IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(proToLookIn.Handle, guid);
						list.Add((ILibManObject)objectToRead.Object);
					}
				}
			}
			// Each library manager is searched in two passes: direct matches among its items
			// first, then recursion into the items' library projects.
			foreach (ILibManObject current in list)
			{
				ILibManItem[] allLibraries = current.GetAllLibraries(false);
				ILibManItem[] array = allLibraries;
				for (int i = 0; i < array.Length; i++)
				{
					// An exception while checking an item is swallowed, and the search goes on
					// with the next item.
					try
					{
						ILibManItem libManItem = array[i];
						stNamespacePath.Push(libManItem.Namespace);
						// Project ids are compared ordinally, ignoring case.
						if (string.Compare(this.GetProjectIdFromLibManItem(libManItem), proToLookFor.Id, StringComparison.OrdinalIgnoreCase) == 0)
						{
							bool result = true;
							return result;
						}
						stNamespacePath.Pop();
					}
					catch
					{
					}
				}
				ILibManItem[] array2 = allLibraries;
				for (int i = 0; i < array2.Length; i++)
				{
					try
					{
						ILibManItem libManItem = array2[i];
						Core.IProject projectFromLibManItem = this.GetProjectFromLibManItem(libManItem);
						if (projectFromLibManItem != null)
						{
							// A namespace already on the current path is not entered again, which
							// keeps the recursion from circling through the same namespace.
							if (!stNamespacePath.Contains(libManItem.Namespace))
							{
								stNamespacePath.Push(libManItem.Namespace);
								// Recursion passes Guid.Empty. Inside referenced libraries, only
								// top-level library managers count, unless all applications were
								// requested.
								if (this.GetNamespaceFromProjectRecursive(stNamespacePath, projectFromLibManItem, Guid.Empty, proToLookFor))
								{
									return true;
								}
								stNamespacePath.Pop();
							}
						}
					}
					catch
					{
					}
				}
			}
			return false;
		}
		private Core.IProject GetProjectFromLibManItem(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);
			Core.IProject projectById = this.GetProjectById(this.GetProjectIdFromLibManItem(lmi));
			if (projectById == null || !projectById.Library)
			{
				// Projects that are not libraries are not recursed into.
				return null;
			}
			return projectById;
		}
		/// <summary>
		/// The id is taken in this order: the placeholder's effective resolution name, then the
		/// managed library's display name, then the item's own name.
		/// </summary>
		private string GetProjectIdFromLibManItem(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);
			IPlaceholderLibManItem placeholderLibManItem = lmi as IPlaceholderLibManItem;
			IManagedLibManItem managedLibManItem = lmi as IManagedLibManItem;
			if (placeholderLibManItem != null && placeholderLibManItem.EffectiveResolution != null)
			{
				return placeholderLibManItem.EffectiveResolution.DisplayName;
			}
			if (managedLibManItem != null && managedLibManItem.ManagedLibrary != null)
			{
				return managedLibManItem.ManagedLibrary.DisplayName;
			}
			return lmi.Name;
		}
		/// <summary>
		/// Scans all open projects linearly and returns the first whose Id matches ignoring case,
		/// or null.
		/// </summary>
		private Core.IProject GetProjectById(string stId)
		{
			SortedList sortedList = new SortedList();
			foreach (Core.IProject current in APEnvironment.Engine.Projects.Projects)
			{
				if (!sortedList.ContainsKey(current.Id))
				{
					sortedList.Add(current.Id, null);
				}
				if (string.Compare(current.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return current;
				}
			}
			return null;
		}
	}
}
