// The data type enumerations of a GSDML device description (record data references, IO data items, extended channel
// values, unit diagnosis references), beside GSDML/GSDML.cs: the values their callers name, under the names the
// description's XML gives them.
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum RecordDataRefTypeEnumT
    {
        /// <summary>
        /// Each member's underlying value is its position counting from 0: Bit is 0, BitArea 1,
        /// Integer8 2. Inserting or reordering members changes the numbers of all later members,
        /// which matters wherever a value is stored or compared as a number.
        /// </summary>
        Bit,
        BitArea,
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        Float32,
        Float64,
        Date,
        /// <summary>
        /// XmlEnum gives the exact text of the description, spaces included, and members without it
        /// are matched by their own name. A text that matches no member makes XmlSerializer throw
        /// while reading.
        /// </summary>
        [XmlEnum("TimeOfDay with date indication")]
        TimeOfDaywithdateindication,
        [XmlEnum("TimeOfDay without date indication")]
        TimeOfDaywithoutdateindication,
        [XmlEnum("TimeDifference with date indication")]
        TimeDifferencewithdateindication,
        [XmlEnum("TimeDifference without date indication")]
        TimeDifferencewithoutdateindication,
        NetworkTime,
        NetworkTimeDifference,
        VisibleString,
        OctetString,
        [XmlEnum("Unsigned8+Unsigned8")]
        Unsigned8Unsigned8,
        [XmlEnum("Float32+Unsigned8")]
        Float32Unsigned8,
        Boolean,
        V2,
        L2,
        UnicodeString8,
        /// <summary>
        /// A C# name cannot begin with a digit, so the member carries an Item prefix and XmlEnum
        /// keeps the XML text.
        /// </summary>
        [XmlEnum("61131_STRING")]
        Item61131_STRING,
        [XmlEnum("61131_WSTRING")]
        Item61131_WSTRING,
        TimeStamp,
        TimeStampDifference,
        TimeStampDifferenceShort,
        [XmlEnum("OctetString2+Unsigned8")]
        OctetString2Unsigned8,
        Unsigned16_S,
        Integer16_S,
        Unsigned8_S,
        OctetString_S,
        N2,
        N4,
        E2,
        C4,
        X2,
        X4,
        /// <summary>
        /// The dot in the XML text cannot appear in a C# name, hence the mapping.
        /// </summary>
        [XmlEnum("Unipolar2.16")]
        Unipolar216,
        R2,
        T2,
        T4,
        D2,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum DataItemTypeEnumT
    {
        /// <summary>
        /// Same-named members do not share numbers with RecordDataRefTypeEnumT: Integer8 is 0 here
        /// but 2 there. The two TimeOfDay members are in the opposite order, without 11 and with 12
        /// here against with 13 and without 14 there. Converting between the enums must go by name,
        /// not by a cast.
        /// </summary>
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        Float32,
        Float64,
        Date,
        [XmlEnum("TimeOfDay without date indication")]
        TimeOfDaywithoutdateindication,
        [XmlEnum("TimeOfDay with date indication")]
        TimeOfDaywithdateindication,
        VisibleString,
        OctetString,
        F_MessageTrailer4Byte,
        F_MessageTrailer5Byte,
        [XmlEnum("TimeDifference with date indication")]
        TimeDifferencewithdateindication,
        [XmlEnum("TimeDifference without date indication")]
        TimeDifferencewithoutdateindication,
        NetworkTime,
        NetworkTimeDifference,
        /// <summary>
        /// Float32+Status8 appears only in this enum, so RecordDataRefTypeEnumT cannot read that
        /// text.
        /// </summary>
        [XmlEnum("Float32+Status8")]
        Float32Status8,
        [XmlEnum("Unsigned8+Unsigned8")]
        Unsigned8Unsigned8,
        [XmlEnum("Float32+Unsigned8")]
        Float32Unsigned8,
        Boolean,
        V2,
        L2,
        UnicodeString8,
        [XmlEnum("61131_STRING")]
        Item61131_STRING,
        [XmlEnum("61131_WSTRING")]
        Item61131_WSTRING,
        TimeStamp,
        TimeStampDifference,
        TimeStampDifferenceShort,
        [XmlEnum("OctetString2+Unsigned8")]
        OctetString2Unsigned8,
        Unsigned16_S,
        Integer16_S,
        Unsigned8_S,
        OctetString_S,
        N2,
        N4,
        E2,
        C4,
        X2,
        X4,
        [XmlEnum("Unipolar2.16")]
        Unipolar216,
        R2,
        T2,
        T4,
        D2,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum ExtChannelAddValueDataItemTypeEnumT
    {
        /// <summary>
        /// Only these seven types are accepted for extended channel values, and any other text in
        /// that place makes deserialization throw.
        /// </summary>
        Integer8,
        Integer16,
        Integer32,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Float32,
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.profibus.com/GSDML/2003/11/Primitives")]
    public enum UnitDiagRefTypeEnumT
    {
        /// <summary>
        /// As in RecordDataRefTypeEnumT, Bit and BitArea come first, so the first twelve values
        /// coincide up to Float64 at 11. After that they differ: VisibleString is 12 here, while 12
        /// is Date there.
        /// </summary>
        Bit,
        BitArea,
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Unsigned8,
        Unsigned16,
        Unsigned32,
        Unsigned64,
        Float32,
        Float64,
        VisibleString,
        OctetString,
    }
}
