// install: /usr/lib/libdeviced.so.1
/* Stand-in for deviced, the TV's power manager. The power state, ambient mode and type, and the
   reason the TV last woke up are kept in <TvRoot>/device/deviced/power ("name=value" lines; power
   states: 0 normal, 1 picture off, 2 standby, 3 off, 4 suspend; ambient modes: 0 active, the TV in
   normal use, 1 idle, 2 activated, the ambient screen showing). A state change is reported to this
   process's state-changed listeners, and going into standby to its standby listeners first. */
#include "tvstub.h"
#include <pthread.h>

#define DEVICE_ERROR_NONE 0
#define DEVICE_ERROR_INVALID_PARAMETER -22
#define DEVICE_ERROR_OPERATION_FAILED -1

#define STATE_STANDBY 2
#define STATE_LAST 4
#define OFF_TYPE_POWER_OFF 1
#define MAX_LISTENERS 64

struct power {
    int state;
    int ambient_mode;
    int ambient_type;
    int wakeup_reason;
};

/* What a state-changed listener is given. */
struct state_changed_info {
    int next_state;
    int off_type;
    int prev_state;
    int cur_state;
    int prev_ambient_mode;
    int cur_ambient_mode;
};

/* What a standby listener is given. */
struct power_off_info {
    int reason;
    int off_type;
    int inactive_mode;
};

typedef int (*power_cb)(void *info, void *user_data);

struct listener {
    power_cb cb;
    void *data;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct listener state_listeners[MAX_LISTENERS], standby_listeners[MAX_LISTENERS];
static int nstate, nstandby;

static const char *power_path(char *buf, size_t size)
{
    return tv_path(buf, size, "device/deviced/power");
}

static void load(struct power *p)
{
    char path[4096], line[128];
    memset(p, 0, sizeof *p);
    FILE *f = fopen(power_path(path, sizeof path), "r");
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        sscanf(line, "state=%d", &p->state);
        sscanf(line, "ambient_mode=%d", &p->ambient_mode);
        sscanf(line, "ambient_type=%d", &p->ambient_type);
        sscanf(line, "wakeup_reason=%d", &p->wakeup_reason);
    }
    fclose(f);
}

static int save(const struct power *p)
{
    char path[4096];
    power_path(path, sizeof path);
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return DEVICE_ERROR_OPERATION_FAILED;
    fprintf(f, "state=%d\nambient_mode=%d\nambient_type=%d\nwakeup_reason=%d\n",
            p->state, p->ambient_mode, p->ambient_type, p->wakeup_reason);
    return fclose(f) == 0 ? DEVICE_ERROR_NONE : DEVICE_ERROR_OPERATION_FAILED;
}

int device_power_get_state(void)
{
    struct power p;
    load(&p);
    return p.state;
}

int device_power_get_ambient_mode(void)
{
    struct power p;
    load(&p);
    return p.ambient_mode;
}

int device_power_get_ambient_type(void)
{
    struct power p;
    load(&p);
    return p.ambient_type;
}

int device_power_get_wakeup_reason(void)
{
    struct power p;
    load(&p);
    return p.wakeup_reason;
}

/* Moves the TV to the power state and reports the change (nothing, if it is there already). */
int device_power_set_state(int state, int force)
{
    struct power p;
    struct listener standby[MAX_LISTENERS], changed[MAX_LISTENERS];
    int nsb, nch;
    if (state < 0 || state > STATE_LAST)
        return DEVICE_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    load(&p);
    int prev = p.state;
    p.state = state;
    int ret = prev == state ? DEVICE_ERROR_NONE : save(&p);
    nsb = nstandby;
    memcpy(standby, standby_listeners, sizeof standby);
    nch = nstate;
    memcpy(changed, state_listeners, sizeof changed);
    pthread_mutex_unlock(&lock);
    if (ret != DEVICE_ERROR_NONE || prev == state)
        return ret;

    if (state == STATE_STANDBY) {
        struct power_off_info off = {0, OFF_TYPE_POWER_OFF, 0};
        for (int i = 0; i < nsb; i++)
            standby[i].cb(&off, standby[i].data);
    }
    struct state_changed_info info = {state, 0, prev, state, p.ambient_mode, p.ambient_mode};
    for (int i = 0; i < nch; i++)
        changed[i].cb(&info, changed[i].data);
    return DEVICE_ERROR_NONE;
}

static int subscribe(struct listener *list, int *n, power_cb cb, void *data)
{
    if (!cb)
        return DEVICE_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    int ret = *n < MAX_LISTENERS ? DEVICE_ERROR_NONE : DEVICE_ERROR_OPERATION_FAILED;
    if (ret == DEVICE_ERROR_NONE) {
        list[*n].cb = cb;
        list[*n].data = data;
        (*n)++;
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

static int unsubscribe(struct listener *list, int *n, power_cb cb)
{
    int ret = DEVICE_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < *n; i++) {
        if (list[i].cb == cb) {
            list[i] = list[--(*n)];
            ret = DEVICE_ERROR_NONE;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int device_power_subscribe_state_changed_event(power_cb cb, void *data) { return subscribe(state_listeners, &nstate, cb, data); }
int device_power_unsubscribe_state_changed_event(power_cb cb) { return unsubscribe(state_listeners, &nstate, cb); }
int device_power_subscribe_standby_event(power_cb cb, void *data) { return subscribe(standby_listeners, &nstandby, cb, data); }
int device_power_unsubscribe_standby_event(power_cb cb) { return unsubscribe(standby_listeners, &nstandby, cb); }
