/* Stand-in for Windows' Newdev.dll (UpdateDriverForPlugAndPlayDevices), the driver install call
   of 011 UpdatePL2303Driver, mapped for Mono by a dllmap in UpdatePL2303Driver.exe.config.
   The device present is named by the environment variable NEWDEV_PRESENT_HWID (none when unset).
   Mono reads errno as the last error of a SetLastError=true call. */
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 0x2
#define ERROR_NO_SUCH_DEVINST ((int)0xE000020B)

int UpdateDriverForPlugAndPlayDevices(void *hwndParent, const char *HardwareId,
                                      const char *FullInfPath, unsigned int InstallFlags,
                                      int *NeedReboot)
{
    const char *present = getenv("NEWDEV_PRESENT_HWID");
    char *path = strdup(FullInfPath);
    int found;

    if (NeedReboot)
        *NeedReboot = 0;
    /* native code does not see MONO_IOMAP: turn the Windows separators into Unix ones */
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    found = access(path, R_OK) == 0;
    free(path);
    if (!found) {
        errno = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    /* hardware ids compare without regard to case, as on Windows */
    if (!present || strcasecmp(present, HardwareId) != 0) {
        errno = ERROR_NO_SUCH_DEVINST;
        return 0;
    }
    return 1;
}
