/*
 * Gives tests an in-memory parameter set: a Moq mock of IParameterSet6 that also answers as
 * IParameterSet2, whose add, lookup, remove, enumerate and section calls read and write two
 * private collections. Parameters live in a dictionary sorted by id, so enumeration and Ids both
 * yield ascending ids, and sections live in a list of Section objects. Add builds each parameter
 * as a mock whose writable properties keep what code assigns, with sub-elements taken from a fixed
 * table of struct member names keyed by type string. Code under test receives Set, and tests
 * inspect the outcome through the indexer, Ids and Sections.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceEditorCIP.Tests
{
   /// <summary>
   /// A connector's host parameters as the device object keeps them (the host, not rebuilt): an
   /// in-memory set whose struct types have the members the device description gives them.
   /// </summary>
   internal class HostParameters
   {
      /// <summary>
      /// Keyed by the full type string, prefix included. A type not listed here gets no
      /// sub-elements.
      /// </summary>
      private static readonly Dictionary<string, string[]> s_structMembers = new Dictionary<string, string[]>
      {
         ["localTypes:StructEthernetIPConnection"] = new[] { "ConnectionNumber", "RPI", "TimeoutMultiplier", "ApplicationType", "OTConnectionParams",
            "TOConnectionParams", "LargeOTConnectionParams", "LargeTOConnectionParams", "TransportType", "TransmissionInhibitTimeScanner",
            "TransmissionInhibitTimeTarget", "ConnectionFlags", "ConnectionPathSize", "Config1Size", "Config2Size" },
         ["localTypes:CIPBaseParamN"] = new[] { "ReadOnly", "BitSize", "DataSize" },
         ["localTypes:CIPParamN"] = new[] { "Name", "HelpString", "ReadOnly", "BitSize", "DataSize", "DataType" },
         ["localTypes:ModuleIdentity"] = new[] { "VendorName", "VendorID", "ProductName", "ProductCode", "MajorRevision", "MinorRevision" },
      };

      /// <summary>
      /// Sorted by id, so ids added as 5 then 2 enumerate as 2, 5. Adding an id that is already
      /// present replaces its parameter.
      /// </summary>
      private readonly SortedDictionary<long, IParameter16> _parameters = new SortedDictionary<long, IParameter16>();
      private readonly List<IParameterSection2> _sections = new List<IParameterSection2>();

      public HostParameters()
      {
         var set = new Mock<IParameterSet6>();
         // As<IParameterSet2> adds the second interface to the same mock object, so casting Set to
         // IParameterSet2 works. Members that both interfaces declare, such as StringTable and
         // GetTopLevelSections, therefore need a setup on each.
         var set2 = set.As<IParameterSet2>();
         var table = new Mock<IStringTable>();
         // The returned string ref's Default is the third argument, and the namespace and id are
         // ignored, so a name passed in as a ref comes back out as plain text.
         table.Setup(t => t.CreateStringRef(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()))
            .Returns<string, string, string>((ns, id, st) => Mock.Of<IStringRef>(r => r.Default == st));
         // Both lambdas read the dictionary at call time, so parameters added later are seen. An
         // unknown id gives false here and null from GetParameter rather than an exception.
         set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(id => _parameters.ContainsKey(id));
         set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => _parameters.TryGetValue(id, out IParameter16 p) ? p : null);
         // Removing an id that is not present does nothing.
         set.Setup(s => s.RemoveParameter(It.IsAny<long>())).Callback<long>(id => _parameters.Remove(id));
         // This overload carries no section, so the parameter's Section is null. Access rights are
         // dropped.
         set.Setup(s => s.AddParameter(It.IsAny<long>(), It.IsAny<string>(), It.IsAny<AccessRight>(), It.IsAny<AccessRight>(), It.IsAny<ChannelType>(), It.IsAny<string>()))
            .Returns<long, string, AccessRight, AccessRight, ChannelType, string>((id, name, online, offline, channel, type) => Add(id, name, type, channel, null));
         // The name is taken from the string ref's Default. The description and access rights are
         // dropped, and the section is passed on.
         set2.Setup(s => s.AddParameter(It.IsAny<long>(), It.IsAny<IStringRef>(), It.IsAny<IStringRef>(), It.IsAny<AccessRight>(), It.IsAny<AccessRight>(), It.IsAny<ChannelType>(), It.IsAny<string>(), It.IsAny<IParameterSection>()))
            .Returns<long, IStringRef, IStringRef, AccessRight, AccessRight, ChannelType, string, IParameterSection>(
               (id, name, description, online, offline, channel, type, section) => Add(id, name.Default, type, channel, section));
         set.SetupGet(s => s.StringTable).Returns(table.Object);
         set2.SetupGet(s => s.StringTable).Returns(table.Object);
         // A lambda in Returns runs on each call, so every call gets a fresh array snapshot of the
         // top-level sections.
         set.Setup(s => s.GetTopLevelSections()).Returns(() => _sections.ToArray());
         set2.Setup(s => s.GetTopLevelSections()).Returns(() => _sections.ToArray());
         // The index argument is ignored, and a new section is always appended at the end.
         set2.Setup(s => s.AddParameterSection(It.IsAny<IStringRef>(), It.IsAny<IStringRef>(), It.IsAny<int>()))
            .Returns<IStringRef, IStringRef, int>((name, description, i) => AddSection(_sections, name.Default, description.Default));
         set.Setup(s => s.AddParameterSection(It.IsAny<IStringRef>(), It.IsAny<IStringRef>(), It.IsAny<int>()))
            .Returns<IStringRef, IStringRef, int>((name, description, i) => AddSection(_sections, name.Default, description.Default));
         // Each call gets a new enumerator over the values in id order. Adding or removing a
         // parameter while one is in use makes the SortedDictionary enumerator throw
         // InvalidOperationException.
         set.Setup(s => s.GetEnumerator()).Returns(() => _parameters.Values.GetEnumerator());
         set.SetupGet(s => s.Count).Returns(() => _parameters.Count);
         Set = set.Object;
      }

      public IParameterSet Set { get; }

      /// <summary>
      /// Throws KeyNotFoundException for an unknown id, unlike GetParameter, which returns null.
      /// </summary>
      public IParameter16 this[long id] => _parameters[id];

      public IEnumerable<long> Ids => _parameters.Keys;

      public IEnumerable<IParameterSection2> Sections => _sections;

      /// <summary>Adds a parameter of the type; a struct type gets its members, each at "0".</summary>
      public IParameter16 Add(long id, string stName, string stType, ChannelType channel, IParameterSection section, string stValue = null)
      {
         var param = new Mock<IParameter16>();
         param.SetupGet(p => p.Id).Returns(id);
         param.SetupGet(p => p.VisibleName).Returns(stName);
         param.SetupGet(p => p.Description).Returns(string.Empty);
         param.SetupGet(p => p.ParamType).Returns(stType);
         // Drops everything up to the first colon, so "localTypes:CIPParamN" gives "CIPParamN". A
         // type with no colon gives IndexOf -1, and adding one makes it 0, so the whole string is
         // kept. stType must not be null.
         param.SetupGet(p => p.BaseType).Returns(stType.Substring(stType.IndexOf(':') + 1));
         param.Setup(p => p.GetTypeString()).Returns(stType);
         param.SetupGet(p => p.ChannelType).Returns(channel);
         param.SetupGet(p => p.Section).Returns(section);
         // SetupProperty makes Value a stored property that starts at stValue, which is null
         // unless given.
         param.SetupProperty(p => p.Value, stValue);
         param.SetupProperty(p => p.DriverSpecific);
         param.SetupProperty(p => p.AlwaysMapping);
         var mapping = new Mock<IIoMapping>();
         // Starts with an automatic address, and IecAddress keeps whatever is assigned.
         mapping.SetupProperty(m => m.AutomaticIecAddress, true);
         mapping.SetupProperty(m => m.IecAddress);
         mapping.SetupGet(m => m.VariableMappings).Returns(Mock.Of<IVariableMappingCollection>());
         param.SetupGet(p => p.IoMapping).Returns(mapping.Object);
         // For a type that is not in the table, members stays null and is replaced by an empty
         // array below, so the parameter has no sub-elements.
         s_structMembers.TryGetValue(stType, out string[] members);
         var elements = (members ?? new string[0]).ToDictionary(st => st, st =>
         {
            var element = new Mock<IDataElement6>();
            // Each member is its own mock whose Value starts at "0", keeps assignments and reports
            // read-write access.
            element.SetupProperty(e => e.Value, "0");
            element.Setup(e => e.GetAccessRight(It.IsAny<bool>())).Returns(AccessRight.ReadWrite);
            return (IDataElement)element.Object;
         });
         var subElements = new Mock<IDataElementCollection>();
         // The collection's indexer throws KeyNotFoundException for an unknown member, while the
         // parameter's own string indexer below returns null.
         subElements.Setup(c => c.Contains(It.IsAny<string>())).Returns<string>(st => elements.ContainsKey(st));
         subElements.Setup(c => c[It.IsAny<string>()]).Returns<string>(st => elements[st]);
         // The member set is fixed when the parameter is built, so Count and HasSubElements never
         // change afterwards.
         subElements.SetupGet(c => c.Count).Returns(elements.Count);
         param.SetupGet(p => p.HasSubElements).Returns(elements.Count > 0);
         param.SetupGet(p => p.SubElements).Returns(subElements.Object);
         param.Setup(p => p[It.IsAny<string>()]).Returns<string>(st => elements.TryGetValue(st, out IDataElement element) ? element : null);
         _parameters[id] = param.Object;
         return param.Object;
      }

      /// <summary>
      /// Static so that Section can reuse it for its own sub-section list.
      /// </summary>
      private static IParameterSection2 AddSection(List<IParameterSection2> sections, string stName, string stDescription)
      {
         var section = new Section(stName, stDescription);
         sections.Add(section);
         return section;
      }

      /// <summary>A section of the set, with its sub-sections.</summary>
      private class Section : IParameterSection2
      {
         private readonly List<IParameterSection2> _subSections = new List<IParameterSection2>();

         public Section(string stName, string stDescription)
         {
            Name = stName;
            Description = stDescription;
         }

         public string Name { get; }
         public string Description { get; }
         /// <summary>
         /// Returns a copy, so a caller changing the array does not change the section.
         /// </summary>
         public IParameterSection2[] SubSections => _subSections.ToArray();
         /// <summary>
         /// The index is ignored, and sub-sections are always appended at the end.
         /// </summary>
         public IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nIndex) => AddSection(_subSections, name.Default, description.Default);
         public void RemoveSubSection(IParameterSection section) => _subSections.Remove((IParameterSection2)section);
      }
   }
}
