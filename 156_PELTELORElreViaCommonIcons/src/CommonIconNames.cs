/*
 * Defines string keys for shared icons as static read-only fields on an abstract class.
 */
namespace PELTELOR.ElreVia.CommonIcons
{
	using PELTELOR.ElreVia.Core.Components;

// used to store common icon names

[ReleasedClass]
public abstract class CommonIconNames
{
	/// <summary>
	/// The protected constructor blocks direct instances but still lets subclasses add more names.
	/// </summary>
	protected CommonIconNames() { }

	public static readonly string IO_INPUT 		= "IoInput";
	public static readonly string IO_OUTPUT 	= "IoOutput";
	public static readonly string IO_DEVICE		= "IoDevice";
	public static readonly string FOLDER_SMALL	= "FolderSmall";
	public static readonly string FOLDER_LARGE	= "FolderLarge";
	public static readonly string PARAMETER_SMALL	= "ParameterSmall";
    /// <summary>
    /// The slot keys come as a pair, one for empty and one for used.
    /// </summary>
    public static readonly string EMPTY_SLOT = "EmptySlot";
    public static readonly string USED_SLOT = "UsedSlot";
}
}
