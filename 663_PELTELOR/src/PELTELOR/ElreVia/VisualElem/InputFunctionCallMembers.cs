/*
 * Plain data holder for the values an input call needs: type and flag, element and instance
 * naming, a dialog title, optional bounds kept in two real-number forms, variable and address
 * details, and switches for positioning, conversion and property use. It has no behavior, because
 * every member is an auto-property with no checks.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    class InputFunctionCallMembers
    {
        public string InputType { get; set; }

        public string Flag { get; set; }

        public string ElemName { get; set; }

        public string InstVar { get; set; }

        public string DialogTitle { get; set; }
        public string DialogTitleType { get; set; }

        public bool HasMin { get; set; }
        public bool HasMax { get; set; }
        public string RealMin { get; set; }
        public string LRealMin { get; set; }
        public string RealMax { get; set; }
        public string LRealMax { get; set; }
        public string Variable { get; set; }
        public string VariableWithPosition { get; set; }
        public string PropertyInfoVar { get; set; }
        public string VarAdr { get; set; }
        public string Format { get; set; }
        public string BitOffset { get; set; }
        public string Addr { get; set; }
        public bool CenterOnElement { get; set; }
        public bool UseConversion { get; set; }
        public bool UseProperty { get; set; }
        public int ConfiguredInput { get; set; }
    }
}
