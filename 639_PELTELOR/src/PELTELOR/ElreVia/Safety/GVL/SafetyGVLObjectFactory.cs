/*
 * Creates safety GVL objects, either interactively from one wizard page or in batch mode from a
 * two-element string array. The wizard page is created once and reused, so WizardPage,
 * ObjectNameControl and the parameterless Create all work on the same control. The batch argument
 * order is set by CreateBatchArgumentsFromWizardPage: name at index 0, comment at index 1.
 * Create(string[]) and AssignBatchArgumentsToWizardPage read the arrays back in that same order.
 * Both Create overloads set the name and comment and then pass the new object to
 * SafetyGVLEditor.DoCommitObjectChange before returning it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Safety.GVL
{
	//############################################################################
	[TypeGuid("{1C5B6040-F522-417d-8B1D-09F0469DEB5D}")]
	[StorageVersion("3.4.4.70")]
	public class SafetyGVLObjectFactory : IObjectFactory2
	{
		//========================================================================
		#region members
		private SafetyGVLWizardPage _wizardPage;

		#endregion

		#region constructors

		public SafetyGVLObjectFactory()
		{
			// This one page instance lives as long as the factory, so the parameterless Create
			// reads whatever name and comment were last entered on it.
			this._wizardPage = new  SafetyGVLWizardPage();
		}

		//========================================================================
		#endregion

		#region data

		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public Guid Namespace
		{
			get
			{
				// Shares the namespace guid defined on AbstractSafetyObject.
				return AbstractSafetyObject.NamespaceGuid;
			}
		}

		//
		//============================================================
		//
		public string Name
		{
			get
			{
				return StringsSafety.GVLObjectType;
			}
		}

		//
		//============================================================
		//
		public string Description
		{
			get
			{
                return StringsSafety.GVLObjectDescription;
			}
		}

		//
		//============================================================
		//
		public Icon SmallIcon
		{
			get
			{
				// The small and large icons return the same icon.
				return APEnvironment.SafetyColors.Icons.SafetyIconGvl;
			}
		}
		
		//
		//============================================================
		//
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.SafetyColors.Icons.SafetyIconGvl;
			}
		}
		
		//
		//============================================================
		//
		public Control WizardPage
		{
			get
			{
				return this._wizardPage;
			}
		}

		//
		//============================================================
		//
		public Control ObjectNameControl
		{
			get
			{
				return this._wizardPage.ObjectNameControl;
			}
		}

		//
		//============================================================
		//
		public string ObjectBaseName
		{
			get
			{
				return StringsSafety.GVLObjectDefaultName;
			}
		}

		//
		//============================================================
		//
		public IObject Create()
		{
			SafetyGVLObject gvlObj = new SafetyGVLObject();
			gvlObj.ObjectName = this._wizardPage.ObjectNameControl.Text;
			gvlObj.ObjectComment = this._wizardPage.Comment;
			// Name and comment are set before this call, so the object passed to the commit
			// already carries them.
			SafetyGVLEditor.DoCommitObjectChange(gvlObj);
			return gvlObj;
		}

		/// <summary>
		/// Nothing has to happen after creation, so this stays empty; the batch overload below is
		/// also empty.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
		}

		//========================================================================
        public IObject Create(string[] stBatchArguments)
        {

            // Index 0 must be the name and index 1 the comment. An array shorter than two throws
            // IndexOutOfRangeException, and a null element throws NullReferenceException at
            // ToString.
            SafetyGVLObject gvlObject = 
			    new SafetyGVLObject
			    {
				    ObjectName =  stBatchArguments[0].ToString(),
				    ObjectComment = stBatchArguments[1].ToString()
			    };
			
		    SafetyGVLEditor.DoCommitObjectChange(gvlObject);

		    return gvlObject;
        }


		public Type ObjectType
		{
			get
			{
				return typeof(SafetyGVLObject);
			}
		}

		//
		//============================================================
		//
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public Type[] EmbeddedObjectTypes
		{
			get
			{
				// The single embedded type matches SafetyGVLObject.EmbeddedObjects, which returns
				// just its Interface.
				return new Type[] { typeof(ISafetyVarDeclObject) };
			}
		}

		/// <summary>
		/// Determines wether the object which implements this interface
		/// accepts the specified parent object as its new owner.
		/// </summary>
		/// <param name="parentObject">parentObject
		///		The object which should be checked, if it's acceptable as
		///		a new parent</param>
		/// <returns>true
		///		if the operation is allowed
		///		false
		///		If the operation is not allowed</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent yields false before the interface check runs. Otherwise only a parent
			// implementing ISafetyApplicationObject is accepted, the same rule that
			// SafetyGVLObject.AcceptsParentObject applies.
			bool ok = (parentObject != null)&&(ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName));
			return ok;
		}

		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			// This order sets the batch contract of name first and comment second. The cast throws
			// InvalidCastException if the control passed in is not a SafetyGVLWizardPage.
			string[] parms = 
					{
						((SafetyGVLWizardPage)(wizardPage)).ObjectNameControl.Text,
						((SafetyGVLWizardPage)(wizardPage)).Comment
					};
           
			return parms;

		}   

		//
		//============================================================
		//
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
			((SafetyGVLWizardPage)(wizardPage)).ObjectNameControl.Text = stsArguments[0].ToString();
			((SafetyGVLWizardPage)(wizardPage)).Comment = stsArguments[1].ToString();
		}

		//========================================================================
		#endregion

		#region methods
		
		
		//========================================================================
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{
		}

		//========================================================================
        #endregion
    }
}
//############################################################################

// End of File
