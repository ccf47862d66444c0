/*
 * A typed list of parameter instances built on CollectionBase, where every member adds, inserts or
 * reads through the base List as IParamInstance. FindParameter looks an entry up by name, and
 * ShallowCopy builds a new list that shares the same entry objects.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskObject
{
	/// <summary>
	/// List of Instances 
	/// </summary>
	/// <exclude/>
    [TypeGuid("{3E5BA045-1FC5-40ec-9CE7-4B62EC8CCFDF}")]
    [StorageVersion("3.3.0.0")]
    public class ParamInstanceList : 
		System.Collections.CollectionBase,
		IParamInstanceList 
	{
		#region IParamInstanceList Members
		public int Add(IParamInstance parameter)
		{
			return base.List.Add(parameter);
		}

		/// <summary>
		/// Creates a ParamInstance with its default field values, appends it and returns that same
		/// object, so the caller fills it in place.
		/// </summary>
		public IParamInstance AddNewParameter()
		{
			IParamInstance parameter = new ParamInstance();
			List.Add(parameter);
			
			return parameter;
		}
		
		public void Insert(int nIndex, IParamInstance parameter)
		{
			List.Insert(nIndex, parameter);
		}

		public void Remove(IParamInstance parameter)
		{
			List.Remove(parameter);
		}
		
		public IParamInstance this[int nIndex]
		{
			get { return (IParamInstance)List[nIndex]; }
			set { List[nIndex] = value; }
		}

		/// <summary>
		/// Scans in list order and returns the first entry whose Name equals the argument, using
		/// case-sensitive ordinal comparison; returns null when nothing matches.
		/// </summary>
		public IParameterBase FindParameter(string name)
		{
			foreach(IParameterBase param in List)
			{
				if (param.Name.Equals(name))
					return param;
			}
			return null;
		}

		public IParamInstanceList ShallowCopy()
		{
			ParamInstanceList pl =
				new ParamInstanceList();
			// Copies only references, so both lists share the same parameter objects; adding
			// through InnerList skips CollectionBase's insert hooks.
			pl.InnerList.AddRange(List);
			return pl;
		}
		#endregion
	}
}
