/* Stand-in for the display driver reached through gdi32 (CreateDCW, DeleteDC, ExtEscape), built
 * as libgdi32.so; only PRIRETIA.ACE.DEM.Graphics maps gdi32 to it (its .dll.config), so
 * everything else keeps Mono's gdi32 (libgdiplus).
 * The displays and their device keys come from the display stack stand-in's file (DISPLAY_DATA,
 * else display.dat beside this library); the driver's read-only answers come from driver.dat
 * (DRIVER_DATA, else beside this library). A Set stores what it is given and the matching Get
 * returns it; that state lives in memory for the life of the process. Escapes: CI (driver
 * commands and registry), VA (multimedia overlay adjustments) and DI (display information). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Escape numbers and commands: the values of Gdi32APICI, DemConstXPCI and Gdi32APIVA. */
#define CI_ESCAPE 0x7001
#define VA_ESCAPE 0x7002
#define CI_GETREGISTRY 0x03
#define CI_SETREGISTRY 0x04
#define CI_GETWORKSTATION 0x06
#define CI_GETDRIVERCAPS 0x07
#define CI_GETTHEATER 0x08
#define CI_RESTOREDEFAULT 0x0F
#define CI_MULTIVPU 0x11
#define CI_GETMULTIVPUCAPS 0x12
#define CI_SETTHEATER 0x16
#define CI_2DEVICESIN1ADAPTER 0x19
#define VPU_GET 1
#define VPU_SET 2
#define VPU_GETSLAVESTATUS 3
#define VPU_ON 0x40000
#define CI_OK 0
#define CI_NOTFOUND 2
#define CI_INVALID 3
#define MMACEGET 0xA00004
#define MMACESET 0xA00005
#define VA_OK 0xA00001
#define VA_FAIL 0xA00002
#define VA_GETADJUST 1 /* MMACEGETBRIGHTNESSCONTRASTHUECOMPONENT */
#define VA_SETADJUST 2
#define DI_ESCAPE 0x7003
#define DI_SET 0x80
#define DI_NOTSUPPORTED 2
#define MAXDEV 16
#define MAXDEFAULT 64
#define ANY (-0x7fffffff)

/* DI commands, numbered from 1 in this order as in Gdi32APIDI; the data file names them. */
static const char *dinames[] = {
    "SavedPath", "DriverVersion", "AdapterCaps", "DisplayCrtcOwner", "AdapterConfig", "AdapterInfo",
    "AdapterAdjustCaps", "AdapterAdjustInfo", "AdapterAdjustData", "AdapterDriverConfig", "AdapterDriverInfo",
    "AdapterCRTCMapping", "AdapterDisplayMapping", "AdapterNumOfPossibleMode", "AdapterPossibleMode",
    "AdapterOverlayInfo", "AdapterFlushSaveData", "AdapterPowerFeature", "AdapterPowerState", "AdapterPowerCaps",
    "AdapterClockInfo", "AdapterODClockInfo", "AdapterPowerStateOptions", "AdapterEventsPowerCaps",
    "AdapterPowerModeEverything", "AdapterRefreshRateCaps", "AdapterRefreshRateOption", "Gamma16",
    "ControllerConfig", "ControllerConfigDouble", "OverlayInfo", "OverlayData", "DisplayCaps", "DDCInfo", "DDCInfoEx",
    "DisplayInfo", "DisplayConfig", "DisplayLimits", "ControllerInfo", "ControllerView", "ControllerEnumRefresh",
    "DisplayDeviceConfig", "DisplayOption", "ControllerTimingData", "DisplayCustomizedMode",
    "ValidateDisplayCustomizedMode", "DeleteDisplayCustomizedMode", "XDTVMode", "DisplayDeviceInfo", "ControllerMode",
    "DisplayAdjustmentInfoEx", "DisplayAdjustmentData", "UnderScanInfo", "UnderScanModeInfo", "TemperatureOffset",
    "RemoteTemperature", "DisplayOutputDescriptor", NULL };
enum {
    DI_FLUSHSAVEDATA = 0x11, DI_ODCLOCKINFO = 0x16, DI_POWERMODE = 0x19, DI_GAMMA16 = 0x1C, DI_OVERLAYINFO = 0x1F,
    DI_POWERFEATURE = 0x12, DI_POWERSTATEOPTIONS = 0x17, DI_OVERLAYDATA = 0x20, DI_DISPLAYINFO = 0x24, DI_DISPLAYCONFIG = 0x25, DI_DEVICECONFIG = 0x2A, DI_CUSTOMMODE = 0x2D,
    DI_VALIDATECUSTOMMODE = 0x2E, DI_DELETECUSTOMMODE = 0x2F, DI_ADJUSTMENTINFOEX = 0x33, DI_ADJUSTMENTDATA = 0x34
};

typedef struct { uint32_t ulSize, ulEscape32, ulIndex; } CWDDECMD;
typedef struct { uint32_t ulSize; char *pValueName; unsigned char *pData; uint32_t ulDataSize, ulType; uint16_t usDevice, usDeviceAsciiCode; } CIREGISTRYDATA;
typedef struct { CWDDECMD cmd; CIREGISTRYDATA r; } CMD_REGISTRY;
typedef struct { CWDDECMD cmd; uint32_t ulSize, ulFunction, ulArg1; } CMD_MULTIVPU;
typedef struct { uint32_t ulSize, ulMVPUState, ulCurrentSlaves, ulDongleDisplayIndex, ulMVPUMaxFBSize, ulMVPUMaxVisFBSize, ulMVPUMaxPipes; } CIMULTIVPUSTATUS;
typedef struct { uint32_t ulAdapterCount, ulPossibleMVPUMasters, ulPossibleMVPUSlaves; char cAdapterPath[4][256]; } CIMULTIVPUCAPS;
typedef struct { CWDDECMD cmd; char cDeviceKey[256]; } CMD_2DEVICES;
typedef struct { uint32_t ulSize, ulData; } CIULONG;
typedef struct { uint32_t ulSize, ulCount, mmaceFlag, pad[5]; } GETMMACEINFO;
typedef struct { uint32_t ulSize, ulCount, mmaceFlag, boEnable, pad[4]; } SETMMACEDATA;
typedef struct { uint32_t ulSize, adjustProperty; float fValue; uint32_t boCommit, res[4]; } ADJUSTINPUT;
typedef struct { uint32_t adjustProperty, boSupport; float fDefault, fValue, fTempValue, fMin, fMax, fStep; } ADJUSTMENT;
typedef struct { uint32_t boAdjustEnable; ADJUSTMENT a[6]; } ADJUSTINFOALL;

typedef struct { CWDDECMD cmd; int32_t a[5]; } DIREQUEST;
typedef struct { int32_t lDefault, lMin, lMax, lStep; } ADJUSTMENTINFO;
typedef struct { uint32_t ulDefaultClk, ulCurrentClk, ulMaxSetClk, ulMinSetClk, ulStepClk, ulRequestedClk; } CLOCK;
typedef struct { uint32_t ulSize, ulFlag; CLOCK core, memory; } CLOCKINFO;
typedef struct { uint32_t ulSize, ulFlag, ulMemClk, ulCoreClk; } CLOCKCONFIG;
typedef struct { uint32_t ulSize, ulValidFields, ulEventFlag, ulEventID, ulEventData, ulPowerMode, ulValidPowerModes, ulDefaultPowerModes; } EVENTPOWERMODE;
typedef struct { uint32_t ulSize, ulTriggerEventID; EVENTPOWERMODE mode[3]; } POWERMODEEVERYTHING;
typedef struct { uint32_t ulSize, ulConnectorType, ulDeviceConfigCap, ulDeviceConfigCapEx, ulDeviceData, ulOverrideDeviceData; } GETDEVICECONFIG;
typedef struct { uint32_t ulSize, ulDeviceConfigOption, ulDeviceData; } SETDEVICECONFIG;
typedef struct { uint32_t ulSize, ulFlags, ulModeWidth, ulModeHeight, ulBaseModeWidth, ulBaseModeHeight, ulRefreshRate; } CUSTOMIZEDMODE;
typedef struct { char cStrName[256]; uint32_t ulReturnSize, ulBuffer[256]; } SAVEDATA;

/* A stored value, under its escape and Get command (KEY) and the call's arguments: a registry
 * value (a0 = driver path option, name), the payload of a CI Set or the data of a DI Set. */
#define KEY(escape, code) ((uint32_t)(escape) << 16 | (code))
typedef struct Value { int display, a0, a1; uint32_t code; char name[260]; uint32_t len; unsigned char data[4096]; struct Value *next; } Value;

/* A read-only DI answer of driver.dat: the first values of the command's data; ANY matches any argument. */
typedef struct { uint32_t code; int a0, a1, n; uint32_t v[96]; } Default;

typedef struct {
    char name[32], key[128];
    uint32_t wscaps, drivercaps;
    int mvpupath, master, slave;      /* mvpupath -1: takes no part in multi-VPU */
    CIMULTIVPUSTATUS vpu;
    ADJUSTINFOALL overlay;
    Default defaults[MAXDEFAULT];
    int ndefaults, nsaves, flush;     /* flush: next save record to hand out, -1 when none is due */
    SAVEDATA saves[8];
    struct { int display; CUSTOMIZEDMODE mode; } custom[16];
    int ncustom;
    int primary;
} Display;

static Display displays[MAXDEV];
static int ndisplays = -1;
static Value *values;

/* The file named by the environment variable, else the file beside this library. */
static const char *beside(const char *env, const char *file, char *path)
{
    Dl_info info;
    char *slash;
    if (getenv(env)) return getenv(env);
    if (dladdr((void *)beside, &info) && info.dli_fname) {
        snprintf(path, 4000, "%s", info.dli_fname);
        slash = strrchr(path, '/');
        strcpy(slash ? slash + 1 : path, file);
    }
    return path;
}

#include "split.h"

static Display *byname(const char *name)
{
    for (int i = 0; i < ndisplays; i++)
        if (!strcmp(displays[i].name, name)) return &displays[i];
    return NULL;
}

static void load(void)
{
    char line[4096], *f[104], path[4096] = "";
    FILE *file;
    Display *d = NULL;
    if (ndisplays >= 0) return;
    ndisplays = 0;
    if ((file = fopen(beside("DISPLAY_DATA", "display.dat", path), "r"))) {
        while (fgets(line, sizeof line, file))
            if (split(line, f, 8) >= 6 && !strcmp(f[0], "device") && ndisplays < MAXDEV) {
                d = &displays[ndisplays++];
                snprintf(d->name, sizeof d->name, "%s", f[1]);
                snprintf(d->key, sizeof d->key, "%s", f[5]);
                d->primary = (strtol(f[3], NULL, 0) & 4) != 0;
                d->mvpupath = -1;
                d->flush = -1;
                d->overlay.boAdjustEnable = 1;
            }
        fclose(file);
    }
    if (!(file = fopen(beside("DRIVER_DATA", "driver.dat", path), "r"))) return;
    d = NULL;
    while (fgets(line, sizeof line, file)) {
        int n = split(line, f, 104);
        if (!strcmp(f[0], "driver") && n >= 2) d = byname(f[1]);
        else if (!d) continue;
        else if (!strcmp(f[0], "workstation") && n >= 2) d->wscaps = strtoul(f[1], NULL, 0);
        else if (!strcmp(f[0], "drivercaps") && n >= 2) d->drivercaps = strtoul(f[1], NULL, 0);
        else if (!strcmp(f[0], "mvpu") && n >= 8) {
            d->mvpupath = atoi(f[1]) & 3;
            d->master = atoi(f[2]);
            d->slave = atoi(f[3]);
            d->vpu.ulSize = sizeof d->vpu;
            d->vpu.ulDongleDisplayIndex = atoi(f[4]);
            d->vpu.ulMVPUMaxFBSize = atoi(f[5]);
            d->vpu.ulMVPUMaxVisFBSize = atoi(f[6]);
            d->vpu.ulMVPUMaxPipes = atoi(f[7]);
        } else if (!strcmp(f[0], "overlay") && n >= 7 && atoi(f[1]) >= 0 && atoi(f[1]) < 6) {
            ADJUSTMENT *a = &d->overlay.a[atoi(f[1])];
            a->adjustProperty = atoi(f[1]);
            a->boSupport = atoi(f[2]);
            a->fDefault = a->fValue = a->fTempValue = atof(f[3]);
            a->fMin = atof(f[4]);
            a->fMax = atof(f[5]);
            a->fStep = atof(f[6]);
        } else if (!strcmp(f[0], "di") && n >= 4 && d->ndefaults < MAXDEFAULT) {
            Default *def = &d->defaults[d->ndefaults];
            for (def->code = 0; dinames[def->code] && strcmp(dinames[def->code], f[1]); def->code++) ;
            if (!dinames[def->code++]) continue;
            def->a0 = f[2][0] == '*' ? ANY : atoi(f[2]);
            def->a1 = f[3][0] == '*' ? ANY : atoi(f[3]);
            /* "@N" continues at the Nth 32-bit value; "'text" is a string of 4-byte steps */
            for (int i = 4; i < n && def->n < 96; i++)
                if (f[i][0] == '@') def->n = atoi(f[i] + 1);
                else if (f[i][0] == '\'') {
                    snprintf((char *)&def->v[def->n], (96 - def->n) * 4, "%s", f[i] + 1);
                    def->n += strlen(f[i]) / 4 + 1;
                } else def->v[def->n++] = (uint32_t)strtoul(f[i], NULL, 0);
            d->ndefaults++;
        } else if (!strcmp(f[0], "savedata") && n >= 2 && d->nsaves < 8) {
            SAVEDATA *sd = &d->saves[d->nsaves++];
            snprintf(sd->cStrName, sizeof sd->cStrName, "%s", f[1]);
            for (int i = 2; i < n && i - 2 < 1024; i++)
                ((unsigned char *)sd->ulBuffer)[sd->ulReturnSize++] = (unsigned char)strtol(f[i], NULL, 0);
        }
    }
    fclose(file);
}

static Value *value(int display, uint32_t code, int a0, int a1, const char *name, int create)
{
    Value *v;
    for (v = values; v; v = v->next)
        if (v->display == display && v->code == code && v->a0 == a0 && v->a1 == a1 && !strcmp(v->name, name)) return v;
    if (!create || !(v = calloc(1, sizeof *v))) return NULL;
    v->display = display;
    v->code = code;
    v->a0 = a0;
    v->a1 = a1;
    snprintf(v->name, sizeof v->name, "%s", name);
    v->next = values;
    values = v;
    return v;
}

/* Device key from "System" on: the form the driver reports adapter paths in. */
static const char *adapterpath(const Display *d)
{
    const char *p = strcasestr(d->key, "system");
    return p ? p : d->key;
}

/* The video key ({guid}) a device key names; the heads of one physical adapter share it. */
static int sameadapter(const char *a, const char *b)
{
    const char *sa = strrchr(a, '\\'), *sb = strrchr(b, '\\');
    if (!sa || !sb || sa - a != sb - b) return 0;
    return !strncasecmp(a, b, sa - a);
}

static Display *bypath(int path)
{
    for (int i = 0; i < ndisplays; i++)
        if (displays[i].mvpupath == path) return &displays[i];
    return NULL;
}

static int multivpu(Display *d, const CMD_MULTIVPU *c, CIMULTIVPUSTATUS *out, int cbOut)
{
    Display *s = d;
    uint32_t slaves = 0;
    for (int i = 0; i < ndisplays; i++)
        if (displays[i].mvpupath >= 0 && displays[i].slave) slaves |= 1u << displays[i].mvpupath;
    if (d->mvpupath < 0) return CI_NOTFOUND;
    if (c->ulFunction == VPU_SET) {
        if (c->ulArg1 & ~slaves) return CI_INVALID;
        d->vpu.ulCurrentSlaves = c->ulArg1;
        d->vpu.ulMVPUState = c->ulArg1 ? VPU_ON : 0;
    } else if (c->ulFunction == VPU_GETSLAVESTATUS) {
        for (int i = 0; i < 4; i++)
            if (c->ulArg1 == 1u << i) s = bypath(i);
        if (s == d || !s) return CI_INVALID;
    } else if (c->ulFunction != VPU_GET) return CI_INVALID;
    memcpy(out, &s->vpu, cbOut < (int)sizeof s->vpu ? cbOut : (int)sizeof s->vpu);
    return CI_OK;
}

static int ci(int di, const CWDDECMD *c, int cbIn, void *out, int cbOut)
{
    Display *d = &displays[di];
    Value *v, **p;
    if (c->ulEscape32 == CI_SETREGISTRY || c->ulEscape32 == CI_GETREGISTRY) {
        const CIREGISTRYDATA *r = &((const CMD_REGISTRY *)c)->r;
        CIREGISTRYDATA *o = out;
        if (!r->pValueName || !r->pData || r->ulDataSize > sizeof v->data) return CI_INVALID;
        if (c->ulEscape32 == CI_SETREGISTRY) {
            if (!(v = value(di, KEY(CI_ESCAPE, CI_GETREGISTRY), r->usDevice, 0, r->pValueName, 1))) return CI_INVALID;
            v->len = r->ulDataSize;
            memcpy(v->data, r->pData, v->len);
            return CI_OK;
        }
        if (!(v = value(di, KEY(CI_ESCAPE, CI_GETREGISTRY), r->usDevice, 0, r->pValueName, 0))) return CI_NOTFOUND;
        if (v->len > r->ulDataSize) return CI_INVALID;
        memcpy(r->pData, v->data, v->len);
        *o = *r;
        o->ulDataSize = v->len;
        return CI_OK;
    }
    if (c->ulEscape32 == CI_RESTOREDEFAULT) {
        for (p = &values; (v = *p);)
            if (v->display == di && v->code == KEY(CI_ESCAPE, CI_GETREGISTRY)) { *p = v->next; free(v); }
            else p = &v->next;
        d->flush = 0;  /* the restored defaults are due to be saved */
        return CI_OK;
    }
    if (c->ulEscape32 == CI_MULTIVPU) return multivpu(d, (const CMD_MULTIVPU *)c, out, cbOut);
    if (c->ulEscape32 == CI_SETTHEATER) {
        if (!(v = value(di, KEY(CI_ESCAPE, CI_GETTHEATER), 0, 0, "", 1)) || cbIn - (int)sizeof *c > (int)sizeof v->data) return CI_INVALID;
        v->len = cbIn - sizeof *c;
        memcpy(v->data, c + 1, v->len);
        if (cbOut >= (int)sizeof(CIULONG)) memset(out, 0, cbOut), ((CIULONG *)out)->ulSize = sizeof(CIULONG);
        return CI_OK;
    }
    if (cbOut > 0) memset(out, 0, cbOut);
    switch (c->ulEscape32) {
    case CI_GETWORKSTATION:
        if (cbOut >= 4) *(uint32_t *)out = d->wscaps;
        return CI_OK;
    case CI_GETDRIVERCAPS:
        if (cbOut >= 8) ((uint32_t *)out)[1] = d->drivercaps, ((uint32_t *)out)[0] = 8;
        return CI_OK;
    case CI_GETMULTIVPUCAPS: {
        CIMULTIVPUCAPS caps = { 0 };
        for (int i = 0; i < ndisplays; i++) {
            Display *m = &displays[i];
            if (m->mvpupath < 0) continue;
            caps.ulAdapterCount++;
            caps.ulPossibleMVPUMasters |= m->master ? 1u << m->mvpupath : 0;
            caps.ulPossibleMVPUSlaves |= m->slave ? 1u << m->mvpupath : 0;
            snprintf(caps.cAdapterPath[m->mvpupath], 256, "%s", adapterpath(m));
        }
        memcpy(out, &caps, cbOut < (int)sizeof caps ? cbOut : (int)sizeof caps);
        return d->mvpupath < 0 ? CI_NOTFOUND : CI_OK;
    }
    case CI_2DEVICESIN1ADAPTER:
        if (cbOut < (int)sizeof(CIULONG)) return CI_INVALID;
        ((CIULONG *)out)->ulSize = sizeof(CIULONG);
        ((CIULONG *)out)->ulData = !sameadapter(d->key, ((const CMD_2DEVICES *)c)->cDeviceKey);
        return CI_OK;
    }
    if (c->ulEscape32 != CI_GETTHEATER) return CI_INVALID;
    if ((v = value(di, KEY(CI_ESCAPE, CI_GETTHEATER), 0, 0, "", 0))) memcpy(out, v->data, (int)v->len < cbOut ? (int)v->len : cbOut);
    else if (cbOut >= 4) *(uint32_t *)out = cbOut;
    return CI_OK;
}

static int va(int di, const CWDDECMD *c, void *out, int cbOut)
{
    ADJUSTINFOALL *st = &displays[di].overlay;
    if (c->ulEscape32 == MMACEGET && ((const GETMMACEINFO *)(c + 1))->mmaceFlag == VA_GETADJUST) {
        memcpy(out, st, cbOut < (int)sizeof *st ? cbOut : (int)sizeof *st);
        return VA_OK;
    }
    if (c->ulEscape32 == MMACESET && ((const SETMMACEDATA *)(c + 1))->mmaceFlag == VA_SETADJUST) {
        const SETMMACEDATA *s = (const SETMMACEDATA *)(c + 1);
        const ADJUSTINPUT *in = (const ADJUSTINPUT *)(s + 1);
        st->boAdjustEnable = s->boEnable;
        /* With the adjustments left to the application, the values sent are not applied. */
        for (uint32_t i = 0; s->boEnable && i < s->ulCount && i < 6; i++) {
            ADJUSTMENT *a = in[i].adjustProperty < 6 ? &st->a[in[i].adjustProperty] : NULL;
            if (!a || !a->boSupport) return VA_FAIL;
            a->fTempValue = in[i].fValue;
            if (in[i].boCommit) a->fValue = in[i].fValue;
        }
        return VA_OK;
    }
    return VA_FAIL;
}

/* The current answer of a DI Get: what a Set stored, else driver.dat's value, else the linear
 * gamma ramp; DI_NOTSUPPORTED when there is none. */
static int answer(int di, uint32_t code, int a0, int a1, void *out, int len)
{
    Display *d = &displays[di];
    Value *v = value(di, KEY(DI_ESCAPE, code), a0, a1, "", 0);
    memset(out, 0, len);
    if (v) {
        memcpy(out, v->data, (int)v->len < len ? (int)v->len : len);
        return 0;
    }
    for (int i = 0; i < d->ndefaults; i++) {
        Default *def = &d->defaults[i];
        if (def->code == code && (def->a0 == ANY || def->a0 == a0) && (def->a1 == ANY || def->a1 == a1)) {
            memcpy(out, def->v, def->n * 4 < len ? def->n * 4 : len);
            return 0;
        }
    }
    if (code == DI_GAMMA16 && len >= 4 + 2048) {
        for (int i = 0; i < 1024; i++) ((uint16_t *)((char *)out + 4))[i] = i % 4 == 3 ? 0 : i / 4 * 257;
        return 0;
    }
    return DI_NOTSUPPORTED;
}

static int store(int di, uint32_t code, int a0, int a1, const void *data, int len)
{
    Value *v = value(di, KEY(DI_ESCAPE, code), a0, a1, "", 1);
    if (!v || len > (int)sizeof v->data) return CI_INVALID;
    v->len = len;
    memcpy(v->data, data, len);
    return 0;
}

/* 1 when the value lies in the range, or the range is empty (min = max). */
static int inrange(const ADJUSTMENTINFO *r, int32_t value)
{
    return r->lMin == r->lMax || (value >= r->lMin && value <= r->lMax);
}

static int validmode(const CUSTOMIZEDMODE *m)
{
    return m->ulModeWidth && m->ulModeHeight && m->ulRefreshRate && m->ulModeWidth <= m->ulBaseModeWidth && m->ulModeHeight <= m->ulBaseModeHeight;
}

static int dicall(int di, const DIREQUEST *r, int cbIn, void *out, int len)
{
    Display *d = &displays[di];
    uint32_t code = r->cmd.ulEscape32, get = code & ~DI_SET;
    const void *in = r + 1;
    int a0 = r->a[0], a1 = r->a[1], k, i;
    unsigned char cur[4096];
    if (cbIn - (int)sizeof *r != len || len > (int)sizeof cur) return CI_INVALID;
    switch (code) {
    case DI_CUSTOMMODE | DI_SET:
    case DI_VALIDATECUSTOMMODE:
        if (!validmode(in)) return CI_INVALID;
        if (code == DI_VALIDATECUSTOMMODE) return 0;
        if (d->ncustom == 16) return CI_INVALID;
        d->custom[d->ncustom].display = a0;
        d->custom[d->ncustom++].mode = *(const CUSTOMIZEDMODE *)in;
        return 0;
    case DI_CUSTOMMODE:
    case DI_DELETECUSTOMMODE:
        /* the a1-th mode of display a0; past the end the enumeration ends */
        for (i = 0, k = -1; i < d->ncustom; i++)
            if (d->custom[i].display == a0 && ++k == a1) break;
        if (i == d->ncustom) return DI_NOTSUPPORTED;
        if (code == DI_CUSTOMMODE) memcpy(out, &d->custom[i].mode, len < (int)sizeof(CUSTOMIZEDMODE) ? len : (int)sizeof(CUSTOMIZEDMODE));
        else memmove(&d->custom[i], &d->custom[i + 1], (--d->ncustom - i) * sizeof d->custom[0]);
        return 0;
    case DI_FLUSHSAVEDATA:
        /* one pending save record per call, until none is left */
        if (d->flush < 0 || d->flush >= d->nsaves) {
            d->flush = -1;
            return DI_NOTSUPPORTED;
        }
        memcpy(out, &d->saves[d->flush++], len < (int)sizeof(SAVEDATA) ? len : (int)sizeof(SAVEDATA));
        return 0;
    case DI_DEVICECONFIG | DI_SET: {
        /* option 1 (override) and 3 (troubleshooting) set the override data; 2 (dongle) clears it */
        const SETDEVICECONFIG *set = in;
        GETDEVICECONFIG *dc = (GETDEVICECONFIG *)cur;
        if (answer(di, get, a0, 0, cur, sizeof *dc)) return DI_NOTSUPPORTED;
        dc->ulOverrideDeviceData = set->ulDeviceConfigOption == 2 ? 0 : set->ulDeviceData;
        return store(di, get, a0, 0, dc, sizeof *dc);
    }
    case DI_ODCLOCKINFO | DI_SET: {
        const CLOCKCONFIG *set = in;
        CLOCKINFO *ci = (CLOCKINFO *)cur;
        if (answer(di, get, 0, 0, cur, sizeof *ci)) return DI_NOTSUPPORTED;
        if (set->ulCoreClk < ci->core.ulMinSetClk || set->ulCoreClk > ci->core.ulMaxSetClk ||
            set->ulMemClk < ci->memory.ulMinSetClk || set->ulMemClk > ci->memory.ulMaxSetClk) return CI_INVALID;
        ci->ulFlag = set->ulFlag;
        ci->core.ulRequestedClk = ci->core.ulCurrentClk = set->ulCoreClk;
        ci->memory.ulRequestedClk = ci->memory.ulCurrentClk = set->ulMemClk;
        return store(di, get, 0, 0, ci, sizeof *ci);
    }
    case DI_POWERMODE | DI_SET: {
        /* each block is kept under its event id; a0 blocks are given */
        const POWERMODEEVERYTHING *set = in;
        store(di, get, -1, 0, &set->ulTriggerEventID, 4);
        for (i = 0; i < a0 && i < 3; i++) store(di, get, set->mode[i].ulEventID, 0, &set->mode[i], sizeof set->mode[i]);
        return 0;
    }
    case DI_POWERMODE: {
        /* a0 blocks are asked for, by the event ids a1..a3 */
        POWERMODEEVERYTHING *pm = out;
        memset(out, 0, len);
        pm->ulSize = ((const POWERMODEEVERYTHING *)in)->ulSize;
        answer(di, get, -1, 0, &pm->ulTriggerEventID, 4);
        for (i = 0; i < a0 && i < 3; i++)
            if (answer(di, get, r->a[1 + i], 0, &pm->mode[i], sizeof pm->mode[i])) return DI_NOTSUPPORTED;
            else pm->mode[i].ulEventID = r->a[1 + i];
        return 0;
    }
    case DI_POWERFEATURE | DI_SET:
    case DI_POWERSTATEOPTIONS | DI_SET:
        /* the default (the fourth value) is the driver's own and stays */
        if (len < 16 || answer(di, get, a0, a1, cur, len)) return DI_NOTSUPPORTED;
        memcpy(cur, in, 12);
        return store(di, get, a0, a1, cur, len);
    case DI_ADJUSTMENTDATA | DI_SET:
    case DI_OVERLAYDATA | DI_SET: {
        /* the item must have a range (DisplayAdjustmentInfoEx / OverlayInfo) that holds the value */
        int infolen = code == (DI_ADJUSTMENTDATA | DI_SET) ? 8 + sizeof(ADJUSTMENTINFO) : sizeof(ADJUSTMENTINFO);
        if (answer(di, code == (DI_ADJUSTMENTDATA | DI_SET) ? DI_ADJUSTMENTINFOEX : DI_OVERLAYINFO, a0, a1, cur, infolen)) return DI_NOTSUPPORTED;
        if (!inrange((const ADJUSTMENTINFO *)(cur + infolen - sizeof(ADJUSTMENTINFO)), *(const int32_t *)in)) return CI_INVALID;
        break;
    }
    case DI_DISPLAYCONFIG | DI_SET:
        /* every item within its DisplayInfo range */
        if (!answer(di, DI_DISPLAYINFO, a0, 0, cur, 4 + 19 * sizeof(ADJUSTMENTINFO)))
            for (i = 0; i < 19 && 4 + 4 * i < len; i++)
                if (!inrange((const ADJUSTMENTINFO *)(cur + 4) + i, ((const int32_t *)in)[1 + i])) return CI_INVALID;
        break;
    }
    if (code & DI_SET) return store(di, get, a0, a1, in, len);
    return answer(di, code, a0, a1, out, len);
}

void *CreateDCW(const uint16_t *driver, const uint16_t *device, const uint16_t *output, void *init)
{
    char name[32];
    int k = 0;
    load();
    /* CreateDC("DISPLAY", NULL, ...) is the primary display */
    for (int i = 0; !device && driver && i < ndisplays; i++)
        if (displays[i].primary) return (void *)(uintptr_t)(0x100 + i);
    if (!device) return NULL;
    while (device[k] && k < 31) name[k] = (char)device[k], k++;
    name[k] = 0;
    for (int i = 0; i < ndisplays; i++)
        if (!strcmp(displays[i].name, name)) return (void *)(uintptr_t)(0x100 + i);
    return NULL;
}

int DeleteDC(void *hdc)
{
    uintptr_t h = (uintptr_t)hdc;
    return h >= 0x100 && (int)(h - 0x100) < ndisplays;
}

int ExtEscape(void *hdc, int escape, int cbIn, const void *in, int cbOut, void *out)
{
    int di = (int)((uintptr_t)hdc - 0x100);
    load();
    if (di < 0 || di >= ndisplays || !in || cbIn < (int)sizeof(CWDDECMD)) return -1;
    if (escape == CI_ESCAPE) return ci(di, in, cbIn, out, cbOut);
    if (escape == VA_ESCAPE) return va(di, in, out, cbOut);
    if (escape == DI_ESCAPE && cbIn >= (int)sizeof(DIREQUEST)) return dicall(di, in, cbIn, out, cbOut);
    return -1;
}
