// install: /usr/lib/libavoc.so
/* Stand-in for avoc, the TV's picture and sound settings. The settings are kept in
   <TvRoot>/device/avoc/settings, one "name=value" a line, with the picture and sound modes that
   this TV offers (picture_modes, sound_modes: numbers apart by spaces). A setting applies at once,
   whatever save type is asked for. When a setting changes, the callbacks registered for the signal
   of its name are called with its new value. */
#include "tvstub.h"
#include <pthread.h>

#define AVOC_EXIT_SUCCESS 0
#define AVOC_EXIT_FAILURE -1
#define AVOC_EXIT_NOSUPPORT -2

#define MAX_CALLBACKS 128

typedef void (*avoc_cb)(int option, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct {
    long id;
    char signal[64];
    avoc_cb cb;
    void *data;
} callbacks[MAX_CALLBACKS];
static int ncallbacks;
static long next_id = 1;

#define SETTINGS "device/avoc/settings"

static int get(const char *name, int *value)
{
    if (!value)
        return AVOC_EXIT_FAILURE;
    pthread_mutex_lock(&lock);
    char *v = tv_conf_get(SETTINGS, name);
    pthread_mutex_unlock(&lock);
    if (!v)
        return AVOC_EXIT_NOSUPPORT;
    *value = atoi(v);
    free(v);
    return AVOC_EXIT_SUCCESS;
}

/* Whether the value is one of those that the list setting (e.g. picture_modes) offers. */
static int offered(const char *list, int value)
{
    pthread_mutex_lock(&lock);
    char *all = tv_conf_get(SETTINGS, list), *v = all;
    pthread_mutex_unlock(&lock);
    int ret = AVOC_EXIT_NOSUPPORT;
    while (v && *v) {
        char *end;
        long n = strtol(v, &end, 10);
        if (end == v)
            break;
        if (n == value) {
            ret = AVOC_EXIT_SUCCESS;
            break;
        }
        v = end;
    }
    free(all);
    return ret;
}

/* Stores the setting; if its value changed, calls the callbacks of the signal of its name. */
static int set(const char *name, int value)
{
    char text[32];
    pthread_mutex_lock(&lock);
    char *old = tv_conf_get(SETTINGS, name);
    int changed = !old || !*old || atoi(old) != value;
    free(old);
    snprintf(text, sizeof text, "%d", value);
    int written = tv_conf_set(SETTINGS, name, text) == 0;
    typeof(callbacks) copy;
    int n = ncallbacks;
    memcpy(copy, callbacks, sizeof copy);
    pthread_mutex_unlock(&lock);
    if (!written)
        return AVOC_EXIT_FAILURE;
    if (changed)
        for (int j = 0; j < n; j++)
            if (!strcmp(copy[j].signal, name))
                copy[j].cb(value, copy[j].data);
    return AVOC_EXIT_SUCCESS;
}

int avoc_get_picture_mode(int desktop_id, int *mode, int save_type) { return get("picture_mode", mode); }
int avoc_check_picture_mode_by_mode(int desktop_id, int mode) { return offered("picture_modes", mode); }

int avoc_set_picture_mode(int desktop_id, int mode, int save_type)
{
    int ret = offered("picture_modes", mode);
    return ret == AVOC_EXIT_SUCCESS ? set("picture_mode", mode) : ret;
}

int avoc_get_sound_mode(int *mode, int save_type) { return get("sound_mode", mode); }
int avoc_check_sound_mode_by_mode(int mode) { return offered("sound_modes", mode); }

int avoc_set_sound_mode(int mode, int save_type)
{
    int ret = offered("sound_modes", mode);
    return ret == AVOC_EXIT_SUCCESS ? set("sound_mode", mode) : ret;
}

int avoc_get_game_mode(int desktop_id, int save_type, int *mode) { return get("game_mode", mode); }

int avoc_set_game_mode(int desktop_id, int save_type, int mode)
{
    /* off, on or auto */
    return mode >= 0 && mode <= 2 ? set("game_mode", mode) : AVOC_EXIT_FAILURE;
}

int avoc_get_game_boost(int *on_off) { return get("game_boost", on_off); }
int avoc_get_hdr_type(int *type) { return get("hdr_type", type); }
int avoc_get_hdr_status(int *on_off) { return get("hdr_status", on_off); }
int avoc_get_ai_audio_scene_based(int *on_off) { return get("ai_audio_scene_based", on_off); }
int avoc_set_auto_motion_plus(int desktop_id, int motion, int save_type) { return set("auto_motion_plus", motion); }
int avoc_set_color_space(int desktop_id, int space, int save_type) { return set("color_space", space); }
int avoc_get_auto_motion_plus(int desktop_id, int *motion, int save_type) { return get("auto_motion_plus", motion); }
int avoc_get_color_space(int desktop_id, int *space, int save_type) { return get("color_space", space); }

/* Registers the callback for the signal; its id (above 0), or 0 when it cannot be registered. */
long avoc_register_callback_id(const char *signal, avoc_cb cb, void *data)
{
    long id = 0;
    if (!signal || !cb)
        return 0;
    pthread_mutex_lock(&lock);
    if (ncallbacks < MAX_CALLBACKS) {
        id = next_id++;
        callbacks[ncallbacks].id = id;
        snprintf(callbacks[ncallbacks].signal, sizeof callbacks[0].signal, "%s", signal);
        callbacks[ncallbacks].cb = cb;
        callbacks[ncallbacks].data = data;
        ncallbacks++;
    }
    pthread_mutex_unlock(&lock);
    return id;
}

void avoc_unregister_callback_id(long id)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < ncallbacks; i++) {
        if (callbacks[i].id == id) {
            callbacks[i] = callbacks[--ncallbacks];
            break;
        }
    }
    pthread_mutex_unlock(&lock);
}
