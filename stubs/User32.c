/*
 * Stand-in for the Windows User32.dll, built into libUser32.so beside Raltato.exe, which is where
 * Mono looks for DllImport("User32.dll"). Only the entry point that the program calls is here:
 * GetLastInputInfo, used by clsWin32.GetIdleTime.
 *
 * The time of the last input is the X server's own idle figure (MIT-SCREEN-SAVER extension,
 * libXss, loaded at run time) taken from the tick clock of Mono's Environment.TickCount, which is
 * CLOCK_MONOTONIC_COARSE: a stamp from a finer clock can be a few milliseconds ahead of TickCount,
 * and the unsigned subtraction in GetIdleTime would then wrap. Without a display or libXss the
 * last input is "now", so the user never counts as idle.
 */
#include <stdint.h>
#include <stdlib.h>
#include <time.h>
#include <dlfcn.h>

typedef struct
{
    uint32_t cbSize;
    uint32_t dwTime;
} LASTINPUTINFO;

typedef struct
{
    unsigned long window;
    int state;
    int kind;
    unsigned long til_or_since;
    unsigned long idle;
    unsigned long eventMask;
} XScreenSaverInfo;

static uint32_t TickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC_COARSE, &ts);
    return (uint32_t)((uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u);
}

/* Milliseconds since the last keyboard or mouse input on the display, or 0 when unknown. */
static unsigned long IdleMilliseconds(void)
{
    static void *x11 = NULL, *xss = NULL, *display = NULL;
    static XScreenSaverInfo *info = NULL;
    static void *(*openDisplay)(const char *);
    static unsigned long (*defaultRoot)(void *);
    static int (*queryInfo)(void *, unsigned long, XScreenSaverInfo *);
    static int tried = 0;

    if (!tried)
    {
        tried = 1;
        x11 = dlopen("libX11.so.6", RTLD_LAZY);
        xss = dlopen("libXss.so.1", RTLD_LAZY);
        if (x11 == NULL || xss == NULL || getenv("DISPLAY") == NULL)
            return 0;
        openDisplay = (void *(*)(const char *))dlsym(x11, "XOpenDisplay");
        defaultRoot = (unsigned long (*)(void *))dlsym(x11, "XDefaultRootWindow");
        queryInfo = (int (*)(void *, unsigned long, XScreenSaverInfo *))dlsym(xss, "XScreenSaverQueryInfo");
        XScreenSaverInfo *(*allocInfo)(void) = (XScreenSaverInfo *(*)(void))dlsym(xss, "XScreenSaverAllocInfo");
        if (openDisplay == NULL || defaultRoot == NULL || queryInfo == NULL || allocInfo == NULL)
            return 0;
        display = openDisplay(NULL);
        info = allocInfo();
    }
    if (display == NULL || info == NULL || queryInfo(display, defaultRoot(display), info) == 0)
        return 0;
    return info->idle;
}

int GetLastInputInfo(LASTINPUTINFO *plii)
{
    if (plii == NULL)
        return 0;
    plii->dwTime = TickCount() - (uint32_t)IdleMilliseconds();
    return 1;
}
