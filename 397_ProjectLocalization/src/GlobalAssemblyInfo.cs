using System.Security;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

[assembly: ReleasedAssembly]
