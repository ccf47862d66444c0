using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using System;

namespace VisuUtilities
{
    /// <summary>
    /// Image check utilities.
    /// </summary>
    internal class StaticImageCheckUtils
    {
        /// <summary>
        /// Protected constructor; the class only provides static helpers.
        /// </summary>
        protected StaticImageCheckUtils()
        {
        }

        /// <summary>
        /// Decides if a warning should be added for the image referenced by <paramref name="node"/>
        /// </summary>
        /// <param name="iProjectHandle">Handle to project.</param>
        /// <param name="objGuid">Guid of object.</param>
        /// <param name="node"><see cref="IBasicTypeNode"/> to be checked.</param>
        /// <param name="searcher"><see cref="IImagePoolSearcher"/> for verification.</param>
        /// <returns><c>True</c> if it should warn; otherwise <c>false</c></returns>
        internal static bool ShouldAddWarning(int iProjectHandle, Guid objGuid, IBasicTypeNode node, IImagePoolSearcher searcher)
        {
            // This cast requires node.Value to be a string or null. Any other value type throws
            // InvalidCastException.
            string imageId = (string)node.Value;

            // The EditorType is read before the id is adjusted, because the check for the default
            // value applies to the adjusted id.
            bool isImageWithDefaultValue = node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";
            imageId = AdjustImageIdIfImageConstantOrVariable(node, imageId);

            // An empty id gets no warning. This covers an unset image as well as a variable
            // reference that was cleared by AdjustImageIdIfImageConstantOrVariable.
            if (string.IsNullOrEmpty(imageId))
            {
                return false;
            }

            if (isImageWithDefaultValue && imageId.Equals("<default>"))
            {
                return false;
            }

            // The searcher is initialised for this project and object before every search, so one
            // searcher instance can be reused across nodes.
            searcher.Initialize(iProjectHandle, objGuid, false);
            var imagePoolObject = searcher.SearchForImagePool(imageId);

            var shouldAddWarning = true;

            // An id that matches no image pool always gets a warning.
            if (imagePoolObject == null)
            {
                return true;
            }

            var isPartOfImagePool = true;
            // A two-part id is taken as pool.image and a three-part id as x.pool.image. The pool
            // part must equal the found pool's name, compared case-sensitively. An id with one
            // part, or more than three, skips the name check.
            string[] idParts = imageId.Split('.');
            if (idParts.Length == 2)
            {
                if (!imagePoolObject.MetaObject.Name.Equals(idParts[0]))
                {
                    isPartOfImagePool = false;
                }
            }
            else if (idParts.Length == 3)
            {
                if (!imagePoolObject.MetaObject.Name.Equals(idParts[1]))
                {
                    isPartOfImagePool = false;
                }
            }

            if (isPartOfImagePool)
            {
                int tmp;
                // The last dot-separated part is the image name. For example, a.Pool.Img is looked
                // up as Img in Pool.
                if (imagePoolObject.ContainsID(idParts[idParts.Length - 1], out tmp))
                {
                    shouldAddWarning = false;
                }
            }

            return shouldAddWarning;
        }

        /// <summary>
        /// Adjusts image id because image constant or variable
        /// </summary>
        /// <param name="node"><see cref="IBasicTypeNode"/></param>
        /// <param name="stImageId">Image Id</param>
        /// <returns>Adjusted image id</returns>
        private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, string stImageId)
        {
            // For this editor type, only a value in single quotes is a constant image id. Anything
            // else is a variable, and it is returned empty so that no check is done.
            if (node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
            {
                if (stImageId.StartsWith("'") && stImageId.EndsWith("'"))
                {
                    // Trim removes every leading and trailing quote. For example, ''Img'' becomes
                    // Img.
                    stImageId = stImageId.Trim('\'');
                }
                else
                {
                    stImageId = string.Empty;
                }
            }

            return stImageId;
        }
    }
}
