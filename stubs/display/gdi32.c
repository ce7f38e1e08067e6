/* Stand-in for the display driver reached through gdi32 (CreateDCW, DeleteDC, ExtEscape), built
 * as libgdi32.so; only PRIRETIA.ACE.DEM.Graphics maps gdi32 to it (its .dll.config), so
 * everything else keeps Mono's gdi32 (libgdiplus).
 * The displays and their device keys come from the display stack stand-in's file (DISPLAY_DATA,
 * else display.dat beside this library); the driver's read-only answers come from driver.dat
 * (DRIVER_DATA, else beside this library). A Set stores what it is given and the matching Get
 * returns it; that state lives in memory for the life of the process. */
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
#define CI_RESTOREDEFAULT 0x0F
#define CI_MULTIVPU 0x11
#define CI_GETMULTIVPUCAPS 0x12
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
#define MAXDEV 16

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

/* A stored value: a registry value (code CI_GETREGISTRY, dev = driver path option, name) or the
 * payload of a Set, kept under the code of its Get. */
typedef struct Value { int display; uint32_t code; uint16_t dev; char name[260]; uint32_t len; unsigned char data[4096]; struct Value *next; } Value;

typedef struct {
    char name[32], key[128];
    uint32_t wscaps, drivercaps;
    int mvpupath, master, slave;      /* mvpupath -1: takes no part in multi-VPU */
    CIMULTIVPUSTATUS vpu;
    ADJUSTINFOALL overlay;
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
    char line[1024], *f[8], path[4096] = "";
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
                d->mvpupath = -1;
                d->overlay.boAdjustEnable = 1;
            }
        fclose(file);
    }
    if (!(file = fopen(beside("DRIVER_DATA", "driver.dat", path), "r"))) return;
    d = NULL;
    while (fgets(line, sizeof line, file)) {
        int n = split(line, f, 8);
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
        }
    }
    fclose(file);
}

static Value *value(int display, uint32_t code, uint16_t dev, const char *name, int create)
{
    Value *v;
    for (v = values; v; v = v->next)
        if (v->display == display && v->code == code && v->dev == dev && !strcmp(v->name, name)) return v;
    if (!create || !(v = calloc(1, sizeof *v))) return NULL;
    v->display = display;
    v->code = code;
    v->dev = dev;
    snprintf(v->name, sizeof v->name, "%s", name);
    v->next = values;
    values = v;
    return v;
}

/* The Get command whose answer a Set command stores, or 0. */
static uint32_t getfor(uint32_t set)
{
    switch (set) {
    case 0x16: return 0x08; /* theater mode */
    case 0x0A: return 0x09; /* user selections */
    case 0x0C: return 0x0B; /* rotation */
    case 0x18: return 0x17; /* mouse track */
    case 0x15: return 0x14; /* very large desktop */
    }
    return 0;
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
    uint32_t get = getfor(c->ulEscape32);
    if (c->ulEscape32 == CI_SETREGISTRY || c->ulEscape32 == CI_GETREGISTRY) {
        const CIREGISTRYDATA *r = &((const CMD_REGISTRY *)c)->r;
        CIREGISTRYDATA *o = out;
        if (!r->pValueName || !r->pData || r->ulDataSize > sizeof v->data) return CI_INVALID;
        if (c->ulEscape32 == CI_SETREGISTRY) {
            if (!(v = value(di, CI_GETREGISTRY, r->usDevice, r->pValueName, 1))) return CI_INVALID;
            v->len = r->ulDataSize;
            memcpy(v->data, r->pData, v->len);
            return CI_OK;
        }
        if (!(v = value(di, CI_GETREGISTRY, r->usDevice, r->pValueName, 0))) return CI_NOTFOUND;
        if (v->len > r->ulDataSize) return CI_INVALID;
        memcpy(r->pData, v->data, v->len);
        *o = *r;
        o->ulDataSize = v->len;
        return CI_OK;
    }
    if (c->ulEscape32 == CI_RESTOREDEFAULT) {
        for (p = &values; (v = *p);)
            if (v->display == di && v->code == CI_GETREGISTRY) { *p = v->next; free(v); }
            else p = &v->next;
        return CI_OK;
    }
    if (c->ulEscape32 == CI_MULTIVPU) return multivpu(d, (const CMD_MULTIVPU *)c, out, cbOut);
    if (get) {
        if (!(v = value(di, get, 0, "", 1)) || cbIn - (int)sizeof *c > (int)sizeof v->data) return CI_INVALID;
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
    if ((v = value(di, c->ulEscape32, 0, "", 0))) memcpy(out, v->data, (int)v->len < cbOut ? (int)v->len : cbOut);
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

void *CreateDCW(const uint16_t *driver, const uint16_t *device, const uint16_t *output, void *init)
{
    char name[32];
    int k = 0;
    load();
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
    return -1;
}
