// install: /usr/lib/libCLogger.so
/* Stand-in for the TV's KPI event logger: each event is appended as one record to
   <TvRoot>/device/logger/events.log, which stands for the log server. */
#include "tvstub.h"
#include <pthread.h>
#include <time.h>

typedef void (*logger_cb)(int error_code, void *user_data);

#define LOGGER_SUCCESS 1
#define LOGGER_INVALID_ARGUMENT -1

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static logger_cb callbacks[64];
static int ncallbacks;

static int append(const char *service, const char *event, const char *category, const char *description)
{
    char path[4096];
    if (!service || !event)
        return LOGGER_INVALID_ARGUMENT;
    tv_path(path, sizeof path, "device/logger/events.log");
    tv_mkdirs(path);
    pthread_mutex_lock(&lock);
    FILE *f = fopen(path, "a");
    if (f) {
        fprintf(f, "%ld\t%s\t%s\t%s\t%s\n", (long)time(NULL), service, event, category ? category : "", description ? description : "");
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
    return f ? LOGGER_SUCCESS : 0;
}

int AddEventLogSync(const char *service, const char *event, const char *category, const char *description)
{
    return append(service, event, category, description);
}

struct job { char *s, *e, *c, *d; logger_cb cb; void *user; };

static void *run(void *arg)
{
    struct job *j = arg;
    int ret = append(j->s, j->e, j->c, j->d);
    pthread_mutex_lock(&lock);
    int registered = 0;
    for (int i = 0; i < ncallbacks; i++)
        registered |= callbacks[i] == j->cb;
    pthread_mutex_unlock(&lock);
    if (j->cb && registered)
        j->cb(ret, j->user);
    free(j->s); free(j->e); free(j->c); free(j->d); free(j);
    return NULL;
}

static char *dup(const char *s) { return s ? strdup(s) : NULL; }

void AddEventLogAsync(const char *service, const char *event, const char *category, const char *description, logger_cb cb, void *user)
{
    struct job *j = calloc(1, sizeof *j);
    j->s = dup(service); j->e = dup(event); j->c = dup(category); j->d = dup(description);
    j->cb = cb; j->user = user;
    pthread_mutex_lock(&lock);
    int known = 0;
    for (int i = 0; i < ncallbacks; i++)
        known |= callbacks[i] == cb;
    if (cb && !known && ncallbacks < 64)
        callbacks[ncallbacks++] = cb;
    pthread_mutex_unlock(&lock);
    pthread_t t;
    pthread_create(&t, NULL, run, j);
    pthread_detach(t);
}

void UnregisterClientCallback(logger_cb cb)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < ncallbacks; i++)
        if (callbacks[i] == cb)
            callbacks[i--] = callbacks[--ncallbacks];
    pthread_mutex_unlock(&lock);
}
