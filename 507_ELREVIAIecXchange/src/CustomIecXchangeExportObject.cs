/*
 * Wraps a project object that is exported through a registered custom exporter. The constructor
 * picks the first exporter that accepts the meta object and builds export children from the node's
 * non-folder children. Export places a Data entry under an AddData element, lets the exporter fill
 * ObjectData, and then exports the children into the Children element.
 */
using System.Xml.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace ELREVIA.IecXchange
{
    class CustomIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        readonly IMetaObject _mo;
        readonly IIecXchangeCustomObjectExporter _exporter;

        internal CustomIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, IMetaObject mo)
            : base(parent, node)
        {
            _mo = mo;
            // _exporter is null when no exporters are registered or none accepts the object;
            // CanBeExported reports that case.
            _exporter = APEnvironment.CustomObjectExporters?.FirstOrDefault(exp => exp.CanExportObject(mo));

            // Without child nodes, the constructor returns before Children is assigned here.
            if (node.Children == null || node.Children.Count == 0)
                return;

            LList<IIecXchangeExportObject> list = null;
            IIecXchangeExportObject childObject = null;
            foreach (ExportTTNode child in StripFolderFromChildren(node.Children))
            {
                childObject = CreateObject(this, child);
                if (childObject != null)
                {
                    if (list == null)
                        list = new LList<IIecXchangeExportObject>();
                    list.Add(childObject);
                }
            }
            // Children stays null when none of the child nodes produced an export object.
            Children = list?.ToArray();
        }

        public override IecXchangeObjectType Type => IecXchangeObjectType.Custom;

        internal override bool CanBeExported(out string reason)
        {
            // The exporter is asked again at this point, so the object's state when the check runs
            // decides.
            if (_exporter == null || !_exporter.CanExportObject(_mo))
            {
                reason = string.Format(Resources.ExportWarning_CannotHandleObject_WithParentGuidAndType, _mo.Name, _mo.ParentObjectGuid, _mo.Object.GetType());
                return false;
            }
            reason = string.Empty;
            return true;
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            HasBeenExported = true;
            if (!MarkedForExport)
                return;

            // An object that cannot be exported is reported as a warning on the console and to the
            // reporter, and nothing is written.
            if (!CanBeExported(out string stMessage))
            {
                System.Console.WriteLine(stMessage);
                APEnvironment.IecXchangeReporter.ReportWarning(_mo.ProjectHandle, _mo.ObjectGuid, stMessage);
                return;
            }

            // <AddData>
            //  <Data name="..." handleUnknown="implementation">
            //      <CustomObject>
            //          <ObjectInfo name="..." objectGuid="..."/>
            //          <ObjectData>
            //              ...data written by the custom exporter...
            //          </ObjectData>
            //          <Children>
            //              ....Variables / further kids.....
            //          </Children>
            //      </CustomObject>
            //  </Data>
            // </AddData>

            XElement parent = elem;
            // When elem is itself an AddData or Children element, the data goes directly into it.
            // Otherwise the first existing AddData child is reused, or a new one is inserted as
            // elem's first child.
            if (elem.Name.LocalName != "AddData" && elem.Name.LocalName != "Children")
            {
                XElement el = elem.Element("AddData");
                if (el != null)
                    parent = el;
                else
                {
                    XElement ad = new XElement("AddData");
                    elem.AddFirst(ad);
                    parent = ad;
                }
            }

            // The Data name is the exporter's namespace in lower case, and handleUnknown is set to
            // implementation.
            XElement addData = new XElement("Data",
                new XAttribute("name", _exporter.GetNamespace().ToLower()),
                new XAttribute("handleUnknown", "implementation"));
            parent.Add(addData);

            XElement customObject = new XElement("CustomObject");
            addData.Add(customObject);

            XElement addInfo = new XElement("ObjectInfo",
                new XAttribute("name", Name),
                new XAttribute("objectGuid", ObjectGuid));
            customObject.Add(addInfo);

            XElement objData = new XElement("ObjectData");
            customObject.Add(objData);

            XElement children1 = new XElement("Children");
            customObject.Add(children1);

            // The exporter writes only into ObjectData, after the Children element has already
            // been appended, so the element order stays fixed.
            _exporter.ExportObject(objData, _mo, reporter);

            // With no children, the empty Children element remains in the output.
            if (Children == null || Children.Length == 0)
                return;

            foreach (AbstractIecXchangeExportObject child in StripFolderFromChildren(Children).OfType<AbstractIecXchangeExportObject>())
            {
                child.Export(children1, settings, reporter);
            }
        }
    }
}
