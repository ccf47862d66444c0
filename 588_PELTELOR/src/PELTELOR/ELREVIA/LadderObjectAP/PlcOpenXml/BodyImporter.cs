/*
 * Decides whether an LD element in PLCopen XML belongs to this ladder implementation and builds
 * that implementation. CanImportBody accepts LD elements unless
 * PlcOpenXmlBodyImporterLadder1OrNull is present and the element's ObjectVersion comment names
 * something other than LD2. ImportBody imports the element as a data model, normalizes it, and
 * stores the normalized model in a new LadderImplementationObject.
 */
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ELREVIA.LadderObjectAP.PlcOpenXml
{
    [TypeGuid("{073E57DA-C372-415F-8AE5-15CCF131EA0D}")]
    public sealed class BodyImporter : IPLCopenXMLBodyImporter
    {
        /// <summary>
        /// Returned when the element is claimed; its negation declines the element in favour of the
        /// other importer.
        /// </summary>
        private const Boolean AmIPreferredLadder = true;

        public bool CanImportBody(XmlElement element, IObject owningObject)
        {
            if (element.Name != "LD") return false;

            // Without PlcOpenXmlBodyImporterLadder1OrNull there is no competing importer, so every
            // LD element is accepted.
            if (APEnvironment.PlcOpenXmlBodyImporterLadder1OrNull == null) return true;

            if (element.ChildNodes == null) return true;

            foreach (XmlNode n in element.ChildNodes)
            {
                XmlComment c = n as XmlComment;
                // The first ObjectVersion comment decides; the test ignores case and surrounding
                // whitespace, so "objectversion: ld2" is also accepted and any other version value
                // is declined.
                if (c != null && c.Value.Trim().ToUpper().StartsWith("ObjectVersion:".ToUpper()))
                {
                    if (c.Value.Trim().ToUpper() == "ObjectVersion: LD2".ToUpper())
                    {
                        return AmIPreferredLadder;
                    }
                    else
                        return !AmIPreferredLadder;
                }
            }

            // no comment on object version found
            return AmIPreferredLadder;
        }

        public IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            LadderImplementationObject impl = new LadderImplementationObject();
            LadderDataModel preModel = APEnvironment.PlcOpenXmlService.Import(element);
            int[] normalizedNetworks;
            Dictionary<ILadderPath, ILadderPath> pathMap;
            // The normalized network indices and path map are not used afterwards, and the
            // reporter is never called; only the normalized model is kept.
            LadderDataModel postModel = APEnvironment.NormalizationService.Normalize(preModel, out normalizedNetworks, out pathMap);
            impl.SetModels(postModel, null);
            return impl;
        }
    }
}
