// install: /usr/lib/libmbr.so
/* Stand-in for the universal remote (MBR) service's client library. The activities (which devices
   the TV's remote controls on which input, by brand and IR codeset, and the keys each supports) come
   from <TvRoot>/device/mbr/activities.conf; the current activity and the last set-top box activity
   are kept in <TvRoot>/device/mbr/state. What the remote sends to a device is appended to
   <TvRoot>/device/mbr/sent.log, one line a command. */
#include "tvstub.h"
#include <stdarg.h>

#define MAX_ACTIVITIES 5
#define KEY_MAP_LEN 80
#define MODE_SINGLE 0
#define DEVICE_STB 1
#define DEVICE_STB2 2
#define KEY_POWER 0

struct device {
    int type;
    char brand[64];
    char codeset[32];
    int method;
    unsigned char keys[KEY_MAP_LEN];
};

struct activity {
    int index;
    int mode;
    int source;
    struct device dev[2];
    char name[64];
};

struct mbr {
    int supported;
    int n;
    struct activity act[MAX_ACTIVITIES];
    int current;
    int last_stb;
};


/* The service is up once its client is loaded: it makes the ready mark that the home screen waits for. */
__attribute__((constructor)) static void service_ready(void)
{
    const char *mark = "/run/user/5001/mbr_service_ready";
    tv_mkdirs(mark);
    FILE *f = fopen(mark, "a");
    if (f)
        fclose(f);
}

static void keys(unsigned char *map, char *list)
{
    memset(map, 0, KEY_MAP_LEN);
    for (char *t = strtok(list, ","); t; t = strtok(NULL, ","))
        if (*t != '-' && atoi(t) >= 0 && atoi(t) < KEY_MAP_LEN)
            map[atoi(t)] = 1;
}

static void load(struct mbr *m)
{
    char path[4096], line[1024];
    FILE *f;
    memset(m, 0, sizeof *m);
    m->current = m->last_stb = -1;
    f = fopen(tv_path(path, sizeof path, "device/mbr/activities.conf"), "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char *p = line + 9, *first_keys, *second_keys;
            if (!strncmp(line, "supported ", 10))
                m->supported = atoi(line + 10);
            if (strncmp(line, "activity ", 9) || m->n == MAX_ACTIVITIES)
                continue;
            struct activity *a = &m->act[m->n++];
            a->index = atoi(tv_field(&p));
            a->mode = atoi(tv_field(&p));
            a->source = atoi(tv_field(&p));
            for (int d = 0; d < 2; d++) {
                a->dev[d].type = atoi(tv_field(&p));
                snprintf(a->dev[d].brand, sizeof a->dev[d].brand, "%s", tv_field(&p));
                snprintf(a->dev[d].codeset, sizeof a->dev[d].codeset, "%s", tv_field(&p));
                a->dev[d].method = atoi(tv_field(&p));
            }
            first_keys = tv_field(&p);
            second_keys = tv_field(&p);
            keys(a->dev[0].keys, first_keys);
            keys(a->dev[1].keys, second_keys);
            snprintf(a->name, sizeof a->name, "%s", tv_field(&p));
        }
        fclose(f);
    }
    f = fopen(tv_path(path, sizeof path, "device/mbr/state"), "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            if (!strncmp(line, "current ", 8))
                m->current = atoi(line + 8);
            else if (!strncmp(line, "last_stb ", 9))
                m->last_stb = atoi(line + 9);
        }
        fclose(f);
    }
}

static void save(const struct mbr *m)
{
    char path[4096];
    tv_path(path, sizeof path, "device/mbr/state");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "current %d\nlast_stb %d\n", m->current, m->last_stb);
    fclose(f);
}

static struct activity *by_index(struct mbr *m, int index)
{
    for (int i = 0; i < m->n; i++)
        if (m->act[i].index == index)
            return &m->act[i];
    return NULL;
}

/* The devices an activity controls: a slot with a brand, and only the first of a single activity. */
static int devices(const struct activity *a)
{
    if (!a->dev[0].brand[0])
        return 0;
    return a->mode == MODE_SINGLE || !a->dev[1].brand[0] ? 1 : 2;
}

static int is_stb(const struct activity *a)
{
    for (int d = 0; d < devices(a); d++)
        if (a->dev[d].type == DEVICE_STB || a->dev[d].type == DEVICE_STB2)
            return 1;
    return 0;
}

static struct activity *by_source(struct mbr *m, int source, int stb_only)
{
    for (int i = 0; i < m->n; i++)
        if (m->act[i].source == source && (!stb_only || is_stb(&m->act[i])))
            return &m->act[i];
    return NULL;
}

/* Makes an activity the current one (and the last set-top box one when it controls a box). */
static void select_activity(struct mbr *m, const struct activity *a)
{
    m->current = a->index;
    if (is_stb(a))
        m->last_stb = a->index;
    save(m);
}

/* Appends a command sent to a device of an activity to the log. */
static void sent(const struct activity *a, const struct device *d, const char *fmt, ...)
{
    char path[4096];
    va_list ap;
    tv_path(path, sizeof path, "device/mbr/sent.log");
    tv_mkdirs(path);
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    fprintf(f, "activity=%d device=%d brand=%s codeset=%s ", a->index, d->type, d->brand, d->codeset);
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

/* The JSON answers are written into a growing text (tvstub.h; the caller frees it). */
static void put_string(struct text *t, const char *key, const char *value)
{
    put(t, "\"%s\":\"", key);
    for (const char *c = value; *c; c++)
        put(t, (*c == '"' || *c == '\\') ? "\\%c" : "%c", *c);
    put(t, "\",");
}

static void put_keys(struct text *t, const char *which, const unsigned char *map)
{
    put(t, "\"Supported Key Map For %s Index\":[", which);
    for (int k = 0; k < KEY_MAP_LEN; k++)
        put(t, "%s{\"Supported Key Map For %s\":%s}", k ? "," : "", which, map[k] ? "true" : "false");
    put(t, "]");
}

static void put_activity(struct text *t, const struct activity *a)
{
    put(t, "{\"activityindex\":%d,\"ActivityMode\":%d,\"VideoSource\":%d,", a->index, a->mode, a->source);
    put(t, "\"First Device Type\":%d,\"Second Device Type\":%d,", a->dev[0].type, a->dev[1].type);
    put(t, "\"First MBR Setting Method\":%d,\"Second MBR Setting Method\":%d,", a->dev[0].method, a->dev[1].method);
    put_string(t, "Activity Name", a->name);
    put_string(t, "First Brand", a->dev[0].brand);
    put_string(t, "Second Brand", a->dev[1].brand);
    put_string(t, "Codeset For First", a->dev[0].codeset);
    put_string(t, "Codeset For Second", a->dev[1].codeset);
    put_keys(t, "First", a->dev[0].keys);
    put(t, ",");
    put_keys(t, "Second", a->dev[1].keys);
    put(t, "}");
}

/* {"Activity Number": n, "ActivityNum Index": [activity, ...]} of the activities on a source (any: -1). */
static char *activity_list(struct mbr *m, int source)
{
    struct text t = {0};
    int count = 0;
    for (int i = 0; i < m->n; i++)
        count += source < 0 || m->act[i].source == source;
    put(&t, "{\"Activity Number\":%d,\"ActivityNum Index\":[", count);
    for (int i = 0, first = 1; i < m->n; i++) {
        if (source >= 0 && m->act[i].source != source)
            continue;
        put(&t, first ? "" : ",");
        put_activity(&t, &m->act[i]);
        first = 0;
    }
    put(&t, "]}");
    return t.p;
}

/* One activity, in the list's shape, or NULL. */
static char *one_activity(const struct activity *a)
{
    struct text t = {0};
    if (!a)
        return NULL;
    put(&t, "{\"Activity Number\":1,\"ActivityNum Index\":[");
    put_activity(&t, a);
    put(&t, "]}");
    return t.p;
}

int mbr_is_supported(void)
{
    struct mbr m;
    load(&m);
    return m.supported;
}

int mbr_get_activity_index(void)
{
    struct mbr m;
    load(&m);
    return m.current;
}

void mbr_set_activity_index(int index)
{
    struct mbr m;
    load(&m);
    struct activity *a = by_index(&m, index);
    if (a)
        select_activity(&m, a);
}

char *CS_mbr_get_activity_info(void)
{
    struct mbr m;
    load(&m);
    return m.supported ? activity_list(&m, -1) : NULL;
}

char *CS_mbr_get_current_activity_info(void)
{
    struct mbr m;
    load(&m);
    return one_activity(by_index(&m, m.current));
}

char *CS_mbr_get_activity_info_by_source(int source)
{
    struct mbr m;
    load(&m);
    return one_activity(by_source(&m, source, 0));
}

char *CS_mbr_get_activity_info_by_source_for_stb(int source)
{
    struct mbr m;
    load(&m);
    return one_activity(by_source(&m, source, 1));
}

char *CS_mbr_get_activity_info_for_last_stb(void)
{
    struct mbr m;
    load(&m);
    return one_activity(by_index(&m, m.last_stb));
}

/* Sends a key to the device of the given type in the current activity, if that device has the key. */
int mbr_send_key_index(int key, int device_type, int from_ir)
{
    struct mbr m;
    load(&m);
    struct activity *a = by_index(&m, m.current);
    if (!a || key < 0 || key >= KEY_MAP_LEN)
        return 0;
    for (int d = 0; d < devices(a); d++) {
        if (a->dev[d].type != device_type)
            continue;
        if (!a->dev[d].keys[key])
            return 0;
        sent(a, &a->dev[d], "key=%d ir=%d", key, from_ir ? 1 : 0);
        return 1;
    }
    return 0;
}

/* Tunes the set-top box of a source's activity (-1: the current activity) to a channel. */
int mbr_send_channel_number_with_source_type(int major, int minor, int source)
{
    struct mbr m;
    load(&m);
    struct activity *a = source == -1 ? by_index(&m, m.current) : by_source(&m, source, 1);
    if (!a || major < 0 || minor < 0)
        return 0;
    for (int d = 0; d < devices(a); d++) {
        if (a->dev[d].type == DEVICE_STB || a->dev[d].type == DEVICE_STB2) {
            select_activity(&m, a);
            sent(a, &a->dev[d], "channel=%d-%d", major, minor);
            return 1;
        }
    }
    return 0;
}

/* The TV went to a source: its activity becomes current and its devices are powered with the TV. */
void mbr_powersync(int source)
{
    struct mbr m;
    load(&m);
    struct activity *a = by_source(&m, source, 0);
    if (!a)
        return;
    select_activity(&m, a);
    for (int d = 0; d < devices(a); d++)
        if (a->dev[d].keys[KEY_POWER])
            sent(a, &a->dev[d], "key=%d ir=1", KEY_POWER);
}
