using System.Diagnostics.CodeAnalysis;

namespace _3S.ElreVia.Safety.VarDecl
{
    /// <summary>
    /// Columns of the variable declaration table
    /// </summary>
    public enum TableColumn
    {
        /// <summary>
        /// Line number
        /// </summary>
        Line,
        /// <summary>
        /// Scope
        /// </summary>
        Scope,
        /// <summary>
        /// Name
        /// </summary>
        Name,
        /// <summary>
        /// Type
        /// </summary>
        Type,
        /// <summary>
        /// Initial value
        /// </summary>
        InitialValue,
        /// <summary>
        /// Comment
        /// </summary>
        Comment,
        /// <summary>
        /// Online value
        /// </summary>
        OnlineValue,
        /// <summary>
        /// Prepared value
        /// </summary>
        PreparedValue,
        /// <summary>
        /// First column
        /// </summary>
        First = Line,
        /// <summary>
        /// Last column
        /// </summary>
        Last = PreparedValue
    }

    /// <summary>
    /// Cell widths of the variable declaration table columns
    /// </summary>
    [SuppressMessage("AP.Patterns", "MaximumStructSize")]
    public struct VarDeclColumns
    {
        /// <summary>
        /// Width of the line column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthLine;
        /// <summary>
        /// Width of the scope column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthScope;
        /// <summary>
        /// Width of the type column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthType;
        /// <summary>
        /// Width of the initial value column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthInitialValue;
        /// <summary>
        /// Width of the online value column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthOnlineValue;
        /// <summary>
        /// Width of the prepared value column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthPreparedValue;
        /// <summary>
        /// Width of the name column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthName;
        /// <summary>
        /// Width of the comment column
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int CellWidthComment;
    }
}
