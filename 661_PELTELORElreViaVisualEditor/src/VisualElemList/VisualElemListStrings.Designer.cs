// The column titles of the element list (VisualElemListModel): no part held this resource class or its .resx;
// written from its callers, the texts from the names.
namespace PELTELOR.ElreVia.VisualEditor.VisualElemList {

    internal class VisualElemListStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.VisualEditor.VisualElemList.VisualElemListStrings", typeof(VisualElemListStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ElementType {
            get {
                return ResourceManager.GetString("ElementType", resourceCulture);
            }
        }

        internal static string ElementPositionX {
            get {
                return ResourceManager.GetString("ElementPositionX", resourceCulture);
            }
        }

        internal static string ElementPositionY {
            get {
                return ResourceManager.GetString("ElementPositionY", resourceCulture);
            }
        }

        internal static string ElementPositionWidth {
            get {
                return ResourceManager.GetString("ElementPositionWidth", resourceCulture);
            }
        }

        internal static string ElementPositionHeight {
            get {
                return ResourceManager.GetString("ElementPositionHeight", resourceCulture);
            }
        }

        internal static string ElementId {
            get {
                return ResourceManager.GetString("ElementId", resourceCulture);
            }
        }

        internal static string ElementName {
            get {
                return ResourceManager.GetString("ElementName", resourceCulture);
            }
        }

        internal static string ElementAccessRights {
            get {
                return ResourceManager.GetString("ElementAccessRights", resourceCulture);
            }
        }

        internal static string ElementTabOrder {
            get {
                return ResourceManager.GetString("ElementTabOrder", resourceCulture);
            }
        }
    }
}
