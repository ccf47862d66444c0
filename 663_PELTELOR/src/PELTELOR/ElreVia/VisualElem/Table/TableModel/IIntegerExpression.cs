namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
    /// <summary>
    /// Expression for integer values.
    /// </summary>
    public interface IIntegerExpression
    {
        /// <summary>
        /// Evaluated value.
        /// </summary>
        int Value { get; }

        /// <summary>
        /// Expression as string.
        /// </summary>
        string Expression { get; }
    }
}
