using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Defines the external view of an input action.
	/// </summary>
	/// <remarks>
	/// Each input action is an meta object supporting:
	/// - archiving
	/// - generation of a copy
	/// - lexical comparison
	/// </remarks>
	[ReleasedInterface]
	[TypeGuid("{69265815-BA9D-4BEC-BFCB-427FB9172844}")]
	public interface IInputAction : IGenericObject
	{
	    /// <summary>
	    /// Generates the Structured text code according to the current settings of the input action.
	    /// </summary>
	    /// <param name="data">Interface encapsulating all input data   
	    /// needed to generate correct and useful code.
	    /// The parameter may not be <see langword="null"/>.</param>
	    /// <returns>The generated code of the input action.</returns>
	    String GenerateSTCode( IInputCodeGenerationData data );

		/// <summary>
		/// Loads the given input action's control according to the visual element's current state.
		/// </summary>
		/// <param name="control">The control to load.</param>
		/// <param name="elem">The visual element this input action is assigned to.</param>
		void Load( Control control, IVisualElem elem );

        /// <summary>
        /// Saves the configuration of the input action with the information from the GUI part.
        /// </summary>
        /// <param name="control">The control to save.</param>
		void Save( Control control );		
	}

    /// <summary>
    /// Interface for <see cref="IInputAction"/> extension
    /// </summary>
    [ReleasedInterface]
    public interface IInputAction2
    {
        /// <summary>
        /// Loads the given input action's control according to the visual element's current state.
        /// </summary>
        /// <param name="control">The control to load.</param>
        /// <param name="nProjectHandle">IEC project handle.</param>
        /// <param name="gdOwningObject">GUID of the object to load the action from.</param>
        /// <param name="elem">The visual element this input action is assigned to.</param>
        void Load( Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem );

        /// <summary>
        /// Returns whether action requires element instance.
        /// </summary>
        bool RequiresElementInstance
        {
            // When true, the action needs a visual element instance, so the Load overload taking
            // only a project handle and owner guid is not enough on its own.
            get;
        }

        /// <summary>
        /// Gets the localized name of the input action.
        /// </summary>
        string LocalizedName
        {
            // Localized, so it should be used for display only and never as a lookup key.
            get;
        }
    }

    /// <summary>
    /// Interface for <see cref="IInputAction"/> extension
    /// </summary>
    [ReleasedInterface]
    public interface IInputAction3
    {
        /// <summary>
        /// Gets the configuration xml snippet.
        /// </summary>
        /// <param name="visualElem">The visual elem.</param>
        /// <param name="xmlGenerator">The web visu xml Generator.</param>
        /// <param name="xmlwriter">The xml writer.</param>
        /// <returns>strings to be added to the elements configuration area</returns>
        /// <remarks>
        /// The specially formed comment lines beginning with &lt;Code Type="..." starting from offset 36 
        /// are interpreted by the web visu generator and should not be changed!
        /// </remarks>
        System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet( IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, System.Xml.XmlTextWriter xmlwriter );
    }

    /// <summary>
    /// Interface for <see cref="IInputAction"/>. 
    /// Provides possibility to modify the ST code snippets after generation.
    /// </summary>
    [ReleasedInterface]
    public interface IInputAction4
    {
        /// <summary>
        /// Gets the ST snippets after generation.
        /// </summary>
        System.Collections.Generic.IEnumerable<IInputCodeSnippet> STSnippets { get; }

        /// <summary>
        /// Sets the ST snippet value for given ST snippet.
        /// </summary>
        /// <returns>Returns true on success, otherwise false.</returns>
        /// <param name="stSnippet">New value for the ST snippet.</param>
        /// <param name="btTag">Tag of the ST snippet, defines the ST snippet which should be updated.</param>
        bool SetSnippetValue(string stSnippet, byte btTag);
    }
}
