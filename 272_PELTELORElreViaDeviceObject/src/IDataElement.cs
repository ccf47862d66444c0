/*
 * Describes a typed variable as a chain of versioned interfaces, each adding members to the one
 * before. The base gives names, limits, a string value, sub-elements, custom items and I/O
 * mapping. Later versions add watches, position ids, access rights, setters and string-reference
 * forms of the text fields. A caller needing a later member must cast to that version.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface describes a variable of a given type. A <i>Data Element</i> points to the
    /// position of the variable in the IEC 61131-3 global memory.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDataElement
    {
        string Identifier{get;}
        string VisibleName{get;}
        string Description{get;}
        string Unit{get;}
        string[] FilterFlags{get;}
        /// <summary>
        /// Size is given in bits, and GetBitOffset on IDataElement4 gives the matching offset, also
        /// in bits.
        /// </summary>
        long GetBitSize();
        string UserComment{get;set;}
        bool HasSubElements{get;}
        bool IsRangeType{get;}
        bool IsEnumeration { get; }
        IDataElementCollection SubElements{get;}
        /// <summary>
        /// Lookup by identifier string, as an alternative to walking SubElements by index.
        /// </summary>
        IDataElement this[string stIdentifier] {get;}
        string MinValue{get;}
        string MaxValue{get;}
        string DefaultValue{get;}
        /// <summary>
        /// The value is a string for every type, as are min, max and default; IDataElement7 adds
        /// setters for those three.
        /// </summary>
        string Value{get;set;}
        IEnumerationValue EnumerationValue{get;set;}
        string BaseType { get; }
        string GetTypeString();
        ICustomItemList CustomItems { get; }
        IIoMapping IoMapping { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement2 : IDataElement
    {
        bool CanWatch{get;}
        IOnlineVarRef CreateWatch();
        long LanguageModelPositionId{get;}
        long EditorPositionId{get;}
        bool HasBaseType{get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement3 : IDataElement2
    {
        /// <summary>
        /// Overload of CreateWatch taking a client-control flag and returning the extended
        /// IOnlineVarRef2.
        /// </summary>
        IOnlineVarRef2 CreateWatch(bool bClientControlled);
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement4 : IDataElement3
    {
        void SetName(IStringRef name);
        void SetDescription(IStringRef description);
        long GetBitOffset();
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement5 : IDataElement4
    {
        bool IsUnion{get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement6:IDataElement5
    {
        /// <summary>
        /// Access rights are asked for online or offline use, chosen by bOnline; IDataElement8 adds
        /// the matching setter.
        /// </summary>
        AccessRight GetAccessRight(bool bOnline);
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement7:IDataElement6
    {
        void SetMinValue(string stValue);
        void SetMaxValue(string stValue);
        void SetDefaultValue(string stValue);
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement8:IDataElement7
    {
        void SetAccessRight(bool bOnline, AccessRight access);
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement9:IDataElement8
    {
        void SetLanguageModelPositionId(long lPositionId);
        void SetEditorPositionId(long lPositionId);
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement10:IDataElement9
    {
        string WatchFbInstanceVariable {get;}
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement11:IDataElement10
    {
        /// <summary>
        /// Default text forms of name, description and unit, next to the plain properties on
        /// IDataElement.
        /// </summary>
        string VisibleNameDefault { get; }
        string DescriptionDefault { get; }
        string UnitDefault { get; }
    }

    [ReleasedInterfaceAttribute]
    public interface IDataElement12:IDataElement11
    {
        IStringRef VisibleNameStringRef { get; }

        IStringRef DescriptionStringRef { get; }

        IStringRef UnitStringRef { get; }
    }
}
