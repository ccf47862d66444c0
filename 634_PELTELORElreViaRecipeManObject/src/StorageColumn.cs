namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// The numeric values are used as column indexes, and Invalid marks one past the last real
    /// column.
    /// </summary>
    internal enum StorageColumn
    {
        VariableName = 0, //Variable Column
        Value = 1, //Value Column
        Type = 2, //Variable Type Column
        Name = 3, //Name Column
        Comment = 4, //Description Column
        Min = 5, //Boundary Min Column
        Max = 6, //Boundary Max Column
        Invalid = 7
    }
}
