using System;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>See Contract definition for details. </summary>
    public class GraphDrawMode : ICloneable
    {
        /// <summary>
        /// Starts empty rather than null, so Equals compares two name-less modes as equal.
        /// </summary>
        private string modeName = string.Empty;
        private int modeId;
        /// <summary>
        /// A single shared instance. Equals compares by value, so a mode created elsewhere with ID
        /// 0 and no name is also equal to it.
        /// </summary>
        private static GraphDrawMode selectionMode = new GraphDrawMode(0);

        /// <summary>
        /// The mode which allows object selections
        /// </summary>
        public static GraphDrawMode SelectionMode
        {
            get { return selectionMode; }
        }

        private static GraphDrawMode noneMode = new GraphDrawMode(-1);
        private static GraphDrawMode moveMode = new GraphDrawMode(1);

        /// <summary>
        /// No drawing mode: the table's view data starts in it.
        /// </summary>
        public static GraphDrawMode None
        {
            get { return noneMode; }
        }

        /// <summary>
        /// The mode in which the scales may be moved.
        /// </summary>
        public static GraphDrawMode MoveMode
        {
            get { return moveMode; }
        }

        /// <summary>See Contract definition for details. </summary>
        public GraphDrawMode(int modeId)
        {
            this.modeId = modeId;
        }

        /// <summary>See Contract definition for details. </summary>
        public GraphDrawMode(int modeId, string modeName)
            : this(modeId)
        {
            this.modeName = modeName;
        }

        /// <summary>See Contract definition for details. </summary>
        public int ModeId
        {
            get { return modeId; }
        }

        /// <summary>See Contract definition for details. </summary>
        public string ModeName
        {
            get { return modeName; }
        }

        /// <summary>See Contract definition for details. </summary>
        public override bool Equals(object obj)
        {
            GraphDrawMode other = obj as GraphDrawMode;
            // Two modes are equal only when both ID and name match; the same ID with a different
            // name is not equal.
            return (other != null && modeId == other.modeId && modeName == other.modeName);
        }

        /// <summary>See Contract definition for details. </summary>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so two modes that are equal by value hash alike.
            unchecked
            {
                return (modeId * 397) ^ (modeName != null ? modeName.GetHashCode() : 0);
            }
        }

        /// <summary>See Contract definition for details. </summary>
        public object Clone()
        {
            // A shallow copy is enough because both fields are an int and an immutable string.
            return this.MemberwiseClone() as GraphDrawMode;
        }
    }
}
