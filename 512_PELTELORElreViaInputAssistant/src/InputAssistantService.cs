/*
 * Registers a smart coding options group with one setting under it, contributes one string
 * attribute, and runs the input assistant as a modal dialog. InputAssistantService.Invoke wraps
 * the caller's categories and argument formatters in a ServiceTarget, hands it to
 * InputAssistantDialog, and reads back what the dialog recorded on that target after it closes.
 * ServiceTarget is the only state the service and the dialog share. The dialog calls an
 * InputAssistantCompleted overload, which stores the text to insert and, when the chosen item
 * carries a compile context, that context's application guid. The feature setting finds its group
 * through the group's TypeGuid attribute.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LibraryManager;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.DeviceObject;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.CommandAnnotation;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.ObjectListObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Target;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.InputAssistant
{
	#region Public Service
	[TypeGuid("{40B5E8E1-BCBB-4766-AC6A-EA7EEBABCE10}")]
    public class SmartCodingFeatureGroupProvider : IFeatureGroupProvider
    {
        /// <summary>Gets the ID of the element.</summary>
        public string Id
        {
            // Fixed identifier of the options group; the visible name and description come from
            // string resources instead.
            get { return "smart-coding"; }
        }

        /// <summary>The name of the element that is visible to the user.</summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SmartCodingFeatureGroup_Name"); }
        }

        /// <summary>Additional information for the settings element that is visible to the user.</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SmartCodingFeatureGroup_Description"); }
        }

        /// <summary>
        /// Reads the guid from the TypeGuid attribute on this class rather than repeating the
        /// literal, so the setting below follows the group if that attribute changes; index zero
        /// exists because the attribute is declared on the class above.
        /// </summary>
        internal static Guid TypeGuid
        {
            get { return ((TypeGuidAttribute)typeof(SmartCodingFeatureGroupProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }

    [TypeGuid("{39D5386E-B54D-48b0-87CD-6D6E1735B0CC}")]
    public class ShowSystemSymbolsFeatureSettingProvider : IFeatureSettingProvider
    {
        /// <summary>Gets the ID of the element.</summary>
        public string Id
        {
            get { return "show-system-symbols"; }
        }

        /// <summary>The ID of the <see cref="T:PELTELOR.ElreVia.Core.Options.IFeatureGroupProvider">group element provider</see>.</summary>
        public Guid GroupProvider
        {
            // Links this setting to the smart coding group through the group's type guid.
            get { return SmartCodingFeatureGroupProvider.TypeGuid; }
        }

        /// <summary>The name of the element that is visible to the user.</summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowSystemSymbolsFeatureSettingProvider_Name"); }
        }

        /// <summary>Additional information for the settings element that is visible to the user.</summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ShowSystemSymbolsFeatureSettingProvider_Description"); }
        }

        /// <summary>The default value for this settings element if it has not yet been set.</summary>
        public bool DefaultValue
        {
            // System symbols stay hidden until the user turns this setting on.
            get { return false; }
        }

        /// <summary>Defines whether and how the user can change the settings element.</summary>
        public FeatureSettingAccess Access
        {
            get { return FeatureSettingAccess.ReadWrite; }
        }

        /// <summary>Converts the user-defined value into a valid setting element value before it is implicitly or explicitly saved.</summary>
        /// <param name="bValue">User-defined value.</param>
        /// <remarks>If your method receives an invalid value as user input, you can modify it to correspond to the default values and then share this setting value with the user.</remarks>
        public bool HookBeforeSet(bool bValue)
        {
            // Accepts every value unchanged; nothing is converted or checked before saving.
            return bValue;
        }

        /// <summary>Triggered immediately after a setting element value is changed.</summary>
        /// <param name="bValue">New value of the setting element that the user has just changed.</param>
        public void HookAfterSet(bool bValue)
        {
        }

        /// <summary>Enables you to reassign the value of the setting element prior to its first use.</summary>
        /// <param name="bValue">Current value of the setting element.</param>
        /// <remarks>The settings element is only queried before its first use so that its current value can be modified without apparent or noticeable accesses.</remarks>
        public bool HookGet(bool bValue)
        {
            // Returns the stored value unchanged on first read.
            return bValue;
        }
    }

	#endregion

	#region Attribute Provider
	[TypeGuid("{64FA4D70-99F1-4693-BAF1-624189386649}")]
	internal class InputAssistantAttributeProvider : IAttributeProvider
	{	
		/// <summary>
		/// Names of the attributes this provider contributes; the constructor turns each one into a
		/// GenericAttribute.
		/// </summary>
		readonly string[] STRING_ATTRIBUTES = new string[] { "unqualified-access" };
		
		LList<IAttribute> _attributes = new LList<IAttribute>();
		
		public InputAssistantAttributeProvider()
		{							
			AddStringAttributes();
		}

		private void AddStringAttributes()
		{
			foreach(string str in STRING_ATTRIBUTES)
				_attributes.Add(new GenericAttribute(str));
		}
	
		/// <summary>
		/// The list is filled once in the constructor, so every enumeration yields the same single
		/// attribute.
		/// </summary>
		public System.Collections.Generic.IEnumerable<IAttribute> ProvidedAttributes => _attributes;
	}		
	
	/// <summary>
	/// Minimal attribute that carries only a name.
	/// </summary>
	internal class GenericAttribute : IAttribute
	{
		string _name;

		public GenericAttribute(string name)
		{
			_name = name;
		}
		public string Name
		{
			get { return _name; }
		}
	}	
	#endregion
	#region Input Assistant Service
	[TypeGuid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}")]
    public class InputAssistantService:IInputAssistantService2
	{

		#region IInputAssistantService Members


        /// <summary>
        /// Convenience overload that passes no application guid list and drops the selected compile
        /// context guid.
        /// </summary>
        public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IWin32Window owner)
        {
            Guid selectedPccGuid;
            return Invoke(categories, programArgumentsFormatter, functionBlockArgumentsFormatter, functionArgumentsFormatter, actionArgumentsFormatter, methodArgumentsFormatter, nProjectHandle, objectGuid, null, owner, out selectedPccGuid);
        }

        public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, int nProjectHandle, Guid objectGuid, IList<Guid> liAppGuids, IWin32Window owner, out Guid selectedPccGuid)
        {
            // Built before the try block, so a null categories array throws ArgumentNullException
            // out of Invoke instead of being reported through the message service. The objectGuid
            // is passed as appGuid, so InputAssistantGuid later returns the object guid.
            ServiceTarget serviceTarget = new ServiceTarget(categories, programArgumentsFormatter, functionBlockArgumentsFormatter, functionArgumentsFormatter, actionArgumentsFormatter, methodArgumentsFormatter, objectGuid);
            try
            {
                // Remembers which control had focus so it can get focus back once the modal dialog
                // closes.
                Control controlTmp = UIHelper.GetFirstFocusedUiElement<Control>();
                InputAssistantDialog dialog = new InputAssistantDialog();

                dialog.Initialize(serviceTarget, nProjectHandle, objectGuid, liAppGuids);
                // Blocks until the dialog closes; meanwhile the dialog reports the user's choice
                // through serviceTarget.
                dialog.ShowDialog(owner);
                // A form shown with ShowDialog is not disposed when it closes, so its resources
                // are released here.
                dialog.Dispose();
                if (controlTmp != null)
                    controlTmp.Focus();
                // Both results come from the target: InsertedText stays null if the dialog never
                // stored any text, and the guid stays Guid.Empty unless the chosen item had a
                // compile context.
                selectedPccGuid = serviceTarget.SelectedPccGuid;
                return serviceTarget.InsertedText;
            }
            catch (Exception ex)
            {
                // A failure while showing the dialog is reported to the user, and whatever the
                // target recorded up to that point is still returned.
                APEnvironment.MessageService.Error(ex.Message, "inputAssistant_Exception");
                selectedPccGuid = serviceTarget.SelectedPccGuid;
				return serviceTarget.InsertedText;
            }
        }			
            #endregion

		
	}
    #endregion

	#region Service Target

    internal class ServiceTarget : IInputAssistantTarget4
    {

        /// <summary>
        /// Categories offered to the dialog; the constructor rejects null.
        /// </summary>
        IInputAssistantCategory[] _categories;
        /// <summary>
        /// Null until a completion overload that stores text is called; each such call overwrites
        /// the previous value.
        /// </summary>
        string _stInsertedText;
        Guid _appGuid = Guid.Empty;
        IInputAssistantArgumentsFormatter _programArgumentsFormatter,
            _functionBlockArgumentsFormatter,
            _functionArgumentsFormatter,
            _actionArgumentsFormatter,
            _methodArgumentsFormatter;
        public Guid SelectedPccGuid { get { return _selectedPccGuid; } }
        Guid _selectedPccGuid = Guid.Empty;

        public ServiceTarget(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter programArgumentsFormatter, IInputAssistantArgumentsFormatter functionBlockArgumentsFormatter, IInputAssistantArgumentsFormatter functionArgumentsFormatter, IInputAssistantArgumentsFormatter actionArgumentsFormatter, IInputAssistantArgumentsFormatter methodArgumentsFormatter, Guid appGuid)
        {
            if (categories == null)
                throw new ArgumentNullException("categories");


            _appGuid = appGuid;
            _categories = categories;
            _programArgumentsFormatter = programArgumentsFormatter;
            _functionBlockArgumentsFormatter = functionBlockArgumentsFormatter;
            _functionArgumentsFormatter = functionArgumentsFormatter;
            _actionArgumentsFormatter = actionArgumentsFormatter;
            _methodArgumentsFormatter = methodArgumentsFormatter;
        }

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return _functionBlockArgumentsFormatter; }
        }

        #region IInputAssistantTarget Members

        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return _categories;
        }

        public void InputAssistantCompleted(string stText)
        {
            _stInsertedText = stText;
        }
        #endregion

        #region IInputAssistantTarget2 Mitglieder

        public void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
        {
            // Joins the two parts without a separator, e.g. item "MyFb" and arguments "(x := 1)"
            // give "MyFb(x := 1)".
            _stInsertedText = stItem + stArguments;
            // The guid changes only for items that expose a compile context; otherwise the value
            // from an earlier call, or Guid.Empty, remains.
            if (item is IInputAssistantItem4 && (item as IInputAssistantItem4).PreCompileContext != null)
            {
                _selectedPccGuid = (item as IInputAssistantItem4).PreCompileContext.ApplicationGuid;
            }
        }

        public bool IsDeclarationEditor()
        {
            // This target never reports being a declaration editor, whatever object it was created
            // for.
            return false;
        }

        #endregion

        #region IInputAssistantTarget3 Members

        /// <summary>
        /// Leaves InsertedText and SelectedPccGuid unchanged, so a completion reported only through
        /// this overload gives Invoke no text to return.
        /// </summary>
        public void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
        {
        }

        #endregion

        #region IInputAssistantTarget2 Members

        public string InsertedText
        {
            get { return _stInsertedText; }
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get { return _actionArgumentsFormatter; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return _programArgumentsFormatter; }
        }

        /// <summary>
        /// Enabled regardless of the current object or categories.
        /// </summary>
        public bool IsEnabled
        {
            get { return true; }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return _methodArgumentsFormatter; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return _functionArgumentsFormatter; }
        }

        /// <summary>
        /// Returns the guid handed to the constructor, which Invoke fills with the edited object's
        /// guid.
        /// </summary>
        public Guid InputAssistantGuid
        {
            get { return _appGuid; }
        }

        #endregion
    }
	#endregion
}
