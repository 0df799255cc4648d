// install: /usr/lib/libcapi-media-player.so.0
/* Stand-in for the TV's extensions of the player library, on the handle of a player
   (Tizen.Multimedia.Player.Handle): the callbacks a player registers for its subtitles and its
   other events are kept by handle, and so are the ini settings it is given before it is prepared
   ("name = value", one a line). Nothing is decoded, so no subtitle or stream event comes. */
#include "tvstub.h"
#include <pthread.h>

#define PLAYER_ERROR_NONE 0
#define PLAYER_ERROR_INVALID_PARAMETER -22
#define PLAYER_ERROR_OUT_OF_MEMORY -12

typedef void (*subtitle_updated_cb_ex)(unsigned long duration, void *subtitle, int type, unsigned attribute_count, void *attributes, void *user_data);
typedef void (*other_event_cb)(int type, void *message, void *user_data);

struct player {
    struct player *next;
    void *handle;
    subtitle_updated_cb_ex subtitle_cb;
    void *subtitle_user_data;
    other_event_cb other_cb;
    void *other_user_data;
    char ini[1024];
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct player *players;

/* The player of that handle, made on its first use; NULL when out of memory. Call locked. */
static struct player *player_of(void *handle)
{
    struct player *p;
    for (p = players; p; p = p->next)
        if (p->handle == handle)
            return p;
    if ((p = calloc(1, sizeof *p))) {
        p->handle = handle;
        p->next = players;
        players = p;
    }
    return p;
}

int player_unset_subtitle_updated_cb(void *handle)
{
    if (!handle)
        return PLAYER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    struct player *p = player_of(handle);
    if (p) {
        p->subtitle_cb = NULL;
        p->subtitle_user_data = NULL;
    }
    pthread_mutex_unlock(&lock);
    return p ? PLAYER_ERROR_NONE : PLAYER_ERROR_OUT_OF_MEMORY;
}

int player_set_subtitle_updated_cb_ex(void *handle, subtitle_updated_cb_ex cb, void *user_data)
{
    if (!handle || !cb)
        return PLAYER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    struct player *p = player_of(handle);
    if (p) {
        p->subtitle_cb = cb;
        p->subtitle_user_data = user_data;
    }
    pthread_mutex_unlock(&lock);
    return p ? PLAYER_ERROR_NONE : PLAYER_ERROR_OUT_OF_MEMORY;
}

int player_set_other_event_cb(void *handle, other_event_cb cb, void *user_data)
{
    if (!handle || !cb)
        return PLAYER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    struct player *p = player_of(handle);
    if (p) {
        p->other_cb = cb;
        p->other_user_data = user_data;
    }
    pthread_mutex_unlock(&lock);
    return p ? PLAYER_ERROR_NONE : PLAYER_ERROR_OUT_OF_MEMORY;
}

int player_set_ini_param(void *handle, const char *param)
{
    if (!handle || !param)
        return PLAYER_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    struct player *p = player_of(handle);
    int fits = p && strlen(p->ini) + strlen(param) + 2 <= sizeof p->ini;
    if (fits) {
        strcat(p->ini, param);
        strcat(p->ini, "\n");
    }
    pthread_mutex_unlock(&lock);
    return !p ? PLAYER_ERROR_OUT_OF_MEMORY : fits ? PLAYER_ERROR_NONE : PLAYER_ERROR_INVALID_PARAMETER;
}
