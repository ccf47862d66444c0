using System;

using _3S.ElreVia.Safety;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Interface for the CodeReader takes the result of the safety runtime and transforms it into objects.
    /// </summary>
    public interface ISafetyCodeReader
    {
        /// <summary>
        /// Read the code, which is a result of the safety runtime code generator.
        /// </summary>
        /// <param name="code">code who should be read.</param>
        /// <exception cref="ArgumentException">ArgumentException</exception>
        void ReadCode(byte[] code);

        /// <summary>
        /// Gets the object meta info, which was decoded in the method <see cref="ReadCode"/>.
        /// </summary>
        /// <value>Object meta info.</value>
        IObjectMetaInfo ObjectIdent { get; }
    }
}
