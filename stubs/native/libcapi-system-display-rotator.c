// install: /usr/lib/libcapi-system-display-rotator.so.0
/* Stand-in for the display rotator, which turns the TV's screen between landscape and portrait.
   The screen's orientation is kept in <TvRoot>/device/display-rotator/state ("orientation=N"; 0
   portrait, 1 landscape, 2 portrait reversed, 3 landscape reversed). Setting another orientation
   turns the screen at once, and the listeners are told twice: a rotation running (clockwise
   towards landscape, counterclockwise towards portrait; orientation -1), then stopped at the new
   orientation. Those of this process at once, those of other processes from a watcher thread
   (inotify on the state's folder), started with the first listener. */
#include "tvstub.h"

#define DISPLAY_ROTATOR_ERROR_NONE 0
#define DISPLAY_ROTATOR_ERROR_OPERATION_FAILED -1
#define DISPLAY_ROTATOR_ERROR_INVALID_PARAMETER -22

#define STATUS_STOPPED 0
#define STATUS_RUNNING_CLOCKWISE 1
#define STATUS_RUNNING_COUNTERCLOCKWISE 2
#define ORIENTATION_INVALID -1
#define ORIENTATION_LAST 3
#define MAX_LISTENERS 64

typedef struct {
    int status;
    int orientation;
    float angle;
} display_rotator_status_t;

typedef int (*display_rotator_cb)(display_rotator_status_t *status, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct {
    display_rotator_cb cb;
    void *data;
} listeners[MAX_LISTENERS];
static int nlisteners;
/* The orientation this process last told its listeners of (-2: none yet). */
static int known = -2;
static int watching;

/* The screen's angle in degrees, turning clockwise from landscape. */
static const float angles[] = {90.0f, 0.0f, 270.0f, 180.0f};

static const char *state_path(char *buf, size_t size)
{
    return tv_path(buf, size, "device/display-rotator/state");
}

static int load_orientation(void)
{
    char path[4096];
    int orientation = 1;
    FILE *f = fopen(state_path(path, sizeof path), "r");
    if (f) {
        if (fscanf(f, "orientation=%d", &orientation) != 1)
            orientation = 1;
        fclose(f);
    }
    return orientation;
}

int display_rotator_get_status(display_rotator_status_t *status)
{
    if (!status)
        return DISPLAY_ROTATOR_ERROR_INVALID_PARAMETER;
    status->status = STATUS_STOPPED;
    status->orientation = load_orientation();
    status->angle = status->orientation >= 0 && status->orientation <= ORIENTATION_LAST ? angles[status->orientation] : 0.0f;
    return DISPLAY_ROTATOR_ERROR_NONE;
}

static void report(display_rotator_status_t *status)
{
    typeof(listeners) copy;
    pthread_mutex_lock(&lock);
    int n = nlisteners;
    memcpy(copy, listeners, sizeof copy);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++)
        copy[i].cb(status, copy[i].data);
}

static void report_rotation(int from, int orientation)
{
    display_rotator_status_t running = {
        orientation % 2 ? STATUS_RUNNING_CLOCKWISE : STATUS_RUNNING_COUNTERCLOCKWISE,
        ORIENTATION_INVALID,
        from >= 0 && from <= ORIENTATION_LAST ? angles[from] : 0.0f,
    };
    report(&running);
    display_rotator_status_t stopped = {STATUS_STOPPED, orientation, angles[orientation]};
    report(&stopped);
}

/* Another process turned the screen: the state file changed to an orientation not told yet. */
static void state_written(const char *name)
{
    int orientation = load_orientation();
    pthread_mutex_lock(&lock);
    int from = known;
    known = orientation;
    pthread_mutex_unlock(&lock);
    if (from != orientation && orientation >= 0 && orientation <= ORIENTATION_LAST)
        report_rotation(from, orientation);
}

int display_rotator_set_orientation(int orientation)
{
    char path[4096];
    if (orientation < 0 || orientation > ORIENTATION_LAST)
        return DISPLAY_ROTATOR_ERROR_INVALID_PARAMETER;
    int from = load_orientation();
    if (from == orientation)
        return DISPLAY_ROTATOR_ERROR_NONE;

    pthread_mutex_lock(&lock);
    known = orientation;
    pthread_mutex_unlock(&lock);
    display_rotator_status_t running = {
        orientation % 2 ? STATUS_RUNNING_CLOCKWISE : STATUS_RUNNING_COUNTERCLOCKWISE,
        ORIENTATION_INVALID,
        from >= 0 && from <= ORIENTATION_LAST ? angles[from] : 0.0f,
    };
    report(&running);

    state_path(path, sizeof path);
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return DISPLAY_ROTATOR_ERROR_OPERATION_FAILED;
    fprintf(f, "orientation=%d\n", orientation);
    if (fclose(f) != 0)
        return DISPLAY_ROTATOR_ERROR_OPERATION_FAILED;

    display_rotator_status_t stopped = {STATUS_STOPPED, orientation, angles[orientation]};
    report(&stopped);
    return DISPLAY_ROTATOR_ERROR_NONE;
}

int display_rotator_add_cb(display_rotator_cb cb, void *data)
{
    if (!cb)
        return DISPLAY_ROTATOR_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    int ret = nlisteners < MAX_LISTENERS ? DISPLAY_ROTATOR_ERROR_NONE : DISPLAY_ROTATOR_ERROR_OPERATION_FAILED;
    if (ret == DISPLAY_ROTATOR_ERROR_NONE) {
        listeners[nlisteners].cb = cb;
        listeners[nlisteners].data = data;
        nlisteners++;
    }
    int start = ret == DISPLAY_ROTATOR_ERROR_NONE && !watching;
    if (start) {
        watching = 1;
        known = load_orientation();
    }
    pthread_mutex_unlock(&lock);
    if (start)
        tv_watch("device/display-rotator/", state_written);
    return ret;
}

int display_rotator_remove_cb(display_rotator_cb cb)
{
    int ret = DISPLAY_ROTATOR_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nlisteners; i++) {
        if (listeners[i].cb == cb) {
            listeners[i] = listeners[--nlisteners];
            ret = DISPLAY_ROTATOR_ERROR_NONE;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}
