/*
 * Supplies the editor for safety global variable lists, and a generator of unique ids. The factory
 * accepts only a safety GVL object that embeds exactly one var-decl object. Create builds a GVL
 * editor around an inner var-decl editor and returns it. The generator's explicit interface
 * members hand each call to the matching base method.
 */
namespace PELTELOR.ElreVia.Safety.GVL
{
	#region Using

	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;
	using System.Drawing.Design;

	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Commands;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.SafetyEditor;
	#endregion


	[PELTELOR.ElreVia.Core.Components.TypeGuid("{E9B2E86C-4C7A-486e-B30A-93877CA3D4AA}")]
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.4.70")]
	public class GVLEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public GVLEditorFactory()
		{
		}

		public string Name
		{
			get
			{
				return StringsSafety.GVLEditorFactoryName;
			}
		}
		
		public string Description
		{
			get
			{
				return StringsSafety.GVLEditorFactoryDescription;
			}
		}
		
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconGvl;
			}
		}
		
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				// Returns the same icon as SmallIcon.
				return _3S.ElreVia.SafetyEditor.APEnvironment.SafetyColors.Icons.SafetyIconGvl;
			}
		}
		
		/// <summary>
		/// Any null, empty or multi-entry embedded list is rejected. For example, a GVL object with
		/// two embedded types returns false even if the first is a var-decl type.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// we need an embedded var decl object
			bool bAcceptsObject = typeof(ISafetyGVLObject).IsAssignableFrom(objectType)
				&& embeddedObjectTypes != null
				&& embeddedObjectTypes.Length == 1
				&& typeof(ISafetyVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		
			return bAcceptsObject;
		}
		

		public IEditorView Create()
		{
			SafetyGVLEditor oEditor = new SafetyGVLEditor();
			PELTELOR.ElreVia.Safety.VarDecl.SafetyVarDeclEditor oVarDeclEditor = new PELTELOR.ElreVia.Safety.VarDecl.SafetyVarDeclEditor();
			ISafetyVarDeclObjectProvider oProvider = new PELTELOR.ElreVia.Safety.VarDecl.InterfaceObjectProvider();
			// The inner editor is given the outer editor and an interface provider before the
			// outer editor receives it, so both are linked once Initialize returns.
			oVarDeclEditor.Initialize(oEditor, oProvider);
		
			oEditor.Initialize(oVarDeclEditor);
			
			return oEditor;
		}

		#endregion
	}

	#region LocalUniqueIdGenerator
	/// <summary>
	/// Defines a generator of unique ids.
	/// </summary>
	internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
	{
		#region Construction

		public LocalUniqueIdGenerator()
		{
		}

		#endregion

		#region IUniqueIdGenerator Members

		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}
		
		/// <summary>
		/// Passes bMarkAsUsed through unchanged, so whether the returned id is marked as used is
		/// left to the base implementation.
		/// </summary>
		long PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}
		
		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}
		
		bool PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}
		
		void PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}
		
		string PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}
	#endregion
}
