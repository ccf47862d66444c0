/*
 * Defines a project folder object whose only persisted state is a structured view Guid, with fixed
 * answers for the framework interfaces it implements. It allows any relationship change and
 * renaming, rejects every child type and accepts only a null parent. A name is valid when it is
 * non-blank. Embedded objects, the id generator, content strings and position text all return
 * null. In the build property controls, only ExcludeFromBuild is enabled.
 */
namespace PELTELOR.ElreVia.DefaultNavigators
{
	using System;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Project;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Compiler;

	[TypeGuid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}")]
	[StorageVersion("3.3.0.0")]
	public class FolderObject : GenericObject2, IFolderObject, IFolderObject2, IHasDocumentation, ILanguageModelBuildPropertiesControl
	{
		#region Storage
		[DefaultSerialization("StructuredViewGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private Guid _structuredViewGuid;
		#endregion

		/// <summary>
		/// Not marked for serialization, so it holds only what the framework assigns through
		/// MetaObject.
		/// </summary>
		IMetaObject _metaObject;

		#region IGenericObject Members

		/// <summary>
		/// Returns None for any parent and any set of children, so no change is ever flagged.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			//everything is allowed
			return (int)IntegrityChangesState.None;
		}

		public bool CanRename
		{
			get { return true; }
		}

		public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public void HandleRenamed()
		{
		}

		public string GetPositionText(long nPosition)
		{
			return null;
		}

		#endregion
		#region IMetaObjectControl Members

		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}

		public bool CheckName(string stName)
		{
			return CheckFolderName(stName);
		}

		/// <summary>
		/// Trims before checking the length, so null and "   " fail while " A " passes.
		/// </summary>
		public static bool CheckFolderName(string stName)
		{
			return (stName != null && (stName.Trim().Length > 0));
		}

		#endregion
		#region IEmbeddableObject Members

		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return null;
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return null;
			}
		}

		#endregion
		#region ISourceObject Members

		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return null;
		}

		#endregion
		#region IObject Members

		/// <summary>
		/// Only a null parent is accepted, so folder placement depends on this check returning true
		/// solely for that case.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return parentObject == null;
		}

		#endregion
		#region IFolderObject Members

		public Guid StructuredViewGuid
		{
			get
			{
				return _structuredViewGuid;
			}
			set
			{
				_structuredViewGuid = value;
			}
		}

		#endregion
		#region IObjectPropertyPageControl Members

		public bool ShowPropertiesDialog
		{
			get { return true; }
		}
		#endregion

		#region ILanguageModelBuildPropertiesControl Members

		/// <summary>
		/// Only ExcludeFromBuild is enabled among the build property switches below.
		/// </summary>
		public bool ExcludeFromBuildEnabled
		{
			get { return true; }
		}

		public bool ExternalEnabled
		{
			get
			{
				return false;
			}
		}

		public bool EnableSystemCallEnabled
		{
			get
			{
				return false;
			}
		}

		public bool LinkAlwaysEnabled
		{
			get
			{
				return false;
			}
		}

		public bool CompilerDefinesEnabled
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
