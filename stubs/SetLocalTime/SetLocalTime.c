/* Stand-in for Windows kernel32 SetLocalTime under Mono (stubs/SetLocalTime). The adaptor applies
 * the middleware server's time with it (XAdaptorPC.WaitSyncTimeServer(true), COMMON.SetLocalTime);
 * ObroLor.Net.XAdaptor.dll.config maps that one call here. It prints the time it is given and
 * reports success; the machine's clock is left as it is. Built by scripts/env.sh with cc. */
#include <stdio.h>

typedef struct
{
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *st)
{
    printf("SetLocalTime %04u-%02u-%02u %02u:%02u:%02u.%03u (stand-in: clock not changed)\n",
           st->wYear, st->wMonth, st->wDay, st->wHour, st->wMinute, st->wSecond, st->wMilliseconds);
    fflush(stdout);
    return 1;
}
