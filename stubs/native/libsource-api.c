// install: /usr/lib/libsource-api.so
/* Stand-in for the TV's source service client: the input sources are kept in
   <TvRoot>/device/source/sources (one a line, tab-separated, see the file's first lines), the USB
   devices' data in <TvRoot>/device/source/usb and the current source in <TvRoot>/device/source/current.
   Names travel percent-escaped in the list; a change of the list is reported to the registered
   callbacks, from a thread of the service as the TV's signal would come. */
#include "tvstub.h"
#include <pthread.h>
#include <ctype.h>

enum { F_TYPE, F_EDIT, F_DETECTED, F_ICON, F_KEY, F_CONNECTED, F_POWER, F_MBR, F_SETTING, F_DEVICE, F_FOCUSED, F_UNFOCUSED, NFIELDS };

#define MAX_SOURCES 128
#define MAX_CALLBACKS 32

struct source { char *f[NFIELDS]; };
struct table { int n; struct source s[MAX_SOURCES]; char *comments; };

typedef void (*sourcelist_changed_cb)(int event_type, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static sourcelist_changed_cb callbacks[MAX_CALLBACKS];
static void *user_datas[MAX_CALLBACKS];
static int ncallbacks;

static const char *file(char *buf, size_t size, const char *name)
{
    char rel[256];
    snprintf(rel, sizeof rel, "device/source/%s", name);
    return tv_path(buf, size, rel);
}

/* The service is up once its client is loaded: it makes the ready mark that the home screen waits for. */
__attribute__((constructor)) static void service_ready(void)
{
    const char *mark = "/run/user/5001/source_service_ready";
    tv_mkdirs(mark);
    FILE *f = fopen(mark, "a");
    if (f)
        fclose(f);
}

/* Splits line in place at tabs into at most max fields (empty fields kept); returns the count. */
static int split(char *line, char **fields, int max)
{
    int n = 0;
    char *p = line;
    while (n < max) {
        fields[n++] = p;
        char *tab = strchr(p, '\t');
        if (!tab)
            break;
        *tab = 0;
        p = tab + 1;
    }
    return n;
}

static void load(struct table *t)
{
    char path[4096];
    memset(t, 0, sizeof *t);
    char *save_ptr = NULL;
    char *text = tv_read_file(file(path, sizeof path, "sources"), NULL);
    if (!text)
        return;
    size_t clen = 0;
    t->comments = calloc(1, strlen(text) + 1);
    for (char *line = strtok_r(text, "\n", &save_ptr); line; line = strtok_r(NULL, "\n", &save_ptr)) {
        if (line[0] == '#') {
            clen += sprintf(t->comments + clen, "%s\n", line);
            continue;
        }
        if (!line[0] || t->n == MAX_SOURCES)
            continue;
        char *f[NFIELDS] = { 0 };
        split(line, f, NFIELDS);
        for (int i = 0; i < NFIELDS; i++)
            t->s[t->n].f[i] = strdup(f[i] ? f[i] : "");
        t->n++;
    }
    free(text);
}

static int save(struct table *t)
{
    char path[4096], tmp[4200];
    file(path, sizeof path, "sources");
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *out = fopen(tmp, "w");
    if (!out)
        return 0;
    fputs(t->comments ? t->comments : "", out);
    for (int i = 0; i < t->n; i++)
        for (int j = 0; j < NFIELDS; j++)
            fprintf(out, "%s%c", t->s[i].f[j], j == NFIELDS - 1 ? '\n' : '\t');
    fclose(out);
    return rename(tmp, path) == 0;
}

static void release(struct table *t)
{
    for (int i = 0; i < t->n; i++)
        for (int j = 0; j < NFIELDS; j++)
            free(t->s[i].f[j]);
    free(t->comments);
}

/* The source of that type (and activity index, unless it is -2, "any"), or NULL. */
static struct source *find(struct table *t, int type, int mbr)
{
    for (int i = 0; i < t->n; i++)
        if (atoi(t->s[i].f[F_TYPE]) == type && (mbr == -2 || atoi(t->s[i].f[F_MBR]) == mbr))
            return &t->s[i];
    return NULL;
}

/* Text for a JSON string: percent-escaped when escape is set, else with quotes and backslashes escaped. */
static void put_string(FILE *out, const char *s, int escape)
{
    fputc('"', out);
    for (; *s; s++) {
        unsigned char c = *s;
        if (escape && !(isalnum(c) || strchr("-_.~", c)))
            fprintf(out, "%%%02X", c);
        else if (c == '"' || c == '\\')
            fprintf(out, "\\%c", c);
        else
            fputc(c, out);
    }
    fputc('"', out);
}

static char *json_list(struct table *t)
{
    char *buf = NULL;
    size_t size = 0;
    FILE *out = open_memstream(&buf, &size);
    fputc('[', out);
    for (int i = 0; i < t->n; i++) {
        char **f = t->s[i].f;
        fprintf(out, "%s{\"sourceType\":%d,\"editName\":", i ? "," : "", atoi(f[F_TYPE]));
        put_string(out, f[F_EDIT], 1);
        fputs(",\"detectedName\":", out);
        put_string(out, f[F_DETECTED], 1);
        fputs(",\"iconPath\":", out);
        put_string(out, f[F_ICON], 0);
        fputs(",\"uniqueKey\":", out);
        put_string(out, f[F_KEY], 0);
        fprintf(out, ",\"connectionState\":%s,\"powerState\":%d,\"mbrActivityIndex\":%d,\"settingMethod\":%d,\"launcherFocusedIconPath\":",
                atoi(f[F_CONNECTED]) ? "true" : "false", atoi(f[F_POWER]), atoi(f[F_MBR]), atoi(f[F_SETTING]));
        put_string(out, f[F_FOCUSED], 0);
        fputs(",\"launcherUnfocusedIconPath\":", out);
        put_string(out, f[F_UNFOCUSED], 0);
        fputc('}', out);
    }
    fputc(']', out);
    fclose(out);
    return buf;
}

/* Calls every registered callback with "list changed" (0), from a thread of its own. */
static void *notify(void *unused)
{
    sourcelist_changed_cb cbs[MAX_CALLBACKS];
    void *datas[MAX_CALLBACKS];
    pthread_mutex_lock(&lock);
    int n = ncallbacks;
    memcpy(cbs, callbacks, sizeof cbs);
    memcpy(datas, user_datas, sizeof datas);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++)
        cbs[i](0, datas[i]);
    return NULL;
}

static void list_changed(void)
{
    pthread_t th;
    if (pthread_create(&th, NULL, notify, NULL) == 0)
        pthread_detach(th);
}

/* Strings handed to the caller are malloc'ed: the runtime frees a returned string. */
char *get_source_list(void)
{
    struct table t;
    pthread_mutex_lock(&lock);
    load(&t);
    char *json = t.n ? json_list(&t) : strdup("");
    release(&t);
    pthread_mutex_unlock(&lock);
    return json;
}

char *get_usb_data(const char *unique_key)
{
    char path[4096];
    char *result = strdup("");
    if (!unique_key)
        return result;
    char *save_ptr = NULL;
    char *text = tv_read_file(file(path, sizeof path, "usb"), NULL);
    if (!text)
        return result;
    for (char *line = strtok_r(text, "\n", &save_ptr); line; line = strtok_r(NULL, "\n", &save_ptr)) {
        char *f[6] = { 0 };
        if (line[0] == '#' || split(line, f, 6) < 6 || strcmp(f[0], unique_key) != 0)
            continue;
        /* The device is mounted at its path, as the TV mounts a USB storage: the folder is made. */
        char mount[4096];
        snprintf(mount, sizeof mount, "%s/", f[5]);
        if (f[5][0] == '/')
            tv_mkdirs(mount);
        size_t size = 0;
        free(result);
        FILE *out = open_memstream(&result, &size);
        static const char *names[] = { "calledApp", "deviceType", "deviceName", "vendorName", "devicePath" };
        for (int i = 0; i < 5; i++) {
            fprintf(out, "%s\"%s\":", i ? "," : "{", names[i]);
            put_string(out, f[i + 1], 0);
        }
        fputc('}', out);
        fclose(out);
        break;
    }
    free(text);
    return result;
}

char *get_edit_name(int type, int mbr)
{
    struct table t;
    pthread_mutex_lock(&lock);
    load(&t);
    struct source *s = find(&t, type, mbr);
    char *name = strdup(s ? s->f[F_EDIT] : "");
    release(&t);
    pthread_mutex_unlock(&lock);
    return name;
}

int get_device_type(int type, int mbr)
{
    struct table t;
    pthread_mutex_lock(&lock);
    load(&t);
    struct source *s = find(&t, type, mbr);
    int device = s ? atoi(s->f[F_DEVICE]) : -1;
    release(&t);
    pthread_mutex_unlock(&lock);
    return device;
}

/* Sets one field of a source; a change of the list is reported. */
static int set_field(int type, int mbr, int field, const char *value)
{
    struct table t;
    int ok = 0, changed = 0;
    if (!value)
        return 0;
    pthread_mutex_lock(&lock);
    load(&t);
    struct source *s = find(&t, type, mbr);
    if (s) {
        changed = strcmp(s->f[field], value) != 0;
        free(s->f[field]);
        s->f[field] = strdup(value);
        ok = !changed || save(&t);
    }
    release(&t);
    pthread_mutex_unlock(&lock);
    if (ok && changed)
        list_changed();
    return ok;
}

int set_edit_name(int type, const char *name, int mbr)
{
    return set_field(type, mbr, F_EDIT, name);
}

int set_device_type(int type, int device, int mbr)
{
    char value[16];
    snprintf(value, sizeof value, "%d", device);
    return set_field(type, mbr, F_DEVICE, value);
}

/* Makes a connected source (of that unique key, when one is given) the current source. */
static int connect(int type, const char *key)
{
    struct table t;
    char path[4096];
    int ok = 0;
    pthread_mutex_lock(&lock);
    load(&t);
    for (int i = 0; i < t.n && !ok; i++) {
        struct source *s = &t.s[i];
        if (atoi(s->f[F_TYPE]) != type || (key && strcmp(s->f[F_KEY], key) != 0) || !atoi(s->f[F_CONNECTED]))
            continue;
        FILE *out = fopen(file(path, sizeof path, "current"), "w");
        if (out) {
            fprintf(out, "%d\t%s\n", type, s->f[F_KEY]);
            ok = fclose(out) == 0;
        }
    }
    release(&t);
    pthread_mutex_unlock(&lock);
    return ok;
}

int connect_source(int type)
{
    return connect(type, NULL);
}

int connect_source_with_uniquekey(int type, const char *key)
{
    return key && connect(type, key);
}

void register_sourcelist_changed_callback(sourcelist_changed_cb cb, void *user_data)
{
    pthread_mutex_lock(&lock);
    if (cb && ncallbacks < MAX_CALLBACKS) {
        callbacks[ncallbacks] = cb;
        user_datas[ncallbacks++] = user_data;
    }
    pthread_mutex_unlock(&lock);
}

void unregister_sourcelist_changed_callback(void *user_data)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < ncallbacks; i++) {
        if (user_datas[i] == user_data) {
            memmove(&callbacks[i], &callbacks[i + 1], (ncallbacks - i - 1) * sizeof callbacks[0]);
            memmove(&user_datas[i], &user_datas[i + 1], (ncallbacks - i - 1) * sizeof user_datas[0]);
            ncallbacks--;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
}
