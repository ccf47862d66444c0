/*
 * Imports a global variable list as a GVL object whose declaration text comes from VarListReader.
 * The constructor settles the name. When the globalId is a path, only its last element is kept and
 * a flag is set so Import strips that prefix from the declaration lines. Configuration variable
 * lists use the same class with a different gvlType, which then becomes part of the name.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.IecXchange
{
    internal class GlobalVarsIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        private readonly bool _nameContainsPath;
        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{5B8AA524-6574-48c0-B33E-215C0DABB02D}"));

        internal GlobalVarsIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, string gvlType = "GVL") : base(parent, rootElement)
        {
            // The name is tried in this order: the globalId, then the element's name with _gvlType
            // appended for types other than GVL. If reading that name throws, a name built from
            // the parent's name, the type and the element's hash code is used, and as a last
            // resort gvlType plus hash code. The result always goes through MakeValidIecName.
            var globalId = rootElement.Attribute("globalId")?.Value;
            if(!string.IsNullOrEmpty(globalId))
            {
                Name = MakeValidIecName(globalId, true);
                string[] pathElements;
                if (HierarchyPath.IsPathString(globalId, out pathElements))
                {
                    _nameContainsPath = true;
                    var newName = pathElements[pathElements.Length - 1];
                    Name = MakeValidIecName(newName, true);
                }
            }

            if (string.IsNullOrEmpty(Name))
            {
                try
                {
                    Name = GetName(rootElement, true);
                    if (!string.IsNullOrEmpty(Name) && gvlType != "GVL")
                    {
                        Name = Name + "_" + gvlType;
                    }
                }
                catch (XmlSchemaException)
                {
                    Name = rootElement.Parent?.Attribute("name")?.Value + "_" + gvlType + "_" + rootElement.GetHashCode().ToString();
                }
            }

            
            if(string.IsNullOrEmpty(Name))
            {
                Name = gvlType + "_" + rootElement.GetHashCode().ToString();
            }

            Name = MakeValidIecName(Name, true);

        }
        public override IIecXchangeImportObject[] Children => new IIecXchangeImportObject[0];
        public override IecXchangeObjectType Type => IecXchangeObjectType.Gvl;
        public override string Name
        {
            get;
            protected set;
        }
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            LStringBuilder sb = new LStringBuilder();
            if (!string.IsNullOrEmpty(AssociatedDeviceName))
            {
                // The header comment names the configuration this list came from.
                sb.AppendLine("// This GVL belongs to configuration " + AssociatedDeviceName);
            }
            sb.Append(VarListReader.ReadVarList(RootElement, reporter, nProjectHandle, parentObjectGuid, true));

            string varList = sb.ToString();
            if (_nameContainsPath)
            {
                // Called with Name, the last path element, so lines starting with that name and a
                // dot lose the prefix.
                varList = StripPathFromInterface(varList, Name);
            }
            
            IGVLObject gvlObject = APEnvironment.CreateGVLObject();
            (gvlObject.Interface as ITextVarDeclObject).TextDocument.Text = varList;
            var newGuid = AddObject(nProjectHandle, parentObjectGuid, Name, gvlObject, new IObjectProperty[0], reporter);
            return newGuid;
        }

        internal string AssociatedDeviceName { get; set; }

        /// <summary>
        /// Example: with name G, the line "  G.x : INT;" becomes "  x : INT;". Only the first
        /// occurrence is removed, and lines whose trimmed text does not start with G. are copied
        /// unchanged.
        /// </summary>
        private static string StripPathFromInterface(string itf, string nameWithPath)
        {
            var modPath = nameWithPath + ".";
            LStringBuilder reducedList = new LStringBuilder();
            // Splitting on CR LF before LF keeps carriage returns out of the lines.
            foreach (var line in itf.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None))
            {
                string newLine = line;
                if (line.Trim().StartsWith(modPath))
                {
                    var idx = line.IndexOf(modPath);
                    if (idx >= 0 && idx < line.Length)
                    {
                        newLine = line.Remove(idx, modPath.Length);
                    }
                }
                reducedList.AppendLine(newLine);
            }

            return reducedList.ToString();
        }
        protected override IObjectFactory ObjectFactory => s_objectFactory;
    }
}
