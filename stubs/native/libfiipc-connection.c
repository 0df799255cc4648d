// install: /usr/lib/libfiipc-connection.so
/* Stand-in for the IPC connection to the TV's broadcast service (live channels, TV Plus, channel
   thumbnails). A call names a method and passes JSON text; the reply is JSON text. The channels come
   from <TvRoot>/device/hybridcast/channels.conf, the operator's configuration from
   <TvRoot>/device/hybridcast/mso.json, the TV Plus on/off state from <TvRoot>/device/hybridcast/state.
   Thumbnails are downloaded (http) on a thread of their own into
   <TvRoot>/device/hybridcast/thumbnails/<location>/, listed in .../thumbnails/items
   ("<id> <status> <file> <url>" a line); a finished download raises the subscribed event 2 with the
   item's id. LaunchTVPlusHomeScreen has the TV viewer show the TV Plus channel the TV service tuned
   last (the first TV Plus channel when it tuned none), printed as a launch request (as the app host
   prints one). */
#include "tvservice.h"
#include <stdarg.h>
#include <pthread.h>
#include <netdb.h>
#include <unistd.h>
#include <sys/socket.h>
#include <sys/time.h>

#define ERROR -1
#define NO_METHOD -2
#define MAX_CHANNELS 64
#define MAX_ITEMS 256

/* Events (the managed HybridcastEvent values). */
#define EVENT_MSO_STATUS 2
#define MAX_EVENTS 128

/* Download status of a thumbnail. */
#define STATUS_FAIL -1
#define STATUS_DOWNLOADING 0
#define STATUS_DONE 1

typedef void (*event_cb)(int event, int param1, int param2, int param3);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static event_cb callback;
static unsigned char subscribed[MAX_EVENTS];

/* ---- JSON text ---- */

/* "key":"value", with the value escaped. */
static void put_string(struct text *t, const char *key, const char *value, int last)
{
    put(t, "\"%s\":\"", key);
    for (const char *c = value; *c; c++)
        put(t, (*c == '"' || *c == '\\') ? "\\%c" : "%c", *c);
    put(t, last ? "\"" : "\",");
}

/* The value of a top-level key of a JSON object (a string unquoted, or a number or literal), or -1. */
static int get(const char *json, const char *key, char *out, size_t size)
{
    char pattern[128];
    const char *p;
    size_t n = 0;
    snprintf(pattern, sizeof pattern, "\"%s\"", key);
    if (!json || !(p = strstr(json, pattern)))
        return -1;
    p += strlen(pattern);
    while (*p == ' ' || *p == ':')
        p++;
    if (*p == '"') {
        for (p++; *p && *p != '"' && n + 1 < size; p++) {
            if (*p == '\\' && p[1])
                p++;
            out[n++] = *p;
        }
    } else {
        while (*p && *p != ',' && *p != '}' && *p != ' ' && n + 1 < size)
            out[n++] = *p++;
    }
    out[n] = 0;
    return 0;
}

/* ---- channels ---- */

struct channel {
    char lists[64];
    char service_id[32];
    char source_id[64];
    char name[64];
    char number[16];
    char major[8];
    char minor[8];
    char icon[256];
    char genre_id[16];
    char genre[32];
};


#define COPY(dst, src) snprintf(dst, sizeof dst, "%s", src)

static int load_channels(struct channel *ch)
{
    char path[4096], line[1024];
    int n = 0;
    FILE *f = fopen(tv_path(path, sizeof path, "device/hybridcast/channels.conf"), "r");
    if (!f)
        return 0;
    while (n < MAX_CHANNELS && fgets(line, sizeof line, f)) {
        char *p = line;
        if (line[0] == '#' || line[0] == '\n')
            continue;
        struct channel *c = &ch[n++];
        COPY(c->lists, tv_field(&p));
        COPY(c->service_id, tv_field(&p));
        COPY(c->source_id, tv_field(&p));
        COPY(c->name, tv_field(&p));
        COPY(c->number, tv_field(&p));
        COPY(c->major, tv_field(&p));
        COPY(c->minor, tv_field(&p));
        COPY(c->icon, tv_field(&p));
        COPY(c->genre_id, tv_field(&p));
        COPY(c->genre, tv_field(&p));
    }
    fclose(f);
    return n;
}

static int in_list(const struct channel *c, const char *list)
{
    char copy[64];
    memcpy(copy, c->lists, sizeof copy);
    for (char *t = strtok(copy, ","); t; t = strtok(NULL, ","))
        if (!strcmp(t, list))
            return 1;
    return 0;
}

/* {"channel_array":[...]} of the channels in a list, each with every key a channel has. */
static char *channel_array(const char *list, int activity)
{
    struct channel ch[MAX_CHANNELS];
    struct text t = {0};
    int n = load_channels(ch), first = 1;
    put(&t, "{\"channel_array\":[");
    for (int i = 0; i < n; i++) {
        const struct channel *c = &ch[i];
        if (!in_list(c, list))
            continue;
        put(&t, "%s{\"activityID\":%d,", first ? "" : ",", activity);
        put_string(&t, "str_program_source_id", c->source_id, 0);
        put_string(&t, "str_channel_name", c->name, 0);
        put_string(&t, "str_channel_number", c->number, 0);
        put_string(&t, "str_alias", "", 0);
        put_string(&t, "str_major", c->major, 0);
        put_string(&t, "str_minor", c->minor, 0);
        put_string(&t, "embed", "", 0);
        put_string(&t, "str_onid", "", 0);
        put_string(&t, "str_tsid", "", 0);
        put_string(&t, "str_sid", "", 0);
        put_string(&t, "str_frequency", "", 0);
        put_string(&t, "str_ptc", "", 0);
        put_string(&t, "str_icon_url", c->icon, 0);
        put_string(&t, "str_url_index", "", 0);
        put_string(&t, "str_dtv", "", 0);
        put_string(&t, "str_digital_flag", "", 0);
        put_string(&t, "str_qam_flag", "", 0);
        put_string(&t, "genre id", c->genre_id, 0);
        put_string(&t, "gere name", c->genre, 1);
        put(&t, "}");
        first = 0;
    }
    put(&t, "]}");
    return t.p;
}

/* The TV service id of the channel with a program source id, in the reply's form. */
static char *service_id_of(const char *source_id)
{
    struct channel ch[MAX_CHANNELS];
    int n = load_channels(ch);
    for (int i = 0; i < n; i++) {
        if (!strcmp(ch[i].source_id, source_id)) {
            struct text t = {0};
            put(&t, "{");
            put_string(&t, "TCServiceId", ch[i].service_id, 1);
            put(&t, "}");
            return t.p;
        }
    }
    return NULL;
}

/* ---- state ---- */

static int tvplus_on(void)
{
    char path[4096];
    char *s = tv_read_file(tv_path(path, sizeof path, "device/hybridcast/state"), NULL);
    int on = s && strstr(s, "tvplus on");
    free(s);
    return on;
}

static void set_tvplus(int on)
{
    char path[4096];
    tv_path(path, sizeof path, "device/hybridcast/state");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "tvplus %s\n", on ? "on" : "off");
    fclose(f);
}

/* The TV viewer, launched on the last TV Plus channel while TV Plus is on. */
static char *launch_tvplus_home(void)
{
    struct channel ch[MAX_CHANNELS];
    const struct channel *last = NULL;
    char current[32];
    int n = load_channels(ch);
    snprintf(current, sizeof current, "%lld", tv_state_get("service", 0));
    for (int i = 0; i < n; i++)
        if (in_list(&ch[i], "tvplus") && (!last || !strcmp(ch[i].service_id, current)))
            last = &ch[i];
    if (!last || !tvplus_on())
        return NULL;
    printf("launch request: operation= app=org.tizen.tv-viewer change_source=0 change_source_with_svcid=%s\n", last->service_id);
    fflush(stdout);
    return strdup("{\"ret\":0}");
}

/* ---- thumbnails ---- */

struct item {
    int id;
    int status;
    char file[512];
    char url[512];
};

static int load_items(struct item *it)
{
    char path[4096], line[1200];
    int n = 0;
    FILE *f = fopen(tv_path(path, sizeof path, "device/hybridcast/thumbnails/items"), "r");
    if (!f)
        return 0;
    while (n < MAX_ITEMS && fgets(line, sizeof line, f))
        if (sscanf(line, "%d %d %511s %511s", &it[n].id, &it[n].status, it[n].file, it[n].url) == 4)
            n++;
    fclose(f);
    return n;
}

static void save_items(const struct item *it, int n)
{
    char path[4096];
    tv_path(path, sizeof path, "device/hybridcast/thumbnails/items");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    for (int i = 0; i < n; i++)
        fprintf(f, "%d %d %s %s\n", it[i].id, it[i].status, it[i].file, it[i].url);
    fclose(f);
}

static void set_status(int id, int status)
{
    struct item it[MAX_ITEMS];
    pthread_mutex_lock(&lock);
    int n = load_items(it);
    for (int i = 0; i < n; i++)
        if (it[i].id == id)
            it[i].status = status;
    save_items(it, n);
    pthread_mutex_unlock(&lock);
}

/* GET of an http:// url into a file; 0 when the server answered 200 and the body was written. */
static int http_get(const char *url, const char *file)
{
    char host[256], port[8] = "80", request[1024], buf[8192];
    const char *path, *hp = url + 7;
    struct addrinfo hints = {0}, *ai;
    int fd = -1, ok = -1;
    if (strncmp(url, "http://", 7))
        return -1;
    path = strchr(hp, '/');
    size_t hl = path ? (size_t)(path - hp) : strlen(hp);
    if (hl >= sizeof host)
        return -1;
    memcpy(host, hp, hl);
    host[hl] = 0;
    char *colon = strchr(host, ':');
    if (colon) {
        *colon = 0;
        snprintf(port, sizeof port, "%.7s", colon + 1);
    }
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &ai))
        return -1;
    for (struct addrinfo *a = ai; a && fd < 0; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd >= 0 && connect(fd, a->ai_addr, a->ai_addrlen)) {
            close(fd);
            fd = -1;
        }
    }
    freeaddrinfo(ai);
    if (fd < 0)
        return -1;
    struct timeval tv = {10, 0};
    setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
    snprintf(request, sizeof request, "GET %s HTTP/1.0\r\nHost: %s\r\nConnection: close\r\n\r\n", path ? path : "/", host);
    if (write(fd, request, strlen(request)) < 0) {
        close(fd);
        return -1;
    }
    /* The head (status line and headers), then the body to the end of the connection. */
    size_t have = 0;
    char *body = NULL;
    ssize_t r;
    while (!body && have < sizeof buf - 1 && (r = read(fd, buf + have, sizeof buf - 1 - have)) > 0) {
        have += r;
        buf[have] = 0;
        body = strstr(buf, "\r\n\r\n");
    }
    if (body && !strncmp(buf, "HTTP/1.", 7) && !strncmp(buf + 8, " 200", 4)) {
        tv_mkdirs(file);
        FILE *f = fopen(file, "wb");
        if (f) {
            body += 4;
            fwrite(body, 1, have - (body - buf), f);
            while ((r = read(fd, buf, sizeof buf)) > 0)
                fwrite(buf, 1, r, f);
            ok = r == 0 ? 0 : -1;
            fclose(f);
        }
    }
    close(fd);
    if (ok)
        remove(file);
    return ok;
}

static void *download(void *arg)
{
    struct item *item = arg;
    int status = http_get(item->url, item->file) == 0 ? STATUS_DONE : STATUS_FAIL;
    set_status(item->id, status);
    pthread_mutex_lock(&lock);
    event_cb cb = subscribed[EVENT_MSO_STATUS] ? callback : NULL;
    pthread_mutex_unlock(&lock);
    if (cb && status == STATUS_DONE)
        cb(EVENT_MSO_STATUS, item->id, 0, 0);
    free(item);
    return NULL;
}

/* Registers a url for download (a url already registered keeps its item) and starts the download,
   unless the item is downloaded or on its way. */
static char *register_item(const char *input)
{
    char url[512], location[16] = "0";
    struct item it[MAX_ITEMS];
    struct text t = {0};
    int i;
    if (get(input, "url", url, sizeof url) || !url[0] || strchr(url, ' ') || strncmp(url, "http://", 7))
        return NULL;
    get(input, "location", location, sizeof location);
    pthread_mutex_lock(&lock);
    int n = load_items(it);
    for (i = 0; i < n && strcmp(it[i].url, url); i++)
        ;
    if (i == MAX_ITEMS) {
        pthread_mutex_unlock(&lock);
        return NULL;
    }
    if (i == n) {
        char rel[128], dir[300];
        const char *name = strrchr(url + 7, '/'), *ext = name ? strrchr(name, '.') : NULL;
        it[i].id = n ? it[n - 1].id + 1 : 1;
        snprintf(rel, sizeof rel, "device/hybridcast/thumbnails/%d", atoi(location));
        tv_path(dir, sizeof dir, rel);
        snprintf(it[i].file, sizeof it[i].file, "%s/%d%.8s", dir, it[i].id, ext && !strchr(ext, '?') ? ext : "");
        COPY(it[i].url, url);
        it[i].status = STATUS_FAIL;
        n++;
    }
    if (it[i].status == STATUS_FAIL) {
        it[i].status = STATUS_DOWNLOADING;
        save_items(it, n);
        struct item *job = malloc(sizeof *job);
        *job = it[i];
        pthread_t th;
        if (pthread_create(&th, NULL, download, job) == 0) {
            pthread_detach(th);
        } else {
            free(job);
            it[i].status = STATUS_FAIL;
            save_items(it, n);
        }
    }
    pthread_mutex_unlock(&lock);
    put(&t, "{\"ret\":%d}", it[i].id);
    return t.p;
}

/* {"file": the image (empty until it is downloaded), "ret": the status}, or NULL for no such item. */
static char *downloaded_item(const char *input)
{
    char id[16];
    struct item it[MAX_ITEMS];
    struct text t = {0};
    if (get(input, "id", id, sizeof id))
        return NULL;
    pthread_mutex_lock(&lock);
    int n = load_items(it);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++) {
        if (it[i].id != atoi(id))
            continue;
        put(&t, "{");
        put_string(&t, "file", it[i].status == STATUS_DONE ? it[i].file : "", 0);
        put(&t, "\"ret\":%d}", it[i].status);
        return t.p;
    }
    return NULL;
}

/* ---- the connection ---- */

int FIIPCConnection_Call(const char *method, const char *input, char **output)
{
    char value[256];
    char *reply = NULL;
    int activity = get(input, "activityID", value, sizeof value) ? -1 : atoi(value);
    if (!method || !output)
        return ERROR;
    *output = NULL;
    if (!strcmp(method, "GetTunableChannelList"))
        reply = channel_array("tunable", activity);
    else if (!strcmp(method, "GetFeaturedChannels"))
        reply = channel_array("featured", activity);
    else if (!strcmp(method, "GetRemoteContentConfig")) {
        char path[4096];
        char *config = tv_read_file(tv_path(path, sizeof path, "device/hybridcast/mso.json"), NULL);
        if (config) {
            struct text t = {0};
            config[strcspn(config, "\r\n")] = 0;
            put(&t, "{\"config\":%s}", config);
            reply = t.p;
            free(config);
        }
    } else if (!strcmp(method, "GetTCServiceIdByFCRemoteChannel")) {
        if (!get(input, "str_program_source_id", value, sizeof value))
            reply = service_id_of(value);
    } else if (!strcmp(method, "SetTVPlusOnOff")) {
        if (!get(input, "ret", value, sizeof value)) {
            set_tvplus(!strcmp(value, "true"));
            reply = strdup("{\"ret\":true}");
        }
    } else if (!strcmp(method, "GetTvplusPreviewData")) {
        if (tvplus_on())
            reply = channel_array("tvplus", activity);
    } else if (!strcmp(method, "RegisterDownloadItem"))
        reply = register_item(input);
    else if (!strcmp(method, "GetDownloadedItemById"))
        reply = downloaded_item(input);
    else if (!strcmp(method, "LaunchTVPlusHomeScreen"))
        reply = launch_tvplus_home();
    else
        return NO_METHOD;
    if (!reply)
        return ERROR;
    *output = reply;
    return 0;
}

int FIIPCConnection_SetCallbackFunction(event_cb cb)
{
    pthread_mutex_lock(&lock);
    callback = cb;
    pthread_mutex_unlock(&lock);
    return 0;
}

int FIIPCConnection_AddMatchRule(int event)
{
    if (event < 0 || event >= MAX_EVENTS)
        return ERROR;
    pthread_mutex_lock(&lock);
    subscribed[event] = 1;
    pthread_mutex_unlock(&lock);
    return 0;
}

int FIIPCConnection_RemoveMatchRule(int event)
{
    if (event < 0 || event >= MAX_EVENTS)
        return ERROR;
    pthread_mutex_lock(&lock);
    subscribed[event] = 0;
    pthread_mutex_unlock(&lock);
    return 0;
}
