#region Using directives
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.ProjectCompare;
#endregion

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <exclude/>
    [TypeGuid("{829a18f2-c514-4f6e-9634-1df173429203}")]
	[StorageVersion("3.3.0.0")]
    public class SVFoldersProperty : GenericObject2, ISVFoldersProperty, ISVFoldersProperty2, IObjectPropertyComparer
	{
		#region SettingsProperty implementation
		/// <summary>
		/// Returns the type guid of this class.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the TypeGuid attribute of this class; it is present on the class, so index
				// 0 always exists.
				TypeGuidAttribute[] guids = (TypeGuidAttribute[])typeof(SVFoldersProperty).GetCustomAttributes(Typeof.TypeGuidAttribute, false);
				return(guids[0].Guid);
			}
		}
		#endregion

		///<summary>
		/// Returns a list of all SVGuids this folder exist  
		///</summary>
		public Guid[] StructuredViews
		{
			get 
			{
				Guid[] retGuids = new Guid[_parentObjects.Count];
				int nIndex = 0;
				foreach(DictionaryEntry entry in _parentObjects)
				{
					retGuids[nIndex++] = (Guid)entry.Key;
				}
				return retGuids;
			}
		}

		///<summary>
		/// Returns the ObjectGuid of the Object this folder belongs to  
		///</summary>
		public Guid GetParentObject(Guid structuredView)
		{
			if (_parentObjects.Contains(structuredView))
			{
				return (Guid)_parentObjects[structuredView];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Guid.Empty removes the entry for that view. The return value is false once the folder is
		/// in no view at all.
		/// </summary>
		public bool SetParentObject(Guid structuredView, Guid parentObject)
		{
			using (SaveCritical.Xaction())
			{
				// if the parent should be set --> take it
				if (parentObject != Guid.Empty)
				{
					_parentObjects[structuredView] = parentObject;
				}
				// if not... remove
				else if (_parentObjects.Contains(structuredView))
				{
					_parentObjects.Remove(structuredView);
				}
				return (_parentObjects.Count > 0);
			}
		}

		#region IObjectPropertyComparer Members
		///<exclude/>
		public bool AcceptsObjectProperty(Guid propertyTypeGuid)
		{
			return (propertyTypeGuid == TypeGuid);
		}

		///<exclude/>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="Must be implemented because interface IObjectPropertyComparer is implemented")]
		public bool CheckEquality(IObjectProperty leftProperty, IObjectProperty rightProperty, Boolean ignoreWhitespace, Boolean ignoreComments, Boolean ignoreProperties)
		{			
			// we don't compare this property here, because it is either equal
			// (when the ObjectMgr could map the EquivalentObjects) or both 
			// can be considered different
			return true;
		}
		#endregion

		/// <summary>
		/// Deep duplication gives each copied folder its own map, so changing a copy leaves the
		/// original unchanged.
		/// </summary>
		[DefaultSerialization("ParentObjects")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private GuidToGuidDictionary _parentObjects = new GuidToGuidDictionary();
	}
}
