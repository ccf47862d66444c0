/*
 * Converts legacy LD implementations into LadderDataModel instances and writes them back. Convert
 * checks the installed plug-in version, then picks the first converter that accepts the object. It
 * exports the object as PLCopen XML into memory, collects every LD element under that converter's
 * model element, and imports each one as a data model. Inject selects the converter the same way
 * and passes it the models. CanConvert only reports whether any converter accepts the object.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.LegacyConversion;
using PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion.Converters;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.LegacyConversion
{
    [TypeGuid("{59F8AB6E-FD01-4419-8526-365038D4C499}")]
    public sealed class LegacyConversionService : ILegacyConversionService
    {
        private static readonly Guid NwlObjectPlugInGuid = new Guid("{D35E1E67-69FB-49df-84D6-4D5B46453ADF}");
        private static readonly Version NwlObjectPlugInMinimumVersion = new Version("4.2.0.0");

        /// <summary>
        /// GetConverter takes the first entry whose CanConvert returns true, so earlier converters
        /// win if two accept the same object.
        /// </summary>
        private readonly ILegacyConverter[] _converters = new ILegacyConverter[]
        {
            new LegacyPouConverter(),
            new LegacyActionConverter(),
            new LegacyMethodConverter(),
            new LegacyPropertyConverter(),
            new LegacyTransitionConverter()
        };

        public LadderDataModel[] Convert(Int32 projectHandle, Guid objectGuid)
        {
            AssertVersionPrerequisites();

            // Produces one data model per LD element, in document order; an export that contains
            // no LD elements yields an empty array.
            return ExportPlcOpenXml(projectHandle, objectGuid).
                Select(el => APEnvironment.PlcOpenXmlService.Import(el)).
                ToArray();
        }

        public bool CanConvert(Int32 projectHandle, Guid objectGuid)
        {
            return GetConverter(projectHandle, objectGuid, false) != null;
        }

        public void Inject(Int32 projectHandle, Guid objectGuid, LadderDataModel[] dataModels)
        {
            // Throws InvalidOperationException when no converter accepts the object, before any
            // models are touched.
            ILegacyConverter c = GetConverter(projectHandle, objectGuid, true);
            c.Inject(projectHandle, objectGuid, dataModels);
        }

        private ILegacyConverter GetConverter(Int32 projectHandle, Guid objectGuid, Boolean throwIfNotExists)
        {
            // Each CanConvert call reads the object's stub, so a single lookup may query all five
            // converters.
            ILegacyConverter converter = _converters.FirstOrDefault(c => c.CanConvert(projectHandle, objectGuid));

            if (converter == null && throwIfNotExists)
            {
                throw new InvalidOperationException("The specified object is not a legacy LD object.");
            }

            return converter;
        }

        [ExcludeFromCodeCoverage]
        private static void AssertVersionPrerequisites()
        {
            VersionConstraint c = APEnvironment.Profile.GetVersionConstraint(NwlObjectPlugInGuid);
            Version[] v = ComponentManager.Singleton.PlugInCache.GetPlugInVersions(NwlObjectPlugInGuid);
            // With no constraint in the profile the check passes; otherwise the version the
            // constraint selects from the installed versions must be at least 4.2.0.0.
            Boolean NwlVersionComplies = (c == null || (c?.FindVersion(v) >= NwlObjectPlugInMinimumVersion));

            if (!NwlVersionComplies)
            {
                throw new NotSupportedException($"This operation requires at least version {NwlObjectPlugInMinimumVersion} of the legacy NWLObject.plug-in.");
            }
        }

        private IEnumerable<XmlElement> ExportPlcOpenXml(Int32 projectHandle, Guid objectGuid)
        {
            ILegacyConverter c = GetConverter(projectHandle, objectGuid, true);
            IPLCopenXMLExportObject xob = c.CreateExportObject(projectHandle, objectGuid);

            // A null export object is reported as a missing plug-in rather than passed to Export.
            if (xob == null) throw new NotSupportedException($"In order to convert legacy LD objects, the ELREVIA LD FBD plug-in is required.");

            using (MemoryStream st = new MemoryStream())
            {
                // The reporter turns any export error into a NotSupportedException thrown out of
                // this method, while warnings are dropped.
                APEnvironment.PlcOpenXmlExportService.Export(projectHandle, new[] { xob }, st, new PlcOpenXmlExportReporter());
                // The stream must be rewound after writing; otherwise Load would start reading at
                // its end.
                st.Position = 0;

                XmlDocument doc = new XmlDocument();
                doc.Load(st);

                List<XmlElement> ld = new List<XmlElement>();
                // A null model element leaves the list empty.
                ExtractLdElements(c.GetModelElement(doc), ld);

                return ld.ToArray();
            }
        }

        /// <summary>
        /// Depth-first search; an LD element is collected whole and not searched further, so LD
        /// elements nested inside it are not added separately.
        /// </summary>
        private static void ExtractLdElements(XmlElement element, ICollection<XmlElement> list)
        {
            if (element == null) return;

            if (element.Name == "LD")
            {
                list.Add(element);
                return;
            }

            foreach (XmlElement childElement in element.ChildNodes.OfType<XmlElement>())
            {
                ExtractLdElements(childElement, list);
            }
        }
    }

    [ExcludeFromCodeCoverage]
    internal sealed class PlcOpenXmlExportReporter : IPLCopenXMLExportReporter
    {
        /// <summary>
        /// Throwing here aborts the export that reported the error.
        /// </summary>
        public void ReportError(Int32 nProjectHandle, Guid objectGuid, String stMessage)
        {
            throw new NotSupportedException(stMessage);
        }

        public void ReportWarning(Int32 nProjectHandle, Guid objectGuid, String stMessage)
        {
        }
    }
}
