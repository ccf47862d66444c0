/*
 * Carries one image entry's Path and Index, both kept as the strings read from the source.
 */
using System;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    public class ImageListImage
    {
        #region Properties

        public String Path
        {
            get;
            set;
        }

        public string Index
        {
            get;
            set;
        }
        #endregion
    }
}
