using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using VisualObjectStrings = PELTELOR.ElreVia.VisualObject.Strings;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Builds dotted visualization names from the device and application objects above them.
	/// Folders and other ancestors add nothing to the name.
	/// </summary>
	static class VisuNameUtilsBefore33
	{
		/// <summary>
		/// Gibt den vollqualifizierten Namen des gegebenen Visual-Objektes zurück. Liegt das Visual-Objekt nicht im
		/// Primärprojekt, wird der Namespace des Projektes vorangestellt; dieser wird in <paramref name="dictNamespaces"/>
		/// zwischengespeichert, sofern gegeben.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="mosVisu"/> ist null</exception>
		/// <exception cref="ArgumentException"><paramref name="mosVisu"/> ist kein Visual-Objekt</exception>
		public static string GetFullVisunameCached(IMetaObjectStub mosVisu, Dictionary<int, string> dictNamespaces)
		{
			if (mosVisu == null)
				throw new ArgumentNullException("mosVisu");
			if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
				throw new ArgumentException("mosVisu");

			IMetaObjectStub mos = mosVisu;
			string stName = mos.Name;
			// Walks from the visualization's parent up to the root. Only device and application
			// ancestors are prepended, so Dev / Folder / App / Visu gives "Dev.App.Visu".
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) || typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					stName = string.Format("{0}.{1}", mos.Name, stName);
				}
			}

			// Only visualizations outside the primary project get a project namespace prefix.
			if (mosVisu.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
			{
				string stNamespace;
				// The namespace is looked up in the cache first. The searcher runs only on a cache
				// miss or when no cache is given.
				if (dictNamespaces == null
					|| !dictNamespaces.TryGetValue(mosVisu.ProjectHandle, out stNamespace))
				{
					NamespacesSearcher_Obsolete nsSearcher;
					if (CompilerVersions.GE_V32_0_4)
					{
						nsSearcher = new NamespacesSearcher_Obsolete(true);
					}
					else
					{
						nsSearcher = new NamespacesSearcher_Obsolete(false);
					}
					stNamespace = nsSearcher.GetNamespaceFromProject(mosVisu.ProjectHandle, Guid.Empty);
				}

				// The result is cached even when it is null or empty, so a project without a
				// namespace is not searched again.
				if (dictNamespaces != null)
				{
					dictNamespaces[mosVisu.ProjectHandle] = stNamespace;
				}

				// A null or empty namespace leaves the name unchanged, so no leading dot is
				// written.
				if (stNamespace != null && stNamespace.Length > 0)
				{
					stName = string.Format("{0}.{1}", stNamespace, stName);
				}
			}

			return stName;
		}

		/// <summary>
		/// Gibt den vollqualifizierten Namen eines Visual-Objektes zurück.
		/// </summary>
		public static string GetFullVisuname(IMetaObjectStub mosVisu)
		{
			return GetFullVisunameCached(mosVisu, null);
		}

		/// <summary>
		/// Gibt den vollqualifizierten Namen des Visual-Objektes zurück, wobei die Namen der Applikation
		/// <paramref name="mosApp"/> und ihrer übergeordneten Geräte bzw. Applikationen vorangestellt werden.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="mosVisu"/> oder
		///		<paramref name="mosApp"/> ist null</exception>
		/// <exception cref="ArgumentException"><paramref name="mosVisu"/> ist kein Visual-Objekt
		///		oder <paramref name="mosApp"/> ist keine Applikation</exception>
		public static string GetFullVisuname(IMetaObjectStub mosVisu, IMetaObjectStub mosApp)
		{
			if (mosVisu == null)
				throw new ArgumentNullException("mosVisu");
			if (!typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType))
				throw new ArgumentException("mosVisu");
			if (mosApp == null)
				throw new ArgumentNullException("mosApp");
			if (!typeof(IApplicationObject).IsAssignableFrom(mosApp.ObjectType))
				throw new ArgumentException("mosApp");

			IMetaObjectStub mos = mosApp;
			string stName = mosVisu.Name;
			// Unlike GetFullVisunameCached, the walk starts at mosApp itself and ignores where the
			// visualization lies. No project namespace is added here. For example, App under Dev
			// with visualization Visu gives "Dev.App.Visu".
			while (true)
			{
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
						|| typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					stName = string.Format("{0}.{1}", mos.Name, stName);
				}
				// The check sits after the prepend so that the root object is also added when it
				// is a device or an application.
				if (mos.ParentObjectGuid == Guid.Empty)
					break;
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			return stName;
		}
	}
}
