using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.POUObject
{
}
