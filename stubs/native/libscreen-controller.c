// install: /usr/lib/libscreen-controller.so
/* Stand-in for the window manager's screen controller, which tells an app whether a dim window (the
   shade under a system popup) or a PIG window (the broadcast picture inside the graphics) is shown.
   The window manager's state is kept in <TvRoot>/device/screen-controller/state as "dim=<0|1>" and
   "pig=<0|1>" lines; screen_controller_set_status is the window manager's side, which writes it. A
   watcher thread (inotify on the folder) calls the registered callback, in every process, with each
   status that changes. */
#include "tvstub.h"
#include <pthread.h>
#include <sys/inotify.h>
#include <unistd.h>

typedef void (*status_cb)(int kind, int status, void *data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static status_cb callback;
static void *callback_data;
static int known[2];
static int watching;
static const char *names[2] = { "dim", "pig" };

static const char *state_path(char *buf, size_t size)
{
    return tv_path(buf, size, "device/screen-controller/state");
}

static void read_state(int status[2])
{
    char path[4096];
    status[0] = status[1] = 0;
    char *text = tv_read_file(state_path(path, sizeof path), NULL);
    for (char *line = text ? strtok(text, "\n") : NULL; line; line = strtok(NULL, "\n"))
        for (int k = 0; k < 2; k++)
            if (!strncmp(line, names[k], 3) && line[3] == '=')
                status[k] = atoi(line + 4) != 0;
    free(text);
}

static void report_changes(void)
{
    int status[2];
    read_state(status);
    for (int k = 0; k < 2; k++) {
        pthread_mutex_lock(&lock);
        int changed = status[k] != known[k];
        known[k] = status[k];
        status_cb cb = callback;
        void *data = callback_data;
        pthread_mutex_unlock(&lock);
        if (changed && cb)
            cb(k, status[k], data);
    }
}

static void *watch(void *folder)
{
    int fd = inotify_init1(IN_CLOEXEC);
    if (fd < 0 || inotify_add_watch(fd, folder, IN_CLOSE_WRITE | IN_MOVED_TO) < 0)
        return NULL;
    char buf[4096] __attribute__((aligned(__alignof__(struct inotify_event))));
    while (read(fd, buf, sizeof buf) > 0)
        report_changes();
    return NULL;
}

int screen_controller_initialize(status_cb cb, void *data)
{
    static char folder[4096];
    pthread_mutex_lock(&lock);
    callback = cb;
    callback_data = data;
    int start = !watching;
    watching = 1;
    pthread_mutex_unlock(&lock);
    read_state(known);
    if (start) {
        tv_path(folder, sizeof folder, "device/screen-controller/");
        tv_mkdirs(folder);
        pthread_t th;
        if (pthread_create(&th, NULL, watch, folder) != 0)
            return -5;
        pthread_detach(th);
    }
    return 0;
}

int screen_controller_finalize(void)
{
    pthread_mutex_lock(&lock);
    callback = NULL;
    pthread_mutex_unlock(&lock);
    return 0;
}

int screen_controller_get_status(int kind, int *status)
{
    int now[2];
    if (kind < 0 || kind > 1 || !status)
        return -22;
    read_state(now);
    *status = now[kind];
    return 0;
}

/* The window manager shows (1) or hides (0) a dim or PIG window. */
int screen_controller_set_status(int kind, int status)
{
    char path[4096], tmp[4200];
    int now[2];
    if (kind < 0 || kind > 1)
        return -22;
    read_state(now);
    now[kind] = status != 0;
    state_path(path, sizeof path);
    tv_mkdirs(path);
    snprintf(tmp, sizeof tmp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f)
        return -5;
    fprintf(f, "dim=%d\npig=%d\n", now[0], now[1]);
    fclose(f);
    return rename(tmp, path) == 0 ? 0 : -5;
}
