using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PropertyObject
{
	/// <summary>
	/// Names the editor groups that the controller shows, hides, enables or reports as failed.
	/// Undefined is what Validate leaves when nothing failed.
	/// </summary>
	public enum EEditorPosition
	{
		/// <summary>
		/// not defined editor position
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// position of the name edit control
		/// </summary>
		Name,
		/// <summary>
		/// position of the return type edit control
		/// </summary>
		Return,
        /// <summary>
        /// The browse button next to the return type.
        /// </summary>
        ReturnConfigure,
        Language,
        AccessSpecifiers,
        /// <summary>
        /// Used only by SetEnabled; AllowAbstract handles its visibility.
        /// </summary>
        Abstract,
    }

    public enum EObjectCreationUsecase
    {
        /// <summary>
        /// not defined object creation
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// creating a property with backing field and getter and a selectable language (ST is default)
        /// </summary>
        CompletePouProperty,
        /// <summary>
        /// creating an interface property with default getter and setter methods
        /// </summary>
        CompleteInterfaceProperty,
        /// <summary>
        /// creating a backing field with a selectable language (ST is default)
        /// </summary>
        Accessor
    }
}
