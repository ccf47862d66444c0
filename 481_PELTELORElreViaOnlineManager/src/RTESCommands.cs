/*
 * Tags for reading the application list, with and without states, and for registering a boot
 * application.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum ReadApplicationListTags : uint
    {
        Request = 1,
        WithInfo = 6,
        Reply = 129,
        StartIndex = 2,
        Name = 3,
        /// <summary>
        /// Error shares 1 with Request, so the value alone does not say which name is meant.
        /// </summary>
        Error = 1
    }

    internal enum ReadApplicationListWithStatesTags : uint
    {
        Request = 1,
        Reply = 129,
        StateAndName = 4
    }

    internal enum RegisterBootApplicationTags : uint
    {
        Description = 129,
        AppName = 16,
        Result = 1
    };
}
