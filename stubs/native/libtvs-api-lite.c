// install: /usr/lib/libtvs-api-lite.so
/* Stand-in for the TV service daemon as its IPC client library reaches it: the message buffers, the
   connection that carries a call (an interface name, a function code and the arguments coded as the
   API's Serializer codes them) and the signals, and the daemon's work behind the calls the home
   screen makes: the TV mode, the current service and the service lists, the current source, the
   reference count of a profile (the clients that hold its picture), the picture size, the caption
   mode, the audio tracks of a service (which of them plays) and its subtitle tracks. The data come
   from tvservice.h's files; a signal goes from a thread of the daemon to each connection whose match
   rule names it, as the TV's would.

   The coding: a node is a 2-byte header (tag in bits 0-9, node type in bits 10-15: 1 a leaf,
   2 a list) and a 4-byte length, then the bytes (a leaf's value) or the nodes (a list's). A call's
   arguments are one list (tagged with the function code), the reply is one list whose first node
   is the function's result. */
#include "tvservice.h"
#include <pthread.h>
#include <stdint.h>

/* ---- message buffers ---- */

typedef struct {
    unsigned char *data;
    unsigned size, cap;
} msgbuf;

static void buf_put(msgbuf *b, const void *data, unsigned size)
{
    if (b->size + size > b->cap) {
        b->cap = (b->size + size) * 2 + 64;
        b->data = realloc(b->data, b->cap);
    }
    memcpy(b->data + b->size, data, size);
    b->size += size;
}

void *TCMessageBuffer_Create(void)
{
    return calloc(1, sizeof(msgbuf));
}

void TCMessageBuffer_Destroy(void *handle)
{
    msgbuf *b = handle;
    if (b) {
        free(b->data);
        free(b);
    }
}

int TCMessageBuffer_PushConcatenated(void *handle, unsigned size, const unsigned char *data)
{
    if (!handle || (size && !data))
        return 0;
    buf_put(handle, data, size);
    return 1;
}

void TCMessageBuffer_ReadConcatenated(void *handle, unsigned size, unsigned char *out, int offset)
{
    msgbuf *b = handle;
    if (!b || !out || offset < 0 || (unsigned)offset > b->size)
        return;
    if (size > b->size - offset)
        size = b->size - offset;
    memcpy(out, b->data + offset, size);
}

unsigned TCMessageBuffer_GetFullBufferSize(void *handle)
{
    return handle ? ((msgbuf *)handle)->size : 0;
}

/* ---- reading the arguments ---- */

enum { LEAF = 1, LIST = 2 };

typedef struct {
    const unsigned char *p;
    unsigned size, pos;
    int bad;
} reader;

/* The next node: its type, tag and body (a reader over it). */
static int rd_node(reader *r, int *type, int *tag, reader *body)
{
    uint16_t header;
    int32_t len;
    if (r->bad || r->pos + 6 > r->size) {
        r->bad = 1;
        return 0;
    }
    memcpy(&header, r->p + r->pos, 2);
    memcpy(&len, r->p + r->pos + 2, 4);
    if (len < 0 || r->pos + 6 + (unsigned)len > r->size) {
        r->bad = 1;
        return 0;
    }
    if (type)
        *type = header >> 10;
    if (tag)
        *tag = header & 0x3FF;
    body->p = r->p + r->pos + 6;
    body->size = len;
    body->pos = 0;
    body->bad = 0;
    r->pos += 6 + len;
    return 1;
}

/* The next leaf's value, of exactly size bytes. */
static void rd_value(reader *r, void *out, unsigned size)
{
    reader body;
    int type;
    memset(out, 0, size);
    if (!rd_node(r, &type, NULL, &body) || type != LEAF || body.size != size)
        r->bad = 1;
    else
        memcpy(out, body.p, size);
}

static int rd_int(reader *r)
{
    int32_t v;
    rd_value(r, &v, 4);
    return v;
}

static unsigned long long rd_u64(reader *r)
{
    uint64_t v;
    rd_value(r, &v, 8);
    return v;
}

static int rd_byte(reader *r)
{
    unsigned char v;
    rd_value(r, &v, 1);
    return v;
}

/* The next leaf as a string, cut at its NUL. */
static void rd_string(reader *r, char *out, size_t size)
{
    reader body;
    int type;
    out[0] = 0;
    if (!rd_node(r, &type, NULL, &body) || type != LEAF) {
        r->bad = 1;
        return;
    }
    size_t n = body.size < size - 1 ? body.size : size - 1;
    memcpy(out, body.p, n);
    out[n] = 0;
}

/* The next node, a list of fixed-size values (a list with one leaf, or an empty list); count or -1. */
static int rd_values(reader *r, void *out, unsigned elem, int max)
{
    reader body, leaf;
    int type;
    if (!rd_node(r, &type, NULL, &body) || type != LIST) {
        r->bad = 1;
        return -1;
    }
    if (body.size == 0)
        return 0;
    if (!rd_node(&body, &type, NULL, &leaf) || type != LEAF || leaf.size % elem) {
        r->bad = 1;
        return -1;
    }
    int n = leaf.size / elem;
    if (n > max)
        n = max;
    memcpy(out, leaf.p, n * elem);
    return n;
}

/* ---- writing the reply ---- */

static void wr_header(msgbuf *b, int type, int tag)
{
    uint16_t header = (uint16_t)((type << 10) | (tag & 0x3FF));
    buf_put(b, &header, 2);
}

static unsigned wr_open(msgbuf *b, int tag)
{
    int32_t len = 0;
    wr_header(b, LIST, tag);
    buf_put(b, &len, 4);
    return b->size;
}

static void wr_close(msgbuf *b, unsigned start)
{
    int32_t len = b->size - start;
    memcpy(b->data + start - 4, &len, 4);
}

static void wr_leaf(msgbuf *b, int tag, const void *data, unsigned size)
{
    int32_t len = size;
    wr_header(b, LEAF, tag);
    buf_put(b, &len, 4);
    if (size)
        buf_put(b, data, size);
}

static void wr_int(msgbuf *b, int tag, int value)
{
    int32_t v = value;
    wr_leaf(b, tag, &v, 4);
}

/* A service as the API's ServiceData reads it: one leaf a datum, tagged with its criteria column. */
enum { COL_TYPE = 1, COL_ID = 2, COL_MAJOR = 4, COL_MINOR = 5, COL_NAME = 9, COL_CAPTION = 10 };

static void wr_service(msgbuf *b, const tv_service *v)
{
    uint64_t id = v->id;
    uint16_t major = (uint16_t)v->major;
    unsigned start = wr_open(b, 0);
    wr_int(b, COL_TYPE, v->type);
    wr_leaf(b, COL_ID, &id, 8);
    wr_leaf(b, COL_MAJOR, &major, 2);
    wr_int(b, COL_MINOR, v->minor);
    wr_leaf(b, COL_NAME, v->name, strlen(v->name));
    wr_leaf(b, COL_CAPTION, v->name, strlen(v->name));
    wr_close(b, start);
}

/* ---- criteria ---- */

#define MAX_TERMS 32

typedef struct {
    int where_cols[MAX_TERMS], nwhere;
    int64_t where_vals[MAX_TERMS];
    int not_cols[MAX_TERMS], nnot;
    int64_t not_vals[MAX_TERMS];
    int order[MAX_TERMS], norder;
} criteria;

/* A criteria: its six lists (fetch, where columns and values, where-not columns and values, order). */
static void rd_criteria(reader *r, criteria *c)
{
    reader body;
    int type, fetch[MAX_TERMS];
    memset(c, 0, sizeof *c);
    if (!rd_node(r, &type, NULL, &body) || type != LIST) {
        r->bad = 1;
        return;
    }
    rd_values(&body, fetch, 4, MAX_TERMS);
    c->nwhere = rd_values(&body, c->where_cols, 4, MAX_TERMS);
    int nvals = rd_values(&body, c->where_vals, 8, MAX_TERMS);
    c->nnot = rd_values(&body, c->not_cols, 4, MAX_TERMS);
    int nnotvals = rd_values(&body, c->not_vals, 8, MAX_TERMS);
    c->norder = rd_values(&body, c->order, 4, MAX_TERMS);
    if (body.bad || nvals != c->nwhere || nnotvals != c->nnot)
        r->bad = 1;
}

/* The value of a service in a column; 0 when the column is one a service has no value in. */
static int column(const tv_service *v, int col, int64_t *value)
{
    switch (col) {
    case COL_TYPE: *value = v->type; return 1;
    case COL_ID: *value = (int64_t)v->id; return 1;
    case COL_MAJOR: *value = v->major; return 1;
    case COL_MINOR: *value = v->minor; return 1;
    default: return 0;
    }
}

/* For every column of the Where terms the service's value is one of that column's values, and it
   is none of the WhereNot values. A term on a column without value matches no service. */
static int matches(const criteria *c, const tv_service *v)
{
    int64_t value;
    for (int i = 0; i < c->nwhere; i++) {
        int col = c->where_cols[i], found = 0;
        if (!column(v, col, &value))
            return 0;
        for (int j = 0; j < c->nwhere; j++)
            if (c->where_cols[j] == col && c->where_vals[j] == value)
                found = 1;
        if (!found)
            return 0;
    }
    for (int i = 0; i < c->nnot; i++) {
        if (!column(v, c->not_cols[i], &value))
            return 0;
        if (value == c->not_vals[i])
            return 0;
    }
    return 1;
}

static const criteria *sort_by;

static int compare(const void *a, const void *b)
{
    const tv_service *x = *(tv_service *const *)a, *y = *(tv_service *const *)b;
    for (int i = 0; i < sort_by->norder; i++) {
        int64_t u = 0, w = 0;
        column(x, sort_by->order[i], &u);
        column(y, sort_by->order[i], &w);
        if (sort_by->order[i] == COL_MAJOR && u == w) {
            u = x->minor;
            w = y->minor;
        }
        if (u != w)
            return u < w ? -1 : 1;
    }
    return x < y ? -1 : x > y;
}

/* ---- the daemon's state ---- */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int sessions;
static int adjusted_size[TV_MAX_SOURCES], adjusted_source[TV_MAX_SOURCES], nadjusted;

static const tv_sizes *sizes_of(const tv_settings *s, int source)
{
    for (int i = 0; i < s->nsizes; i++)
        if (s->sizes[i].source == source)
            return &s->sizes[i];
    return NULL;
}

static unsigned long long current_service(const tv_settings *s)
{
    return (unsigned long long)tv_state_get("service", (long long)s->current_service);
}

/* The picture size of a source: adjusted (not saved) in this process, else saved, else the default. */
static int picture_size(const tv_settings *s, int source)
{
    char key[64];
    for (int i = 0; i < nadjusted; i++)
        if (adjusted_source[i] == source)
            return adjusted_size[i];
    snprintf(key, sizeof key, "picture_size.%d", source);
    return (int)tv_state_get(key, s->picture_size);
}

/* Makes a connected input of the source service's list the current source; 0 or -1. */
static int set_source(int source)
{
    char path[4096], tmp[4200];
    char *text = tv_read_file(tv_path(path, sizeof path, "device/source/sources"), NULL);
    int done = -1;
    if (!text)
        return -1;
    for (char *save = NULL, *line = strtok_r(text, "\n", &save); line && done; line = strtok_r(NULL, "\n", &save)) {
        char *field[6];
        int n = 0;
        if (line[0] == '#')
            continue;
        for (char *p = line; n < 6; n++) {
            field[n] = p;
            p = strchr(p, '\t');
            if (!p)
                break;
            *p++ = 0;
        }
        if (n < 5 || atoi(field[0]) != source || !atoi(field[5]))
            continue;
        tv_path(path, sizeof path, "device/source/current");
        snprintf(tmp, sizeof tmp, "%s.%d", path, (int)getpid());
        FILE *f = fopen(tmp, "w");
        if (f) {
            fprintf(f, "%d\t%s\n", source, field[4]);
            if (fclose(f) == 0 && rename(tmp, path) == 0)
                done = 0;
        }
    }
    free(text);
    return done;
}

/* ---- connections and signals ---- */

#define IPC_MESSAGE_SIGNAL 0
#define IPC_MESSAGE_MAX 14
#define MAX_RULES 128

/* The signals the daemon sends (SignalType). */
#define SIGNAL_SOURCE_INFO_UPDATED 3001
#define PICTURE_SIZE_CHANGED 3006

typedef void (*ipc_callback)(int messageid, void *data);

typedef struct connection {
    struct connection *next;
    struct { int type, message, profile, screen; } rules[MAX_RULES];
    int nrules;
    ipc_callback callbacks[IPC_MESSAGE_MAX];
} connection;

static connection *connections;

typedef struct signal_item {
    struct signal_item *next;
    ipc_callback callback;
    int signal, profile, screen;
} signal_item;

static signal_item *queue_head, *queue_tail;
static pthread_cond_t queued = PTHREAD_COND_INITIALIZER;
static int dispatcher_running;

/* The daemon's signal thread: each signal goes out as a message of the profile, the screen and the
   signal's data (an empty list: these signals carry none). */
static void *dispatch(void *unused)
{
    for (;;) {
        pthread_mutex_lock(&lock);
        while (!queue_head)
            pthread_cond_wait(&queued, &lock);
        signal_item *item = queue_head;
        queue_head = item->next;
        if (!queue_head)
            queue_tail = NULL;
        pthread_mutex_unlock(&lock);

        msgbuf *message = TCMessageBuffer_Create();
        uint16_t screen = (uint16_t)item->screen;
        unsigned start = wr_open(message, 0);
        wr_int(message, 0, item->profile);
        wr_leaf(message, 0, &screen, 2);
        wr_close(message, wr_open(message, 0));
        wr_close(message, start);
        item->callback(item->signal, message);
        TCMessageBuffer_Destroy(message);
        free(item);
    }
    return unused;
}

/* Sends a signal (of the main profile and screen 0, the TV's one screen) to every connection that
   has a match rule for it and a signal callback. Called with lock held. */
static void emit(int signal)
{
    const int profile = 0, screen = 0;
    for (connection *c = connections; c; c = c->next) {
        if (!c->callbacks[IPC_MESSAGE_SIGNAL])
            continue;
        for (int i = 0; i < c->nrules; i++) {
            if (c->rules[i].type != IPC_MESSAGE_SIGNAL || c->rules[i].message != signal || c->rules[i].profile != profile || c->rules[i].screen != screen)
                continue;
            signal_item *item = calloc(1, sizeof *item);
            item->callback = c->callbacks[IPC_MESSAGE_SIGNAL];
            item->signal = signal;
            item->profile = profile;
            item->screen = screen;
            if (queue_tail)
                queue_tail->next = item;
            else
                queue_head = item;
            queue_tail = item;
            if (!dispatcher_running) {
                pthread_t thread;
                if (pthread_create(&thread, NULL, dispatch, NULL) == 0) {
                    pthread_detach(thread);
                    dispatcher_running = 1;
                }
            }
            pthread_cond_signal(&queued);
            break;
        }
    }
}

void *TCIPCConnection_Create(const char *signal_interface, const char *signal_object, int setup_with_main_loop)
{
    connection *c = calloc(1, sizeof *c);
    /* The daemon answers from here on: its ready mark, which its clients wait for. */
    FILE *ready = fopen("/run/tvs_ready", "a");
    if (ready)
        fclose(ready);
    pthread_mutex_lock(&lock);
    c->next = connections;
    connections = c;
    pthread_mutex_unlock(&lock);
    return c;
}

void TCIPCConnection_Destroy(void *handle)
{
    pthread_mutex_lock(&lock);
    for (connection **p = &connections; *p; p = &(*p)->next) {
        if (*p == handle) {
            *p = ((connection *)handle)->next;
            free(handle);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
}

int TCIPCConnection_AddMatchRule(void *handle, int type, int message, int profile, unsigned short screen)
{
    connection *c = handle;
    int ok = 0;
    if (!c)
        return 0;
    pthread_mutex_lock(&lock);
    if (c->nrules < MAX_RULES) {
        c->rules[c->nrules].type = type;
        c->rules[c->nrules].message = message;
        c->rules[c->nrules].profile = profile;
        c->rules[c->nrules].screen = screen;
        c->nrules++;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int TCIPCConnection_RemoveMatchRule(void *handle, int type, int message, int profile, unsigned short screen)
{
    connection *c = handle;
    int found = 0;
    if (!c)
        return 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < c->nrules && !found; i++) {
        if (c->rules[i].type == type && c->rules[i].message == message && c->rules[i].profile == profile && c->rules[i].screen == screen) {
            c->rules[i] = c->rules[--c->nrules];
            found = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

void TCPIConnection_SetCallbackFunction(void *handle, int type, ipc_callback callback)
{
    connection *c = handle;
    if (!c || type < 0 || type >= IPC_MESSAGE_MAX)
        return;
    pthread_mutex_lock(&lock);
    c->callbacks[type] = callback;
    pthread_mutex_unlock(&lock);
}

void TCPIConnection_UnsetCallbackFunction(void *handle, int type, ipc_callback callback)
{
    connection *c = handle;
    if (!c || type < 0 || type >= IPC_MESSAGE_MAX)
        return;
    pthread_mutex_lock(&lock);
    if (c->callbacks[type] == callback)
        c->callbacks[type] = NULL;
    pthread_mutex_unlock(&lock);
}

/* ---- the interfaces ---- */

/* One function: reads its arguments from args (after the profile and sub id), writes its result
   and outputs to out. */
typedef void (*function)(reader *args, msgbuf *out, int profile, int sub);

/* IServiceNavigation.GetTvMode: the antenna and service mode the tuner receives. */
static void get_tv_mode(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    int ok = tv_settings_load(s) == 0;
    wr_int(out, 0, ok ? 0 : -1);
    wr_int(out, 0, s->antenna);
    wr_int(out, 0, s->service_mode);
    free(s);
}

/* IServiceNavigation.GetCurrentServiceInfo (the form without a TV mode): the current service. */
static void get_current_service(reader *args, msgbuf *out, int profile, int sub)
{
    criteria c;
    tv_settings *s = malloc(sizeof *s);
    rd_criteria(args, &c);
    const tv_service *v = tv_settings_load(s) == 0 ? tv_service_find(s, current_service(s)) : NULL;
    wr_int(out, 0, v ? 0 : -1);
    if (v)
        wr_service(out, v);
    free(s);
}

/* IServiceNavigation.GetServiceList: the services of the TV mode (internet services belong to every
   mode; antenna none is any) that match the criteria, in its order. */
static void get_service_list(reader *args, msgbuf *out, int profile, int sub)
{
    criteria c;
    tv_settings *s = malloc(sizeof *s);
    const tv_service *list[TV_MAX_SERVICES];
    int n = 0;
    rd_criteria(args, &c);
    int antenna = rd_int(args);
    rd_int(args); /* service mode: every service of an antenna is in the TV's one mode */
    rd_int(args); /* list type: the displayable list, all the daemon keeps */
    rd_byte(args);
    if (args->bad || tv_settings_load(s) != 0) {
        wr_int(out, 0, -1);
        free(s);
        return;
    }
    for (int i = 0; i < s->nsvc; i++) {
        const tv_service *v = &s->svc[i];
        if ((antenna == 0 || v->antenna == 0 || v->antenna == antenna) && matches(&c, v))
            list[n++] = v;
    }
    sort_by = &c;
    qsort(list, n, sizeof list[0], compare);
    wr_int(out, 0, 0);
    unsigned start = wr_open(out, 0);
    for (int i = 0; i < n; i++)
        wr_service(out, list[i]);
    wr_close(out, start);
    free(s);
}

/* IServiceNavigation.GetLatestRFService and GetLatestTVPlusService2: 1 and the latest service of that
   kind (TV Plus: type 9) received in the TV mode, or 0 when there is none. The daemon keeps no history
   of its own: the latest is the current service, when it is of that kind. */
static void get_latest(reader *args, msgbuf *out, int tvplus)
{
    tv_settings *s = malloc(sizeof *s);
    reader mode = { 0 };
    int type;
    if (!rd_node(args, &type, NULL, &mode) || type != LIST)
        args->bad = 1;
    int antenna = rd_int(&mode); /* the TV mode: its antenna, then its service mode */
    const tv_service *v = !args->bad && tv_settings_load(s) == 0 ? tv_service_find(s, current_service(s)) : NULL;
    int found = v && (v->type == 9) == tvplus && (antenna == 0 || v->antenna == 0 || v->antenna == antenna);
    uint64_t id = found ? v->id : 0;
    wr_int(out, 0, found);
    wr_leaf(out, 0, &id, 8);
    free(s);
}

static void get_latest_rf(reader *args, msgbuf *out, int profile, int sub)
{
    get_latest(args, out, 0);
}

static void get_latest_tvplus(reader *args, msgbuf *out, int profile, int sub)
{
    get_latest(args, out, 1);
}

/* ISourceControl.SetSource: makes an input the current source (0, or -1 when it is not connected). */
static void set_source_only(reader *args, msgbuf *out, int profile, int sub)
{
    char app[256];
    int source = rd_int(args);
    rd_string(args, app, sizeof app);
    int result = args->bad ? -1 : set_source(source);
    if (result == 0)
        emit(SIGNAL_SOURCE_INFO_UPDATED);
    wr_int(out, 0, result);
}

/* ISourceControl.SetSource with a service: the input, and the service it tunes to. */
static void set_source_service(reader *args, msgbuf *out, int profile, int sub)
{
    char app[256];
    tv_settings *s = malloc(sizeof *s);
    int source = rd_int(args);
    unsigned long long service = rd_u64(args);
    rd_string(args, app, sizeof app);
    int result = -1;
    if (!args->bad && tv_settings_load(s) == 0 && tv_service_find(s, service) && set_source(source) == 0)
        result = tv_state_set("service", (long long)service);
    if (result == 0)
        emit(SIGNAL_SOURCE_INFO_UPDATED);
    wr_int(out, 0, result);
    free(s);
}

/* ISourceControl.GetCurrentSourceInfo: 1 (ErrorCode.None) and the current source. */
static void get_current_source(reader *args, msgbuf *out, int profile, int sub)
{
    int source = tv_current_source();
    wr_int(out, 0, source < 0 ? -1 : 1);
    wr_int(out, 0, source);
}

/* IReferenceCount.GetReferenceCount: 1 and the number of clients that hold the profile's picture. */
static void get_reference_count(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    int ok = tv_settings_load(s) == 0;
    wr_int(out, 0, ok ? 1 : -1);
    wr_int(out, 0, ok && profile == 0 ? s->reference_count : 0);
    free(s);
}

/* Whether an input takes a picture size. */
static int takes_size(const tv_settings *s, int source, int size)
{
    const tv_sizes *z = sizes_of(s, source);
    for (int i = 0; z && i < z->nsizes; i++)
        if (z->sizes[i] == size)
            return 1;
    return 0;
}

/* IVideoControl.SetPictureSize: the current input's picture size, saved for the input or only
   applied (until it is set again); 1, or -1 when the input does not take it. */
static void set_picture_size(reader *args, msgbuf *out, int profile, int sub)
{
    char key[64];
    tv_settings *s = malloc(sizeof *s);
    int size = rd_int(args), save = rd_byte(args), source = tv_current_source(), result = -1;
    if (!args->bad && tv_settings_load(s) == 0 && takes_size(s, source, size)) {
        int j = 0;
        while (j < nadjusted && adjusted_source[j] != source)
            j++;
        if (save) {
            snprintf(key, sizeof key, "picture_size.%d", source);
            result = tv_state_set(key, size);
            if (result == 0 && j < nadjusted) {
                nadjusted--;
                adjusted_source[j] = adjusted_source[nadjusted];
                adjusted_size[j] = adjusted_size[nadjusted];
            }
        } else if (j < TV_MAX_SOURCES) {
            adjusted_source[j] = source;
            adjusted_size[j] = size;
            if (j == nadjusted)
                nadjusted++;
            result = 0;
        }
    }
    if (result == 0)
        emit(PICTURE_SIZE_CHANGED);
    wr_int(out, 0, result == 0 ? 1 : -1);
    free(s);
}

/* IVideoControl.GetPictureSize: the current input's picture size. */
static void get_picture_size(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    int ok = tv_settings_load(s) == 0;
    wr_int(out, 0, ok ? 1 : -1);
    wr_int(out, 0, ok ? picture_size(s, tv_current_source()) : 0);
    free(s);
}

/* IDataControl.GetCaptionDataMode: the caption mode of the current service. */
static void get_caption_mode(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    const tv_service *v = tv_settings_load(s) == 0 ? tv_service_find(s, current_service(s)) : NULL;
    wr_int(out, 0, v ? 0 : -1);
    wr_int(out, 0, v ? v->caption : -1);
    free(s);
}

/* The index-th audio track of a service, or NULL. */
static const tv_audio *audio_track(const tv_settings *s, unsigned long long service, int index)
{
    for (int i = 0; i < s->naudio; i++)
        if (s->audio[i].service == service && index-- == 0)
            return &s->audio[i];
    return NULL;
}

/* IServiceDataAux.SizeOfAudio: the number of a service's audio tracks. */
static void size_of_audio(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    unsigned long long service = rd_u64(args);
    int ok = !args->bad && tv_settings_load(s) == 0;
    uint32_t n = 0;
    while (ok && audio_track(s, service, (int)n))
        n++;
    wr_int(out, 0, ok ? 0 : -1);
    wr_leaf(out, 0, &n, 4);
    free(s);
}

/* IServiceDataAux.GetAudio: a service's audio track as the API's AudioInformation reads it, one leaf a
   field tagged as the field is (language, encoding, name, presentation name and three flags). */
static void get_audio(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    unsigned long long service = rd_u64(args);
    int index = rd_int(args);
    const tv_audio *a = !args->bad && tv_settings_load(s) == 0 ? audio_track(s, service, index) : NULL;
    wr_int(out, 0, a ? 0 : -1);
    unsigned start = wr_open(out, 0);
    wr_int(out, 1, a ? a->language : 0);
    wr_int(out, 2, a ? a->encode : 0);
    wr_leaf(out, 3, "", 0);
    wr_leaf(out, 4, "", 0);
    for (int tag = 5; tag <= 7; tag++)
        wr_int(out, tag, 0);
    wr_close(out, start);
    free(s);
}

/* IAVControl.GetCurrentAudioInfo: the language and index of the audio track the current service plays. */
static void get_current_audio(reader *args, msgbuf *out, int profile, int sub)
{
    char key[64];
    tv_settings *s = malloc(sizeof *s);
    int ok = tv_settings_load(s) == 0;
    unsigned long long service = ok ? current_service(s) : 0;
    snprintf(key, sizeof key, "audio.%llu", service);
    int index = (int)tv_state_get(key, 0);
    const tv_audio *a = ok ? audio_track(s, service, index) : NULL;
    wr_int(out, 0, a ? 0 : -1);
    wr_int(out, 0, a ? a->language : 0);
    wr_int(out, 0, a ? index : 0);
    free(s);
}

/* IAVControl.SetCurrentAudioByIndex: the current service plays its index-th audio track (0, or -1 when it
   has none such). */
static void set_current_audio(reader *args, msgbuf *out, int profile, int sub)
{
    char key[64];
    tv_settings *s = malloc(sizeof *s);
    int index = rd_int(args), result = -1;
    if (!args->bad && tv_settings_load(s) == 0 && audio_track(s, current_service(s), index)) {
        snprintf(key, sizeof key, "audio.%llu", current_service(s));
        result = tv_state_set(key, index);
    }
    wr_int(out, 0, result);
    free(s);
}

/* The index-th subtitle track of a service, or NULL. */
static const tv_subtitle *subtitle_track(const tv_settings *s, unsigned long long service, int index)
{
    for (int i = 0; i < s->nsubtitle; i++)
        if (s->subtitle[i].service == service && index-- == 0)
            return &s->subtitle[i];
    return NULL;
}

/* IServiceDataAux.SizeOfHybridSBT: the number of a service's subtitle tracks. */
static void size_of_subtitles(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    unsigned long long service = rd_u64(args);
    int ok = !args->bad && tv_settings_load(s) == 0;
    uint32_t n = 0;
    while (ok && subtitle_track(s, service, (int)n))
        n++;
    wr_int(out, 0, ok ? 0 : -1);
    wr_leaf(out, 0, &n, 4);
    free(s);
}

/* IServiceDataAux.GetHybridSBT: a service's subtitle track: its language, then the track as the API's
   HybridSBT reads it (language, mode). */
static void get_subtitle(reader *args, msgbuf *out, int profile, int sub)
{
    tv_settings *s = malloc(sizeof *s);
    unsigned long long service = rd_u64(args);
    int index = rd_int(args);
    const tv_subtitle *t = !args->bad && tv_settings_load(s) == 0 ? subtitle_track(s, service, index) : NULL;
    wr_int(out, 0, t ? 0 : -1);
    wr_int(out, 0, t ? t->language : 0);
    unsigned start = wr_open(out, 0);
    wr_int(out, 1, t ? t->language : 0);
    wr_int(out, 2, t ? t->mode : 0);
    wr_close(out, start);
    free(s);
}

static const struct {
    const char *interface;
    int code;
    function run;
} functions[] = {
    { "com.quavilor.IServiceNavigation", 4, get_tv_mode },
    { "com.quavilor.IServiceNavigation", 31, get_service_list },
    { "com.quavilor.IServiceNavigation", 36, get_current_service },
    { "com.quavilor.IServiceNavigation", 47, get_latest_tvplus },
    { "com.quavilor.IServiceNavigation", 49, get_latest_rf },
    { "com.quavilor.ISourceControl", 0, set_source_only },
    { "com.quavilor.ISourceControl", 1, set_source_service },
    { "com.quavilor.ISourceControl", 4, get_current_source },
    { "com.quavilor.IReferenceCount", 7, get_reference_count },
    { "com.quavilor.IVideoControl", 25, set_picture_size },
    { "com.quavilor.IVideoControl", 27, get_picture_size },
    { "com.quavilor.IDataControl", 0, get_caption_mode },
    { "com.quavilor.IServiceDataAux", 0, size_of_audio },
    { "com.quavilor.IServiceDataAux", 1, get_audio },
    { "com.quavilor.IServiceDataAux", 6, size_of_subtitles },
    { "com.quavilor.IServiceDataAux", 7, get_subtitle },
    { "com.quavilor.IAVControl", 0, get_current_audio },
    { "com.quavilor.IAVControl", 1, set_current_audio },
};

int TCIPCConnection_WaitForCreateInterface(void *handle, const char *interface)
{
    if (!handle || !interface)
        return 0;
    if (!strcmp(interface, "com.quavilor.ISignalSubscriber"))
        return 1;
    for (size_t i = 0; i < sizeof functions / sizeof functions[0]; i++)
        if (!strcmp(functions[i].interface, interface))
            return 1;
    return 0;
}

/* Runs one function of an interface: 1 with the reply in output, or 0 when the daemon has no such
   function or the arguments do not read as it takes them. */
int TCIPCConnection_Call(void *handle, const char *interface, short code, void *input, void *output)
{
    msgbuf *in = input, *out = output;
    reader request = { in ? in->data : NULL, in ? in->size : 0, 0, 0 }, args;
    int type, tag;
    if (!handle || !interface || !in || !out)
        return 0;
    for (size_t i = 0; i < sizeof functions / sizeof functions[0]; i++) {
        if (strcmp(functions[i].interface, interface) || functions[i].code != code)
            continue;
        if (!rd_node(&request, &type, &tag, &args) || type != LIST || tag != code)
            return 0;
        int profile = rd_int(&args), sub = rd_int(&args);
        msgbuf reply = { 0 };
        pthread_mutex_lock(&lock);
        unsigned start = wr_open(&reply, code);
        functions[i].run(&args, &reply, profile, sub);
        wr_close(&reply, start);
        pthread_mutex_unlock(&lock);
        int ok = !args.bad;
        if (ok) {
            out->size = 0;
            buf_put(out, reply.data, reply.size);
        }
        free(reply.data);
        return ok;
    }
    return 0;
}

/* ---- sessions ---- */

int SessionControl__Open(void)
{
    pthread_mutex_lock(&lock);
    sessions++;
    pthread_mutex_unlock(&lock);
    return 0;
}

int SessionControl__Close(void)
{
    int result = 0;
    pthread_mutex_lock(&lock);
    if (sessions > 0)
        sessions--;
    else
        result = -1;
    pthread_mutex_unlock(&lock);
    return result;
}
