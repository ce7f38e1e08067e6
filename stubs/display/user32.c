/* Stand-in for the Windows display stack (user32's display functions), built as libuser32.so,
 * which Mono finds for DllImport("user32.dll").
 * The displays, their device ids, current/registry modes and mode lists come from the data file
 * named by DISPLAY_DATA, else display.dat beside this library. The state they change is kept in
 * memory; it is read again from the file whenever the file is written. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct {
    int cb;
    char DeviceName[32], DeviceString[128];
    int StateFlags;
    char DeviceID[128], DeviceKey[128];
} DISPLAY_DEVICEA;

typedef struct {
    char dmDeviceName[32];
    short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    int dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
    short dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    short dmLogPixels;
    int dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    int dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODEA;

#define ATTACHED 0x1
#define PRIMARY 0x4
#define CDS_UPDATEREGISTRY 0x1
#define CDS_TEST 0x2
#define CDS_SET_PRIMARY 0x10
#define CDS_NORESET 0x10000000
#define DM_POSITION 0x20
#define DM_DISPLAYORIENTATION 0x80
#define DM_BITSPERPEL 0x40000
#define DM_PELSWIDTH 0x80000
#define DM_PELSHEIGHT 0x100000
#define DM_DISPLAYFLAGS 0x200000
#define DM_DISPLAYFREQUENCY 0x400000
#define DM_ALL (DM_POSITION | DM_DISPLAYORIENTATION | DM_BITSPERPEL | DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFLAGS | DM_DISPLAYFREQUENCY)
#define MAXDEV 16
#define MAXMODE 64

typedef struct { int w, h, bpp, hz, x, y, orient, flags; } Mode;

typedef struct {
    DISPLAY_DEVICEA dev;
    Mode cur, reg, pend;
    int pending, pendPrimary, nmodes;
    Mode modes[MAXMODE];
} Display;

static Display displays[MAXDEV];
static int ndisplays, nmetrics, metrics[32][2];
static struct timespec loaded;

static const char *datafile(void)
{
    static char path[4096];
    Dl_info info;
    char *slash;
    if (getenv("DISPLAY_DATA")) return getenv("DISPLAY_DATA");
    if (!path[0] && dladdr((void *)datafile, &info) && info.dli_fname) {
        snprintf(path, sizeof path - 16, "%s", info.dli_fname);
        slash = strrchr(path, '/');
        strcpy(slash ? slash + 1 : path, "display.dat");
    }
    return path;
}

#include "split.h"

static void load(void)
{
    struct stat st;
    char line[1024], *f[8];
    FILE *file;
    Display *d = NULL;
    if (stat(datafile(), &st) != 0 || (st.st_mtim.tv_sec == loaded.tv_sec && st.st_mtim.tv_nsec == loaded.tv_nsec)) return;
    if (!(file = fopen(datafile(), "r"))) return;
    loaded = st.st_mtim;
    memset(displays, 0, sizeof displays);
    ndisplays = nmetrics = 0;
    while (fgets(line, sizeof line, file)) {
        int n = split(line, f, 8);
        if (!strcmp(f[0], "device") && n >= 6 && ndisplays < MAXDEV) {
            d = &displays[ndisplays++];
            d->dev.cb = sizeof d->dev;
            snprintf(d->dev.DeviceName, 32, "%s", f[1]);
            snprintf(d->dev.DeviceString, 128, "%s", f[2]);
            d->dev.StateFlags = (int)strtol(f[3], NULL, 0);
            snprintf(d->dev.DeviceID, 128, "%s", f[4]);
            snprintf(d->dev.DeviceKey, 128, "%s", f[5]);
        } else if (d && (!strcmp(f[0], "current") || !strcmp(f[0], "registry")) && n >= 8) {
            Mode m = { atoi(f[1]), atoi(f[2]), atoi(f[3]), atoi(f[4]), atoi(f[5]), atoi(f[6]), atoi(f[7]), 0 };
            if (f[0][0] == 'c') d->cur = m;
            d->reg = m;
        } else if (d && !strcmp(f[0], "mode") && n >= 5 && d->nmodes < MAXMODE) {
            Mode m = { atoi(f[1]), atoi(f[2]), atoi(f[3]), atoi(f[4]), 0, 0, 0, 0 };
            d->modes[d->nmodes++] = m;
        } else if (!strcmp(f[0], "metric") && n >= 3 && nmetrics < 32) {
            metrics[nmetrics][0] = atoi(f[1]);
            metrics[nmetrics++][1] = atoi(f[2]);
        }
    }
    fclose(file);
}

/* The named display, or the primary one for a null name. */
static Display *find(const char *name)
{
    load();
    for (int i = 0; i < ndisplays; i++)
        if (name ? !strcmp(displays[i].dev.DeviceName, name) : (displays[i].dev.StateFlags & PRIMARY) != 0)
            return &displays[i];
    return NULL;
}

static void tomode(const Mode *m, DEVMODEA *dm, int fields)
{
    dm->dmFields = fields;
    dm->dmPelsWidth = m->w;
    dm->dmPelsHeight = m->h;
    dm->dmBitsPerPel = m->bpp;
    dm->dmDisplayFrequency = m->hz;
    dm->dmPositionX = m->x;
    dm->dmPositionY = m->y;
    dm->dmDisplayOrientation = m->orient;
    dm->dmDisplayFlags = m->flags;
}

/* A listed mode, compared in the unrotated frame; 0x0 detaches and is valid too. */
static int valid(Display *d, const Mode *m)
{
    int w = m->orient & 1 ? m->h : m->w, h = m->orient & 1 ? m->w : m->h;
    if (m->w == 0 && m->h == 0) return 1;
    for (int i = 0; i < d->nmodes; i++)
        if (d->modes[i].w == w && d->modes[i].h == h && d->modes[i].bpp == m->bpp && d->modes[i].hz == m->hz)
            return 1;
    return 0;
}

static void apply(Display *d, const Mode *m)
{
    d->cur = *m;
    if (m->w == 0 && m->h == 0) d->dev.StateFlags &= ~(ATTACHED | PRIMARY);
    else d->dev.StateFlags |= ATTACHED;
}

int EnumDisplayDevicesA(const char *device, int devNum, DISPLAY_DEVICEA *dd, int flags)
{
    load();
    if (device || devNum < 0 || devNum >= ndisplays) return 0;
    *dd = displays[devNum].dev;
    return 1;
}

int EnumDisplaySettingsExA(const char *name, int modeNum, DEVMODEA *dm, int flags)
{
    Display *d = find(name);
    int rotated = (flags & 4) != 0, orient, i;
    Mode m;
    if (!d) return 0;
    if (modeNum == -1) {
        if (!(d->dev.StateFlags & ATTACHED)) return 0;
        tomode(&d->cur, dm, DM_ALL);
        return 1;
    }
    if (modeNum == -2) {
        tomode(&d->reg, dm, d->reg.w ? DM_ALL : 0);
        return d->reg.w != 0;
    }
    i = rotated ? modeNum / 4 : modeNum;
    if (modeNum < 0 || i >= d->nmodes) return 0;
    orient = rotated ? modeNum % 4 : (d->dev.StateFlags & ATTACHED ? d->cur.orient : 0);
    m = d->modes[i];
    m.orient = orient;
    if (orient & 1) { m.w = d->modes[i].h; m.h = d->modes[i].w; }
    tomode(&m, dm, DM_ALL & ~DM_POSITION);
    return 1;
}

int EnumDisplaySettingsA(const char *name, int modeNum, DEVMODEA *dm)
{
    return EnumDisplaySettingsExA(name, modeNum, dm, 0);
}

int ChangeDisplaySettingsExA(const char *name, DEVMODEA *dm, void *hwnd, int flags, void *lParam)
{
    Display *d;
    Mode m;
    if (!name && !dm) {
        /* Commits everything staged with CDS_NORESET. */
        load();
        for (int i = 0; i < ndisplays; i++)
            if (displays[i].pendPrimary)
                for (int j = 0; j < ndisplays; j++)
                    displays[j].dev.StateFlags = (displays[j].dev.StateFlags & ~PRIMARY) | (i == j ? PRIMARY : 0);
        for (int i = 0; i < ndisplays; i++) {
            if (displays[i].pending) apply(&displays[i], &displays[i].pend);
            displays[i].pending = displays[i].pendPrimary = 0;
        }
        return 0;
    }
    if (!(d = find(name)) || !dm) return -1;
    m = d->pending ? d->pend : (d->dev.StateFlags & ATTACHED ? d->cur : d->reg);
    if (dm->dmFields & DM_PELSWIDTH) m.w = dm->dmPelsWidth;
    if (dm->dmFields & DM_PELSHEIGHT) m.h = dm->dmPelsHeight;
    if (dm->dmFields & DM_BITSPERPEL) m.bpp = dm->dmBitsPerPel;
    if (dm->dmFields & DM_DISPLAYFREQUENCY) m.hz = dm->dmDisplayFrequency;
    if (dm->dmFields & DM_POSITION) { m.x = dm->dmPositionX; m.y = dm->dmPositionY; }
    if (dm->dmFields & DM_DISPLAYORIENTATION) m.orient = dm->dmDisplayOrientation;
    if (dm->dmFields & DM_DISPLAYFLAGS) m.flags = dm->dmDisplayFlags;
    if (!valid(d, &m)) return -2;
    if (flags & CDS_TEST) return 0;
    if (flags & CDS_UPDATEREGISTRY) d->reg = m;
    if (flags & CDS_NORESET) {
        d->pend = m;
        d->pending = 1;
        d->pendPrimary |= (flags & CDS_SET_PRIMARY) != 0;
    } else {
        apply(d, &m);
        d->pending = 0;
    }
    return 0;
}

int GetSystemMetrics(int index)
{
    load();
    for (int i = 0; i < nmetrics; i++)
        if (metrics[i][0] == index) return metrics[i][1];
    return 0;
}
