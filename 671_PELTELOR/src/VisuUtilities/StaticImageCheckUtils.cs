using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using System;

namespace VisuUtilities {
    /// <summary>
    /// Class for static helper methods for CheckForNonExistingImageIdWithEditorTypeImageWithDefaultValue
    /// </summary>
    internal class StaticImageCheckUtils
    {
        /// <summary>
        /// protected constructor in order to prevent compiler warnings
        /// </summary>
        protected StaticImageCheckUtils()
        {
        }

        /// <summary>
        /// Determines whether the warning should be added or not
        /// </summary>
        /// <param name="iProjectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="node"></param>
        /// <param name="searcher"></param>
        /// <returns>true if warnings should be added</returns>
        internal static bool ShouldAddWarning(int iProjectHandle, Guid objGuid, IBasicTypeNode node, IImagePoolSearcher searcher)
        {
            // use the "Value" value of the type node for detection
            string stImageId = (string)node.Value;

            // EditorType
            bool bIsEditorTypeImageWithDefaultValue = node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";

            // Check whether it is an ImageConstantOrVariable and extract the image id
            stImageId = AdjustImageIdIfImageConstantOrVariable(node, stImageId);

            // Nothing to do if there is no image id
            if (string.IsNullOrEmpty(stImageId))
                return false;

            // Special case: No warning if we have the image id "<default>"
            if (bIsEditorTypeImageWithDefaultValue && stImageId.Equals("<default>"))
                return false;

            // Search for the referenced image pool
            searcher.Initialize(iProjectHandle, objGuid, false);
            // Initialize runs first so the search is made for this project and object. A null
            // result means no pool matched the id, and that always yields a warning.
            var imagePoolObject = searcher.SearchForImagePool(stImageId);

            // By default, the warning should be added
            bool bWarningShouldBeAdded = true;

            // Returning true will trigger to add the warning.
            if (imagePoolObject == null)
                return true;

            // If the image pool is found, one have to check whether the special case of qualified enum access is being used
            // i.e. whether the image id is somepool.someengine.someimage or somepool.someimage
            bool bImagePoolNameOrPathMatches = true;

            // Split enumeration search path
            string[] stSplit = stImageId.Split(new[] { '.' });

            // The image pool search strategy checks for every possible scope for each image because
            // there will be at most one image in every scope of an image pool. That is why we do not check the
            // fully qualified search paths of the enumeration value.
            if (stSplit.Length == 2) {
                // Check if image pool name matches at least
                if (!imagePoolObject.MetaObject.Name.Equals(stSplit[0]))
                    bImagePoolNameOrPathMatches = false;
            }
            else if (stSplit.Length == 3) {
                // Check if image pool name and scope/engine name matches at least
                if (!imagePoolObject.MetaObject.Name.Equals(stSplit[1]))
                    bImagePoolNameOrPathMatches = false;
            }

            // Finally also check if the image is contained in the image pool
            int nIndex;
            // The last dotted segment is the image name. For "pool.img" the found pool must be
            // named "pool", and for "a.b.img" it must be named "b", the middle segment. With one
            // segment, or four or more, no name is compared and only the image lookup decides.
            if (bImagePoolNameOrPathMatches && imagePoolObject.ContainsID(stSplit[stSplit.Length - 1], out nIndex))
                bWarningShouldBeAdded = false;

            return bWarningShouldBeAdded;
        }

        /// <summary>
        /// Adjust the image id if the image id is defined with EditorType set to ImageConstantOrVariable.
        /// The image id then is defiend as string constant embedded within enclosing quotation marks.
        /// </summary>
        /// <param name="node">the IBasicTypeNode that is to check</param>
        /// <param name="stImageId">the current image id</param>
        /// <returns>a valid image id string</returns>
        private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, string stImageId)
        {
            if (node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable") {
                // A quoted constant such as 'logo' becomes logo. Trim strips every leading and
                // trailing quote, so ''logo'' also gives logo, and a lone ' trims to empty. An
                // unquoted value counts as a variable and becomes empty, so no warning is raised
                // for it.
                if (stImageId != null && stImageId.StartsWith("'") && stImageId.EndsWith("'"))
                    stImageId = stImageId.Trim('\'');
                else
                    stImageId = string.Empty;
            }
            return stImageId;
        }
    }
}
