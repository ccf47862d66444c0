using System;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A text list a combo box of a checked visualization uses: its name and guid, the id of the project it was found in
	/// (empty for the primary project) and whether it belongs to a text list enumeration. Written from its callers.
	/// </summary>
	[TypeGuid("{E4A75C18-3B92-4F6D-A0E8-5D1C7B2F9036}")]
	[StorageVersion("3.5.0.0")]
	public class ComboboxTextlistInfo : GenericObject2, IComboboxTextlistInfo3
	{
		[DefaultSerialization("TextlistName")]
		[StorageVersion("3.5.0.0")]
		string _stTextlistName;

		[DefaultSerialization("TextlistGuid")]
		[StorageVersion("3.5.0.0")]
		Guid _gdTextlist;

		[DefaultSerialization("ProjectId")]
		[StorageVersion("3.5.0.0")]
		string _stProjectId = string.Empty;

		[DefaultSerialization("BelongsToTextListEnumeration")]
		[StorageVersion("3.5.0.0")]
		bool _bBelongsToTextListEnumeration;

		public ComboboxTextlistInfo()
		{
		}

		public ComboboxTextlistInfo(string stTextlistName, Guid gdTextlist)
		{
			_stTextlistName = stTextlistName;
			_gdTextlist = gdTextlist;
		}

		/// <summary>A text list of another project (a library): the project's id is kept.</summary>
		public ComboboxTextlistInfo(string stTextlistName, Guid gdTextlist, IMetaObject metaObject)
			: this(stTextlistName, gdTextlist)
		{
			if (metaObject != null)
			{
				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					if (project.Handle == metaObject.ProjectHandle)
					{
						_stProjectId = project.Id;
						break;
					}
				}
			}
		}

		public string TextlistName { get { return _stTextlistName; } }

		public Guid TextlistGuid { get { return _gdTextlist; } }

		public string ProjectId { get { return _stProjectId; } }

		public bool BelongsToTextListEnumeration
		{
			get { return _bBelongsToTextListEnumeration; }
			set { _bBelongsToTextListEnumeration = value; }
		}
	}
}
