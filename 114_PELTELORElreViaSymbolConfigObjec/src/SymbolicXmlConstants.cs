/*
 * Holds the element names, attribute names and file extensions of the symbol configuration XML as
 * public constants, so that code writing and reading the format shares one spelling. The
 * indentation and the paired tag comments mirror the element nesting: a header with version,
 * object and project information, then a type list, then a node list whose nodes carry comments
 * and attributes. The members are const, so assemblies that use them compile the values in, and
 * changing a string means rebuilding those assemblies too.
 */
using System;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.LanguageModel;


    /// <summary>
    /// Purpose: Central location for XML definitions, should be in a stand alone library for third party import.
    /// </summary>
    public static class SymbolicXmlConstants
    {
        /// <summary>
        /// Root element name; the three attributes below it carry the XML namespace and XML Schema
        /// instance declarations, xsi being the usual prefix of the schema instance namespace that
        /// defines schemaLocation.
        /// </summary>
        public const string TAG_SYMBOLCONFIGURATION = "Symbolconfiguration";
        public const string ATTR_SCHEMA_XMLNS = "xmlns";
        public const string ATTR_SCHEMA_XMLXSI = "xsi";
        public const string ATTR_SCHEMA_XMLLOCATION = "schemaLocation";

        //<Header>
        public const string TAG_HEADER = "Header";
            public const string TAG_HEADER_VERSION = "Version";
            public const string TAG_HEADER_SYMBOLCONFIGOBJECT = "SymbolConfigObject";
                /// <summary>
                /// Attributes of the SymbolConfigObject element inside the header, all spelled in
                /// lowercase.
                /// </summary>
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_VERSION = "version";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_RUNTIMEID = "runtimeid";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_LIBVERSION = "libversion";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_COMPILER = "compiler";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_LMM = "lmm";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_PROFILE = "profile";
                public const string ATTR_HEADER_SYMBOLCONFIGOBJECT_SETTINGS = "settings"; 
            
            /// <summary>
            /// Attributes of ProjectInfo identify the project, device and application, and carry
            /// data and code guid values.
            /// </summary>
            public const string TAG_HEADER_PROJECTINFO = "ProjectInfo";
                public const string ATTR_HEADER_PROJECTINFO_NAME ="name";
                public const string ATTR_HEADER_PROJECTINFO_DEVICENAME = "devicename";
                public const string ATTR_HEADER_PROJECTINFO_APPNAME = "appname";
                public const string ATTR_HEADER_PROJECTINFO_DATAGUID = "dataguid";
                public const string ATTR_HEADER_PROJECTINFO_CODEGUID = "codeguid";
        //</Header>


        //<TypeList>
        public const string TAG_TYPE_LIST = "TypeList";
            //<Type>
            public const string TAG_TYPE_SIMPLE = "TypeSimple";
            /// <summary>
            /// Type elements listed under TypeList next to TypeSimple, one element name for each
            /// kind of type.
            /// </summary>
            public const string TAG_TYPE_USERDEF = "TypeUserDef";
            public const string TAG_TYPE_ARRAY = "TypeArray";
            public const string TAG_TYPE_REFERENCE = "TypeReference";
            public const string TAG_TYPE_CALLABLE = "TypeCallable";

                //As ATTRIBUTE
                    public const string ATTR_TYPE_NAME = "name";
                    /// <summary>
                    /// Attributes shared by the type elements; "name" here has the same value as
                    /// the ProjectInfo and Node name attributes, so a reader must know the
                    /// enclosing element before it can interpret an attribute.
                    /// </summary>
                    public const string ATTR_TYPE_SIZE = "size";
                    public const string ATTR_TYPE_NATIVESIZE = "nativesize";
                    public const string ATTR_TYPE_POUCLASS = "pouclass";
                    public const string ATTR_TYPE_SWAPSIZE = "swapsize";
                    public const string ATTR_TYPE_CLASS = "typeclass";
                    public const string ATTR_TYPE_IECNAME = "iecname";
                    public const string ATTR_TYPE_COMPILEROFFSET = "compileroffset";
                    public const string ATTR_TYPE_BITOFFSET = "bitoffset";
                    public const string ATTR_TYPE_BYTE_OFFSET = "byteoffset";
                    public const string ATTR_TYPE_VAR_TYPE = "vartype";
                    public const string ATTR_TYPE_BASETYPE = "basetype";
                    public const string ATTR_TYPE_CONTAININGTYPE = "containingtype";
                    public const string ATTR_TYPE_CONTAININGBASE = "containingbase";
                    public const string ATTR_TYPE_ALIASED_TYPE = "aliasedtype";
                    public const string ATTR_TYPE_ALIASED_IECNAME = "aliasediecname";
                
                
                
                /// <summary>
                /// Child elements of types: members of user-defined types, elements of callable
                /// types, and array dimensions, which take the minrange and maxrange attributes
                /// below them.
                /// </summary>
                public const string TAG_TYPE_USERDEF_ELEMENT = "UserDefElement";
                public const string TAG_TYPE_CALLABLE_ELEMENT = "CallableElement";
                public const string TAG_TYPE_ARRAYDIM = "ArrayDim";
                    public const string ATTR_TYPE_ARRAYDIM_MINRANGE = "minrange";
                    public const string ATTR_TYPE_ARRAYDIM_MAXRANGE = "maxrange";

                    public const string ATTR_TYPE_INHERITED_FROM = "inherited_from";
                    public const string ATTR_TYPE_UNDERLYINGTYPE = "underlyingtype";
            /// <summary>
            /// The subrange border attributes sit at type level rather than under ArrayDim.
            /// </summary>
            public const string ATTR_TYPE_SUBRANGE_LOWER = "lowerborder";
            public const string ATTR_TYPE_SUBRANGE_UPPER = "upperborder";
        //</TypeList>

        //<NodeList>
        public const string TAG_NODE_LIST = "NodeList";
            
            /// <summary>
            /// Each Node in the NodeList may hold Comment children, whose type attribute takes one
            /// of the two values below.
            /// </summary>
            public const string TAG_NODE = "Node";

                //<Comment Type = "NormalComment">
                public const string TAG_NODE_COMMENT = "Comment";
                    /// <summary>
                    /// The comment type attribute has the same string value as ATTR_TYPE on nodes,
                    /// so code that matches on the value alone treats both the same.
                    /// </summary>
                    public const string ATTR_COMMENT_TYPE           = "type";
                    public const string VALUE_COMMENTTYPE_NORMAL    = "NormalComment";
                    public const string VALUE_COMMENTTYPE_DOCU      = "DocumentationComment";
                //</Comment>

                //<Attributes>
                public const string TAG_NODE_ATTRIBUTE = "Attribute";
                    /// <summary>
                    /// Node attributes, all in lowercase; several of these strings also occur among
                    /// the type attributes above.
                    /// </summary>
                    public const string ATTR_NODE_NAME             = "name";
                    public const string ATTR_NODE_ACCESS           = "access";
                    public const string ATTR_NODE_AREA             = "area";
                    public const string ATTR_NODE_OFFSET           = "offset";
                    public const string ATTR_NODE_DIRECTADDRESS    = "directaddress";
                    public const string ATTR_NODE_FLAGS            = "nodeflags";
                    public const string ATTR_NODE_PROPERTYTYPE      = "propertytype";
                    public const string ATTR_TYPE                  = "type";
                    public const string ATTR_REFERENCETYPE          = "referencetype";
                    public const string ATTR_CALLTYPE               = "calltype";
                //</Attributes>
        //</NodeList>

        public const string XML_FILE_EXTENSION = ".xml";

        /// <summary>
        /// This value ends with XML_FILE_EXTENSION, so an EndsWith test for ".xml" also matches
        /// boot files; to tell the two apart, test for ".boot.xml" first.
        /// </summary>
        public const string XML_FILE_BOOT_EXTENSION = ".boot.xml";

    }

}
