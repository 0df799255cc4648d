// install: /usr/lib/libcontextaware.so
/* Stand-in for the context-aware service's bridge: it learns the preferred channels of a source
   from what the TV watches. The preferences of a source are a file, <TvRoot>/device/contextaware/<DTV,
   HDMI or OTHER>, one channel (service id) a line, the most preferred (last watched) first; the
   channels' data are the TV service's (tvservice.h). While a channel callback is registered, a
   thread of the service follows the TV's current service: a newly watched channel moves to the
   front of the DTV list and is reported as a refresh; a channel removed from a list is reported
   as a replaced list. */
#include "tvservice.h"
#include <pthread.h>

enum { SRC_DTV, SRC_HDMI, SRC_OTHER, SRC_COUNT };
enum { EXT_AIR, EXT_CABLE, EXT_SATELLITE, EXT_HDMI1 };
enum { CAEVENT_REPLACE, CAEVENT_REFRESH };

#define MAX_CHANNELS 256

typedef void (*channel_callback)(int event_type, const char *event_data, int event_size, void *user_data);

static const char *const source_names[SRC_COUNT] = { "DTV", "HDMI", "OTHER" };
static const char *const antenna_names[] = { "", "Air", "Cable", "Satellite" };

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int source = SRC_DTV, model;
static channel_callback callback;
static void *callback_data;
static pthread_t watcher;
static int watching, stop;
static char *pending_event; /* a replaced list to report */
static unsigned long long watched; /* the service the TV was last seen on */

static const char *list_path(char *buf, size_t size, int src)
{
    char sub[64];
    snprintf(sub, sizeof sub, "device/contextaware/%s", source_names[src]);
    return tv_path(buf, size, sub);
}

/* The channels (service ids) of a source's list, in order; their number. */
static int load(int src, unsigned long long *ids)
{
    char path[4096];
    int n = 0;
    char *text = tv_read_file(list_path(path, sizeof path, src), NULL);
    if (!text)
        return 0;
    for (char *save = NULL, *line = strtok_r(text, "\n", &save); line && n < MAX_CHANNELS; line = strtok_r(NULL, "\n", &save))
        if (line[0] != '#')
            ids[n++] = strtoull(line, NULL, 10);
    free(text);
    return n;
}

static int save(int src, const unsigned long long *ids, int n)
{
    char path[4096], tmp[4200];
    list_path(path, sizeof path, src);
    tv_mkdirs(path);
    snprintf(tmp, sizeof tmp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f)
        return -1;
    for (int i = 0; i < n; i++)
        fprintf(f, "%llu\n", ids[i]);
    if (fclose(f) != 0)
        return -1;
    return rename(tmp, path) == 0 ? 0 : -1;
}

/* A channel as the list gives it (JSON), appended to out. */
static void channel_json(char *out, size_t size, const tv_service *v)
{
    size_t len = strlen(out);
    char name[256];
    size_t j = 0;
    for (const char *p = v->name; *p && j < sizeof name - 2; p++) {
        if (*p == '"' || *p == '\\')
            name[j++] = '\\';
        name[j++] = *p;
    }
    name[j] = 0;
    int digital = v->type != 1 && v->type != 3;
    const char *antenna = v->antenna >= 1 && v->antenna <= 3 ? antenna_names[v->antenna] : "Air";
    snprintf(out + len, size - len,
             "{\"ChMajor\":%d,\"ChMinor\":%d,\"ChName\":\"%s\",\"IsDigital\":%d,\"ServiceID\":\"%llu\",\"Source\":\"%s\",\"SrcType\":\"DTV\"}",
             v->major, v->minor, name, digital, v->id, antenna);
}

/* ---- following what the TV watches ---- */

/* The service the TV is on now, or 0. */
static unsigned long long current_service(tv_settings *s)
{
    if (tv_settings_load(s) != 0)
        return 0;
    return (unsigned long long)tv_state_get("service", (long long)s->current_service);
}

static void *watch(void *unused)
{
    tv_settings *s = malloc(sizeof *s);
    unsigned long long ids[MAX_CHANNELS];
    for (;;) {
        char event[1024] = "";
        int type = -1;
        pthread_mutex_lock(&lock);
        if (stop) {
            pthread_mutex_unlock(&lock);
            break;
        }
        if (pending_event) {
            snprintf(event, sizeof event, "%s", pending_event);
            free(pending_event);
            pending_event = NULL;
            type = CAEVENT_REPLACE;
        } else {
            unsigned long long now = current_service(s);
            const tv_service *v = tv_service_find(s, now);
            if (now != watched && v) {
                int n = load(SRC_DTV, ids), i = 0;
                while (i < n && ids[i] != now)
                    i++;
                if (i == n && n < MAX_CHANNELS)
                    n++;
                else if (i == n)
                    i = n - 1; /* a full list drops its last channel */
                memmove(ids + 1, ids, i * sizeof ids[0]);
                ids[0] = now;
                if (save(SRC_DTV, ids, n) == 0) {
                    channel_json(event, sizeof event, v);
                    type = CAEVENT_REFRESH;
                }
            }
            if (now)
                watched = now;
        }
        channel_callback cb = callback;
        void *data = callback_data;
        pthread_mutex_unlock(&lock);
        if (type >= 0 && cb)
            cb(type, event, (int)strlen(event), data);
        usleep(100 * 1000);
    }
    free(s);
    return unused;
}

static void stop_watching(void)
{
    pthread_mutex_lock(&lock);
    int running = watching;
    stop = 1;
    watching = 0;
    callback = NULL;
    pthread_mutex_unlock(&lock);
    if (running) {
        if (pthread_equal(watcher, pthread_self()))
            pthread_detach(watcher);
        else
            pthread_join(watcher, NULL);
    }
}

/* ---- the bridge ---- */

int CS_InitService(void)
{
    char path[4096];
    list_path(path, sizeof path, SRC_DTV);
    tv_mkdirs(path);
    return 1;
}

int CS_FiniService(void)
{
    stop_watching();
    return 1;
}

/* What the viewer did on the first screen, which the service learns from: the selected component
   and its UI data, kept as the last action in <TvRoot>/device/contextaware/firstscreen_action
   ("<component id>\t<UI JSON>"). */
void CS_SetFirstscreenAction(const char *component_id, const char *json_data)
{
    char path[4096];
    tv_path(path, sizeof path, "device/contextaware/firstscreen_action");
    tv_mkdirs(path);
    pthread_mutex_lock(&lock);
    FILE *f = fopen(path, "w");
    if (f) {
        fprintf(f, "%s\t%s\n", component_id ? component_id : "", json_data ? json_data : "");
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
}

int CS_SetSourceAndModel(int src, int model_type)
{
    if (src < 0 || src >= SRC_COUNT)
        return 0;
    pthread_mutex_lock(&lock);
    source = src;
    model = model_type;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The preferred channels of the chosen source, most preferred first: {"Model", "Status", "ChList"}.
   A channel the TV no longer has is left out. */
char *CS_GetChannelList(int *element_size)
{
    unsigned long long ids[MAX_CHANNELS];
    tv_settings *s = malloc(sizeof *s);
    size_t size = 256 + MAX_CHANNELS * 320;
    char *json = malloc(size);
    int count = 0;
    pthread_mutex_lock(&lock);
    int n = load(source, ids);
    int loaded = tv_settings_load(s) == 0;
    pthread_mutex_unlock(&lock);
    char model_name[16];
    if (model == 0)
        snprintf(model_name, sizeof model_name, "ALL");
    else
        snprintf(model_name, sizeof model_name, "%d", model);
    snprintf(json, size, "{\"Model\":\"%s\",\"Status\":\"%s\",\"ChList\":[", model_name, loaded ? "OK" : "Error");
    for (int i = 0; loaded && i < n; i++) {
        const tv_service *v = tv_service_find(s, ids[i]);
        if (!v)
            continue;
        if (count++)
            strcat(json, ",");
        channel_json(json, size, v);
    }
    strcat(json, "]}");
    if (element_size)
        *element_size = count;
    free(s);
    return json;
}

/* Removes a channel (by its service id, else by its number) from the list of the source it comes
   from; the change is reported as a replaced list. */
void CS_RemoveChannelFromListWithServiceID(int major, int minor, const char *service_id, int ext_type)
{
    unsigned long long ids[MAX_CHANNELS], id = service_id && *service_id ? strtoull(service_id, NULL, 10) : 0;
    tv_settings *s = malloc(sizeof *s);
    int src = ext_type >= EXT_HDMI1 ? SRC_HDMI : SRC_DTV;
    pthread_mutex_lock(&lock);
    int n = load(src, ids), kept = 0, loaded = tv_settings_load(s) == 0;
    char removed[1024] = "";
    for (int i = 0; i < n; i++) {
        const tv_service *v = loaded ? tv_service_find(s, ids[i]) : NULL;
        int match = id ? ids[i] == id : v && v->major == major && v->minor == minor;
        if (match && !removed[0] && v)
            channel_json(removed, sizeof removed, v);
        if (!match)
            ids[kept++] = ids[i];
    }
    if (kept != n && save(src, ids, kept) == 0 && removed[0] && watching) {
        free(pending_event);
        pending_event = strdup(removed);
    }
    pthread_mutex_unlock(&lock);
    free(s);
}

int CS_RegisterChannelCallback(channel_callback cb, void *user_data)
{
    int ok = 1;
    if (!cb)
        return 0;
    tv_settings *s = malloc(sizeof *s);
    pthread_mutex_lock(&lock);
    callback = cb;
    callback_data = user_data;
    if (!watching) {
        watched = current_service(s);
        stop = 0;
        ok = pthread_create(&watcher, NULL, watch, NULL) == 0;
        watching = ok;
    }
    pthread_mutex_unlock(&lock);
    free(s);
    return ok;
}

int CS_UnRegisterChannelCallback(void)
{
    stop_watching();
    return 1;
}
