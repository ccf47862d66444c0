/*
 * Plain holder for a model type key together with a category id, a category name and a
 * description, all as independently settable properties.
 */
using System;

namespace Lanrovel.Motion.Implementations.View.Entities
{
    public class ValidModeAttributes
    {
        #region Properties

        public String ModelTypeKey
        {
            get;
            set;
        }

        public Int32 CategoryId
        {
            get;
            set;
        }

        public String CategoryName
        {
            get;
            set;
        }

        public String Description
        {
            get;
            set;
        }
        #endregion
    }
}
