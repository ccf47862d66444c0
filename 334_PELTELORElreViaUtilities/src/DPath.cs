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

        public int NumComponents
        {
            get { return _components.Length; }
        }

        public string this[int nIndex]
        {
            get { return _components[nIndex]; }
        }

        /// <summary>The components from nStart on: "Dev.Sub" from 1 gives "Sub", from 2 the empty path.</summary>
        public static DPath SubPath(DPath path, int nStart)
        {
            return new DPath(path._components.Skip(nStart));
        }

        /// <summary>
        /// A name below the path: the components, each followed by a dot, then the name; the empty
        /// path with "P" gives "P".
        /// </summary>
        public static string operator +(DPath path, string stName)
        {
            return string.Concat(path._components.Select(stComponent => stComponent + ".")) + stName;
        }

        public override string ToString()
        {
            return string.Join(".", _components);
        }

        /// <summary>The components joined by the separator ("A.B" with ".").</summary>
        public string ToString(string stSeparator)
        {
            return string.Join(stSeparator, _components);
        }
    }
}
