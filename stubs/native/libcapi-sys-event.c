// install: /usr/lib/libcapi-sys-event.so
/* Stand-in for the system-event library: whether a message bus (D-Bus) is up. A bus is up when its
   socket is there: the unix:path= of DBUS_SYSTEM_BUS_ADDRESS (system bus, default
   /run/dbus/system_bus_socket) or of DBUS_SESSION_BUS_ADDRESS (session bus). */
#include "tvstub.h"
#include <time.h>
#include <unistd.h>

#define BUS_SYSTEM 0
#define BUS_SESSION 1

static int bus_up(int bus)
{
    const char *address = getenv(bus == BUS_SYSTEM ? "DBUS_SYSTEM_BUS_ADDRESS" : "DBUS_SESSION_BUS_ADDRESS");
    if (!address || !*address)
        address = bus == BUS_SYSTEM ? "unix:path=/run/dbus/system_bus_socket" : NULL;
    if (!address)
        return 0;
    const char *path = strstr(address, "unix:path=");
    if (!path)
        return 0;
    char socket[1024];
    path += strlen("unix:path=");
    snprintf(socket, sizeof socket, "%.*s", (int)strcspn(path, ",;"), path);
    return access(socket, F_OK) == 0;
}

/* 1 once the bus is up, 0 if it is not up within timeout ms. */
int sys_event_wait_for_dbus_ready(int bus, unsigned int timeout)
{
    struct timespec start, t;
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        if (bus_up(bus))
            return 1;
        clock_gettime(CLOCK_MONOTONIC, &t);
        if ((t.tv_sec - start.tv_sec) * 1000LL + (t.tv_nsec - start.tv_nsec) / 1000000 >= timeout)
            return 0;
        usleep(100 * 1000);
    }
}
