// install: /usr/lib/libsmartthings-client.so
/* Stand-in for the TV's SmartThings client library. The signed-in account's devices, their resources
   and its scenes come from <TvRoot>/device/smartthings/home; the resources' attributes as they are
   set later (by the app or by a scene) are kept in <TvRoot>/device/smartthings/state, one line
   "<device id> <TAB> <uri> <TAB> <flat JSON object>". Requests are answered, and subscribed devices'
   updates sent, from a thread of the client, as the service's replies come; the connection's answer
   comes a moment after the connect call returns. Only what the jobs call is here: connecting, the
   device and scene lists, device attributes with their subscriptions, running a scene. The lists
   handed out stay the library's. */
#include "tvstub.h"
#include <pthread.h>
#include <unistd.h>

#define ST_NONE 0
#define ST_INVALID_PARAMETER -22
#define ST_OPERATION_FAILED -0x02F50001
#define ST_CONNECTED 1

/* Device detail, group and scene attributes (the client's enums). */
enum { D_ID, D_CLOUD_STATE, D_RESOURCE_COUNT, D_NAME, D_NICK, D_PREFIX, D_COLOR, D_LOCALE, D_GROUP_ID, D_FIRMWARE,
       D_MANUFACTURER, D_VENDOR_ID, D_UI_METADATA_VERSION, D_TYPES, D_RESOURCE_URIS, D_OBSERVABLE_URIS };
enum { S_ID, S_JSON };

typedef void (*connection_cb)(int result, int status, void *user_data);
typedef void (*list_cb)(void);
typedef void (*scene_result_cb)(int result, const char *scene_id, const char *rep, const char *ocf_error, void *user_data);
typedef void (*subscribe_cb)(const char *device_id, const char *uri, const char *rep, const char *data_type,
                             const char *ocf_error, const char *callback_name, void *user_data);
typedef void (*attributes_cb)(int result, const char *attributes, const char *uri, const char *data_type,
                              const char *ocf_error, const char *callback_name, void *user_data);

typedef struct { char *id, *name, *manufacturer, *firmware; int online; char **types; int ntypes; char **uris; int nuris; } device_t;
typedef struct { char *id, *json, *actions; } scene_t;
typedef struct { connection_cb cb; void *user_data; } client_t;
typedef struct sub { char *device, *uri, *name; subscribe_cb cb; void *user_data; struct sub *next; } sub_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static sub_t *subs;
static char *file_path(char *buf, size_t size, const char *name)
{
    char sub[128];
    snprintf(sub, sizeof sub, "device/smartthings/%s", name);
    tv_path(buf, size, sub);
    return buf;
}

/* The tab-separated fields of the home file's lines of a kind, one callback each. */
static void each_line(const char *kind, void (*fn)(char **f, int n, void *arg), void *arg)
{
    char path[4096], *save = NULL;
    char *text = tv_read_file(file_path(path, sizeof path, "home"), NULL);
    if (!text)
        return;
    for (char *line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        char *f[8], *p = line;
        int n = 0;
        if (line[0] == '#')
            continue;
        while (p && n < 8) {
            f[n++] = p;
            if ((p = strchr(p, '\t')))
                *p++ = 0;
        }
        if (strcmp(f[0], kind) == 0)
            fn(f + 1, n - 1, arg);
    }
    free(text);
}

static char **split(const char *text, char sep, int *count)
{
    char **out = NULL, *copy = strdup(text), *p = copy;
    *count = 0;
    while (p && *p) {
        char *next = strchr(p, sep);
        if (next)
            *next++ = 0;
        out = realloc(out, (*count + 1) * sizeof *out);
        out[(*count)++] = strdup(p);
        p = next;
    }
    free(copy);
    return out;
}

/* The entries of a kind that the home file lists (all, or the one with an id), copied one after another. */
typedef struct { char *items; int n; size_t size; const char *only; } list_arg;

static void *append(list_arg *a)
{
    a->items = realloc(a->items, (a->n + 1) * a->size);
    return memset(a->items + a->n++ * a->size, 0, a->size);
}

static void add_resource_uri(char **f, int n, void *arg)
{
    device_t *d = arg;
    if (n >= 2 && strcmp(f[0], d->id) == 0) {
        d->uris = realloc(d->uris, (d->nuris + 1) * sizeof *d->uris);
        d->uris[d->nuris++] = strdup(f[1]);
    }
}

static void add_device(char **f, int n, void *arg)
{
    list_arg *a = arg;
    if (n < 6 || (a->only && strcmp(a->only, f[0]) != 0))
        return;
    device_t *d = append(a);
    d->id = strdup(f[0]);
    d->name = strdup(f[1]);
    d->types = split(f[2], ',', &d->ntypes);
    d->online = atoi(f[3]);
    d->manufacturer = strdup(f[4]);
    d->firmware = strdup(f[5]);
    each_line("resource", add_resource_uri, d);
}

static void add_scene(char **f, int n, void *arg)
{
    list_arg *a = arg;
    if (n < 3 || (a->only && strcmp(a->only, f[0]) != 0))
        return;
    scene_t *sc = append(a);
    sc->id = strdup(f[0]);
    sc->json = strdup(f[1]);
    sc->actions = strdup(f[2]);
}

/* The entries as an array of handles (NULL after the last), which stay the library's. */
static int entries(void *handle, const char *kind, void (*add)(char **, int, void *), size_t size, const char *only,
                   void ***list, int *count)
{
    if (!handle || !list || !count)
        return ST_INVALID_PARAMETER;
    list_arg a = { NULL, 0, size, only };
    pthread_mutex_lock(&lock);
    each_line(kind, add, &a);
    *list = calloc(a.n + 1, sizeof **list);
    for (int i = 0; i < a.n; i++)
        (*list)[i] = memcpy(malloc(size), a.items + i * size, size);
    free(a.items);
    pthread_mutex_unlock(&lock);
    *count = a.n;
    return ST_NONE;
}

/* The handle of the entry with the id. */
static int entry(void *handle, const char *kind, void (*add)(char **, int, void *), size_t size, const char *id, void **one)
{
    void **list;
    int n;
    if (!id || !one)
        return ST_INVALID_PARAMETER;
    int ret = entries(handle, kind, add, size, id, &list, &n);
    if (ret == ST_NONE && n == 0)
        return ST_INVALID_PARAMETER;
    if (ret == ST_NONE)
        *one = list[0];
    return ret;
}

/* ---- flat JSON objects: {"key": value, ...} with string, number, true, false or null values ---- */

typedef struct { char *key[64], *value[64]; int n; } object_t;

static const char *skip_space(const char *p)
{
    while (*p == ' ' || *p == '\t' || *p == '\n' || *p == '\r')
        p++;
    return p;
}

/* The end of the JSON string that starts at p (at its opening quote), past its closing quote. */
static const char *string_end(const char *p)
{
    for (p++; *p && *p != '"'; p++)
        if (*p == '\\' && p[1])
            p++;
    return *p ? p + 1 : p;
}

static int parse_object(const char *text, object_t *o)
{
    const char *p = skip_space(text);
    o->n = 0;
    if (*p++ != '{')
        return -1;
    p = skip_space(p);
    if (*p == '}')
        return 0;
    while (*p && o->n < 64) {
        if (*p != '"')
            return -1;
        const char *end = string_end(p);
        o->key[o->n] = strndup(p, end - p);
        p = skip_space(end);
        if (*p++ != ':')
            return -1;
        p = skip_space(p);
        const char *v = p;
        if (*p == '"')
            p = string_end(p);
        else if (*p == '{' || *p == '[')
            return -1;
        else
            while (*p && *p != ',' && *p != '}' && *p != ' ' && *p != '\n')
                p++;
        o->value[o->n++] = strndup(v, p - v);
        p = skip_space(p);
        if (*p == '}')
            return 0;
        if (*p++ != ',')
            return -1;
        p = skip_space(p);
    }
    return -1;
}

static void free_object(object_t *o)
{
    for (int i = 0; i < o->n; i++) {
        free(o->key[i]);
        free(o->value[i]);
    }
    o->n = 0;
}

static char *object_text(const object_t *o)
{
    size_t size = 3;
    for (int i = 0; i < o->n; i++)
        size += strlen(o->key[i]) + strlen(o->value[i]) + 2;
    char *out = calloc(1, size);
    strcat(out, "{");
    for (int i = 0; i < o->n; i++) {
        if (i)
            strcat(out, ",");
        strcat(strcat(strcat(out, o->key[i]), ":"), o->value[i]);
    }
    return strcat(out, "}");
}

/* ---- the resources' attributes ---- */

typedef struct { const char *device, *uri; char *found; } find_arg;

static void find_initial(char **f, int n, void *arg)
{
    find_arg *a = arg;
    if (n >= 3 && !a->found && strcmp(f[0], a->device) == 0 && strcmp(f[1], a->uri) == 0)
        a->found = strdup(f[2]);
}

/* The resource's attributes now (malloc'ed), or NULL when the device has no such resource. Under lock. */
static char *attributes_of(const char *device, const char *uri)
{
    char path[4096], *save = NULL, *last = NULL;
    find_arg a = { device, uri, NULL };
    each_line("resource", find_initial, &a);
    if (!a.found)
        return NULL;
    char *text = tv_read_file(file_path(path, sizeof path, "state"), NULL);
    for (char *line = text ? strtok_r(text, "\n", &save) : NULL; line; line = strtok_r(NULL, "\n", &save)) {
        char *t1 = strchr(line, '\t'), *t2 = t1 ? strchr(t1 + 1, '\t') : NULL;
        if (!t2)
            continue;
        *t1 = *t2 = 0;
        if (strcmp(line, device) == 0 && strcmp(t1 + 1, uri) == 0)
            last = t2 + 1;
    }
    if (last) {
        free(a.found);
        a.found = strdup(last);
    }
    free(text);
    return a.found;
}

/* Merges the attributes into the resource's and keeps the result; the new attributes (malloc'ed), or NULL. Under lock. */
static char *set_attributes(const char *device, const char *uri, const char *attributes)
{
    object_t now, set;
    char *current = attributes_of(device, uri), path[4096], tmp[4200];
    if (!current)
        return NULL;
    if (parse_object(current, &now) != 0 || parse_object(attributes, &set) != 0) {
        free(current);
        free_object(&now);
        return NULL;
    }
    free(current);
    for (int i = 0; i < set.n; i++) {
        int j = 0;
        while (j < now.n && strcmp(now.key[j], set.key[i]) != 0)
            j++;
        if (j == now.n) {
            if (now.n == 64)
                continue;
            now.key[now.n++] = strdup(set.key[i]);
        } else {
            free(now.value[j]);
        }
        now.value[j] = strdup(set.value[i]);
    }
    char *merged = object_text(&now);
    free_object(&now);
    free_object(&set);

    /* The state file keeps one line a resource. */
    char *save = NULL, *text = tv_read_file(file_path(path, sizeof path, "state"), NULL);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    tv_mkdirs(path);
    FILE *out = fopen(tmp, "w");
    if (!out) {
        free(text);
        free(merged);
        return NULL;
    }
    for (char *line = text ? strtok_r(text, "\n", &save) : NULL; line; line = strtok_r(NULL, "\n", &save)) {
        char head[1024];
        snprintf(head, sizeof head, "%s\t%s\t", device, uri);
        if (strncmp(line, head, strlen(head)) != 0)
            fprintf(out, "%s\n", line);
    }
    fprintf(out, "%s\t%s\t%s\n", device, uri, merged);
    free(text);
    if (fclose(out) != 0 || rename(tmp, path) != 0) {
        free(merged);
        return NULL;
    }
    return merged;
}

/* ---- replies, from the client's thread ---- */

typedef struct reply {
    enum { R_CONNECTED, R_ATTRIBUTES, R_SUBSCRIBED, R_SCENE } kind;
    void *cb, *user_data;
    int result;
    char *device, *uri, *text, *name;
} reply_t;

static void *send_reply(void *arg)
{
    reply_t *r = arg;
    switch (r->kind) {
    case R_CONNECTED:
        usleep(100 * 1000);
        ((connection_cb)r->cb)(ST_NONE, ST_CONNECTED, r->user_data);
        break;
    case R_ATTRIBUTES:
        ((attributes_cb)r->cb)(r->result, r->text, r->uri, "json", "", r->name, r->user_data);
        break;
    case R_SUBSCRIBED:
        ((subscribe_cb)r->cb)(r->device, r->uri, r->text, "json", "", r->name, r->user_data);
        break;
    case R_SCENE:
        ((scene_result_cb)r->cb)(r->result, r->device, r->text, r->result == ST_NONE ? "" : "500", r->user_data);
        break;
    }
    free(r->device); free(r->uri); free(r->text); free(r->name);
    free(r);
    return NULL;
}

static void post(int kind, void *cb, void *user_data, int result, const char *device, const char *uri, const char *text, const char *name)
{
    pthread_t th;
    reply_t *r = calloc(1, sizeof *r);
    r->kind = kind;
    r->cb = cb;
    r->user_data = user_data;
    r->result = result;
    r->device = device ? strdup(device) : NULL;
    r->uri = uri ? strdup(uri) : NULL;
    r->text = text ? strdup(text) : NULL;
    r->name = name ? strdup(name) : NULL;
    if (pthread_create(&th, NULL, send_reply, r) == 0)
        pthread_detach(th);
}

/* Tells the subscribers of the device's resource its new attributes. Under lock. */
static void notify(const char *device, const char *uri, const char *attributes)
{
    for (sub_t *s = subs; s; s = s->next)
        if (strcmp(s->device, device) == 0 && strcmp(s->uri, uri) == 0)
            post(R_SUBSCRIBED, s->cb, s->user_data, ST_NONE, device, uri, attributes, s->name);
}

/* ---- the client ---- */

int st_client_connect(void **handle, connection_cb cb, void *user_data)
{
    if (!handle || !cb)
        return ST_INVALID_PARAMETER;
    client_t *c = calloc(1, sizeof *c);
    c->cb = cb;
    c->user_data = user_data;
    *handle = c;
    post(R_CONNECTED, cb, user_data, ST_NONE, NULL, NULL, NULL, NULL);
    return ST_NONE;
}

int st_client_disconnect(void *handle)
{
    if (!handle)
        return ST_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    while (subs) {
        sub_t *next = subs->next;
        free(subs->device); free(subs->uri); free(subs->name); free(subs);
        subs = next;
    }
    pthread_mutex_unlock(&lock);
    free(handle);
    return ST_NONE;
}

/* The service reports changes of the lists to these; the account here does not change by itself. */
int st_client_set_device_detail_list_updated_cb(void *handle, list_cb cb, void *user_data) { return handle && cb ? ST_NONE : ST_INVALID_PARAMETER; }
int st_client_unset_device_detail_list_updated_cb(void *handle) { return handle ? ST_NONE : ST_INVALID_PARAMETER; }
int st_client_set_group_list_updated_cb(void *handle, list_cb cb, void *user_data) { return handle && cb ? ST_NONE : ST_INVALID_PARAMETER; }
int st_client_unset_group_list_updated_cb(void *handle) { return handle ? ST_NONE : ST_INVALID_PARAMETER; }
int st_client_set_scene_list_updated_cb(void *handle, list_cb cb, void *user_data) { return handle && cb ? ST_NONE : ST_INVALID_PARAMETER; }
int st_client_unset_scene_list_updated_cb(void *handle) { return handle ? ST_NONE : ST_INVALID_PARAMETER; }

int st_client_get_device_detail_list(void *handle, device_t ***details, int *count)
{
    return entries(handle, "device", add_device, sizeof(device_t), NULL, (void ***)details, count);
}

int st_client_get_device_detail(void *handle, const char *device_id, device_t **detail)
{
    return entry(handle, "device", add_device, sizeof(device_t), device_id, (void **)detail);
}

int st_client_device_detail_get_string(device_t *d, int attribute, char **value)
{
    if (!d || !value)
        return ST_INVALID_PARAMETER;
    const char *v = attribute == D_ID ? d->id : attribute == D_NAME ? d->name : attribute == D_MANUFACTURER ? d->manufacturer
                  : attribute == D_FIRMWARE ? d->firmware : "";
    *value = strdup(v);
    return ST_NONE;
}

int st_client_device_detail_get_int(device_t *d, int attribute, int *value)
{
    if (!d || !value)
        return ST_INVALID_PARAMETER;
    *value = attribute == D_CLOUD_STATE ? d->online : attribute == D_RESOURCE_COUNT ? d->nuris : 0;
    return ST_NONE;
}

int st_client_device_detail_get_string_array(device_t *d, int attribute, char ***values, unsigned *count)
{
    if (!d || !values || !count)
        return ST_INVALID_PARAMETER;
    if (attribute == D_TYPES) {
        *values = d->types;
        *count = d->ntypes;
    } else if (attribute == D_RESOURCE_URIS || attribute == D_OBSERVABLE_URIS) {
        *values = d->uris;
        *count = d->nuris;
    } else {
        *values = NULL;
        *count = 0;
    }
    return ST_NONE;
}

int st_client_get_scene_list(void *handle, scene_t ***scenes, int *count)
{
    return entries(handle, "scene", add_scene, sizeof(scene_t), NULL, (void ***)scenes, count);
}

int st_client_get_scene(void *handle, const char *scene_id, scene_t **scene)
{
    return entry(handle, "scene", add_scene, sizeof(scene_t), scene_id, (void **)scene);
}

int st_client_scene_get_string(scene_t *s, int attribute, char **value)
{
    if (!s || !value)
        return ST_INVALID_PARAMETER;
    *value = strdup(attribute == S_ID ? s->id : attribute == S_JSON ? s->json : "");
    return ST_NONE;
}

/* Runs the scene's actions: each sets a device resource's attributes, which its subscribers are told. */
int st_client_do_scene(void *handle, const char *scene_id, scene_result_cb cb, void *user_data)
{
    scene_t *scene;
    int count = 0, result = ST_NONE;
    if (!cb || st_client_get_scene(handle, scene_id, &scene) != ST_NONE)
        return ST_INVALID_PARAMETER;
    char **actions = split(scene->actions, ';', &count);
    pthread_mutex_lock(&lock);
    for (int i = 0; i < count; i++) {
        char *uri = strchr(actions[i], '|'), *attributes = uri ? strchr(uri + 1, '|') : NULL;
        if (!attributes) {
            result = ST_OPERATION_FAILED;
            continue;
        }
        *uri++ = 0;
        *attributes++ = 0;
        char *now = set_attributes(actions[i], uri, attributes);
        if (now)
            notify(actions[i], uri, now);
        else
            result = ST_OPERATION_FAILED;
        free(now);
    }
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < count; i++)
        free(actions[i]);
    free(actions);
    post(R_SCENE, cb, user_data, result, scene_id, NULL, scene->json, NULL);
    return ST_NONE;
}

/* The uris are a JSON text that names them: every string in it that begins with '/'. */
int st_client_subscribe(void *handle, const char *device_id, const char *uris, const char *callback_name, subscribe_cb cb, void *user_data)
{
    if (!handle || !device_id || !uris || !cb)
        return ST_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (const char *p = strchr(uris, '"'); p; p = strchr(p, '"')) {
        const char *end = string_end(p);
        if (p[1] == '/') {
            sub_t *s = calloc(1, sizeof *s);
            s->device = strdup(device_id);
            s->uri = strndup(p + 1, end - p - 2);
            s->name = strdup(callback_name ? callback_name : "");
            s->cb = cb;
            s->user_data = user_data;
            s->next = subs;
            subs = s;
        }
        p = end;
    }
    pthread_mutex_unlock(&lock);
    return ST_NONE;
}

int st_client_unsubscribe(void *handle, const char *device_id, const char *uris)
{
    if (!handle || !device_id || !uris)
        return ST_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (sub_t **s = &subs; *s;) {
        char quoted[1100];
        snprintf(quoted, sizeof quoted, "\"%s\"", (*s)->uri);
        if (strcmp((*s)->device, device_id) == 0 && strstr(uris, quoted)) {
            sub_t *gone = *s;
            *s = gone->next;
            free(gone->device); free(gone->uri); free(gone->name); free(gone);
        } else {
            s = &(*s)->next;
        }
    }
    pthread_mutex_unlock(&lock);
    return ST_NONE;
}

int st_client_get_remote_attributes(void *handle, const char *device_id, const char *uri, const char *query,
                                    const char *callback_name, attributes_cb cb, void *user_data)
{
    if (!handle || !device_id || !uri || !cb)
        return ST_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    char *now = attributes_of(device_id, uri);
    pthread_mutex_unlock(&lock);
    if (!now)
        return ST_INVALID_PARAMETER;
    post(R_ATTRIBUTES, cb, user_data, ST_NONE, device_id, uri, now, callback_name);
    free(now);
    return ST_NONE;
}

int st_client_set_remote_attributes(void *handle, const char *device_id, const char *uri, const char *attributes,
                                    const char *query, const char *callback_name, attributes_cb cb, void *user_data)
{
    if (!handle || !device_id || !uri || !attributes || !cb)
        return ST_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    char *now = set_attributes(device_id, uri, attributes);
    if (now)
        notify(device_id, uri, now);
    pthread_mutex_unlock(&lock);
    if (!now)
        return ST_INVALID_PARAMETER;
    post(R_ATTRIBUTES, cb, user_data, ST_NONE, device_id, uri, now, callback_name);
    free(now);
    return ST_NONE;
}
