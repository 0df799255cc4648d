// install: /usr/lib/libvirtual-key.so
/* Stand-in for the TV's virtual input devices, which send keys into the system as the remote control
   does. There is no input system here: each key sent is logged, to standard error and as a line
   "<device> <key code> <action>" (action 0 press, 1 release, 2 click) in
   <TvRoot>/device/input/virtual-keys.log. */
#include "tvstub.h"
#include <pthread.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

void *virtual_key_create(const char *name)
{
    return name && *name ? strdup(name) : NULL;
}

int virtual_key_send(void *device, int key_code, int action)
{
    char path[4096];
    if (!device || action < 0 || action > 2)
        return -22;
    pthread_mutex_lock(&lock);
    tv_path(path, sizeof path, "device/input/virtual-keys.log");
    tv_mkdirs(path);
    FILE *f = fopen(path, "a");
    if (f) {
        fprintf(f, "%s %d %d\n", (const char *)device, key_code, action);
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
    fprintf(stderr, "I/VIRTUALKEY: %s sends key %d (action %d)\n", (const char *)device, key_code, action);
    return f ? 0 : -5;
}

void virtual_key_destroy(void *device)
{
    free(device);
}
