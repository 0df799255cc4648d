/* Shared by the stand-ins for the TV's native libraries: where the device's data lives, small file helpers, the folder watcher. */
#ifndef TVSTUB_H
#define TVSTUB_H
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <errno.h>
#include <pthread.h>
#include <sys/inotify.h>
pid_t getpid(void);
ssize_t read(int fd, void *buf, size_t n);

__attribute__((used)) static const char tvstub_marker[] = "TVSTUB-STANDIN";

/* <TvRoot>/<sub>, in buf. */
static inline const char *tv_path(char *buf, size_t size, const char *sub)
{
    const char *root = getenv("TV_ROOT");
    snprintf(buf, size, "%s%s%s", root ? root : TV_ROOT, (root && root[strlen(root) - 1] != '/') ? "/" : "", sub);
    return buf;
}

/* mkdir -p of the folder that holds path. */
static inline void tv_mkdirs(const char *path)
{
    char tmp[4096];
    snprintf(tmp, sizeof tmp, "%s", path);
    for (char *p = tmp + 1; *p; p++) {
        if (*p == '/') {
            *p = 0;
            mkdir(tmp, 0755);
            *p = '/';
        }
    }
}

/* The whole file, NUL-terminated (free it), or NULL. */
static inline char *tv_read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    struct stat st;
    if (fstat(fileno(f), &st) != 0 || !S_ISREG(st.st_mode)) {
        /* A folder (a key that other keys are named under) holds no value. */
        fclose(f);
        return NULL;
    }
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = malloc(n + 1);
    size_t got = fread(buf, 1, n, f);
    fclose(f);
    buf[got] = 0;
    if (len)
        *len = got;
    return buf;
}

/* The value of the key in the "name=value" settings file <TvRoot>/<rel> (free it), or NULL. Lines that
   start with '#' are comments. */
static inline char *tv_conf_get(const char *rel, const char *key)
{
    char path[4096], *save = NULL, *value = NULL;
    char *text = tv_read_file(tv_path(path, sizeof path, rel), NULL);
    size_t klen = strlen(key);
    for (char *line = text ? strtok_r(text, "\n", &save) : NULL; line && !value; line = strtok_r(NULL, "\n", &save))
        if (line[0] != '#' && strncmp(line, key, klen) == 0 && line[klen] == '=') {
            line[strcspn(line, "\r")] = 0;
            value = strdup(line + klen + 1);
        }
    free(text);
    return value;
}

/* Writes key=value in place of the key's line of the settings file <TvRoot>/<rel> (or after the other
   lines); 0 when written. */
static inline int tv_conf_set(const char *rel, const char *key, const char *value)
{
    char path[4096], tmp[4200], *save = NULL;
    char *text = tv_read_file(tv_path(path, sizeof path, rel), NULL);
    snprintf(tmp, sizeof tmp, "%s.%d.tmp", path, (int)getpid());
    tv_mkdirs(path);
    FILE *out = fopen(tmp, "w");
    int done = 0, ret = -1;
    if (out) {
        size_t klen = strlen(key);
        for (char *line = text ? strtok_r(text, "\n", &save) : NULL; line; line = strtok_r(NULL, "\n", &save)) {
            if (line[0] != '#' && strncmp(line, key, klen) == 0 && line[klen] == '=') {
                fprintf(out, "%s=%s\n", key, value);
                done = 1;
            } else {
                fprintf(out, "%s\n", line);
            }
        }
        if (!done)
            fprintf(out, "%s=%s\n", key, value);
        if (fclose(out) == 0 && rename(tmp, path) == 0)
            ret = 0;
    }
    free(text);
    return ret;
}

typedef void (*tv_changed_cb)(const char *name);
struct tv_watch_arg {
    char folder[4096];
    tv_changed_cb changed;
};

static inline void *tv_watch_thread(void *arg)
{
    struct tv_watch_arg *w = arg;
    int fd = inotify_init1(IN_CLOEXEC);
    if (fd < 0 || inotify_add_watch(fd, w->folder, IN_CLOSE_WRITE | IN_MOVED_TO) < 0)
        return NULL;
    char buf[4096] __attribute__((aligned(__alignof__(struct inotify_event))));
    ssize_t len;
    while ((len = read(fd, buf, sizeof buf)) > 0)
        for (char *p = buf; p < buf + len; p += sizeof(struct inotify_event) + ((struct inotify_event *)p)->len)
            w->changed(((struct inotify_event *)p)->len ? ((struct inotify_event *)p)->name : "");
    return NULL;
}

/* Calls changed(name of the file) from a watcher thread of its own for each file written or moved into
   the folder <TvRoot>/<sub> (made if missing): how the listeners of every process hear of a change. */
static inline void tv_watch(const char *sub, tv_changed_cb changed)
{
    struct tv_watch_arg *w = malloc(sizeof *w);
    tv_path(w->folder, sizeof w->folder, sub);
    tv_mkdirs(w->folder);
    w->changed = changed;
    pthread_t th;
    if (pthread_create(&th, NULL, tv_watch_thread, w) == 0)
        pthread_detach(th);
}

/* A growing text (malloc'ed: its user frees p), written to as printf does. */
struct text {
    char *p;
    size_t len, cap;
};

static inline void put(struct text *t, const char *fmt, ...)
{
    for (;;) {
        va_list ap;
        va_start(ap, fmt);
        int n = vsnprintf(t->p ? t->p + t->len : NULL, t->p ? t->cap - t->len : 0, fmt, ap);
        va_end(ap);
        if (t->p && t->len + n < t->cap) {
            t->len += n;
            return;
        }
        t->cap = (t->cap + n + 1) * 2;
        t->p = realloc(t->p, t->cap);
    }
}

/* The next "|"-separated field of a line (empty fields kept). */
static inline char *tv_field(char **p)
{
    char *s = *p, *bar;
    if (!s)
        return "";
    bar = strchr(s, '|');
    if (bar) {
        *bar = 0;
        *p = bar + 1;
    } else {
        s[strcspn(s, "\r\n")] = 0;
        *p = NULL;
    }
    return s;
}
#endif
