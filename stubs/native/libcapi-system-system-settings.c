// install: /usr/lib/libcapi-system-system-settings.so.0
/* Stand-in for the system-settings library: the TV's system settings, kept in
   <TvRoot>/device/system-settings/settings, one "name=value" a line. A key comes by number
   (SystemSettingsKey) and is stored under its name; a key the file does not hold has no value. A key that
   is a vconf key on the TV (the PIN) is that key of the vconf stand-in. */
#include "tvstub.h"
#include <dlfcn.h>
#include <unistd.h>
#include <pthread.h>

#define SYSTEM_SETTINGS_ERROR_NONE 0
#define SYSTEM_SETTINGS_ERROR_IO_ERROR -5
#define SYSTEM_SETTINGS_ERROR_OUT_OF_MEMORY -12
#define SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER -22


/* The keys that callers use, by their numbers. */
static const char *const key_names[] = {
    [1] = "ProductOfCountry", [2] = "LocaleCountry", [3] = "WizardMode", [4] = "UttEnable",
    [5] = "DB_MENU_SYSTEM_ACCESSIBILITY_HIGH_CONTRAST", [6] = "PinForScreenMirroring",
    [7] = "System_DefaultDisclaimerAgree", [8] = "NotificationCount", [9] = "Reset",
    [10] = "ResetTriggered", [11] = "FactoryResetUnderProcessing", [12] = "MessagingPushConnected",
    [13] = "NotificationServiceClientId",
};

/* The keys that are vconf keys on the TV: their one value is the vconf stand-in's (libvconf). */
static const char *const vconf_keys[] = {
    [6] = "db/menu/system/change_pin",
};

static const char *vconf_key(int key)
{
    return key > 0 && key < (int)(sizeof vconf_keys / sizeof vconf_keys[0]) ? vconf_keys[key] : NULL;
}

static void *vconf_fn(const char *name)
{
    static void *lib;
    if (!lib)
        lib = dlopen("libvconf.so.0", RTLD_NOW | RTLD_GLOBAL);
    return lib ? dlsym(lib, name) : NULL;
}

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static const char *key_name(int key)
{
    return key > 0 && key < (int)(sizeof key_names / sizeof key_names[0]) ? key_names[key] : NULL;
}

#define SETTINGS "device/system-settings/settings"

/* The key's value, in buf. */
static int get(int key, char *buf, size_t size)
{
    char path[4096];
    const char *name = key_name(key);
    if (!name)
        return SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    if (vconf_key(key)) {
        char *(*get_str)(const char *) = vconf_fn("vconf_get_str");
        char *value = get_str ? get_str(vconf_key(key)) : NULL;
        if (value)
            snprintf(buf, size, "%s", value);
        free(value);
        return value ? SYSTEM_SETTINGS_ERROR_NONE : SYSTEM_SETTINGS_ERROR_IO_ERROR;
    }
    pthread_mutex_lock(&lock);
    char *value = tv_conf_get(SETTINGS, name);
    pthread_mutex_unlock(&lock);
    if (!value)
        return access(tv_path(path, sizeof path, SETTINGS), R_OK) == 0 ? SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER : SYSTEM_SETTINGS_ERROR_IO_ERROR;
    snprintf(buf, size, "%s", value);
    free(value);
    return SYSTEM_SETTINGS_ERROR_NONE;
}

static int set(int key, const char *value)
{
    const char *name = key_name(key);
    if (!name || !value || strchr(value, '\n'))
        return SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    if (vconf_key(key)) {
        int (*set_str)(const char *, const char *) = vconf_fn("vconf_set_str");
        return set_str && set_str(vconf_key(key), value) == 0 ? SYSTEM_SETTINGS_ERROR_NONE : SYSTEM_SETTINGS_ERROR_IO_ERROR;
    }
    pthread_mutex_lock(&lock);
    int ret = tv_conf_set(SETTINGS, name, value) == 0 ? SYSTEM_SETTINGS_ERROR_NONE : SYSTEM_SETTINGS_ERROR_IO_ERROR;
    pthread_mutex_unlock(&lock);
    return ret;
}

int system_settings_get_value_int(int key, int *value)
{
    char buf[512], *end;
    int ret = value ? get(key, buf, sizeof buf) : SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    if (ret != SYSTEM_SETTINGS_ERROR_NONE)
        return ret;
    long n = strtol(buf, &end, 10);
    if (end == buf || *end)
        return SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    *value = (int)n;
    return SYSTEM_SETTINGS_ERROR_NONE;
}

int system_settings_get_value_bool(int key, int *value)
{
    int n;
    int ret = value ? system_settings_get_value_int(key, &n) : SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    if (ret == SYSTEM_SETTINGS_ERROR_NONE)
        *value = n != 0;
    return ret;
}

/* The string value, on the C heap (the caller frees it). */
int system_settings_get_value_string(int key, char **value)
{
    char buf[512];
    int ret = value ? get(key, buf, sizeof buf) : SYSTEM_SETTINGS_ERROR_INVALID_PARAMETER;
    if (ret != SYSTEM_SETTINGS_ERROR_NONE)
        return ret;
    *value = strdup(buf);
    return *value ? SYSTEM_SETTINGS_ERROR_NONE : SYSTEM_SETTINGS_ERROR_OUT_OF_MEMORY;
}

int system_settings_set_value_int(int key, int value)
{
    char buf[32];
    snprintf(buf, sizeof buf, "%d", value);
    return set(key, buf);
}

int system_settings_set_value_string(int key, const char *value)
{
    return set(key, value);
}
