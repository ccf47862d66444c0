using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Utilities
{
    /// <summary>A path of names, written with dots between them (e.g. "Device.Module").</summary>
    public class DPath
    {
        private readonly string[] _components;

        public DPath(IEnumerable<string> components)
        {
            _components = components.ToArray();
        }

        /// <summary>
        /// The components from nStart on, each followed by a dot, so that a name below them can be
        /// appended: "Dev.Sub" from 1 gives "Sub.", from 2 gives "".
        /// </summary>
        public static string SubPath(DPath path, int nStart)
        {
            return string.Concat(path._components.Skip(nStart).Select(stComponent => stComponent + "."));
        }

        public override string ToString()
        {
            return string.Join(".", _components);
        }
    }
}
