using System;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides utility methods for exception validation.
    /// </summary>
    public static class ExceptionUtil
    {
        #region Methods

        /// <summary>
        ///     Ensures the specified object is not <c>null</c>.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="paramName">The name of the parameter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="obj" /> is <c>null</c>.</exception>
        public static void VerifyNotNull(Object obj, String paramName)
        {
            // Throws with the caller-supplied parameter name, so the exception names the caller's
            // argument.
            if (obj == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        #endregion
    }
}
