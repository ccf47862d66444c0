// The input actions' delegates, edit types, positions, input flags and the library's input tags, moved unchanged out of
// InputActionDiffBehaviourBase.cs: the input actions and the library identifiers name them, while the diff behaviour
// override there names the input actions' diff snippet provider (out for now).
#region Using Directives

#region Visu standard namespaces

using System;
using System.Collections.Generic;

#endregion

#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    #region Delegates

    //Update action value (used in Foreach-functor)
    internal delegate void InputActionValueAssignment(IInputAction action, object value);
    /// <summary>
    /// Turns an action value into its display string.
    /// </summary>
    internal delegate string InputActionValueFormat(object value);

    #endregion

    #region InputEditTypes

    /// <summary>
    /// Editors available in the input variable control dialog to enter the functionality of the dialog.
    /// </summary>
    internal static class InputEditTypes
    {
        internal const string Default = "Default";
        internal const string Edit = "Edit";
        internal const string InputWithLimits = "InputWithLimits";

        /// <summary>
        /// These two values contain spaces, unlike the other input edit types.
        /// </summary>
        internal const string DefaultKeypad = "Default Keypad";
        internal const string DefaultNumpad = "Default Numpad";
    }
    #endregion

    //Dialog position, component names in XML, position the dialog appears
    internal enum PositionId
    {
        DialogName,
        PositionX,
        PositionY
    }

    #region VisuInputFlags

    /// <summary>
    /// Flags controlling the input dialog.
    /// </summary>
    [Flags]
    internal enum VisuInputFlags : uint
    {
        /// <summary>
        /// Default.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Password-Dialog
        /// </summary>
        Password = 0x01,

        /// <summary>
        /// Single-bit values, so any flags can be combined; ErrorMin and ErrorMax are separate bits
        /// and can both be set.
        /// </summary>
        CenterOnElement = 0x02,
        NestedInputDialog = 0x04,

        ErrorMin = 0x08,
        ErrorMax = 0x10,

        ShowLimitsExceeded = 0x20,
        GlobalOpenCloseDialog = 0x40,
        DataTypeMismatch = 0x80,

        /// <summary>
        /// Show the initial text/message of the element in hexadecimal interpretation of its value.
        /// </summary>
        InitialInputAsHex = 0x100,

        /// <summary>
        /// Show the initial text/message of the element in decimal interpretation of its value.
        /// </summary>
        InitialInputAsDec = 0x200,

        /// <summary>
        /// The NOT_ flags below can be combined to rule out several sides at once.
        /// </summary>
        DynamicPosition = 0x400,

        /// <summary>
        /// Flag indicating whether the input dialog is not to be positioned right.
        /// </summary>
        NOT_RIGHT = 0x800,
        /// <summary>
        /// Flag indicating whether the input dialog is not to be positioned bottom.
        /// </summary>
        NOT_BOTTOM = 0x1000,
        /// <summary>
        /// Flag indicating whether the input dialog is not to be positioned left.
        /// </summary>
        NOT_LEFT = 0x2000,
        /// <summary>
        /// Flag indicating whether the input dialog is not to be positioned at top.
        /// </summary>
        NOT_TOP = 0x4000,

        /// <summary>
        /// Flag indicating whether the input dialog maintains extended VARs for inputs
        /// </summary>
        VAR_EXTENSION_CONVERSION = 0x8000,
    }
    #endregion

    /// <summary>
    /// Static input tags recognized at library level
    /// </summary>
    public interface ILibraryInputTagIdentifiers
    {
        /// <summary>
        /// Execute application on client
        /// </summary>
        string ExecuteApplicationOnClient { get; }

        /// <summary>
        /// Execute application on plc
        /// </summary>
        string ExecuteApplicationOnPlc { get; }

        /// <summary>
        /// Select recipe tag in Visu-internal level
        /// </summary>
        string SelectRecipeDefinition { get; }

        /// <summary>
        /// Select recipe tag in browse library
        /// </summary>
        string SelectRecipe { get; }

        /// <summary>
        /// Read Recipe from file
        /// </summary>
        string ReadRecipe { get; }

        /// <summary>
        /// Using watch to WriteRecipe
        /// </summary>
        string WriteRecipe { get; }

        /// <summary>
        /// LoadRecipe button
        /// </summary>
        string LoadRecipe { get; }

        /// <summary>
        /// SaveRecipe button
        /// </summary>
        string SaveRecipe { get; }

        /// <summary>
        /// Create recipe button
        /// </summary>
        string CreateRecipe { get; }

        /// <summary>
        /// Delete recipe button
        /// </summary>
        string DeleteRecipe { get; }

        /// <summary>
        /// Save recipe as button
        /// </summary>
        string SaveRecipeAs { get; }

        /// <summary>
        /// LoadRecipeFrom button
        /// </summary>
        string LoadRecipeFrom { get; }

        /// <summary>
        /// Print button
        /// </summary>
        string Print { get; }

        /// <summary>
        /// Navigate to url
        /// </summary>
        string NavigateURL { get; }
    }
}
