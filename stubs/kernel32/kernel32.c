/* Stand-in for the Windows library kernel32 (not on this machine): the drive type of a path's root,
   told from the file system that holds it. Built with gcc as libkernel32.so by kernel32.targets. */
#include <sys/vfs.h>

#define DRIVE_NO_ROOT_DIR 1u
#define DRIVE_REMOTE 4u
#define DRIVE_FIXED 3u
#define DRIVE_RAMDISK 6u

unsigned int GetDriveType(const char *rootPathName)
{
    struct statfs fs;
    if (rootPathName == 0 || statfs(rootPathName, &fs) != 0)
        return DRIVE_NO_ROOT_DIR;
    switch ((unsigned int)fs.f_type)
    {
    case 0x6969u:     /* NFS */
    case 0x517Bu:     /* SMB */
    case 0xFF534D42u: /* CIFS */
    case 0xFE534D42u: /* SMB2 */
        return DRIVE_REMOTE;
    case 0x01021994u: /* tmpfs */
    case 0x858458F6u: /* ramfs */
        return DRIVE_RAMDISK;
    default:
        return DRIVE_FIXED;
    }
}
