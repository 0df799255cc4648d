// install: /usr/lib/liblwipc.so
/* Stand-in for the TV's lightweight inter-process events. An event is named by a path, and it is
   signalled when a file is at that path, or when it is one of the events that the TV's own services
   signal once they are up, listed in <TvRoot>/device/lwipc/signalled (one path a line). */
#include "tvstub.h"
#include <time.h>
#include <unistd.h>

#define LWIPC_OK 0
#define LWIPC_TIMEOUT 258
#define LWIPC_INVALID_PARAMETER -22

static int signalled(const char *path)
{
    char list[4096], line[1024];
    if (access(path, F_OK) == 0)
        return 1;
    FILE *f = fopen(tv_path(list, sizeof list, "device/lwipc/signalled"), "r");
    int found = 0;
    while (f && !found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        found = line[0] != '#' && !strcmp(line, path);
    }
    if (f)
        fclose(f);
    return found;
}

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

int lwipc_wait_event(const char *path, unsigned int timeout_ms)
{
    if (!path || !*path)
        return LWIPC_INVALID_PARAMETER;
    long long end = now_ms() + timeout_ms;
    for (;;) {
        if (signalled(path))
            return LWIPC_OK;
        if (now_ms() >= end)
            return LWIPC_TIMEOUT;
        usleep(50 * 1000);
    }
}
