using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.Hotkeys
{
	/// <summary>
	/// This input action class is not meant to be used as such. It just exists to provide a helper class
	/// for the ExecuteMouseInputAction. The latter doesn't declare any variables to declare, but it is
	/// convenient to have a class instance that provides variables to declare.
	/// </summary>
	internal class ExecuteMouseEventsDummyInputAction : GenericObject2, IInputAction, IInputActionHasDeclaration2, IInputActionHasDeclaration3
	{
		private ILibraryIdentifiers _idents;
		/// <summary>
		/// Create a new instance.
		/// </summary>
		/// <param name="idents">a helper class that returns language element identifiers which depend
		/// on ElreVia libraries included in configuration</param>
		public ExecuteMouseEventsDummyInputAction(ILibraryIdentifiers idents)
		{
			if (idents == null)
				throw new ArgumentNullException("idents");
			_idents = idents;
		}
		/// <summary>
		/// Input action interface.
		/// </summary>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// This class only supplies declarations through IInputActionHasDeclaration3; every
			// other member throws so any misuse fails immediately.
			Debug.Fail("ExecuteMouseEventsDummyInputAction.GenerateSTCode must not be called!");

			throw new InvalidOperationException("ExecuteMouseEventsDummyInputAction.GenerateSTCode must not be called!");
		}
		/// <summary>
		/// Input action interface
		/// </summary>
		public void Load(Control control, IVisualElem elem)
		{
			Debug.Fail("ExecuteMouseEventsDummyInputAction.Load must not be called!");
			throw new InvalidOperationException("ExecuteMouseEventsDummyInputAction.Load must not be called!");
		}
		/// <summary>
		/// Input action interface
		/// </summary>
		public void Save(Control control)
		{
			Debug.Fail("ExecuteMouseEventsDummyInputAction.Save must not be called!");
			throw new InvalidOperationException("ExecuteMouseEventsDummyInputAction.Save must not be called!");
		}
		/// <summary>
		/// Implement IInputActionHasDeclaration2, the new interface version that only provides 
		/// declarations for one element.
		/// </summary>
		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			Debug.Fail("ExecuteMouseEventsDummyInputAction.IInputActionHasDeclaration2.GetVariablesToDeclare must not be called");
			throw new InvalidOperationException("ExecuteMouseEventsDummyInputAction.IInputActionHasDeclaration2.GetVariablesToDeclare must not be called");
		}
		/// <summary>
		/// Implement IInputActionHasDeclaration3, the new interface version 
		/// </summary>
		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			string typeVisuEvent = _idents.VisuStructEvent;
			// The pointer type is derived from the name of the visualization that owns the action,
			// looked up by project handle and object guid.
			string visualizationName = Common.GetVisuTypename(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject).Name);
			// One event structure variable and one pointer to the owning visualization type are
			// requested, each with count one; their names are left for the declaration table to
			// set.
			return new IVariableToDeclare[]
				{
					new VariableToDeclare(typeVisuEvent, 1),
					new VariableToDeclare("POINTER TO " + visualizationName, 1)
				};
		}
		private class VariableToDeclare : IVariableToDeclare
		{
			private string _stType;
			private int _iCount;
			private bool _bImplict;
			private string[] _stsVarNames;
			private IArrayDeclaration _arrDecl;
			public VariableToDeclare(string stRequiredType, int iCount)
			{
				if (stRequiredType == null)
					throw new ArgumentNullException("stRequiredType");
				_stType = stRequiredType;
				_iCount = iCount;
			}
			public string Type
			{
				get
				{
					return _stType;
				}
				set
				{
					_stType = value;
				}
			}
			public int Count
			{
				get
				{
					return _iCount;
				}
				set
				{
					_iCount = value;
				}
			}
			public bool Implicit
			{
				get
				{
					return _bImplict;
				}
				set
				{
					_bImplict = value;
				}
			}
			public string[] VariableNames
			{
				get
				{
					return _stsVarNames;
				}
				set
				{
					_stsVarNames = value;
				}
			}

			/// <summary>
			/// Initial values are never provided, so the variables are declared without
			/// initialisers.
			/// </summary>
			public string[] InitialValues
			{
				get
				{
					return null;
				}
			}

			public IArrayDeclaration ArrayDeclaration
			{
				get
				{
					return _arrDecl;
				}
				set
				{
					_arrDecl = value;
				}
			}
		}
	}
}
