/*
 * Boot-application load tags; 129, 16 and 1 are the same numbers as RegisterBootApplicationTags.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum LoadBootApplicationTags : uint
    {
        Description = 129,
        AppName = 16,      
        Result = 1
    };
}
