/*
 * Writes a data model's symbol configuration as XML: one main file with every exported symbol,
 * and, when the compiler version allows it and symbol sets are configured, one more file per set.
 * Write emits the root element with its schema attributes, then the header, the type list and the
 * node list, in that order. TypeWriter visits each exported type signature and emits its entry.
 * NodeWriter walks the namespace tree and emits a Node per branch and per symbol, filtered by a
 * set mask, where 0 means unfiltered. Types are named by their instance base name, and
 * TypeReferenceName gives nodes and members that same name, so every type reference matches an
 * entry in the type list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen;
using PELTELOR.ElreVia.Utilities;

using static PELTELOR.ElreVia.SymbolConfigObject.SymbolicXmlConstants;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// Writes the symbol file of a data model: a header, the list of exported types (each named
    /// by its instance name, which the nodes refer to) and the tree of exported symbols. With
    /// symbol sets configured, each set gets its own file with the symbols it may access.
    /// </summary>
    internal static class XmlExportWriter
    {
        /// <summary>
        /// The version of the file format (the version of Symbolconfiguration.xsd).
        /// </summary>
        internal const string SCHEMA_VERSION = "1.0.0.0";

        /// <summary>
        /// The XML Schema instance namespace; Write declares it on the root element so the schema
        /// location attribute can be written in it.
        /// </summary>
        internal const string XSI_NAMESPACE = "http://www.w3.org/2001/XMLSchema-instance";
        internal const string SCHEMA_FILE_NAME = "Symbolconfiguration.xsd";

        /// <summary>
        /// Shared by every file: UTF-8 without a byte order mark, two-space indentation.
        /// CloseOutput makes disposing the XmlWriter also close the stream from AuthFile.Open, so
        /// WriteXmlFile needs no second using block for the stream.
        /// </summary>
        internal static readonly XmlWriterSettings WriterSettings = new XmlWriterSettings
        {
            Encoding = new UTF8Encoding(false),
            Indent = true,
            IndentChars = "  ",
            CloseOutput = true
        };

        /// <summary>
        /// Writes the file of the model, and of each of its symbol sets.
        /// </summary>
        internal static void WriteXmlFile(string stFileName, SymbolConfigDataModel model)
        {
            // The main file is written first, with mask 0, which NodeWriter treats as unfiltered:
            // every symbol is written with its own effective access.
            WriteXmlFile(stFileName, model, 0);
            // Set files are written only when both the compiler version check and
            // SymbolSetsConfigured hold; otherwise the main file is the only output.
            if (CompilerVersions.GE_V35_13_0 && model.SymbolSetHelper.SymbolSetsConfigured)
            {
                foreach (string stSymbolSetName in model.Instance.SymbolSetNames)
                {
                    // The set's mask is passed to NodeWriter, which hands it to
                    // GetSymbolSetEffectiveAccess; a mask of 0 here would produce an unfiltered
                    // file, because 0 is the unfiltered case.
                    uint mask = model.SymbolSetHelper.GetSymbolSetMaskForSet(stSymbolSetName);
                    WriteXmlFile(model.Instance.GetXMLFilenameWithSymbolSet(stSymbolSetName), model, mask);
                }
            }
        }

        /// <summary>
        /// Deletes the files of the model's symbol sets (after an error, so no stale set file
        /// stays beside the deleted main file).
        /// </summary>
        internal static void SafeDeleteSymbolSetFiles(string stFileName, SymbolConfigDataModel model)
        {
            // stFileName only gates the deletion. The set files are named by the instance from
            // each set name, not derived from stFileName.
            if (string.IsNullOrEmpty(stFileName))
                return;
            // Unlike WriteXmlFile, there is no compiler version or SymbolSetsConfigured check
            // here; a delete is attempted for every name in SymbolSetNames.
            foreach (string stSymbolSetName in model.Instance.SymbolSetNames)
            {
                LongPathFile.SafeDeleteFile(model.Instance.GetXMLFilenameWithSymbolSet(stSymbolSetName));
            }
        }

        /// <summary>
        /// Writes one file; a set mask other than 0 keeps only the symbols of that set, with the
        /// access the set gives them.
        /// </summary>
        private static void WriteXmlFile(string stFileName, SymbolConfigDataModel model, uint symbolSetMask)
        {
            // FileMode.Create truncates an existing file. If Write throws, the using block still
            // disposes the writer, and with it the stream, leaving whatever was written so far.
            using (XmlWriter writer = XmlWriter.Create(AuthFile.Open(stFileName, FileMode.Create), WriterSettings))
            {
                Write(writer, model, symbolSetMask);
            }
        }

        /// <summary>
        /// Internal so callers can pass any XmlWriter, not only a file. The root element must be
        /// opened before the header, type list and node list, and closed after them.
        /// </summary>
        internal static void Write(XmlWriter writer, SymbolConfigDataModel model, uint symbolSetMask)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(TAG_SYMBOLCONFIGURATION);
            // Declares the schema instance namespace on the root element. The next line writes
            // noNamespaceSchemaLocation in that namespace, pointing a validator to
            // SCHEMA_FILE_NAME beside the file.
            writer.WriteAttributeString(ATTR_SCHEMA_XMLNS, ATTR_SCHEMA_XMLXSI, null, XSI_NAMESPACE);
            writer.WriteAttributeString(ATTR_SCHEMA_XMLXSI, "noNamespaceSchemaLocation", XSI_NAMESPACE, SCHEMA_FILE_NAME);

            // The header does not depend on the mask, so each set file carries the same header as
            // the main file.
            WriteHeader(writer, model);
            // The type list also ignores the mask: every set file lists all exported types, and
            // only the node list is filtered.
            WriteTypeList(writer, model);
            WriteNodeList(writer, model, symbolSetMask);

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        #region header

        private static void WriteHeader(XmlWriter writer, SymbolConfigDataModel model)
        {
            SymbolConfigObject instance = model.Instance;
            writer.WriteStartElement(TAG_HEADER);
            // The file-format version goes here; the next element carries the plug-in version
            // instead.
            writer.WriteElementString(TAG_HEADER_VERSION, SCHEMA_VERSION);

            writer.WriteStartElement(TAG_HEADER_SYMBOLCONFIGOBJECT);
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_VERSION, Common.PLUGIN_VERSION);
            // Numbers are formatted with InvariantCulture, so the text does not change with the
            // machine's locale.
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_RUNTIMEID, model.ChecksumCrc32.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_LIBVERSION, Convert.ToString(model.LibVersion, CultureInfo.InvariantCulture));
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_COMPILER, Convert.ToString(CompilerVersions.ActiveCompilerVersionForDiagnosticsOnly, CultureInfo.InvariantCulture));
            // Written as the literals "true" and "false"; bool.ToString would give "True" and
            // "False".
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_LMM, instance.TransferIecVarAccessCode ? "true" : "false");
            // With no active profile name the attribute is left out, not written empty.
            string stProfile = Common.ActiveProfileName;
            if (!string.IsNullOrEmpty(stProfile))
                writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_PROFILE, stProfile);
            writer.WriteAttributeString(ATTR_HEADER_SYMBOLCONFIGOBJECT_SETTINGS, model.EffectiveContentFeatureFlags.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(TAG_HEADER_PROJECTINFO);
            writer.WriteAttributeString(ATTR_HEADER_PROJECTINFO_NAME, model.ProjectName);
            // The device name is written only when a PLC logic object exists; the project and
            // application names are always written.
            if (model.PlcLogic != null)
                writer.WriteAttributeString(ATTR_HEADER_PROJECTINFO_DEVICENAME, model.PlcLogic.DeviceName);
            writer.WriteAttributeString(ATTR_HEADER_PROJECTINFO_APPNAME, model.AppName);
            // The data and code guids follow the same GenerateAddressInfo switch as the area and
            // offset attributes that WriteLeaf puts on symbol nodes.
            if (model.GenerateAddressInfo)
            {
                writer.WriteAttributeString(ATTR_HEADER_PROJECTINFO_DATAGUID, model.DataGuid);
                writer.WriteAttributeString(ATTR_HEADER_PROJECTINFO_CODEGUID, model.CodeGuid);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        #region type list

        private static void WriteTypeList(XmlWriter writer, SymbolConfigDataModel model)
        {
            writer.WriteStartElement(TAG_TYPE_LIST);
            var typeWriter = new TypeWriter(writer, model);
            // Each signature calls back the TypeWriter overload for its own kind, so the element
            // written depends on the runtime type of the signature.
            foreach (ExportedTypesSignature type in model.AllExportedTypesSorted)
            {
                type.Visit(typeWriter);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The name a node or member refers to a type by; a property is referred to by its value's
        /// type, which is what the client reads.
        /// </summary>
        internal static string TypeReferenceName(ExportedTypesSignature type)
        {
            // A property is replaced by its base signature, recursively, so a property whose value
            // type is an INT type yields the INT type's instance base name. A property with no
            // base signature falls back to its own name.
            var property = type as ExportedPropertySignature;
            if (property != null && property.BaseSignature != null)
                return TypeReferenceName(property.BaseSignature);
            return type.InstanceBaseName;
        }

        /// <summary>
        /// The type class as written: the IEC name of the class (Bool, Int, DInt, Userdef ...).
        /// </summary>
        internal static string TypeClassName(TypeClass typeClass)
        {
            // Enum values not listed fall back to TypeClass.ToString.
            switch (typeClass)
            {
                case TypeClass.Bool: return "Bool";
                case TypeClass.Bit: return "Bit";
                case TypeClass.Byte: return "Byte";
                case TypeClass.Word: return "Word";
                case TypeClass.DWord: return "DWord";
                case TypeClass.LWord: return "LWord";
                case TypeClass.SInt: return "SInt";
                case TypeClass.Int: return "Int";
                case TypeClass.DInt: return "DInt";
                case TypeClass.LInt: return "LInt";
                case TypeClass.USInt: return "USInt";
                case TypeClass.UInt: return "UInt";
                case TypeClass.UDInt: return "UDInt";
                case TypeClass.ULInt: return "ULInt";
                case TypeClass.Real: return "Real";
                case TypeClass.LReal: return "LReal";
                case TypeClass.String: return "String";
                case TypeClass.WString: return "WString";
                case TypeClass.Time: return "Time";
                case TypeClass.LTime: return "LTime";
                case TypeClass.Date: return "Date";
                case TypeClass.DateAndTime: return "DateAndTime";
                case TypeClass.TimeOfDay: return "TimeOfDay";
                case TypeClass.Enum: return "Enum";
                case TypeClass.Pointer: return "Pointer";
                case TypeClass.Reference: return "Reference";
                case TypeClass.Subrange: return "Subrange";
                case TypeClass.Array: return "Array";
                case TypeClass.Userdef: return "Userdef";
                default: return typeClass.ToString();
            }
        }

        /// <summary>
        /// The kind of POU a structured type comes from.
        /// </summary>
        internal static string PouClassName(ISignature signature)
        {
            // Any POU type other than the five listed is written as STRUCTURE.
            switch (signature.POUType)
            {
                case Operator.FunctionBlock: return "FUNCTION_BLOCK";
                case Operator.Program: return "PROGRAM";
                case Operator.Function: return "FUNCTION";
                case Operator.Method: return "METHOD";
                case Operator.Union: return "UNION";
                default: return "STRUCTURE";
            }
        }

        /// <summary>
        /// The access as written: Read, Write, ReadWrite, Execute and their combinations, None.
        /// </summary>
        internal static string AccessName(SymbolAccess access)
        {
            // Flags are appended in the fixed order Read, Write, Execute, so Read plus Write gives
            // "ReadWrite" and Read plus Execute gives "ReadExecute". When none of the three flags
            // is set, the result is "None".
            var parts = new StringBuilder();
            if (access.HasFlag(SymbolAccess.Read))
                parts.Append("Read");
            if (access.HasFlag(SymbolAccess.Write))
                parts.Append("Write");
            if (access.HasFlag(SymbolAccess.Execute))
                parts.Append("Execute");
            return parts.Length == 0 ? "None" : parts.ToString();
        }

        /// <summary>
        /// All numeric attributes go through here, so their text is independent of the current
        /// culture.
        /// </summary>
        private static string Number(long value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The checks run in the order Input, Output, Ref, Static, so a variable that carries both
        /// Input and Ref is written as VAR_INPUT. A null variable yields null, and the caller then
        /// omits the attribute.
        /// </summary>
        private static string VarTypeName(IVariable variable)
        {
            if (variable == null)
                return null;
            if (variable.HasFlag(VarFlag.Input))
                return "VAR_INPUT";
            if (variable.HasFlag(VarFlag.Output))
                return "VAR_OUTPUT";
            if (variable.HasFlag(VarFlag.Ref))
                return "VAR_IN_OUT";
            if (variable.HasFlag(VarFlag.Static))
                return "VAR_STAT";
            return "VAR";
        }

        /// <summary>
        /// Writes one element of the type list per exported type.
        /// </summary>
        private sealed class TypeWriter : IExportedTypeSignatureVisitor, IExportedTypeMemberVisitor
        {
            /// <summary>
            /// The same writer is used for types and for their members; it writes straight into the
            /// open type-list element.
            /// </summary>
            private readonly XmlWriter _writer;
            private readonly SymbolConfigDataModel _model;

            internal TypeWriter(XmlWriter writer, SymbolConfigDataModel model)
            {
                _writer = writer;
                _model = model;
            }

            /// <summary>
            /// Opens the element without closing it: the caller adds its own attributes and
            /// children, then calls WriteEndElement. The name is InstanceBaseName, the name that
            /// TypeReferenceName returns for non-property types, so references resolve to this
            /// entry.
            /// </summary>
            private void StartType(string stTag, ExportedTypesSignature type)
            {
                _writer.WriteStartElement(stTag);
                _writer.WriteAttributeString(ATTR_TYPE_NAME, type.InstanceBaseName);
                _writer.WriteAttributeString(ATTR_TYPE_SIZE, Number(type.OutputDataSize));
                _writer.WriteAttributeString(ATTR_TYPE_NATIVESIZE, Number(type.NativeSize));
                _writer.WriteAttributeString(ATTR_TYPE_CLASS, TypeClassName(type.TypeClass));
                _writer.WriteAttributeString(ATTR_TYPE_IECNAME, type.GetFullQualifiedInstanceIdentifier(null));
            }

            /// <summary>
            /// The extra callback runs after the swap size attribute and before the element is
            /// closed. It may add further attributes, and any child elements it writes, such as
            /// comments, must come after all of its attributes.
            /// </summary>
            private void WriteSimple(ExportedTypesSignature type, Action extra = null)
            {
                StartType(TAG_TYPE_SIMPLE, type);
                _writer.WriteAttributeString(ATTR_TYPE_SWAPSIZE, Number(type.OutputSwapSize));
                if (extra != null)
                    extra();
                _writer.WriteEndElement();
            }

            private void WriteComments(CommentAndAttributeInfo info)
            {
                // Delegates to the shared static writer, so comments on types and on nodes use the
                // same element format.
                XmlExportWriter.WriteComments(_writer, info, _model);
            }

            public void Visit(ExportedInterfaceUnionSignature exportSignature)
            {
                WriteSimple(exportSignature);
            }

            public void Visit(ExportedPointerSignature exportSignature)
            {
                WriteSimple(exportSignature, () => _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, TypeReferenceName(exportSignature.BaseSignature)));
            }

            public void Visit(ExportedSubrangeSignature exportSignature)
            {
                WriteSimple(exportSignature, () =>
                {
                    _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, TypeReferenceName(exportSignature.BaseSignature));
                    // A null border is left out, so a subrange with only one known border has only
                    // that attribute.
                    if (exportSignature.LowerBorder != null)
                        _writer.WriteAttributeString(ATTR_TYPE_SUBRANGE_LOWER, Common.IecStringForLiteralValue(exportSignature.LowerBorder));
                    if (exportSignature.UpperBorder != null)
                        _writer.WriteAttributeString(ATTR_TYPE_SUBRANGE_UPPER, Common.IecStringForLiteralValue(exportSignature.UpperBorder));
                });
            }

            public void Visit(ExportedSimpleSignature exportSignature)
            {
                WriteSimple(exportSignature);
            }

            public void Visit(ExportedEnumSignature exportSignature)
            {
                StartType(TAG_TYPE_USERDEF, exportSignature);
                _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, TypeReferenceName(exportSignature.BaseSignature));
                WriteComments(exportSignature.CommentsAndAttributes);
                // EnumMembers, InitialValues and MemberCommentsAndAttributes are indexed in
                // parallel, with EnumMembers giving the count. A member without an initial value
                // gets no enumvalue attribute.
                for (int index = 0; index < exportSignature.EnumMembers.Length; index++)
                {
                    IVariable member = exportSignature.EnumMembers[index];
                    _writer.WriteStartElement(TAG_TYPE_USERDEF_ELEMENT);
                    _writer.WriteAttributeString(ATTR_TYPE_IECNAME, member.OrgName);
                    ILiteralValue value = exportSignature.InitialValues[index];
                    if (value != null)
                        _writer.WriteAttributeString("enumvalue", Common.IecStringForLiteralValue(value));
                    if (exportSignature.MemberCommentsAndAttributes != null)
                        WriteComments(exportSignature.MemberCommentsAndAttributes[index]);
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
            }

            public void Visit(ExportedReferenceSignature exportSignature)
            {
                // A reference that creates a cycle is written as a simple type with no base type
                // link. WriteLeaf then marks nodes of such a type with reference type "address"
                // instead of "value".
                if (exportSignature.CreatesCycle)
                {
                    WriteSimple(exportSignature);
                    return;
                }
                StartType(TAG_TYPE_REFERENCE, exportSignature);
                _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, TypeReferenceName(exportSignature.BaseSignature));
                _writer.WriteEndElement();
            }

            public void Visit(ExportedAliasTypeSignature exportSignature)
            {
                WriteSimple(exportSignature, () =>
                {
                    // The alias names both the type-list entry of the aliased type and that type's
                    // qualified IEC identifier; comments follow as child elements once those
                    // attributes are written.
                    _writer.WriteAttributeString(ATTR_TYPE_ALIASED_TYPE, TypeReferenceName(exportSignature.BaseSignature));
                    _writer.WriteAttributeString(ATTR_TYPE_ALIASED_IECNAME, exportSignature.BaseSignature.GetFullQualifiedInstanceIdentifier(null));
                    WriteComments(exportSignature.CommentsAndAttributes);
                });
            }

            public void Visit(ExportedUserDefTypeSignature exportSignature)
            {
                WriteUserDef(exportSignature);
            }

            public void Visit(ExportedUnionTypeSignature exportSignature)
            {
                WriteUserDef(exportSignature);
            }

            private void WriteUserDef(AbstractExportedUserDefTypeSignature exportSignature)
            {
                StartType(TAG_TYPE_USERDEF, exportSignature);
                _writer.WriteAttributeString(ATTR_TYPE_POUCLASS, PouClassName(exportSignature.Signature));
                // The base type of a user-defined type is written with its raw InstanceBaseName,
                // not through TypeReferenceName.
                if (exportSignature.BaseSignature != null)
                    _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, exportSignature.BaseSignature.InstanceBaseName);
                WriteComments(exportSignature.CommentsAndAttributes);
                // Each member visits back into this writer and reaches WriteMember, producing one
                // element per member inside the type's element.
                foreach (AbstractExportedTypeMember member in exportSignature.ExportedMembers)
                {
                    member.Visit(this);
                }
                _writer.WriteEndElement();
            }

            public void Visit(ExportedBitFieldSignature exportSignature)
            {
                WriteSimple(exportSignature, () => _writer.WriteAttributeString(ATTR_TYPE_BITOFFSET, Number(exportSignature.BitOffset)));
            }

            public void Visit(ExportedArraySignature exportSignature)
            {
                WriteArray(exportSignature);
            }

            public void Visit(ExportedByteAddressedIOArraySignature exportedOverlappingIOArraySignature)
            {
                WriteArray(exportedOverlappingIOArraySignature);
            }

            private void WriteArray(ExportedAbstractArraySignature exportSignature)
            {
                StartType(TAG_TYPE_ARRAY, exportSignature);
                _writer.WriteAttributeString(ATTR_TYPE_BASETYPE, TypeReferenceName(exportSignature.BaseSignature));
                // One dimension element is written per entry of UpperBounds, paired with
                // LowerBounds at the same index. For example, bounds 1..3 and 0..9 give two
                // dimensions, with min/max 1/3 and 0/9.
                for (int i = 0; i < exportSignature.UpperBounds.Length; i++)
                {
                    _writer.WriteStartElement(TAG_TYPE_ARRAYDIM);
                    _writer.WriteAttributeString(ATTR_TYPE_ARRAYDIM_MINRANGE, Number(exportSignature.LowerBounds[i]));
                    _writer.WriteAttributeString(ATTR_TYPE_ARRAYDIM_MAXRANGE, Number(exportSignature.UpperBounds[i]));
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
            }

            /// <summary>
            /// A property's value is written as its type; the property itself has no entry.
            /// </summary>
            public void Visit(ExportedPropertySignature exportSignature)
            {
            }

            /// <summary>
            /// Parameters are written through WriteMemberAttributes directly, so unlike struct
            /// members they get no inherited-from attribute and no comments.
            /// </summary>
            public void Visit(ExportedExecutableSignature exportedCallableSignature)
            {
                StartType(TAG_TYPE_CALLABLE, exportedCallableSignature);
                _writer.WriteAttributeString(ATTR_TYPE_POUCLASS, PouClassName(exportedCallableSignature.Signature));
                // The containing type is named only when the containing signature is itself an
                // exported type.
                if (exportedCallableSignature.ContainingSignature is ExportedTypesSignature)
                    _writer.WriteAttributeString(ATTR_TYPE_CONTAININGTYPE, exportedCallableSignature.ContainingSignature.InstanceBaseName);
                foreach (ExportedParameterTypeMember parameter in exportedCallableSignature.ParameterSet)
                {
                    _writer.WriteStartElement(TAG_TYPE_CALLABLE_ELEMENT);
                    WriteMemberAttributes(parameter);
                    _writer.WriteEndElement();
                }
                _writer.WriteEndElement();
            }

            private void WriteMemberAttributes(AbstractExportedTypeMember member)
            {
                _writer.WriteAttributeString(ATTR_TYPE_IECNAME, member.Name);
                _writer.WriteAttributeString(ATTR_TYPE, TypeReferenceName(member.ExportedTypesSignature));
                // A negative offset is omitted rather than written.
                if (member.ClientOffset >= 0)
                    _writer.WriteAttributeString(ATTR_TYPE_BYTE_OFFSET, Number(member.ClientOffset));
                if (member.CompilerOffset >= 0)
                    _writer.WriteAttributeString(ATTR_TYPE_COMPILEROFFSET, Number(member.CompilerOffset));
                string stVarType = VarTypeName(member.Variable);
                if (stVarType != null)
                    _writer.WriteAttributeString(ATTR_TYPE_VAR_TYPE, stVarType);
                // The effective access written here is not filtered by any set mask, because all
                // files share the same type list.
                _writer.WriteAttributeString(ATTR_NODE_ACCESS, AccessName(member.EffectiveAccess));
            }

            private void WriteMember(AbstractExportedTypeMember member)
            {
                _writer.WriteStartElement(TAG_TYPE_USERDEF_ELEMENT);
                WriteMemberAttributes(member);
                // The inherited-from attribute is written when the originating signature is a
                // different object from the parent. ReferenceEquals compares identity, so a
                // distinct but equal signature object also counts as a different origin.
                if (member.OriginatingSignature != null && !ReferenceEquals(member.OriginatingSignature, member.Parent))
                    _writer.WriteAttributeString(ATTR_TYPE_INHERITED_FROM, member.OriginatingSignature.InstanceBaseName);
                WriteComments(member.CommentsAndAttributes);
                _writer.WriteEndElement();
            }

            public void Visit(ExportedCallPropertyTypeMember exportedCallPropertyTypeMember)
            {
                WriteMember(exportedCallPropertyTypeMember);
            }

            public void Visit(ExportedVariablePropertyTypeMember exportedCallPropertyTypeMember)
            {
                WriteMember(exportedCallPropertyTypeMember);
            }

            public void Visit(ExportedTypeMember exportedTypeMember)
            {
                WriteMember(exportedTypeMember);
            }

            public void Visit(ExportedParameterTypeMember exportedTypeMember)
            {
                WriteMember(exportedTypeMember);
            }

            public void Visit(ExportedExecutableTypeMember exportedExecutableTypeMember)
            {
                WriteMember(exportedExecutableTypeMember);
            }
        }

        #endregion

        #region node list

        private static void WriteNodeList(XmlWriter writer, SymbolConfigDataModel model, uint symbolSetMask)
        {
            writer.WriteStartElement(TAG_NODE_LIST);
            var nodeWriter = new NodeWriter(writer, model, symbolSetMask);
            // Only visible children of the root are visited; hidden nodes, and everything beneath
            // them, never reach the file.
            foreach (NameSpaceTreeNode node in model.NameSpaceRoot.VisibleChildren)
            {
                node.Visit(nodeWriter);
            }
            writer.WriteEndElement();
        }

        private static void WriteComments(XmlWriter writer, CommentAndAttributeInfo info, SymbolConfigDataModel model)
        {
            // A null info writes nothing. Otherwise the normal comment comes first, then the docu
            // comment, then one element per attribute, with a null attribute value written as
            // empty text.
            if (info == null)
                return;
            if (info.NormalComment.HasValue)
                WriteComment(writer, VALUE_COMMENTTYPE_NORMAL, info.NormalComment.Value.Value);
            if (info.DocuComment.HasValue)
                WriteComment(writer, VALUE_COMMENTTYPE_DOCU, info.DocuComment.Value.Value);
            foreach (NewCodeGen.Attribute attribute in info.AttributeList)
            {
                writer.WriteStartElement(TAG_NODE_ATTRIBUTE);
                writer.WriteAttributeString(ATTR_NODE_NAME, attribute.Name);
                writer.WriteString(attribute.Value ?? string.Empty);
                writer.WriteEndElement();
            }
        }

        private static void WriteComment(XmlWriter writer, string stType, string stText)
        {
            writer.WriteStartElement(TAG_NODE_COMMENT);
            writer.WriteAttributeString(ATTR_COMMENT_TYPE, stType);
            writer.WriteString(stText);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a Node per branch and per symbol; with a symbol set, only the symbols of the set
        /// and the branches that lead to them.
        /// </summary>
        private sealed class NodeWriter : INameSpaceTreeVisitor
        {
            private readonly XmlWriter _writer;
            private readonly SymbolConfigDataModel _model;
            private readonly uint _symbolSetMask;
            /// <summary>
            /// Read once from the model's SupportOpcua and used for both branch and leaf nodes.
            /// </summary>
            private readonly bool _bNodeFlags;

            internal NodeWriter(XmlWriter writer, SymbolConfigDataModel model, uint symbolSetMask)
            {
                _writer = writer;
                _model = model;
                _symbolSetMask = symbolSetMask;
                _bNodeFlags = model.SupportOpcua;
            }

            /// <summary>
            /// The root node writes no element of its own; only its visible children are written.
            /// </summary>
            public void Visit(NameSpaceRootNode rootNode)
            {
                foreach (NameSpaceTreeNode child in rootNode.VisibleChildren)
                    child.Visit(this);
            }

            public void Visit(NameSpaceBranchNode containerNode)
            {
                // A branch with no symbol of the set anywhere beneath it is skipped together with
                // its whole subtree.
                if (!ContainsSymbolOfSet(containerNode))
                    return;
                _writer.WriteStartElement(TAG_NODE);
                _writer.WriteAttributeString(ATTR_NODE_NAME, containerNode.Name);
                if (_bNodeFlags)
                    _writer.WriteAttributeString(ATTR_NODE_FLAGS, Number((long)containerNode.NamespaceNodeFlagsValue));
                // Branch comments are written only when the model asks for them. A null comment
                // list is treated as empty.
                if (_model.WriteAttributesForBranchNodes)
                {
                    foreach (NewCodeGen.Attribute comment in (IEnumerable<NewCodeGen.Attribute>)containerNode.NormalComments ?? Enumerable.Empty<NewCodeGen.Attribute>())
                        WriteComment(_writer, VALUE_COMMENTTYPE_NORMAL, comment.Value);
                    foreach (NewCodeGen.Attribute comment in (IEnumerable<NewCodeGen.Attribute>)containerNode.DocuComments ?? Enumerable.Empty<NewCodeGen.Attribute>())
                        WriteComment(_writer, VALUE_COMMENTTYPE_DOCU, comment.Value);
                }
                foreach (NameSpaceTreeNode child in containerNode.VisibleChildren)
                    child.Visit(this);
                _writer.WriteEndElement();
            }

            /// <summary>
            /// With mask 0 every branch counts, even one whose leaves are all omitted later by
            /// WriteLeaf. Otherwise the search descends depth-first and stops at the first leaf
            /// with access in the set. For example, branch A holding branch B with one readable
            /// leaf is kept through B. Every child that is not a leaf is cast to a container node.
            /// </summary>
            private bool ContainsSymbolOfSet(AbstractNameSpaceContainerNode node)
            {
                if (_symbolSetMask == 0)
                    return true;
                foreach (NameSpaceTreeNode child in node.VisibleChildren)
                {
                    var leaf = child as NameSpaceLeafNode;
                    if (leaf != null ? AccessInSet(leaf) != SymbolAccess.None : ContainsSymbolOfSet((AbstractNameSpaceContainerNode)child))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// With a set, the access the set grants through the node's read, write and execute
            /// masks is ANDed with the variable's effective access, so a set never grants more than
            /// the variable has. For example, a set granting ReadWrite on a Read-only variable
            /// gives Read.
            /// </summary>
            private SymbolAccess AccessInSet(NameSpaceLeafNode node)
            {
                if (_symbolSetMask == 0)
                    return node.Variable.EffectiveAccess;
                SymbolAccess access;
                _model.GetSymbolSetEffectiveAccess(_symbolSetMask, node.ReadMask, node.WriteMask, node.ExecuteMask, out access);
                return access & node.Variable.EffectiveAccess;
            }

            private void WriteLeaf(NameSpaceLeafNode node, string stDirectAddress)
            {
                // A symbol with no access, whether unfiltered or within the set, writes no Node at
                // all.
                SymbolAccess access = AccessInSet(node);
                if (access == SymbolAccess.None)
                    return;
                AbstractExportedVariable variable = node.Variable;
                _writer.WriteStartElement(TAG_NODE);
                _writer.WriteAttributeString(ATTR_NODE_NAME, node.Name);
                _writer.WriteAttributeString(ATTR_TYPE, TypeReferenceName(variable.ExportedTypesSignature));
                _writer.WriteAttributeString(ATTR_NODE_ACCESS, AccessName(access));
                // Area and offset are written only with address info enabled and a known data
                // location.
                if (_model.GenerateAddressInfo && variable.DataLocation != null)
                {
                    _writer.WriteAttributeString(ATTR_NODE_AREA, Number(variable.DataLocation.Area));
                    _writer.WriteAttributeString(ATTR_NODE_OFFSET, Number(variable.DataLocation.Offset));
                }
                if (stDirectAddress != null)
                    _writer.WriteAttributeString(ATTR_NODE_DIRECTADDRESS, stDirectAddress);
                if (_bNodeFlags)
                    _writer.WriteAttributeString(ATTR_NODE_FLAGS, Number((long)node.NamespaceNodeFlagsValue));
                // Property nodes are tagged "call" for call properties and "variable" for all
                // other property kinds.
                if (variable.ExportedTypesSignature is ExportedPropertySignature)
                    _writer.WriteAttributeString(ATTR_NODE_PROPERTYTYPE, variable is ExportedCallPropertyVariable ? "call" : "variable");
                if (variable.ExportedTypesSignature is ExportedReferenceSignature)
                    _writer.WriteAttributeString(ATTR_REFERENCETYPE, ((ExportedReferenceSignature)variable.ExportedTypesSignature).CreatesCycle ? "address" : "value");
                // Executable variables name their callable entry from the type list.
                if (variable is ExportedExecutableVariable)
                    _writer.WriteAttributeString(ATTR_CALLTYPE, ((ExportedExecutableVariable)variable).ExecutableSignature.InstanceBaseName);
                XmlExportWriter.WriteComments(_writer, variable.CommentsAndAttributes, _model);
                _writer.WriteEndElement();
            }

            public void Visit(NameSpaceVariableNode variableNode)
            {
                WriteLeaf(variableNode, null);
            }

            public void Visit(NameSpaceDirectAddressVariableNode directAddressVariableNode)
            {
                // Only direct-address nodes pass an address; every other leaf passes null, and
                // WriteLeaf then writes no direct address attribute.
                WriteLeaf(directAddressVariableNode, directAddressVariableNode.DirectAddress);
            }

            public void Visit(NameSpaceCallPropertyNode propertyNode)
            {
                WriteLeaf(propertyNode, null);
            }

            public void Visit(NameSpaceVariablePropertyNode propertyNode)
            {
                WriteLeaf(propertyNode, null);
            }
        }

        #endregion
    }
}
