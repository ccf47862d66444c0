#region Using Directives

#region Standard namespaces

using System;
using System.Collections;

using System.Windows.Forms;
#endregion

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    public static class Heuristics
    {
        /// <summary>
        /// Assumed average length of a namespace entry, used for estimates.
        /// </summary>
        public const int AvgNamespaceEntryLength = 15;
    }

    public static class NamespaceConstants
    {
        /// <summary>
        /// The trailing dot is part of the prefix, so names are appended directly.
        /// </summary>
        public const string VisuElemsPrefix = "VisuElems.";
    }

	/// <summary>
	/// Definition options for input dialog position and size.
	/// </summary>
	[TypeGuid("{16F3F59A-37AD-4991-A1AF-CC2926974E08}")]
	[StorageVersion("3.5.11.0")]
	public enum DialogPositionSetting
	{
		/// <summary>
		/// The numeric values are likely stored with element data and should not be renumbered.
		/// </summary>
		NotSet = 0,
		UseGlobalSetting = 1,
		Centered = 2,
		SpecificPosition = 3
	}

	/// <summary>
	/// Types of changing between visu elements in case of several elements are linked by pointers,
	/// and particular events occur (cf. VisuEnumChangeVisuType).
	/// </summary>
	[TypeGuid("{A418300C-FDEC-47D4-86A4-53B5A5F941FA}")]
	public enum ChangeVisuType
	{
		Assignment = 0,
		AssignExpression = 1,
		Previous = 2,
		Next = 3
	}

	/// <summary>
	/// Type of color value.
	/// </summary>
	public enum ColorValueTypes
	{
		/// <summary>
		/// Numbering starts at 1, so 0 is not a valid color value type.
		/// </summary>
		IntAsColor = 1,
		ColorAsColor = 2,
		NamedStyleColorAsColor = 3, // the value is a NamedStyle which value type is a color
		NamedStyleFontColorAsInt = 4, // the value is a NamedStyle which value type is a font and cSysColor is set
		NamedStyleFontColorAsColor = 5, // the value is a NamedStyle which value type is a font and cRaw is set
		NamedStyleFontColorAsNamedStyleColor = 6, // the value is a NamedStyle which points to another NamedStyle which value type is a color
		NamedStyleFontColorAsColorFontView = 7,
		ColorAsNamedColor = 8
	}
	
	/// <summary>
	/// The types of assignment.
	/// </summary>
	[TypeGuid("{36313871-641B-466F-A38C-D0F629C5FFDD}")]
	public enum AssignType
	{
		Directly = 0,
		Expression = 1,
	}

	#region Flags

	/// <summary>
	/// Values are powers of two, so they can be combined bitwise even though the enum is not marked
	/// with Flags.
	/// </summary>
	public enum InvalidationFlags
	{
		IF_TYPENODE = 1,
		IF_ELEMMEMBER = 2,
		IF_PROPERTYNODE = 4
	}

    /// <summary>
    /// Delegate for element description changed eventing
    /// </summary>
    public delegate void VisualElementDescriptionChangedHandler(object sender, VisualElementDescriptionChangedEventArgs e);

    /// <summary>
    /// Delegate for element rectangle changed eventing
    /// </summary>
    public delegate void VisualElementRectangleChangedHandler(object sender, VisualElementRectangleChangedEventArgs e);

    /// <summary>
    /// Delegate for frame reference member changed eventing.
    /// This event is triggered if the value of a member, representing a description variable that FINDS another element,
    /// has changed or is about to change.
    /// </summary>
    public delegate void FrameReferenceChangeHandler(IBasicTypeNode tnCounter);
	#endregion

	#region Visu user management dialogs

	[TypeGuid("{736384F6-DB22-43B1-93C0-D647F94C4FCA}")]
	public enum VisuUserMgmtDialogType
	{
		Login = 0,
		Logout = 1,
		ChangeUserPassword = 2,
		OpenUserConfiguration = 3
	}

	#endregion

    internal enum PropertyViewItemTag
    {
        ElementName,
        InputData,
        InputActionData,
        TabOrder
    };

    /// <summary>
    /// Visu library version variables
    /// </summary>
    public interface ILibraryVersionVariables
    {
        /// <summary>
        /// VisuElemBase ( added in build 3.1.2.0 + 3.1.1.14 )
        /// </summary>
        string VisuElemBase_3_1_2_0 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.1.3.0 + 3.1.2.3 )
        /// </summary>
        string VisuElemBase_3_1_3_0 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.2.0.0 )
        /// </summary>
        string VisuElemBase_3_2_0_0 { get; }

        /// <summary>
        /// VisuElemFct ( added in build 3.0.2.1 + 3.1.3.++)
        /// </summary>
        string VisuElemFct_3_0_2_1 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.3.0.20)
        /// </summary>
        string VisuElemBase_3_3_0_20 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.5.4.0)
        /// </summary>
        string VisuElemBase_3_5_4_0 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.5.6.0)
        /// </summary>
        string VisuElemBase_3_5_6_0 { get; }

        /// <summary>
        /// VisuElemBase ( added in build 3.5.8.0)
        /// </summary>
        string VisuElemBase_3_5_8_0 { get; }
    }

    /// <summary>
    /// Interface to translate an attribute name to a new attribute name.
    /// </summary>
    public interface IAttributeConverter
    {
        /// <summary>
        /// Get the new attribute name for the specified attribute.
        /// </summary>
        string GetConvertedAttribute(string stAttr);

        /// <summary>
        /// Get the new value for the specified attribute.
        /// </summary>
        string GetConvertedValue(string stAttr, string stValue);
    }

    /// <summary>
    /// Interface to provide implicit attributes to existing attributes (e.g. for library version handling).
    /// </summary>
    public interface IImplicitAttributesAdder
    {
        /// <summary>
        /// Get the implicit attributes needed for the specified attribute.
        /// </summary>
        /// <returns>The implicit attributes&lt;key,value&gt; that must be added when the specified attribute and value are used</returns>
        System.Collections.Hashtable GetImplicitAttributes(string stAttr, string stValue);
    }
}

namespace PELTELOR.ElreVia.VisualElem.ElementVersion
{
    /// <summary>
    ///		Common interface for classes which are responsible for updating the element description in case the element version has changed
    /// </summary>
    public interface IElementVersionUpdater
    {
        /// <summary>
        /// Returns true if this version updater should update the generic visual element instance.
        /// </summary>
        bool IsElementToUpdate(GenericVisualElem visualElem);

        /// <summary>
        /// Returns the target version after the update has been performed.
        /// </summary>
        Version TargetVersion { get; }

        /// <summary>
        /// Executes the update for the generic visual element instance.
        /// </summary>
        /// <param name="visualElem">The visual element instance whose description should be updated</param>
        /// <param name="bIncrVersion">Determines whether to increment the element version or not.</param>
        void PerformUpdate(GenericVisualElem visualElem, bool bIncrVersion);
    }
}
