/*
 * Decides whether an image reference stored in a node should produce a warning. ShouldAddWarning
 * reads the node's string value and, for the constant-or-variable editor type, keeps only quoted
 * literals. Empty values and the "<default>" placeholder are skipped. The searcher then locates an
 * image pool; if no pool is found, or the pool name does not match the reference's qualifier, or
 * the ID is missing, the result is true.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;

namespace VisuUtilities
{
    internal class StaticImageCheckUtils
    {
        protected StaticImageCheckUtils() { } // so that no instances can be made

        internal static bool ShouldAddWarning(int iProjectHandle, Guid objGuid, IBasicTypeNode node, PELTELOR.ElreVia.ImagePool.IImagePoolSearcher searcher)
        {
            string stImage = (string)node.Value;
            bool bIsImageWithDefault = node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue";
            // For ImageConstantOrVariable, an unquoted value (a variable) becomes empty and so
            // never warns.
            stImage = AdjustImageIdIfImageConstantOrVariable(node, stImage);

            if (string.IsNullOrEmpty(stImage))
                return false;

            if (bIsImageWithDefault && stImage.Equals("<default>"))
                return false;

            searcher.Initialize(iProjectHandle, objGuid, false);
            PELTELOR.ElreVia.ImagePool.IImagePoolObject imagePool = searcher.SearchForImagePool(stImage);

            bool bShouldAddWarning = true;

            //im application Object oder im Lib nicht gefunden
            if(imagePool == null)
                return true;

            bool bGoOn = true;

            // "Pool.Img" must match the pool name at names[0], and "X.Pool.Img" at names[1]. Other
            // part counts skip the name check, and the last part is always the ID.
            string [] names = stImage.Split('.');
            switch(names.Length)
            {
                case 2:
                    if(!imagePool.MetaObject.Name.Equals(names[0]))
                        bGoOn = false;
                    break;
                case 3:
                    if(!imagePool.MetaObject.Name.Equals(names[1]))
                        bGoOn = false;
                    break;
            }

            int i;
            // The warning is suppressed only when the name check passed and the pool contains the
            // ID.
            if(bGoOn && imagePool.ContainsID(names[names.Length - 1], out i))
                bShouldAddWarning = false;

            return bShouldAddWarning;
        }

        private static string AdjustImageIdIfImageConstantOrVariable(IBasicTypeNode node, string stImageId)
        {
            if(node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
            {
                if(stImageId.StartsWith("'") && stImageId.EndsWith("'"))
                {
                    // Trim removes every leading and trailing quote, not just one on each side.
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
