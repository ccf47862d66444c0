// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.TableControl.Implementation.Data
{
    /// <summary>
    /// The kind of data a table column holds.
    /// </summary>
    public enum ColumnDataType
    {
        String = 0,
        Integer = 1,
        ComboBox = 2,
        Image = 3,
        StringArray = 4,
        TrackTappet = 5,
        Numeric = 6,

        StringType = String,
        ImageType = Image,
        IdentifierType = Integer,
    }
}
