// install: /usr/lib/libscreen-manager.so
/* Stand-in for the TV's screen manager. The ambient screen's state (0 none, 1 full power) and the
   app that set it, its auto brightness and backlight, the auto power control and the last ambient
   notification result are kept in <TvRoot>/device/screen-manager/state, one "name=value" a line.
   Mobile detection (a phone near the TV, by Bluetooth): the Bluetooth scanner's side,
   screen_manager_report_mobile_detection, writes each detection state to
   <TvRoot>/device/screen-manager/mobile_detection; a watcher thread (inotify on the folder, started
   with the first listener) calls the listeners of every process with it. */
#include "tvstub.h"

#define SCREEN_MANAGER_ERROR_NONE 0
#define SCREEN_MANAGER_ERROR_IO_ERROR -5
#define SCREEN_MANAGER_ERROR_INVALID_PARAMETER -22

#define MAX_LISTENERS 16

typedef void (*mobile_detection_cb)(int state, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct {
    mobile_detection_cb cb;
    void *data;
} listeners[MAX_LISTENERS];
static int nlisteners;
static int watching;

#define STATE "device/screen-manager/state"

static int set(const char *name, int value)
{
    char text[32];
    snprintf(text, sizeof text, "%d", value);
    pthread_mutex_lock(&lock);
    int ret = tv_conf_set(STATE, name, text) == 0 ? SCREEN_MANAGER_ERROR_NONE : SCREEN_MANAGER_ERROR_IO_ERROR;
    pthread_mutex_unlock(&lock);
    return ret;
}

int screen_manager_set_ambient_screen_state(int state, int app_type)
{
    if (state < 0 || state > 1)
        return SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
    int ret = set("ambient_screen_state", state);
    return ret == SCREEN_MANAGER_ERROR_NONE ? set("ambient_app", app_type) : ret;
}

int screen_manager_get_ambient_screen_state(int *state)
{
    if (!state)
        return SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    char *v = tv_conf_get(STATE, "ambient_screen_state");
    pthread_mutex_unlock(&lock);
    *state = v ? atoi(v) : 0;
    free(v);
    return SCREEN_MANAGER_ERROR_NONE;
}

int screen_manager_set_auto_brightness_setting_value(int on, int app_type) { return set("auto_brightness", on != 0); }
int screen_manager_set_auto_power_control(int on) { return set("auto_power_control", on != 0); }
int screen_manager_set_ambient_notification_result(int result) { return set("notification_result", result != 0); }

int screen_manager_set_ambient_picture_setting_value(int app_type, int setting, int value)
{
    /* the one picture setting: the backlight */
    return setting == 0 ? set("backlight", value) : SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
}

/* Each write of the detection file is one detection, told to the listeners. */
static void detection_written(const char *name)
{
    if (strcmp(name, "mobile_detection"))
        return;
    char path[4096];
    char *text = tv_read_file(tv_path(path, sizeof path, "device/screen-manager/mobile_detection"), NULL);
    int state = text ? atoi(text) : 0;
    free(text);
    typeof(listeners) copy;
    pthread_mutex_lock(&lock);
    int n = nlisteners;
    memcpy(copy, listeners, sizeof copy);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++)
        copy[i].cb(state, copy[i].data);
}

/* The Bluetooth scanner reports a phone's detection state (0: a phone came near). */
int screen_manager_report_mobile_detection(int state)
{
    char path[4096], tmp[4200];
    tv_path(path, sizeof path, "device/screen-manager/mobile_detection");
    tv_mkdirs(path);
    snprintf(tmp, sizeof tmp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f)
        return SCREEN_MANAGER_ERROR_IO_ERROR;
    fprintf(f, "%d\n", state);
    fclose(f);
    return rename(tmp, path) == 0 ? SCREEN_MANAGER_ERROR_NONE : SCREEN_MANAGER_ERROR_IO_ERROR;
}

int screen_manager_subscribe_mobile_detection_state_changed(mobile_detection_cb cb, void *data)
{
    if (!cb)
        return SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    int ret = nlisteners < MAX_LISTENERS ? SCREEN_MANAGER_ERROR_NONE : SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
    if (ret == SCREEN_MANAGER_ERROR_NONE) {
        listeners[nlisteners].cb = cb;
        listeners[nlisteners].data = data;
        nlisteners++;
    }
    int start = ret == SCREEN_MANAGER_ERROR_NONE && !watching;
    watching |= start;
    pthread_mutex_unlock(&lock);
    if (start)
        tv_watch("device/screen-manager/", detection_written);
    return ret;
}

int screen_manager_unsubscribe_mobile_detection_state_changed(mobile_detection_cb cb)
{
    int ret = SCREEN_MANAGER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < nlisteners; i++) {
        if (listeners[i].cb == cb) {
            listeners[i] = listeners[--nlisteners];
            ret = SCREEN_MANAGER_ERROR_NONE;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}
