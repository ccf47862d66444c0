using System;
using System.Collections;

using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Static-only holder for the expanded tree entries of each project, stored under the
	/// local-machine option root in a sub-key named by the project's persistence guid.
	/// </summary>
	internal abstract class ProjectOptionsHelper
	{
		private const string EXPANDED_OBJECTS = "ExpandedObjects";
		private const string SUB_KEY = "{95105156-E05D-46a3-B18F-ADEA2D442C33}";
		
		
		/// <summary>
		/// liefert für ein bestimmtes Projekt eine Liste der Guid's aller im Navigator expandierten Objekte.
		/// </summary>
		public static Guid[] GetExpandedObjects(Guid persistenceGuid)
		{
			// A Hashtable value is still read, with its keys used as the guids; writes always
			// store an ArrayList.
			if( GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS,typeof(Hashtable)))
			{
				Hashtable ht = (Hashtable) GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];
				Guid [] pszGuids = new Guid[ht.Count];
				ht.Keys.CopyTo( pszGuids, 0 );
				return pszGuids;
			}
			else if(GetOptionKey(persistenceGuid).HasValue(EXPANDED_OBJECTS,typeof(ArrayList)))
			{
				ArrayList gl = (ArrayList) GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS];
				Guid [] pszGuids = new Guid[gl.Count];
				gl.CopyTo(pszGuids);
				return pszGuids;

			}
			// Empty when nothing has been stored for this project.
			return new Guid [0];
		}

		/// <summary>
		/// Speichert für ein bestimmtes Projekt eine Liste der Guid's aller im Navigator expandierten Objekte.
		/// </summary>
		public static void SetExpandedObjects(Guid persistenceGuid, Guid [] objectGuids)
		{
			if(objectGuids == null)
				throw new ArgumentNullException("objectGuids");
			
		
			// Replaces the whole stored list for the project on each call.
			ArrayList gl = new ArrayList(objectGuids);
			GetOptionKey(persistenceGuid)[EXPANDED_OBJECTS] = gl;
		}

		/* Hilfsmethoden */
		
		private static IOptionKey GetOptionKey(Guid persistenceGuid)
		{
			return APEnvironment.OptionStorage
				.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.HKLM)
				.CreateSubKey(SUB_KEY).CreateSubKey(persistenceGuid.ToString("B"));
		}
		
	}
}
