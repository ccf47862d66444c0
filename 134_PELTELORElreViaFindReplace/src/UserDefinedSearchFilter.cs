/*
 * Decides which objects of the primary project belong in a search set. An object qualifies when it
 * matches both a configured list of object type GUIDs and an optional name pattern that uses ? and
 * * wildcards. Fill(SearchSet) walks every object of the primary project as a stub and hands each
 * one to the stub overload, which checks the type first, then the name, and calls AcceptObject for
 * each match. The filter's name, type list and pattern are fields serialized per project under the
 * keys in their attributes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.StructuredView;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FindReplace
{
	#region UserDefinedSearchFilter
	
	[TypeGuid("{876940C9-7905-43f1-A8DF-CB35499E91A2}")]
	[StorageVersion("3.3.0.0")]
	public class UserDefinedSearchFilter : AbstractSearchFilter
	{
		#region Properties
		
		public override string PersistentName
		{
			get
			{
				return _stName;
			}

			set
			{
				_stName = value;
			}
		}
		
		public override string DisplayName
		{
			get
			{
				string displayName = PersistentName;
				// Without a persistent name, a label is built from the pattern and the names of
				// known factories, for example "Filter: 'A*' Types: X, Y"; GUIDs without a factory
				// are skipped, and commas go only between the names that are added.
				if (displayName == null)
				{
					LStringBuilder sb = new LStringBuilder();
					string filterName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Filter");
					string typeName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Types");
					sb.AppendFormat("{0}: '{1}' {2}: ", filterName, _stNameFilter, typeName);

					bool bFirst = true;
					foreach (Guid g in _objectTypes)
					{
						IObjectFactory of = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(g);
						if (of != null)
						{
							if (bFirst)
							{
								bFirst = false;
							}
							else
							{
								sb.Append(", ");
							}
						
							sb.Append(of.Name);
						}
					}
							
					displayName = sb.ToString();
				}
				
				return displayName;
			}
		}
		
		#endregion Properties

		#region ISearchFilter Members
		
		public override void Fill(IMetaObjectStub mos, SearchSet searchSet)
		{
			if (mos == null)
			{
				throw new ArgumentNullException("mos");
			}

			bool bAccepted = false;
			// The type passes if any factory for it has a type GUID in _objectTypes, so an empty
			// type list rejects every object.
			IObjectFactory[] afs = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(mos.ObjectType);
			Debug.Assert(afs != null);
			foreach (IObjectFactory f in afs)
			{
				Guid g = TypeGuidAttribute.FromObject(f).Guid;
				if (Array.IndexOf(_objectTypes, g) >= 0)
				{
					bAccepted = true;
					break;
				}
			}
			
			// An empty pattern places no limit on the name. For example, "Ab?_*" escapes to
			// "Ab\?_\*" and becomes "Ab._.*". IsMatch is not anchored, so both "abC_1" and "xAbC_"
			// match.
			if (bAccepted && _stNameFilter.Length > 0)
			{
				// eventuell Wildcards in regular Expressions uebersetzen
				Regex regex = new Regex(Regex.Escape(_stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*"), 
					RegexOptions.IgnoreCase | RegexOptions.Singleline);
				bAccepted = regex.IsMatch(mos.Name);
			}

			if (bAccepted)
			{
				AcceptObject(mos, searchSet, null);
			}
		}

		public override void Fill(IMetaObject metaObject, SearchSet searchSet)
		{
			if (metaObject == null)
			{
				throw new ArgumentNullException("metaObject");
			}

			bool bAccepted = false;
			// The rules are the same as in the stub overload, but here the factories are looked up
			// from the runtime type of the loaded object.
			IObjectFactory[] afs = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(metaObject.Object.GetType());
			Debug.Assert(afs != null);
			foreach (IObjectFactory f in afs)
			{
				Guid g = TypeGuidAttribute.FromObject(f).Guid;
				if (Array.IndexOf(_objectTypes, g) >= 0)
				{
					bAccepted = true;
					break;
				}
			}
			
			if (bAccepted && _stNameFilter.Length > 0)
			{
				// eventuell Wildcards in regular Expressions uebersetzen
				Regex regex = new Regex(Regex.Escape(_stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*"), 
					RegexOptions.IgnoreCase | RegexOptions.Singleline);
				bAccepted = regex.IsMatch(metaObject.Name);
			}

			if (bAccepted)
			{
				AcceptObject(metaObject, searchSet, null);
			}
		}

		public override void Fill(SearchSet searchSet)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// Without a primary project, nothing is added to the search set.
			if (primaryProject != null)
			{
				int h = primaryProject.Handle;
				Guid[] ags = APEnvironment.ObjectMgr.GetAllObjects(h);
				Debug.Assert(ags != null);
				foreach (Guid g in ags)
				{
					// Do not use GetMetaObject(h, g) because that would load the complete metaobjects for which we need only the stubs
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(h, g);
					Debug.Assert(mos != null);
					Fill(mos, searchSet);
				}		
			}
		}
		
		#endregion ISearchFilter Member

		#region Filter specific properties

		public Guid[] ObjectTypes
		{
			get
			{
				// The getter returns a copy, so changing the returned array does not change the
				// filter.
				Guid[] ag = new Guid[_objectTypes.Length];
				Array.Copy(_objectTypes, ag, _objectTypes.Length);
				
				return ag;
			}

			set
			{
				if (value == null) {
					throw new ArgumentNullException();
				}
				
				// The setter rejects null and stores a copy of the caller's array.
				_objectTypes = new Guid[value.Length];
				Array.Copy(value, _objectTypes, value.Length);
			}
		}

		public string NameFilter
		{
			get
			{
				return _stNameFilter;
			}

			set
			{
				if (value == null) {
					throw new ArgumentNullException();
				}
				// The value is trimmed so that leading or trailing spaces do not become part of
				// the wildcard pattern.
				_stNameFilter = value.Trim();
			}
		}

		#endregion Filter specific properties

		#region Per-project properties
		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		private string _stName;
		#endregion
		#region Filter specific per-project properties
		[DefaultSerialization("ObjectTypes")]
		[StorageVersion("3.3.0.0")]
		private Guid[] _objectTypes = new Guid[0];
		
		[DefaultSerialization("NameFilter")]
		[StorageVersion("3.3.0.0")]
		private string _stNameFilter = String.Empty;
		#endregion
	}
	
	#endregion UserDefinedSearchFilter
}
