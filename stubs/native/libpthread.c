// install: /usr/lib/libpthread.so.0
/* The TV keeps its thread library at /usr/lib/libpthread.so.0, where CoBA's FSThread (059) finds the
   two calls that name its threads. This machine's threads are its own (glibc, elsewhere): each call
   goes on to the machine's function of the same name. */
#define _GNU_SOURCE
#include "tvstub.h"
#include <dlfcn.h>
#include <pthread.h>

pthread_t pthread_self(void)
{
    static pthread_t (*real)(void);
    if (!real)
        real = (pthread_t (*)(void))dlsym(RTLD_NEXT, "pthread_self");
    return real();
}

int pthread_setname_np(pthread_t thread, const char *name)
{
    static int (*real)(pthread_t, const char *);
    if (!real)
        real = (int (*)(pthread_t, const char *))dlsym(RTLD_NEXT, "pthread_setname_np");
    return real(thread, name);
}
