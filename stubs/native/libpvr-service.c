// install: /usr/lib/libpvr-service.so
/* Stand-in for the PVR service's C API. The storage devices and the number of tuners come from
   <TvRoot>/device/pvr/devices.conf; a device is mounted at <TvRoot>/device/pvr/<folder>. A recording
   writes its file there (<service id>_<start>.srf, holding the service, type, start and end times)
   and is listed, while it runs, in <TvRoot>/device/pvr/recordings ("<handle> <service id> <type>
   <file>" a line). */
#include "tvstub.h"
#include <time.h>

#define MAX_DEVICES 8
#define MAX_RECORDINGS 8
#define PLAY_FLAG 0x1
#define REC_FLAG 0x2
#define ERROR -1

/* The layout of the managed PsDeviceInfo. */
typedef struct {
    int flag;
    char name[64];
    char mount_path[256];
} ps_device_info;

struct device {
    int handle;
    int flag;
    char folder[64];
    char name[64];
};

struct recording {
    int handle;
    unsigned long long service;
    int type;
    char file[512];
};

struct pvr {
    int tuners;
    int n;
    struct device dev[MAX_DEVICES];
    int recs;
    struct recording rec[MAX_RECORDINGS];
};

static int load(struct pvr *p)
{
    char path[4096], line[512];
    FILE *f;
    memset(p, 0, sizeof *p);
    f = fopen(tv_path(path, sizeof path, "device/pvr/devices.conf"), "r");
    if (!f)
        return ERROR;
    while (fgets(line, sizeof line, f)) {
        char flags[32];
        int used = 0;
        struct device *d = &p->dev[p->n];
        if (sscanf(line, "tuners %d", &p->tuners) == 1 || p->n == MAX_DEVICES)
            continue;
        if (sscanf(line, "device %d %31s %63s %n", &d->handle, flags, d->folder, &used) < 3 || !used)
            continue;
        d->flag = (strstr(flags, "play") ? PLAY_FLAG : 0) | (strstr(flags, "rec") ? REC_FLAG : 0);
        snprintf(d->name, sizeof d->name, "%s", line + used);
        d->name[strcspn(d->name, "\r\n")] = 0;
        p->n++;
    }
    fclose(f);
    f = fopen(tv_path(path, sizeof path, "device/pvr/recordings"), "r");
    if (f) {
        while (p->recs < MAX_RECORDINGS && fgets(line, sizeof line, f)) {
            struct recording *r = &p->rec[p->recs];
            if (sscanf(line, "%d %llu %d %511s", &r->handle, &r->service, &r->type, r->file) == 4)
                p->recs++;
        }
        fclose(f);
    }
    return 0;
}

static void save_recordings(const struct pvr *p)
{
    char path[4096];
    tv_path(path, sizeof path, "device/pvr/recordings");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    for (int i = 0; i < p->recs; i++)
        fprintf(f, "%d %llu %d %s\n", p->rec[i].handle, p->rec[i].service, p->rec[i].type, p->rec[i].file);
    fclose(f);
}

static const struct device *device(const struct pvr *p, int handle)
{
    for (int i = 0; i < p->n; i++)
        if (p->dev[i].handle == handle)
            return &p->dev[i];
    return NULL;
}

static char *mount_path(char *buf, size_t size, const struct device *d)
{
    char rel[128];
    snprintf(rel, sizeof rel, "device/pvr/%s", d->folder);
    return (char *)tv_path(buf, size, rel);
}

static int recording_of(const struct pvr *p, unsigned long long service)
{
    for (int i = 0; i < p->recs; i++)
        if (p->rec[i].service == service)
            return i;
    return -1;
}

/* The tuners busy with recordings: one for each service being recorded. */
static int busy_tuners(const struct pvr *p)
{
    int busy = 0;
    for (int i = 0; i < p->recs; i++)
        busy += recording_of(p, p->rec[i].service) == i;
    return busy;
}

int svc_pvr_service_init(void)
{
    struct pvr p;
    return load(&p);
}

int svc_pvr_service_destroy(void)
{
    return 0;
}

int svc_pvr_get_device_list(int *list, int size, int *num)
{
    struct pvr p;
    if (!list || !num || load(&p))
        return ERROR;
    *num = 0;
    for (int i = 0; i < p.n && *num < size; i++)
        list[(*num)++] = p.dev[i].handle;
    return 0;
}

int svc_pvr_get_device_info(int handle, ps_device_info *info)
{
    struct pvr p;
    const struct device *d;
    char path[4096];
    if (!info || load(&p) || !(d = device(&p, handle)))
        return ERROR;
    memset(info, 0, sizeof *info);
    info->flag = d->flag;
    snprintf(info->name, sizeof info->name, "%s", d->name);
    snprintf(info->mount_path, sizeof info->mount_path, "%s", mount_path(path, sizeof path, d));
    return 0;
}

/* The devices a recording can be made on. */
int svc_pvr_get_handle_for_record(int *list, int size, int *count)
{
    struct pvr p;
    if (!list || !count || load(&p))
        return ERROR;
    *count = 0;
    for (int i = 0; i < p.n && *count < size; i++)
        if (p.dev[i].flag & REC_FLAG)
            list[(*count)++] = p.dev[i].handle;
    return 0;
}

/* Records a service on a device: needs a device that records and is idle, and a free tuner unless
   the service is already being recorded. */
int svc_pvr_record_start(int handle, unsigned long long service, int type)
{
    struct pvr p;
    const struct device *d;
    char dir[256];
    if (load(&p) || !(d = device(&p, handle)) || !(d->flag & REC_FLAG) || p.recs == MAX_RECORDINGS)
        return ERROR;
    for (int i = 0; i < p.recs; i++)
        if (p.rec[i].handle == handle)
            return ERROR;
    if (recording_of(&p, service) < 0 && busy_tuners(&p) >= p.tuners)
        return ERROR;

    time_t now = time(NULL);
    char stamp[32];
    strftime(stamp, sizeof stamp, "%Y%m%d%H%M%S", localtime(&now));
    struct recording *r = &p.rec[p.recs];
    mount_path(dir, sizeof dir, d);
    snprintf(r->file, sizeof r->file, "%s/%llu_%s.srf", dir, service, stamp);
    tv_mkdirs(r->file);
    FILE *f = fopen(r->file, "w");
    if (!f)
        return ERROR;
    fprintf(f, "service %llu\ntype %d\nstart %ld\n", service, type, (long)now);
    fclose(f);
    r->handle = handle;
    r->service = service;
    r->type = type;
    p.recs++;
    save_recordings(&p);
    return 0;
}

/* Ends the recording on a device (nothing when it records nothing): the file gets its end time. */
int svc_pvr_record_stop(int handle)
{
    struct pvr p;
    if (load(&p))
        return ERROR;
    for (int i = 0; i < p.recs; i++) {
        if (p.rec[i].handle != handle)
            continue;
        FILE *f = fopen(p.rec[i].file, "a");
        if (f) {
            fprintf(f, "end %ld\n", (long)time(NULL));
            fclose(f);
        }
        p.rec[i] = p.rec[--p.recs];
        save_recordings(&p);
        break;
    }
    return 0;
}

int svc_pvr_is_recording(unsigned long long service, unsigned *result)
{
    struct pvr p;
    if (!result || load(&p))
        return ERROR;
    *result = recording_of(&p, service) >= 0;
    return 0;
}

int svc_pvr_is_recording_now(unsigned *result)
{
    struct pvr p;
    if (!result || load(&p))
        return ERROR;
    *result = p.recs > 0;
    return 0;
}

int svc_pvr_get_recording_service_id_list(unsigned long long *list, int size, int *count)
{
    struct pvr p;
    if (!list || !count || load(&p))
        return ERROR;
    *count = 0;
    for (int i = 0; i < p.recs && *count < size; i++)
        if (recording_of(&p, p.rec[i].service) == i)
            list[(*count)++] = p.rec[i].service;
    return 0;
}

/* Watching a service needs a tuner: the one recording it, or one that no recording holds. */
int svc_pvr_is_ch_change_available_on_recording(unsigned long long service, unsigned *result)
{
    struct pvr p;
    if (!result || load(&p))
        return ERROR;
    *result = recording_of(&p, service) >= 0 || busy_tuners(&p) < p.tuners;
    return 0;
}
