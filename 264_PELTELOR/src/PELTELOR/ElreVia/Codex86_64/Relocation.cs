/*
 * Stores one code offset as a persistent object implementing IRelocation, serialized under the
 * name "Offset".
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Objects.ObjectMgmt;
using PELTELOR.ElreVia.Core.Objects.Querying;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Codex86_64
{
    [TypeGuid("{A166E73D-AEFC-42a1-8868-6D7EA1412C73}")]
    [StorageVersion("3.4.2.0")]
    public class Relocation : GenericObject2, IRelocation
    {
        /// <summary>
        /// Holds -1 until the int constructor or the setter assigns an offset.
        /// </summary>
        [DefaultSerialization("Offset")]
        [StorageVersion("3.4.2.0")]
        private int m_nOffset = -1;

        public Relocation()
        {
        }

        public Relocation(int nOffset)
        {
            m_nOffset = nOffset;
        }

        public int Offset { get { return m_nOffset; } set { m_nOffset = value; } }
        /// <summary>
        /// The copy is built from the offset alone.
        /// </summary>
        public virtual Relocation Duplicate()
        {
            return new Relocation(m_nOffset);
        }
    }
}
