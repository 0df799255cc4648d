// install: /usr/lib/libvconf.so.0
/* Stand-in for vconf, the TV's configuration keys. Each key's typed value is kept in a file,
   <TvRoot>/device/vconf/<key>, as "<type>:<value>" (i: int, b: bool 0/1, d: double, s: string).
   A listener registered for a key is called with the key's node when its value changes: at once
   when this process sets it, and from a watcher thread (inotify on the key's folder) when another
   process does. */
#include "tvstub.h"
#include <pthread.h>
#include <sys/inotify.h>
#include <unistd.h>

#define VCONF_OK 0
#define VCONF_ERROR -1
#define VCONF_ERROR_WRONG_TYPE -3

#define MAX_LISTENERS 512
#define MAX_WATCHES 128
#define KEY_MAX 256

typedef struct keynode {
    char *keyname;
    int type; /* 'i', 'b', 'd' or 's' */
    union {
        int i;
        int b;
        double d;
        char *s;
    } value;
} keynode_t;

typedef void (*vconf_callback_fn)(keynode_t *node, void *user_data);

struct listener {
    char key[KEY_MAX];
    vconf_callback_fn cb;
    void *data;
};

/* What a watched key held when last seen, so that a change is reported once. */
struct seen {
    char key[KEY_MAX];
    char *content;
};

struct watch {
    int wd;
    char dir[KEY_MAX];
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct listener listeners[MAX_LISTENERS];
static int nlisteners;
static struct seen seen[MAX_LISTENERS];
static int nseen;
static struct watch watches[MAX_WATCHES];
static int nwatches;
static int inotify_fd = -1;

static int key_path(char *buf, size_t size, const char *key)
{
    char rel[KEY_MAX + 16];
    if (!key || !*key || key[0] == '/' || strlen(key) >= KEY_MAX || strstr(key, ".."))
        return VCONF_ERROR;
    snprintf(rel, sizeof rel, "device/vconf/%s", key);
    tv_path(buf, size, rel);
    return VCONF_OK;
}

/* The key's file content, or NULL when the key has no value. */
static char *load(const char *key)
{
    char path[4096];
    if (key_path(path, sizeof path, key) != VCONF_OK)
        return NULL;
    return tv_read_file(path, NULL);
}

static struct seen *seen_of(const char *key)
{
    for (int i = 0; i < nseen; i++)
        if (!strcmp(seen[i].key, key))
            return &seen[i];
    return NULL;
}

static int watched(const char *key)
{
    for (int i = 0; i < nlisteners; i++)
        if (!strcmp(listeners[i].key, key))
            return 1;
    return 0;
}

/* Calls the key's listeners with the node that the content gives. Called without the lock held, so
   that a listener may read, set or ignore keys. */
static void notify(const char *key, const char *content)
{
    struct {
        vconf_callback_fn cb;
        void *data;
    } copy[MAX_LISTENERS];
    int n = 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nlisteners; i++) {
        if (!strcmp(listeners[i].key, key)) {
            copy[n].cb = listeners[i].cb;
            copy[n++].data = listeners[i].data;
        }
    }
    pthread_mutex_unlock(&lock);
    if (!n || !content || strlen(content) < 2)
        return;

    keynode_t node;
    memset(&node, 0, sizeof node);
    node.keyname = (char *)key;
    node.type = content[0];
    const char *value = content + 2;
    switch (node.type) {
    case 'i':
        node.value.i = atoi(value);
        break;
    case 'b':
        node.value.b = atoi(value) != 0;
        break;
    case 'd':
        node.value.d = atof(value);
        break;
    default:
        node.value.s = (char *)value;
        break;
    }
    for (int i = 0; i < n; i++)
        copy[i].cb(&node, copy[i].data);
}

static int store(const char *key, const char *content)
{
    char path[4096], tmp[4200];
    if (key_path(path, sizeof path, key) != VCONF_OK)
        return VCONF_ERROR;
    tv_mkdirs(path);
    const char *name = strrchr(path, '/') + 1;
    snprintf(tmp, sizeof tmp, "%.*s.%s.%d.tmp", (int)(name - path), path, name, (int)getpid());

    pthread_mutex_lock(&lock);
    char *old = load(key);
    FILE *f = fopen(tmp, "w");
    int ok = f && fputs(content, f) >= 0;
    if (f)
        ok = (fclose(f) == 0) && ok;
    ok = ok && rename(tmp, path) == 0;
    int changed = ok && (!old || strcmp(old, content) != 0);
    if (ok && watched(key)) {
        struct seen *s = seen_of(key);
        if (s) {
            free(s->content);
            s->content = strdup(content);
        }
    }
    pthread_mutex_unlock(&lock);
    free(old);
    if (!ok) {
        unlink(tmp);
        return VCONF_ERROR;
    }
    if (changed)
        notify(key, content);
    return VCONF_OK;
}

/* The watcher: a change of a watched key's file by another process is reported to its listeners. */
static void *watch_keys(void *arg)
{
    char buf[8192] __attribute__((aligned(__alignof__(struct inotify_event))));
    for (;;) {
        ssize_t len = read(inotify_fd, buf, sizeof buf);
        if (len <= 0)
            continue;
        for (char *p = buf; p < buf + len;) {
            struct inotify_event *ev = (struct inotify_event *)p;
            p += sizeof *ev + ev->len;
            if (!ev->len || ev->name[0] == '.')
                continue;
            char key[KEY_MAX * 2];
            char *content = NULL;
            pthread_mutex_lock(&lock);
            for (int i = 0; i < nwatches; i++) {
                if (watches[i].wd != ev->wd)
                    continue;
                snprintf(key, sizeof key, "%s%s%s", watches[i].dir, *watches[i].dir ? "/" : "", ev->name);
                struct seen *s = seen_of(key);
                if (!s)
                    break;
                content = load(key);
                if (content && (!s->content || strcmp(s->content, content) != 0)) {
                    free(s->content);
                    s->content = strdup(content);
                } else {
                    free(content);
                    content = NULL;
                }
                break;
            }
            pthread_mutex_unlock(&lock);
            if (content) {
                notify(key, content);
                free(content);
            }
        }
    }
    return NULL;
}

/* Watches the folder of the key's file (the lock is held). */
static void watch_key(const char *key)
{
    char dir[KEY_MAX], path[4096], rel[KEY_MAX + 16];
    if (inotify_fd < 0) {
        pthread_t thread;
        inotify_fd = inotify_init1(IN_CLOEXEC);
        if (inotify_fd < 0)
            return;
        pthread_create(&thread, NULL, watch_keys, NULL);
        pthread_detach(thread);
    }
    const char *slash = strrchr(key, '/');
    snprintf(dir, sizeof dir, "%.*s", slash ? (int)(slash - key) : 0, key);
    snprintf(rel, sizeof rel, "device/vconf/%s/", dir);
    tv_path(path, sizeof path, rel);
    tv_mkdirs(path);
    int wd = inotify_add_watch(inotify_fd, path, IN_CLOSE_WRITE | IN_MOVED_TO);
    if (wd < 0)
        return;
    for (int i = 0; i < nwatches; i++)
        if (watches[i].wd == wd)
            return;
    if (nwatches < MAX_WATCHES) {
        watches[nwatches].wd = wd;
        snprintf(watches[nwatches].dir, KEY_MAX, "%s", dir);
        nwatches++;
    }
}

int vconf_notify_key_changed(const char *key, vconf_callback_fn cb, void *user_data)
{
    char path[4096];
    if (!cb || key_path(path, sizeof path, key) != VCONF_OK)
        return VCONF_ERROR;
    pthread_mutex_lock(&lock);
    if (nlisteners == MAX_LISTENERS) {
        pthread_mutex_unlock(&lock);
        return VCONF_ERROR;
    }
    struct seen *s = seen_of(key);
    if (!s && nseen < MAX_LISTENERS) {
        s = &seen[nseen++];
        snprintf(s->key, KEY_MAX, "%s", key);
    }
    if (s) {
        free(s->content);
        s->content = load(key);
    }
    snprintf(listeners[nlisteners].key, KEY_MAX, "%s", key);
    listeners[nlisteners].cb = cb;
    listeners[nlisteners].data = user_data;
    nlisteners++;
    watch_key(key);
    pthread_mutex_unlock(&lock);
    return VCONF_OK;
}

int vconf_ignore_key_changed(const char *key, vconf_callback_fn cb)
{
    int found = 0;
    if (!key || !cb)
        return VCONF_ERROR;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nlisteners;) {
        if (listeners[i].cb == cb && !strcmp(listeners[i].key, key)) {
            listeners[i] = listeners[--nlisteners];
            found = 1;
        } else {
            i++;
        }
    }
    pthread_mutex_unlock(&lock);
    return found ? VCONF_OK : VCONF_ERROR;
}

int vconf_set_int(const char *key, int value)
{
    char content[32];
    snprintf(content, sizeof content, "i:%d", value);
    return store(key, content);
}

int vconf_set_bool(const char *key, int value)
{
    return store(key, value ? "b:1" : "b:0");
}

int vconf_set_dbl(const char *key, double value)
{
    char content[64];
    snprintf(content, sizeof content, "d:%.17g", value);
    return store(key, content);
}

int vconf_set_str(const char *key, const char *value)
{
    if (!value)
        return VCONF_ERROR;
    char *content = malloc(strlen(value) + 3);
    sprintf(content, "s:%s", value);
    int ret = store(key, content);
    free(content);
    return ret;
}

/* The value part of the key's content when it has the type asked for. */
static int get(const char *key, char type, char **content)
{
    if (!(*content = load(key)))
        return VCONF_ERROR;
    if ((*content)[0] != type || (*content)[1] != ':') {
        free(*content);
        return VCONF_ERROR_WRONG_TYPE;
    }
    return VCONF_OK;
}

int vconf_get_int(const char *key, int *value)
{
    char *content;
    int ret = value ? get(key, 'i', &content) : VCONF_ERROR;
    if (ret == VCONF_OK) {
        *value = atoi(content + 2);
        free(content);
    }
    return ret;
}

int vconf_get_bool(const char *key, int *value)
{
    char *content;
    int ret = value ? get(key, 'b', &content) : VCONF_ERROR;
    if (ret == VCONF_OK) {
        *value = atoi(content + 2) != 0;
        free(content);
    }
    return ret;
}

int vconf_get_dbl(const char *key, double *value)
{
    char *content;
    int ret = value ? get(key, 'd', &content) : VCONF_ERROR;
    if (ret == VCONF_OK) {
        *value = atof(content + 2);
        free(content);
    }
    return ret;
}

/* The string value (the caller frees it), or NULL. */
char *vconf_get_str(const char *key)
{
    char *content;
    if (get(key, 's', &content) != VCONF_OK)
        return NULL;
    char *value = strdup(content + 2);
    free(content);
    return value;
}
