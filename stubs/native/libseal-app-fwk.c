// install: /usr/lib/libseal-app-fwk.so
/* Stand-in for the Seal app framework's websocket client and, behind it, the TV's Seal middleware (the
   server an app's JSON commands {"id", "module", "func", "params"} go to). The middleware runs here inside
   the client library: a command sent is carried out at once (as one written to the socket would be), and
   its reply ({"id", "rsp"}) or event (an "id" naming the app's callback) comes back on the library's own
   thread through the message callback, as from the socket. Commands sent before the connection is up wait
   for it. The modules the middleware answers, each from the state the other stand-ins keep:
     Vconf        vconf_get_str, vconf_get_int, vconf_set_str: the keys of libvconf
     TUNE         setChannel: the TV service (libtvs-api-lite) tunes the TV input to the service with
                  that major and minor number (device/tv/tvservice.conf)
     TuneHelper   setChannel: the same, to the service of the channel with that program source id (the
                  broadcast service's device/hybridcast/channels.conf)
     TVS          setSource: the TV service makes the input the current source
     Slive        getServiceIdFromOnTVProviderAndService: the TV service id of a TV Plus channel (its
                  program source id in the broadcast service's device/hybridcast/channels.conf) of a
                  provider this TV receives (device/seal/ontv.conf); setDeepLink: the TV Plus detail
                  deeplink, kept in device/seal/deeplink for the TV viewer
     AUL          launchApp: the launch request, printed as one line (as the app host prints one)
     LaunchHelper <launch type>: launches an installed app (the apps folder) with the content id, then
                  tells the app (LaunchHelperCallback); a "popup" message (the answer of a popup the
                  middleware asked an app to show) is printed as "popup answer: popup=<name> [button=<n>]"
   Any other module is answered "Not Support Module Name", any other function "error". */
#include "tvservice.h"
#include <dirent.h>
#include <dlfcn.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <unistd.h>

typedef void (*command_cb)(const char *result);

/* ---- JSON values ---- */

enum { J_NULL, J_BOOL, J_NUM, J_STR, J_ARR, J_OBJ };

typedef struct jv {
    int type;
    char *text;         /* a string's value, a number's or literal's text */
    char *key;          /* the member's name, in an object */
    struct jv *child;   /* the first member or element */
    struct jv *next;
} jv;

static void jv_free(jv *v)
{
    while (v) {
        jv *next = v->next;
        jv_free(v->child);
        free(v->text);
        free(v->key);
        free(v);
        v = next;
    }
}

static void skip_ws(const char **p)
{
    while (**p == ' ' || **p == '\t' || **p == '\n' || **p == '\r')
        (*p)++;
}

/* One UTF-8 code point into out. */
static size_t put_utf8(char *out, unsigned cp)
{
    if (cp < 0x80) {
        out[0] = cp;
        return 1;
    }
    if (cp < 0x800) {
        out[0] = 0xC0 | (cp >> 6);
        out[1] = 0x80 | (cp & 0x3F);
        return 2;
    }
    if (cp < 0x10000) {
        out[0] = 0xE0 | (cp >> 12);
        out[1] = 0x80 | ((cp >> 6) & 0x3F);
        out[2] = 0x80 | (cp & 0x3F);
        return 3;
    }
    out[0] = 0xF0 | (cp >> 18);
    out[1] = 0x80 | ((cp >> 12) & 0x3F);
    out[2] = 0x80 | ((cp >> 6) & 0x3F);
    out[3] = 0x80 | (cp & 0x3F);
    return 4;
}

static unsigned hex4(const char *p)
{
    char buf[5] = {0};
    memcpy(buf, p, 4);
    return (unsigned)strtoul(buf, NULL, 16);
}

/* A quoted string at *p, unescaped (free it), or NULL. */
static char *parse_string(const char **p)
{
    if (**p != '"')
        return NULL;
    const char *s = ++*p;
    char *out = malloc(strlen(s) * 2 + 1), *o = out;
    while (*s && *s != '"') {
        if (*s != '\\') {
            *o++ = *s++;
            continue;
        }
        s++;
        switch (*s) {
        case 'n': *o++ = '\n'; s++; break;
        case 't': *o++ = '\t'; s++; break;
        case 'r': *o++ = '\r'; s++; break;
        case 'b': *o++ = '\b'; s++; break;
        case 'f': *o++ = '\f'; s++; break;
        case 'u': {
            if (strlen(s) < 5) {
                free(out);
                return NULL;
            }
            unsigned cp = hex4(s + 1);
            s += 5;
            if (cp >= 0xD800 && cp < 0xDC00 && s[0] == '\\' && s[1] == 'u' && strlen(s) >= 6) {
                cp = 0x10000 + ((cp - 0xD800) << 10) + (hex4(s + 2) - 0xDC00);
                s += 6;
            }
            o += put_utf8(o, cp);
            break;
        }
        case 0: free(out); return NULL;
        default: *o++ = *s++; break;
        }
    }
    if (*s != '"') {
        free(out);
        return NULL;
    }
    *o = 0;
    *p = s + 1;
    return out;
}

static jv *parse_value(const char **p);

/* The members or elements up to the closing bracket, as v's children. */
static int parse_members(const char **p, jv *v, char close)
{
    jv **tail = &v->child;
    (*p)++;
    skip_ws(p);
    if (**p == close) {
        (*p)++;
        return 1;
    }
    for (;;) {
        char *key = NULL;
        skip_ws(p);
        if (close == '}') {
            if (!(key = parse_string(p)))
                return 0;
            skip_ws(p);
            if (**p != ':') {
                free(key);
                return 0;
            }
            (*p)++;
        }
        jv *item = parse_value(p);
        if (!item) {
            free(key);
            return 0;
        }
        item->key = key;
        *tail = item;
        tail = &item->next;
        skip_ws(p);
        if (**p == ',') {
            (*p)++;
            continue;
        }
        if (**p != close)
            return 0;
        (*p)++;
        return 1;
    }
}

static jv *parse_value(const char **p)
{
    jv *v = calloc(1, sizeof *v);
    skip_ws(p);
    if (**p == '{' || **p == '[') {
        v->type = **p == '{' ? J_OBJ : J_ARR;
        if (parse_members(p, v, **p == '{' ? '}' : ']'))
            return v;
    } else if (**p == '"') {
        v->type = J_STR;
        if ((v->text = parse_string(p)))
            return v;
    } else {
        const char *s = *p;
        while (**p && !strchr(",}] \t\r\n", **p))
            (*p)++;
        if (*p > s) {
            v->text = strndup(s, *p - s);
            v->type = !strcmp(v->text, "null") ? J_NULL : (!strcmp(v->text, "true") || !strcmp(v->text, "false")) ? J_BOOL : J_NUM;
            return v;
        }
    }
    jv_free(v);
    return NULL;
}

static jv *parse(const char *text)
{
    const char *p = text;
    jv *v = text ? parse_value(&p) : NULL;
    if (v) {
        skip_ws(&p);
        if (*p) {
            jv_free(v);
            v = NULL;
        }
    }
    return v;
}

static jv *member(const jv *v, const char *key)
{
    for (jv *m = v && v->type == J_OBJ ? v->child : NULL; m; m = m->next)
        if (m->key && !strcmp(m->key, key))
            return m;
    return NULL;
}

/* A member's text (a string's value, a number's digits), or "" when it has none. */
static const char *text_of(const jv *v, const char *key)
{
    const jv *m = member(v, key);
    return m && m->text && m->type != J_NULL ? m->text : "";
}

/* ---- JSON text ---- */

static void put_quoted(struct text *t, const char *s)
{
    put(t, "\"");
    for (; *s; s++) {
        if (*s == '"' || *s == '\\')
            put(t, "\\%c", *s);
        else if ((unsigned char)*s < 0x20)
            put(t, "\\u%04x", (unsigned char)*s);
        else
            put(t, "%c", *s);
    }
    put(t, "\"");
}

/* {"id":<id>,"rsp":<rsp>} with rsp already JSON text. */
static char *reply(const char *id, const char *rsp)
{
    struct text t = {0};
    put(&t, "{\"id\":");
    put_quoted(&t, id);
    put(&t, ",\"rsp\":%s}", rsp);
    return t.p;
}

static char *reply_string(const char *id, const char *rsp)
{
    struct text t = {0};
    put_quoted(&t, rsp);
    char *r = reply(id, t.p);
    free(t.p);
    return r;
}

/* A line of what the middleware did, on standard output. */
static void print_line(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vprintf(fmt, ap);
    va_end(ap);
    putchar('\n');
    fflush(stdout);
}

/* ---- the other stand-ins ---- */

static void *library(const char *name, void **handle)
{
    if (!*handle)
        *handle = dlopen(name, RTLD_NOW | RTLD_GLOBAL);
    return *handle;
}

static void *vconf_lib, *tvs_lib;

static void *vconf_fn(const char *name)
{
    return library("libvconf.so.0", &vconf_lib) ? dlsym(vconf_lib, name) : NULL;
}

/* The TV service daemon's ISourceControl.SetSource: with a service (code 1) or without (code 0). */
static int tvs_set_source(int source, unsigned long long service, int with_service, const char *app)
{
    void *(*create)(const char *, const char *, int);
    void (*destroy)(void *);
    void *(*buffer)(void);
    void (*buffer_free)(void *);
    int (*push)(void *, unsigned, const unsigned char *);
    unsigned (*size)(void *);
    void (*read)(void *, unsigned, unsigned char *, int);
    int (*call)(void *, const char *, short, void *, void *);
    if (!library("libtvs-api-lite.so", &tvs_lib) || !(create = dlsym(tvs_lib, "TCIPCConnection_Create")) ||
        !(destroy = dlsym(tvs_lib, "TCIPCConnection_Destroy")) || !(buffer = dlsym(tvs_lib, "TCMessageBuffer_Create")) ||
        !(buffer_free = dlsym(tvs_lib, "TCMessageBuffer_Destroy")) || !(push = dlsym(tvs_lib, "TCMessageBuffer_PushConcatenated")) ||
        !(size = dlsym(tvs_lib, "TCMessageBuffer_GetFullBufferSize")) || !(read = dlsym(tvs_lib, "TCMessageBuffer_ReadConcatenated")) ||
        !(call = dlsym(tvs_lib, "TCIPCConnection_Call")))
        return -1;

    /* The arguments as the daemon's coding has them: one list tagged with the function code, of leaves
       (a 2-byte header: tag, and the type in the upper bits; a 4-byte length; the bytes). */
    unsigned char args[512];
    size_t n = 6;
    int code = with_service ? 1 : 0;
#define LEAF(data, len) do { uint16_t h = 1 << 10; int32_t l = (len); memcpy(args + n, &h, 2); memcpy(args + n + 2, &l, 4); memcpy(args + n + 6, (data), l); n += 6 + l; } while (0)
    int32_t profile = 0, sub = 0, src = source;
    uint64_t svc = service;
    LEAF(&profile, 4);
    LEAF(&sub, 4);
    LEAF(&src, 4);
    if (with_service)
        LEAF(&svc, 8);
    LEAF(app, (int32_t)(strlen(app) < 256 ? strlen(app) : 255));
#undef LEAF
    uint16_t header = (uint16_t)((2 << 10) | code);
    int32_t len = (int32_t)(n - 6);
    memcpy(args, &header, 2);
    memcpy(args + 2, &len, 4);

    void *connection = create("com.quavilor.ISignalSubscriber", "/", 0);
    void *in = buffer(), *out = buffer();
    int result = -1;
    push(in, (unsigned)n, args);
    if (connection && call(connection, "com.quavilor.ISourceControl", (short)code, in, out) && size(out) >= 16) {
        int32_t value;
        read(out, 4, (unsigned char *)&value, 12);   /* the reply list's header, the first leaf's header */
        result = value;
    }
    buffer_free(in);
    buffer_free(out);
    if (connection)
        destroy(connection);
    return result;
}

/* Whether a package of the apps folder declares the app id. */
static int installed(const char *appid)
{
    char apps[4096], want[1100];
    int found = 0;
    DIR *d = opendir(tv_path(apps, sizeof apps, "apps"));
    if (!d || !*appid) {
        if (d)
            closedir(d);
        return 0;
    }
    snprintf(want, sizeof want, "appid=\"%s\"", appid);
    for (struct dirent *e; !found && (e = readdir(d));) {
        char path[8192];
        if (e->d_name[0] == '.')
            continue;
        snprintf(path, sizeof path, "%s/%s/tizen-manifest.xml", apps, e->d_name);
        char *manifest = tv_read_file(path, NULL);
        found = manifest && strstr(manifest, want);
        free(manifest);
    }
    closedir(d);
    return found;
}

/* The member's value as one "key=value" of a launch request line. */
static void put_extra(struct text *t, const jv *m)
{
    if (m->key && m->type != J_OBJ && m->type != J_ARR && m->type != J_NULL)
        put(t, " %s=%s", m->key, m->text);
}

/* ---- the middleware's modules ---- */

static char app_name[256];

static char *vconf_module(const char *id, const char *func, const jv *params)
{
    const char *key = text_of(params, "key");
    if (!strcmp(func, "vconf_get_str")) {
        char *(*get)(const char *) = vconf_fn("vconf_get_str");
        char *value = get ? get(key) : NULL;
        char *r = reply_string(id, value ? value : "error");
        free(value);
        return r;
    }
    if (!strcmp(func, "vconf_get_int")) {
        int (*get)(const char *, int *) = vconf_fn("vconf_get_int");
        int value;
        char rsp[32];
        if (!get || get(key, &value) != 0)
            return reply_string(id, "error");
        snprintf(rsp, sizeof rsp, "%d", value);
        return reply(id, rsp);
    }
    if (!strcmp(func, "vconf_set_str")) {
        int (*set)(const char *, const char *) = vconf_fn("vconf_set_str");
        return reply(id, set && set(key, text_of(params, "value")) == 0 ? "true" : "false");
    }
    return reply_string(id, "error");
}

/* TUNE.setChannel: the TV input, tuned to the service with that major and minor number. */
static char *tune_module(const char *id, const char *func, const jv *params)
{
    if (strcmp(func, "setChannel"))
        return reply_string(id, "error");
    tv_settings *s = malloc(sizeof *s);
    int major = atoi(text_of(params, "major")), minor = atoi(text_of(params, "minor")), ok = 0;
    if (tv_settings_load(s) == 0) {
        for (int i = 0; i < s->nsvc; i++) {
            if (s->svc[i].major == major && s->svc[i].minor == minor) {
                ok = tvs_set_source(0, s->svc[i].id, 1, app_name) == 0;
                break;
            }
        }
    }
    free(s);
    return reply(id, ok ? "true" : "false");
}

static char *tvs_module(const char *id, const char *func, const jv *params)
{
    if (strcmp(func, "setSource"))
        return reply_string(id, "error");
    return reply(id, tvs_set_source(atoi(text_of(params, "ESource")), 0, 0, text_of(params, "Appid")) == 0 ? "true" : "false");
}

/* The TV service id of the channel with that program source id in the broadcast service's channels
   (device/hybridcast/channels.conf) that stands in the list (in any list: NULL), or 0. */
static unsigned long long channel_service(const char *program, const char *list)
{
    char path[4096], line[1024];
    unsigned long long service = 0;
    FILE *f = fopen(tv_path(path, sizeof path, "device/hybridcast/channels.conf"), "r");
    while (f && !service && fgets(line, sizeof line, f)) {
        char *field[3], *p = line;
        if (line[0] == '#')
            continue;
        for (int i = 0; i < 3; i++) {
            field[i] = p;
            p = strchr(p, '|');
            if (!p)
                break;
            *p++ = 0;
        }
        if (p && (!list || strstr(field[0], list)) && !strcmp(field[2], program))
            service = strtoull(field[1], NULL, 10);
    }
    if (f)
        fclose(f);
    return service;
}

/* The TV service id of the provider's TV Plus channel with that program source id, or 0. */
static unsigned long long tvplus_service(const char *provider, const char *program)
{
    char path[4096], line[1024];
    int receives = 0;
    FILE *f = fopen(tv_path(path, sizeof path, "device/seal/ontv.conf"), "r");
    while (f && !receives && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        receives = !strncmp(line, "provider ", 9) && !strcmp(line + 9, provider);
    }
    if (f)
        fclose(f);
    return receives ? channel_service(program, "tvplus") : 0;
}

/* TuneHelper.setChannel: the TV input, tuned to the service of the channel with that program source id
   (the broadcast service's device/hybridcast/channels.conf). */
static char *tune_helper_module(const char *id, const char *func, const jv *params)
{
    if (strcmp(func, "setChannel"))
        return reply_string(id, "error");
    unsigned long long service = channel_service(text_of(member(params, "channel"), "programId"), NULL);
    return reply(id, service && tvs_set_source(0, service, 1, app_name) == 0 ? "true" : "false");
}

static char *slive_module(const char *id, const char *func, const jv *params)
{
    const char *param = text_of(params, "param");
    if (!strcmp(func, "getServiceIdFromOnTVProviderAndService")) {
        jv *q = parse(param);
        unsigned long long service = q ? tvplus_service(text_of(q, "onTvProviderId"), text_of(q, "onTvServiceId")) : 0;
        jv_free(q);
        if (!service)
            return reply_string(id, "error");
        char rsp[64];
        snprintf(rsp, sizeof rsp, "{\"TCServiceId\":\"%llu\"}", service);
        return reply_string(id, rsp);
    }
    if (!strcmp(func, "setDeepLink")) {
        char path[4096];
        jv *link = parse(param);
        FILE *f = NULL;
        if (link && link->type == J_OBJ) {
            tv_path(path, sizeof path, "device/seal/deeplink");
            tv_mkdirs(path);
            f = fopen(path, "w");
        }
        jv_free(link);
        int ok = f && fputs(param, f) >= 0;
        if (f && fclose(f) != 0)
            ok = 0;
        return reply_string(id, ok ? "success" : "error");
    }
    return reply_string(id, "error");
}

static char *aul_module(const char *id, const char *func, const jv *params)
{
    if (strcmp(func, "launchApp"))
        return reply_string(id, "error");
    const char *appid = text_of(params, "appid");
    struct text t = {0};
    put(&t, "launch request: operation= app=%s", appid);
    const jv *param = member(params, "param");
    for (const jv *m = param && param->type == J_OBJ ? param->child : NULL; m; m = m->next)
        put_extra(&t, m);
    print_line("%s", t.p);
    free(t.p);
    return reply(id, *appid ? "true" : "false");
}

/* LaunchHelper: a launch (the function names its type), told to the app through its callback; or a
   popup's answer. */
static char *launch_helper_module(const char *id, const char *func, const jv *msg, const jv *params)
{
    const jv *popup = member(msg, "popup");
    if (popup) {
        const jv *button = member(msg, "button");
        print_line("popup answer: popup=%s%s%s", popup->text ? popup->text : "", button ? " button=" : "", button && button->text ? button->text : "");
        return NULL;
    }
    const char *appid = text_of(params, "appId");
    int ok = installed(appid);
    if (ok)
        print_line("launch request: operation= app=%s PAYLOAD=%s CallerId=%s", appid, text_of(params, "contentId"), text_of(params, "callerId"));
    struct text t = {0};
    put(&t, "{\"id\":\"LaunchHelperCallback\",\"rsp\":{\"launchType\":");
    put_quoted(&t, func);
    put(&t, ",\"appId\":");
    put_quoted(&t, appid);
    put(&t, ",\"result\":\"%s\"}}", ok ? "success" : "fail");
    return t.p;
}

/* Carries out one command; the reply or event to send back (free it), or NULL. */
static char *middleware(const char *command)
{
    jv *msg = parse(command);
    char *out;
    if (!msg || msg->type != J_OBJ) {
        jv_free(msg);
        return NULL;
    }
    const char *id = text_of(msg, "id"), *module = text_of(msg, "module"), *func = text_of(msg, "func");
    const jv *params = member(msg, "params");
    if (!strcmp(module, "Vconf"))
        out = vconf_module(id, func, params);
    else if (!strcmp(module, "TUNE"))
        out = tune_module(id, func, params);
    else if (!strcmp(module, "TuneHelper"))
        out = tune_helper_module(id, func, params);
    else if (!strcmp(module, "TVS"))
        out = tvs_module(id, func, params);
    else if (!strcmp(module, "Slive"))
        out = slive_module(id, func, params);
    else if (!strcmp(module, "AUL"))
        out = aul_module(id, func, params);
    else if (!strcmp(module, "LaunchHelper"))
        out = launch_helper_module(id, func, msg, params);
    else
        out = reply_string(id, "Not Support Module Name");
    jv_free(msg);
    return out;
}

/* ---- the connection ---- */

typedef struct item {
    struct item *next;
    int init;       /* the connection's opening (its text: the version) rather than a message */
    char *text;
} item;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_mutex_t work = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t ready = PTHREAD_COND_INITIALIZER;
static item *incoming, *waiting;  /* to the app; sent before the connection was up */
static command_cb on_init, on_message, on_error, on_close;
static int connected, running;

static void append(item **list, int init, char *text)
{
    item *it = calloc(1, sizeof *it), **tail = list;
    it->init = init;
    it->text = text;
    while (*tail)
        tail = &(*tail)->next;
    *tail = it;
}

/* Hands what comes back to the app's callbacks, in order, on this thread. */
static void *deliver(void *unused)
{
    pthread_mutex_lock(&lock);
    for (;;) {
        while (!incoming)
            pthread_cond_wait(&ready, &lock);
        item *it = incoming;
        incoming = it->next;
        command_cb cb = it->init ? on_init : on_message;
        pthread_mutex_unlock(&lock);
        if (cb)
            cb(it->text);
        free(it->text);
        free(it);
        pthread_mutex_lock(&lock);
    }
    return NULL;
}

/* Carries out a command and queues what comes back. */
static void run(const char *command)
{
    pthread_mutex_lock(&work);
    char *out = middleware(command);
    pthread_mutex_unlock(&work);
    if (out) {
        pthread_mutex_lock(&lock);
        append(&incoming, 0, out);
        pthread_cond_signal(&ready);
        pthread_mutex_unlock(&lock);
    }
}

int LoadWebsocketSO(void)
{
    return 1;
}

int StartConnect(const char *app, command_cb init, command_cb message, command_cb error, command_cb close)
{
    pthread_t thread;
    pthread_mutex_lock(&lock);
    snprintf(app_name, sizeof app_name, "%s", app ? app : "");
    on_init = init;
    on_message = message;
    on_error = error;
    on_close = close;
    if (!running && pthread_create(&thread, NULL, deliver, NULL) == 0) {
        pthread_detach(thread);
        running = 1;
    }
    connected = running;
    if (connected)
        append(&incoming, 1, strdup("seal-app-fwk 1.0"));
    item *sent = waiting;
    waiting = NULL;
    pthread_cond_signal(&ready);
    pthread_mutex_unlock(&lock);
    while (sent) {
        item *next = sent->next;
        run(sent->text);
        free(sent->text);
        free(sent);
        sent = next;
    }
    return connected;
}

int SendMessage(const char *message)
{
    if (!message)
        return 0;
    pthread_mutex_lock(&lock);
    int now = connected;
    if (!now)
        append(&waiting, 0, strdup(message));
    pthread_mutex_unlock(&lock);
    if (now)
        run(message);
    return 1;
}

int CloseClient(void)
{
    pthread_mutex_lock(&lock);
    int was = connected;
    connected = 0;
    pthread_mutex_unlock(&lock);
    return was;
}

int GetWebsocketConnectStatus(void)
{
    pthread_mutex_lock(&lock);
    int status = connected;
    pthread_mutex_unlock(&lock);
    return status;
}
