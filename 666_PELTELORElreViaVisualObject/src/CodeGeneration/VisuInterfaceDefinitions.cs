namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// All method names of the IElem implementation.
    /// </summary>
    abstract class VisualElementMethods
    {
        /// <summary>
        /// INIT method name.
        /// </summary>
        public const string INIT = "Initialize";

        /// <summary>
        /// UPDATE method name.
        /// </summary>
        public const string UPDATE = "Update";

        /// <summary>
        /// GETUPDATERECTS method name.
        /// </summary>
        public const string GETUPDATERECTS = "GetUpdateRects";

        /// <summary>
        /// SETCLIENTDATA method name.
        /// </summary>
        public const string SETCLIENTDATA = "SetClientData";

        /// <summary>
        /// HANDLEINPUT method name.
        /// </summary>
        public const string HANDLEINPUT = "HandleInput";

        /// <summary>
        /// PAINT method name.
        /// </summary>
        public const string PAINT = "Paint";


        /// <summary>
        /// SETSTATICSTATE method name.
        /// </summary>
        public const string SETSTATICSTATE = "SetStaticState";

        /// <summary>
        /// CONTAINSPOINT method name.
        /// </summary>
        public const string CONTAINSPOINT = "ContainsPoint";

        /// <summary>
        /// DESTRUCT method name.
        /// </summary>
        public const string DESTRUCT = "Destruct";

        /// <summary>
        /// GETCLIENTDATA method name.
        /// </summary>
        public const string GETCLIENTDATA = "GetClientData";

        /// <summary>
        /// GETTEXTPROPERTIES method name.
        /// </summary>
        public const string GETTEXTPROPERTIES = "GetTextProperties";

        /// <summary>
        /// GETSURROUNDINGRECT method name.
        /// </summary>
        public const string GETSURROUNDINGRECT = "GetSurroundingRect";

        /// <summary>
        /// GETCLIENTSPECIFICDATA method name.
        /// </summary>
        public const string GETCLIENTSPECIFICDATA = "GetClientSpecificData";

        /// <summary>
        /// ELEMENTINFO method name.
        /// </summary>
        public const string ELEMENTINFO = "ElementInfo";

        /// <summary>
        /// GETTEXT method name.
        /// </summary>
        public const string GETTEXT = "GetText";

        /// <summary>
        /// GETTOOLTIP method name.
        /// </summary>
        public const string GETTOOLTIP = "GetTooltip";

        /// <summary>
        /// HASINPUTACCESS method name.
        /// </summary>
        public const string HASINPUTACCESS = "HasInputAccess";

        /// <summary>
        /// HASVISIBILITYACCESS method name.
        /// </summary>
        public const string HASVISIBILITYACCESS = "HasVisibilityAccess";

        /// <summary>
        /// GETLOCALUSERGROUP method name.
        /// </summary>
        public const string GETLOCALUSERGROUP = "GetLocalUsergroup";

        /// <summary>
        /// HASINPUTACCESSINTERN method name.
        /// </summary>
        public const string HASINPUTACCESSINTERN = "HasInputAccessIntern";

        /// <summary>
        /// HASVISIBILITYACCESSINTERN method name.
        /// </summary>
        public const string HASVISIBILITYACCESSINTERN = "HasVisibilityAccessIntern";
        /// <summary>
        /// Internal rather than public, unlike the other names in this class.
        /// </summary>
        internal const string ISANTIALIASINGINACTIVE = "IsAntialiasingInactive";

        protected VisualElementMethods() { }
    }

    /// <summary>
    /// All method names of the IVisualisation implementation.
    /// </summary>
    abstract class VisualisationMethods : VisualElementMethods
    {
        /// <summary>
        /// GETSIZE method name.
        /// </summary>
        public const string GETSIZE = "GetSize";

        /// <summary>
        /// GETTRANSLATOR method name.
        /// </summary>
        public const string GETTRANSLATOR = "GetTranslator";

        /// <summary>
        /// SETVISUFLAGSINTERNAL method name.
        /// </summary>
        public const string SETVISUFLAGSINTERNAL = "SetVisuFlagsInternal";

        /// <summary>
        /// GETNAMESPACE method name.
        /// </summary>
        public const string GETNAMESPACE = "GetNamespace";

        /// <summary>
        /// GETNAME method name.
        /// </summary>
        public const string GETNAME = "GetName";

        /// <summary>
        /// GETELEMENTARRAY method name.
        /// </summary>
        public const string GETELEMENTARRAY = "GetElementArray";

        /// <summary>
        /// GETELEMENTIDARRAY method name.
        /// </summary>
        public const string GETELEMENTIDARRAY = "GetElementIdArray";

        /// <summary>
        /// GETTABORDERIDARRAY method name.
        /// </summary>
        public const string GETTABORDERIDARRAY = "GetTabOrderIdArray";

        /// <summary>
        /// SETCONTAINERSIZE method name.
        /// </summary>
        public const string SETCONTAINERSIZE = "SetContainerSize";

        /// <summary>
        /// GETELEMENTNAME method name.
        /// </summary>
        public const string GETELEMENTNAME = "GetElementName";

        /// <summary>
        /// AREALLELEMENTSHIDDEN method name.
        /// </summary>
        public const string AREALLELEMENTSHIDDEN = "AreAllElementsHidden";

        /// <summary>
        /// GETCALLERNAMESPACE method name.
        /// </summary>
        public const string GETCALLERNAMESPACE = "GetCallerNamespace";

        protected VisualisationMethods() { }
    }

    /// <summary>
    /// All property names of the IVisualisation implementation.
    /// </summary>
    abstract class VisualisationProperties : VisualisationMethods
    {
        /// <summary>
        /// __getVisu property name.
        /// </summary>
        public const string VISU_GETTER_PROPERTY = "__getVisu";

        /// <summary>
        /// __getContainer property name.
        /// </summary>
        public const string CONTAINER_GETTER_PROPERTY = "__getContainer";

        protected VisualisationProperties() { }
    }

    /// <summary>
    /// All method names of the IVisualisationDialog implementation.
    /// </summary>
    abstract class VisualisationDialogMethods : VisualisationMethods
    {
        /// <summary>
        /// SETDIALOGINTERFACE_OLD method name.
        /// </summary>
        public const string SETDIALOGINTERFACE_OLD = "SetInterface";

        /// <summary>
        /// SETDIALOGINTERFACE method name.
        /// </summary>
        public const string SETDIALOGINTERFACE = "SetDialogInterface";

        /// <summary>
        /// GETDIALOGINTERFACE_OLD method name.
        /// </summary>
        public const string GETDIALOGINTERFACE_OLD = "GetInterface";

        /// <summary>
        /// GETDIALOGINTERFACE method name.
        /// </summary>
        public const string GETDIALOGINTERFACE = "GetDialogInterface";

        /// <summary>
        /// GETDIALOGINTERFACESIZE_OLD method name.
        /// </summary>
        public const string GETDIALOGINTERFACESIZE_OLD = "GetInterfaceSize";

        /// <summary>
        /// GETDIALOGINTERFACESIZE method name.
        /// </summary>
        public const string GETDIALOGINTERFACESIZE = "GetDialogInterfaceSize";

        /// <summary>
        /// GETINSTANCE method name.
        /// </summary>
        public const string GETINSTANCE = "GetInstance";

        /// <summary>
        /// GETRESULT method name.
        /// </summary>
        public const string GETRESULT = "GetResult";

        /// <summary>
        /// SETRESULT method name.
        /// </summary>
        public const string SETRESULT = "SetResult";

        protected VisualisationDialogMethods() { }
    }
}
