/*
 * Holds a name given at construction and exposes it read-only through IAttribute's Name property.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Safety
{
    class LMAttributeSafety : IAttribute
    {
        private string _name;

        /// <summary>
        /// The name is stored as passed, without a null check.
        /// </summary>
        public LMAttributeSafety (string name)
        {
            _name = name;
        }

        #region IAttribute Members

        public string Name
        {
            get { return _name; }
        }
        #endregion
    }
}
