using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.PropertyObject
{
}
