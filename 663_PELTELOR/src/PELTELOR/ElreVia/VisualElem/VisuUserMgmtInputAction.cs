/*
 * Holds the chosen user-management dialog kind and an optional dialog position, and turns them
 * into Structured Text that opens that dialog at runtime. Load copies the stored values into a
 * VisuUserMgmtInputActionControl and Save copies them back. GenerateSTCode wraps the output in
 * implicit on/off directives and, on newer compilers, in a guard that shows a compile warning
 * instead when the user-management variable is missing. Inside it, it assigns the parent
 * visualization pointer, lets AppendPositionStatements fill a rectangle, and emits one call per
 * dialog kind. GenerateSTCode reads the first declared variable as the parent pointer and the
 * second as the rectangle, the same order in which GetVariablesToDeclare lists them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System.Xml;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The dialog kind, the two position expressions and the centered flag are the only persisted
	/// state, and the generated code and the referenced visualizations derive from them alone.
	/// </summary>
	[TypeGuid("{90722319-5366-4489-810A-357C35644546}")]
	[StorageVersion("3.5.2.0")]
	public class VisuUserMgmtInputAction : GenericObject2, IInputAction, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionReferencesVisualizations, IInputActionHasDeclaration2, IInputActionHasDeclaration3, IInputActionVisuUserMgmt, IFindReplace
	{
		[DefaultSerialization("Type")]
		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Value)]
		private VisuUserMgmtDialogType _type;

		/// <summary>
		/// Expression text for the dialog's left edge, null until saved; it is only used when
		/// _bOpenCentered is false and both coordinates are non-blank.
		/// </summary>
		[DefaultSerialization("PositionX")]
		[StorageVersion("4.6.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Value)]
		private string _stPositionX;

		[DefaultSerialization("PositionY")]
		[StorageVersion("4.6.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Value)]
		private string _stPositionY;

		/// <summary>
		/// True both here and as the storage default, so an object without a stored value opens its
		/// dialog centered and AppendPositionStatements emits no rectangle.
		/// </summary>
		[DefaultSerialization("OpenCentered")]
		[StorageVersion("4.6.0.0")]
		[StorageDefaultValue(true)]
		[DefaultDuplication(DuplicationMethod.Value)]
		private bool _bOpenCentered = true;
		#region member

		public VisuUserMgmtInputAction()
		{
		}
		#endregion

		#region overrides
		public override string ToString()
		{
			return _type.ToString();
		}
		#endregion

		#region properties
		internal VisuUserMgmtDialogType Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
		#endregion

		#region IInputAction Members

		/// <summary>
		/// The project handle comes from the primary project and the owning object from the
		/// element. A null control is rejected by the overload called here.
		/// </summary>
		public void Load(Control control, IVisualElem elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			}

			Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		public void Save(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			if (!(control is VisuUserMgmtInputActionControl))
			{
				throw new ArgumentException("control");
			}

			VisuUserMgmtInputActionControl ctrl = control as VisuUserMgmtInputActionControl;
			// Reading TypeOf may also add libraries to the project, so saving registers the
			// libraries the chosen dialog needs.
			_type = ctrl.TypeOf;
			_stPositionX = ctrl.PositionX;
			_stPositionY = ctrl.PositionY;
			_bOpenCentered = ctrl.OpenCentered;
		}

		/// <summary>
		/// Example: for Login on a V3.5 SP6.20 compiler, with parent variable "pParent" and element
		/// instance "elem1", this emits "pParent := m_pParentVisu;" and passes "pParent^.elem1" as
		/// the application-specific name to the dialog calls.
		/// </summary>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// If data is not IInputCodeGenerationData2, this default name is used, stParentVisu
			// stays empty, and neither the parent assignment nor the position statements are
			// produced.
			string stClientData = "pClientData";
			string stParentVisu = string.Empty;

			IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;

			if (data2 != null)
			{
				stClientData = data2.SpecialVariables.ClientDataVariable;

				if (data2.DeclaredVariables.Length > 0)
				{
					stParentVisu = data2.DeclaredVariables[0].VariableNames[0];
				}
			}

			ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			Debug.Assert(idents != null);

			// the final code	
			System.Text.StringBuilder sb = new System.Text.StringBuilder(200);

			// compiler-directive for no compiler warnings!
			sb.Append("{implicit on}\r\n");

			// BEGIN V3.5SP4
			if (CompilerVersions.GE_V35_4)
			{
				// Everything up to the {ELSE} below is compiled only when this variable exists;
				// otherwise the warning emitted after the switch is shown.
				sb.AppendLine("{IF defined(variable:Visu__VisualManager__GVL__3.__VisuUserMgmt_Exist)}");
			}

			string appSpecName = string.Empty;

			// BEGIN V3.5SP6.20
			// current visu dialog object must be parent of user management dialog
			if (CompilerVersions.GE_V35_6_20 && !string.IsNullOrEmpty(stParentVisu) && (VisuUserMgmtDialogType.Logout != _type))
			{
				// Logout is excluded, so its call never gets an application-specific name.
				sb.AppendLine(string.Format("{0} := m_pParentVisu;", stParentVisu));

				appSpecName = string.Format("{0}^.{1}", stParentVisu, data.Element.InstanceName);
			}

			// END
			
			// BEGIN V3.5SP9
			if (CompilerVersions.GE_V35_9)
			{
				// no application specific name -> NULL
				if (string.IsNullOrEmpty(appSpecName))
				{
					// From SP9 on, an empty name becomes the literal 0, so the versioned dialog
					// calls receive a null argument.
					appSpecName = "0";
				}
			}
			// END

			// BEGIN 3.5SP11
			string stSimpleRect = "0";
			// The out parameter always overwrites the initial value with either "0" or
			// "ADR(<rectangle variable>)".
			AppendPositionStatements(sb, data2, out stSimpleRect);
			// END

			switch (_type)
			{
				case VisuUserMgmtDialogType.Login:
					GenerateSTOpenDialogCalls(sb, "OpenLoginDialog", stClientData, appSpecName, stSimpleRect);
					break;

				case VisuUserMgmtDialogType.Logout:
					// Logout takes only the client data, because position and application-specific
					// name do not apply to it.
					sb.AppendFormat("{0}({1});\r\n", idents.Visu_FctLogoutUser, stClientData);
					break;

				case VisuUserMgmtDialogType.ChangeUserPassword:
					// Password and configuration dialogs call a single fixed function with three
					// arguments, unlike Login, which goes through the versioned fallback chain.
					sb.AppendFormat("__VisuShowChangePasswordDialog({0}, {1}, {2});\r\n", stClientData, appSpecName, stSimpleRect);
					break;

				case VisuUserMgmtDialogType.OpenUserConfiguration:
					sb.AppendFormat("__VisuShowChangeConfigDialog({0}, {1}, {2});\r\n", stClientData, appSpecName, stSimpleRect);
					break;
			}

			// BEGIN V3.5SP4
			if (CompilerVersions.GE_V35_4)
			{
				sb.AppendLine("{ELSE}");
				string stWarning = Strings.Warning_UserMgmtDeleted;
				sb.AppendLine(string.Format("{{warning '{0}' show_compile}}", stWarning));
				sb.AppendLine("{END_IF}");
			}
			// END

			// compiler-directive for no compiler warnings!
			sb.Append("{implicit off}\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// Leaves "0" unless all of these hold: data is present, the kind is not Logout, the dialog
		/// is not centered, both positions are non-blank, and at least two variables are declared.
		/// Example: with rectangle variable "rect", X "100" and Y "nY", it emits four assignments
		/// and returns "ADR(rect)".
		/// </summary>
		private void AppendPositionStatements(System.Text.StringBuilder sb, IInputCodeGenerationData2 data, out string stSimpleRect)
		{
			stSimpleRect = "0";
			if (data == null || _type == VisuUserMgmtDialogType.Logout ||
				_bOpenCentered || string.IsNullOrWhiteSpace(_stPositionX) || string.IsNullOrWhiteSpace(_stPositionY) ||
				data.DeclaredVariables == null || data.DeclaredVariables.Length < 2)
			{
				return;
			}

			stSimpleRect = data.DeclaredVariables[1].VariableNames[0];
			// A blank rectangle name also falls back to "0", and no assignments are written.
			if (string.IsNullOrWhiteSpace(stSimpleRect))
			{
				stSimpleRect = "0";
				return;
			}

			sb.AppendLine(string.Format("{0}.ptTopLeft.iX := ANY_TO_INT({1});", stSimpleRect, _stPositionX));
			sb.AppendLine(string.Format("{0}.ptTopLeft.iY := ANY_TO_INT({1});", stSimpleRect, _stPositionY));
			sb.AppendLine(string.Format("{0}.ptBottomRight.iX := ANY_TO_INT({1});", stSimpleRect, 10));
			sb.AppendLine(string.Format("{0}.ptBottomRight.iY := ANY_TO_INT({1});", stSimpleRect, 10));
			stSimpleRect = string.Format("ADR({0})", stSimpleRect);
		}

		/// <summary>
		/// Emits a conditional-compilation chain that calls the "3" variant if it is defined, else
		/// the "2" variant without the rectangle, else the base function with client data only.
		/// This lets the same code compile against library versions that lack the newer functions.
		/// </summary>
		private void GenerateSTOpenDialogCalls(System.Text.StringBuilder sb, string stDialogName, string stClientData, string stElementName, string stSimpleRect)
		{
			// IF defined(pou:VisuUserManagement.OpenLoginDialog3) THEN
			sb.AppendFormat("{{IF defined(pou:VisuUserManagement.{0}3)}}\r\n", stDialogName);

			// VisuUserManagement.OpenLoginDialog3(pClientData, sApplicationSpecificName, ADR(visuSimpleRect));
			sb.AppendFormat("VisuUserManagement.{0}3({1}, {2}, {3});\r\n", stDialogName, stClientData, stElementName, stSimpleRect);

			// ELSIF defined(pou:VisuUserManagement.OpenLoginDialog2) THEN
			sb.AppendFormat("{{ELSIF defined(pou:VisuUserManagement.{0}2)}}\r\n", stDialogName);

			// VisuUserManagement.OpenLoginDialog2(pClientData, sApplicationSpecificName);
			sb.AppendFormat("VisuUserManagement.{0}2({1}, {2});\r\n", stDialogName, stClientData, stElementName);
	
			sb.AppendLine("{ELSE}");

			// VisuUserManagement.OpenLoginDialog (pClientData);
			sb.AppendFormat("VisuUserManagement.{0}({1});\r\n", stDialogName, stClientData);

			sb.AppendLine("{END_IF}");
		}

		/// <summary>
		/// On compilers from 3.3 on, the input is returned unchanged. Otherwise it is split on '.':
		/// a two-part name is kept whole and any other name is reduced to its last segment, for
		/// example "a.b.c" becomes "c".
		/// </summary>
		private string GetNameWithoutAppSpec(string st)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
			{
				return st;
			}

			string[] parts = st.Split(new char[] { '.' });

			if (parts.Length == 0)
			{
				return string.Empty;
			}
			else if (parts.Length == 2)
			{
				return st;
			}

			return parts[parts.Length - 1];
		}

		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			// z.Zt. empty, nothing to do
		}

		public IIntegratedVisuInputActionAvailability Available
		{
			get
			{
				return IIntegratedVisuInputActionAvailability.Available;
			}
		}

		public string Message
		{
			get
			{
				return string.Empty;
			}
		}

		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			// z.Zt. empty because no parameters
			return null;
		}

		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			// z.Zt. empty because no parameters
			return false;
		}

		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			// z.Zt. empty because there will be never support of online switching!			
		}
		#endregion

		#region IInputAction (V3.0.0) Member

		/// <summary>
		/// OpenCentered is set before InitializeIntellisense, so the IEC editors it creates take
		/// their enabled and read-only state from radio buttons that are already set.
		/// </summary>
		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			if (!(control is VisuUserMgmtInputActionControl))
			{
				throw new ArgumentException("control");
			}

			VisuUserMgmtInputActionControl ctrl = control as VisuUserMgmtInputActionControl;
			ctrl.TypeOf = _type;
			ctrl.PositionX = _stPositionX;
			ctrl.PositionY = _stPositionY;
			ctrl.OpenCentered = _bOpenCentered;

			ctrl.InitializeIntellisense(nProjectHandle, gdOwningObject);
		}

		public string LocalizedName
		{
			get
			{
				return Strings.VisuUserMgmt_Name;
			}
		}

		public bool RequiresElementInstance
		{
			get
			{
				return false;
			}
		}

		#endregion

		#region IInputAction2 Members

		/// <summary>
		/// Web visualization gets only the Type element holding the enum name; no further files are
		/// reported, hence null.
		/// </summary>
		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			// for webvisu we just submit the dialog type
			xmlwriter.WriteElementString("Type", _type.ToString());
			return null;
		}

		#endregion

		#region IInputAction3 Members

		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				// this input action doesn't have any snippet
				return new IInputCodeSnippet[0];
			}
		}

		/// <summary>
		/// A null snippet is rejected; any other value changes nothing and reports false.
		/// </summary>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (stSnippet == null)
			{
				throw new ArgumentNullException("stSnippet");
			}

			// this input action doesn't have any snippet
			// nothing changed
			return false;
		}

		#endregion

		#region IInputActionReferencesVisualizations Members

		/// <summary>
		/// Logout, or any value not listed, references no visualization and yields an empty array.
		/// </summary>
		public string[] ReferencedVisuNames
		{
			get
			{
				switch (_type)
				{
					case VisuUserMgmtDialogType.Login:
						return new string[] { "VisuUserManagement.VUM_Login" };

					case VisuUserMgmtDialogType.ChangeUserPassword:
						return new string[] { "VisuUserManagement.VUM_ChangePassword" };

					case VisuUserMgmtDialogType.OpenUserConfiguration:
						return new string[] { "VisuUserManagement.VUM_UserManagement" };
				}

				return new string[0];
			}
		}

		#endregion

		#region IInputActionHasDeclaration2 Members

		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			// A handle of -1 fails the handle check in the overload, so this always returns an
			// empty array.
			return GetVariablesToDeclare(-1, Guid.Empty, elem);
		}

		#endregion

		#region IInputActionHasDeclaration3 Members

		/// <summary>
		/// Returns declarations only on SP6.20 or later compilers, with a non-negative handle and a
		/// non-empty owning object whose type is a visual object. The order is fixed: index 0 is
		/// the parent pointer and index 1 the rectangle, as GenerateSTCode and
		/// AppendPositionStatements expect. Example: an owner named "Main" yields "POINTER TO
		/// Main__vis".
		/// </summary>
		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			// no variables for compilers older than V3.5 SP6.20
			if (CompilerVersions.GE_V35_6_20)
			{
				string stElementName = null;
				if (nProjectHandle >= 0)
				{
					if (!Guid.Empty.Equals(gdOwningObject))
					{
						IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject);
						if (typeof(PELTELOR.ElreVia.VisualObject.IVisualObject).IsAssignableFrom(objectStub.ObjectType))
						{
							stElementName = objectStub.Name;
						}
					}
				}

				if (!string.IsNullOrEmpty(stElementName))
				{
					ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
					Debug.Assert(idents != null);

					// we need a pointer to our parent visu object otherwise the user management library can't store our size
					return new List< IVariableToDeclare>()
					{
						// POINTER TO <VisuName>__vis
						new InputVariableToDeclare(string.Format("POINTER TO {0}__vis", stElementName)),

						// SimpleRectangle for new login/change/user dialogs
						new InputVariableToDeclare(idents.VisuStructSimpleRectangle)
					}.ToArray();
				}
			}

			return new IVariableToDeclare[0];
		}

		#endregion

		#region IFindReplace Members

		/// <summary>
		/// There is no text to search, and Replace accordingly does nothing.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			return new SearchableTextBlock[0];
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
		}

		#endregion
	}
}
