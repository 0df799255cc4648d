// install: /usr/lib/libvdcapi.so
/* Stand-in for the TV's network daemon client (vdcapi): the network's state and settings are kept
   in <TvRoot>/device/network/settings (key=value, see the file's first lines). The online check
   reports the state on registration and each change of "online" after it, from a thread of the
   daemon; DNS, NTP and the Wi-Fi module's mode are written there. */
#include "tvstub.h"
#include <pthread.h>
#include <unistd.h>
#include <arpa/inet.h>

#define CONNECTION_ERROR_NONE 0
#define CONNECTION_ERROR_INVALID_PARAMETER -22
#define CONNECTION_ERROR_INVALID_OPERATION -38
#define NOT_ONLINE -1

typedef void (*online_cb)(int result, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static online_cb online_callback;
static void *online_user_data;
static int watching;
static int registration; /* counts the registrations, so that each new one gets the state at once */

#define SETTINGS "device/network/settings"

/* The setting's value (malloc'ed), or NULL. */
static char *get(const char *key)
{
    return tv_conf_get(SETTINGS, key);
}

/* Writes key=value in place of the setting's line (or after the others). */
static int set(const char *key, const char *value)
{
    pthread_mutex_lock(&lock);
    int ret = tv_conf_set(SETTINGS, key, value) == 0 ? CONNECTION_ERROR_NONE : CONNECTION_ERROR_INVALID_OPERATION;
    pthread_mutex_unlock(&lock);
    return ret;
}

static int online_result(void)
{
    char *online = get("online");
    int result = online && atoi(online) == 1 ? CONNECTION_ERROR_NONE : NOT_ONLINE;
    free(online);
    return result;
}

/* Reports the online state to a new registration, then each change of it, while a callback is set. */
static void *watch_online(void *unused)
{
    int last = 0, reported = 0;
    for (;;) {
        /* The check takes a moment, as it does on the network: the registration returns first. */
        usleep(100 * 1000);
        int result = online_result();
        pthread_mutex_lock(&lock);
        online_cb cb = online_callback;
        void *user_data = online_user_data;
        int current = registration;
        if (!cb)
            watching = 0;
        pthread_mutex_unlock(&lock);
        if (!cb)
            return NULL;
        if (current != reported || result != last)
            cb(result, user_data);
        last = result;
        reported = current;
    }
}

int SetIsOnlineAsyncStateChangedCallback(void *connection, online_cb cb, void *user_data)
{
    if (!connection || !cb)
        return CONNECTION_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    online_callback = cb;
    online_user_data = user_data;
    registration++;
    int start = !watching;
    watching = 1;
    pthread_mutex_unlock(&lock);
    pthread_t th;
    if (start && pthread_create(&th, NULL, watch_online, NULL) == 0)
        pthread_detach(th);
    return CONNECTION_ERROR_NONE;
}

int UnsetIsOnlineAsyncStateChangedCallback(void *connection)
{
    if (!connection)
        return CONNECTION_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    online_callback = NULL;
    online_user_data = NULL;
    pthread_mutex_unlock(&lock);
    return CONNECTION_ERROR_NONE;
}

int NetworkChangeDNS(void *connection, int address_family, const char *dns)
{
    unsigned char addr[16];
    if (!connection || !dns || (inet_pton(AF_INET, dns, addr) != 1 && inet_pton(AF_INET6, dns, addr) != 1))
        return CONNECTION_ERROR_INVALID_PARAMETER;
    return set("dns", dns);
}

int RestoreDNSServer(void *connection)
{
    if (!connection)
        return CONNECTION_ERROR_INVALID_PARAMETER;
    return set("dns", "");
}

int UtilSetNTPTimeServer(const char *address)
{
    if (!address || !*address || strpbrk(address, " \t\n="))
        return CONNECTION_ERROR_INVALID_PARAMETER;
    return set("ntp_server", address);
}

int UtilSetUseNTP(int use)
{
    return set("use_ntp", use ? "1" : "0");
}

int WifiSetModuleHigh(void)
{
    return set("wifi_module", "high");
}

int WifiSetModuleLow(void)
{
    return set("wifi_module", "low");
}

int WifiIsModuleHigh(int *is_high)
{
    if (!is_high)
        return CONNECTION_ERROR_INVALID_PARAMETER;
    char *mode = get("wifi_module");
    if (!mode)
        return CONNECTION_ERROR_INVALID_OPERATION;
    *is_high = strcmp(mode, "high") == 0;
    free(mode);
    return CONNECTION_ERROR_NONE;
}
