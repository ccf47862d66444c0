/*
 * Computes the dotted namespace paths under which a library project is referenced when seen from a
 * root project. Each query reads the ApplicationLibrariesInfo list for the root project and
 * application from this instance's LibraryInfoCache, with returnAllProjectLibMans set to false. It
 * then finds the library-manager node or nodes for the target project handle. A path is built by
 * walking ParentNode up to the top, collecting each item's Namespace, then reversing the list and
 * joining it with dots. GetNamespaces can also return extra, shorter paths for ancestors that
 * publish their symbols in a container.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
namespace PELTELOR.ElreVia.VisualObject
{
	public class NamespacesSearcher
	{
		/// <summary>
		/// The cache lives as long as this searcher, so reusing one instance across calls reuses
		/// the library info it has loaded.
		/// </summary>
		private LibraryInfoCache _libInfoCache = new LibraryInfoCache();
		internal LibraryInfoCache LibInfoCache
		{
			get
			{
				return this._libInfoCache;
			}
		}
		public NamespacesSearcher()
		{
		}
		public string GetNamespaceFromProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
		{
			if (rootProjectHandle == projectHandleToSearchFor)
			{
				// The root project itself needs no qualifier, so it gets an empty string. A
				// project that is not found gets null.
				return string.Empty;
			}
			foreach (ApplicationLibrariesInfo current in this._libInfoCache[rootProjectHandle, searchApplication, false])
			{
				ILibManNode iLibManNode = current.FindLibManNodeByProjectHandle(projectHandleToSearchFor);
				if (iLibManNode != null)
				{
					// The first ApplicationLibrariesInfo that contains the project decides the
					// answer.
					return NamespacesSearcher.GetNamespace(current, iLibManNode);
				}
			}
			return null;
		}
		internal Dictionary<int, List<CodeGeneration.Namespace>> GetAllNamespacesFromProjects(int rootProjectHandle, Guid searchApplication, List<int> projectHandlesToSearchFor)
		{
			// Every requested handle gets an entry up front, even if nothing is found for it. A
			// handle listed twice makes Add throw.
			Dictionary<int, List<CodeGeneration.Namespace>> dictionary = new Dictionary<int, List<CodeGeneration.Namespace>>();
			foreach (int current in projectHandlesToSearchFor)
			{
				dictionary.Add(current, new List<CodeGeneration.Namespace>());
			}
			// This set is shared by all handles, so a namespace string is listed only under the
			// first handle that produced it.
			HashSet<string> hashSet = new HashSet<string>();
			foreach (ApplicationLibrariesInfo current2 in this._libInfoCache[rootProjectHandle, searchApplication, false])
			{
				foreach (NodeAndProjectHandle current3 in current2.FindAllLibManNodesByProjectHandle(projectHandlesToSearchFor))
				{
					foreach (int current4 in projectHandlesToSearchFor)
					{
						List<CodeGeneration.Namespace> list = null;
						// Only the handle that matches the found node receives its namespaces.
						if (dictionary.TryGetValue(current4, out list) && current4 == current3.ProjectHandle)
						{
							foreach (string namespaceName in NamespacesSearcher.GetNamespaces(current2, current3.Node))
							{
								if (!hashSet.Contains(namespaceName))
								{
									list.Add(new CodeGeneration.Namespace(namespaceName));
									hashSet.Add(namespaceName);
								}
							}
						}
					}
				}
			}
			return dictionary;
		}
		internal IEnumerable<string> GetAllNamespacesFromProject(int rootProjectHandle, Guid searchApplication, int projectHandleToSearchFor)
		{
			if (rootProjectHandle == projectHandleToSearchFor)
			{
				return new string[0];
			}
			HashSet<string> hashSet = new HashSet<string>();
			List<string> list = new List<string>();
			foreach (ApplicationLibrariesInfo current in this._libInfoCache[rootProjectHandle, searchApplication, false])
			{
				foreach (ILibManNode current2 in current.FindAllLibManNodesByProjectHandle(projectHandleToSearchFor))
				{
					// On GE_V35_10 the container paths are included as well; below it, only the
					// full path of each node is used.
					if (CodeGeneration.CompilerVersions.GE_V35_10)
					{
						foreach (string namespaceName in NamespacesSearcher.GetNamespaces(current, current2))
						{
							if (!hashSet.Contains(namespaceName))
							{
								list.Add(namespaceName);
								hashSet.Add(namespaceName);
							}
						}
					}
					else
					{
						string namespaceName = NamespacesSearcher.GetNamespace(current, current2);
						if (!hashSet.Contains(namespaceName))
						{
							list.Add(namespaceName);
							hashSet.Add(namespaceName);
						}
					}
				}
			}
			return list;
		}
		/// <summary>
		/// Returns the full path first, then one path per ancestor that publishes symbols in a
		/// container. For example, with a chain A &gt; B &gt; C where B publishes, the walk
		/// collects C, B, A and opens a container at B holding [C, B]. The results are "A.B.C" and
		/// "B.C".
		/// </summary>
		private static IEnumerable<string> GetNamespaces(ApplicationLibrariesInfo libsInfo, ILibManNode libNode)
		{
			Debug.Assert(libsInfo != null, "libsInfo != null");
			Debug.Assert(libNode != null, "libNode != null");
			List<string> list = new List<string>();
			List<List<string>> list2 = new List<List<string>>();
			bool flag = false;
			while (libNode != null)
			{
				ILibManItem libManItem = libsInfo.RootLibManObject.Find(libNode.Id);
				Debug.Assert(libManItem != null, "lmi != null");
				list.Add(libManItem.Namespace);
				// A container path stops at the ancestor that opened it, so once one is open no
				// higher namespace is appended to it.
				if (!flag)
				{
					foreach (List<string> current in list2)
					{
						current.Add(libManItem.Namespace);
					}
				}
				flag = list2.Count > 0;
				IExtendedLibManItemAttributes extendedLibManItemAttributes = libManItem as IExtendedLibManItemAttributes;
				if (extendedLibManItemAttributes != null && extendedLibManItemAttributes.PublishSymbolsInContainer)
				{
					list2.Add(new List<string>(list));
					flag = true;
				}
				libNode = libNode.ParentNode;
			}
			List<string> list3 = new List<string>();
			list.Reverse();
			// The full path from the top ancestor down to the node is always the first entry.
			list3.Add(string.Join(".", list.ToArray()));
			foreach (List<string> current2 in list2)
			{
				current2.Reverse();
				list3.Add(string.Join(".", current2.ToArray()));
			}
			return list3;
		}
		/// <summary>
		/// Builds only the full path. For example, the chain A &gt; B &gt; C gives "A.B.C".
		/// </summary>
		private static string GetNamespace(ApplicationLibrariesInfo libsInfo, ILibManNode libNode)
		{
			Debug.Assert(libsInfo != null, "libsInfo != null");
			Debug.Assert(libNode != null, "libNode != null");
			List<string> list = new List<string>();
			while (libNode != null)
			{
				ILibManItem libManItem = libsInfo.RootLibManObject.Find(libNode.Id);
				Debug.Assert(libManItem != null, "lmi != null");
				list.Add(libManItem.Namespace);
				libNode = libNode.ParentNode;
			}
			list.Reverse();
			return string.Join(".", list.ToArray());
		}
	}
}
