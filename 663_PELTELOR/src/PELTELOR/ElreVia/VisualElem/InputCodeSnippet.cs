namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A piece of ST code of an input action (an expression or a statement), tagged with the place in the action it was
    /// taken from. In no part: written from the input actions that create it (STSnippets, STCodeObjects).
    /// </summary>
    internal sealed class InputCodeSnippet : IInputCodeSnippet
    {
        internal InputCodeSnippet(string stCode, byte btTag, bool bIsStatement)
        {
            Code = stCode;
            Tag = btTag;
            IsStatement = bIsStatement;
        }

        public string Code { get; }

        public byte Tag { get; }

        public bool IsStatement { get; }
    }
}
