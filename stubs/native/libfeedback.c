// install: /usr/lib/libfeedback.so.0
/* Stand-in for the feedback library, which plays the TV's feedback sounds. It plays nothing: each
   pattern asked for is logged, to standard error and as a line "play <pattern>" (or "stop") in
   <TvRoot>/device/feedback/played.log. Playing needs feedback_initialize first. */
#include "tvstub.h"
#include <pthread.h>

#define FEEDBACK_ERROR_NONE 0
#define FEEDBACK_ERROR_INVALID_PARAMETER -22
#define FEEDBACK_ERROR_NOT_INITIALIZED -1
#define FEEDBACK_ERROR_OPERATION_FAILED -2

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int initialized;

static int record(const char *what, int pattern)
{
    char path[4096];
    pthread_mutex_lock(&lock);
    int ret = initialized ? FEEDBACK_ERROR_NONE : FEEDBACK_ERROR_NOT_INITIALIZED;
    if (ret == FEEDBACK_ERROR_NONE) {
        tv_path(path, sizeof path, "device/feedback/played.log");
        tv_mkdirs(path);
        FILE *f = fopen(path, "a");
        if (f) {
            char line[64];
            if (pattern >= 0)
                snprintf(line, sizeof line, "%s %d", what, pattern);
            else
                snprintf(line, sizeof line, "%s", what);
            fprintf(f, "%s\n", line);
            fclose(f);
            fprintf(stderr, "I/FEEDBACK: %s\n", line);
        } else {
            ret = FEEDBACK_ERROR_OPERATION_FAILED;
        }
    }
    pthread_mutex_unlock(&lock);
    return ret;
}

int feedback_initialize(void)
{
    pthread_mutex_lock(&lock);
    initialized++;
    pthread_mutex_unlock(&lock);
    return FEEDBACK_ERROR_NONE;
}

int feedback_deinitialize(void)
{
    pthread_mutex_lock(&lock);
    int ret = initialized ? FEEDBACK_ERROR_NONE : FEEDBACK_ERROR_NOT_INITIALIZED;
    if (initialized)
        initialized--;
    pthread_mutex_unlock(&lock);
    return ret;
}

int feedback_play(int pattern)
{
    if (pattern < 0)
        return FEEDBACK_ERROR_INVALID_PARAMETER;
    return record("play", pattern);
}

int feedback_stop(void)
{
    return record("stop", -1);
}
