using System.Security;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

[assembly: ReleasedAssembly]
