// install: /usr/lib/libaul-extension.so.0.1.0
/* Stand-in for the TV's app framework extension (aul): an application is installed when a package of the
   apps folder (<TvRoot>/apps/<package id>/tizen-manifest.xml) declares its app id; the UI type that each
   app sets for itself is kept in <TvRoot>/device/aul/ui_type, one "app id<TAB>type" line each, and told to
   the listeners of this process. */
#include "tvstub.h"
#include <dirent.h>
#include <pthread.h>

#define AUL_R_OK 0
#define AUL_R_ERROR -1
#define AUL_R_EINVAL -3

typedef void (*ui_type_changed_cb)(const char *appid, int type, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static ui_type_changed_cb listeners[16];
static void *listener_data[16];

/* Does the manifest text declare the app id? */
static int declares(const char *manifest, const char *appid)
{
    char want[1100];
    snprintf(want, sizeof want, "appid=\"%s\"", appid);
    return strstr(manifest, want) != NULL;
}

/* The first app id that the manifest of the package declares, in buf. */
static int first_appid(const char *pkgid, char *buf, size_t size)
{
    char rel[1024], path[4096];
    snprintf(rel, sizeof rel, "apps/%s/tizen-manifest.xml", pkgid);
    char *manifest = tv_read_file(tv_path(path, sizeof path, rel), NULL);
    if (!manifest)
        return -1;
    const char *p = strstr(manifest, "appid=\"");
    int ret = -1;
    if (p) {
        p += strlen("appid=\"");
        const char *end = strchr(p, '"');
        if (end && (size_t)(end - p) < size) {
            memcpy(buf, p, end - p);
            buf[end - p] = 0;
            ret = 0;
        }
    }
    free(manifest);
    return ret;
}

/* The app id of the calling process: its label is "User::Pkg::<package id>", as the launcher gave it. */
static int caller_appid(char *buf, size_t size)
{
    const char *prefix = "User::Pkg::";
    char *label = tv_read_file("/proc/self/attr/current", NULL);
    if (!label)
        return -1;
    label[strcspn(label, "\n")] = 0;
    int ret = strncmp(label, prefix, strlen(prefix)) == 0 ? first_appid(label + strlen(prefix), buf, size) : -1;
    free(label);
    return ret;
}

/* is_installed is a 4-byte BOOL, as the managed side marshals it. */
int aul_extension_application_is_installed(const char *appid, int *is_installed)
{
    char apps[4096];
    if (!appid || !is_installed)
        return AUL_R_EINVAL;
    *is_installed = 0;
    DIR *d = opendir(tv_path(apps, sizeof apps, "apps"));
    if (!d)
        return AUL_R_OK;
    struct dirent *e;
    while (!*is_installed && (e = readdir(d))) {
        char path[8192];
        if (e->d_name[0] == '.')
            continue;
        snprintf(path, sizeof path, "%s/%s/tizen-manifest.xml", apps, e->d_name);
        char *manifest = tv_read_file(path, NULL);
        if (manifest) {
            *is_installed = declares(manifest, appid);
            free(manifest);
        }
    }
    closedir(d);
    return AUL_R_OK;
}

int app_context_extension_set_ui_type(int type)
{
    char appid[1024], path[4096];
    if (type < 0)
        return AUL_R_EINVAL;
    if (caller_appid(appid, sizeof appid) != 0)
        return AUL_R_ERROR;
    tv_path(path, sizeof path, "device/aul/ui_type");
    tv_mkdirs(path);
    pthread_mutex_lock(&lock);
    /* The other apps' lines stay; this app's line is written anew. */
    char *old = tv_read_file(path, NULL);
    FILE *f = fopen(path, "w");
    if (!f) {
        pthread_mutex_unlock(&lock);
        free(old);
        return AUL_R_ERROR;
    }
    size_t n = strlen(appid);
    for (char *line = old ? strtok(old, "\n") : NULL; line; line = strtok(NULL, "\n"))
        if (!(strncmp(line, appid, n) == 0 && line[n] == '\t'))
            fprintf(f, "%s\n", line);
    fprintf(f, "%s\t%d\n", appid, type);
    fclose(f);
    free(old);
    ui_type_changed_cb cbs[16];
    void *data[16];
    memcpy(cbs, listeners, sizeof cbs);
    memcpy(data, listener_data, sizeof data);
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < 16; i++)
        if (cbs[i])
            cbs[i](appid, type, data[i]);
    return AUL_R_OK;
}

int app_context_extension_get_ui_type_by_appid(const char *appid)
{
    char path[4096];
    if (!appid)
        return -1;
    pthread_mutex_lock(&lock);
    char *all = tv_read_file(tv_path(path, sizeof path, "device/aul/ui_type"), NULL);
    pthread_mutex_unlock(&lock);
    int type = -1;
    size_t n = strlen(appid);
    for (char *line = all ? strtok(all, "\n") : NULL; line; line = strtok(NULL, "\n"))
        if (strncmp(line, appid, n) == 0 && line[n] == '\t')
            type = atoi(line + n + 1);
    free(all);
    return type;
}

int app_context_extension_register_ui_type_changed_cb(ui_type_changed_cb cb, void *user_data)
{
    if (!cb)
        return AUL_R_EINVAL;
    pthread_mutex_lock(&lock);
    int ret = AUL_R_ERROR;
    for (int i = 0; i < 16 && ret != AUL_R_OK; i++)
        if (!listeners[i]) {
            listeners[i] = cb;
            listener_data[i] = user_data;
            ret = AUL_R_OK;
        }
    pthread_mutex_unlock(&lock);
    return ret;
}

int app_context_extension_unregister_ui_type_changed_cb(ui_type_changed_cb cb)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < 16; i++)
        if (listeners[i] == cb)
            listeners[i] = NULL;
    pthread_mutex_unlock(&lock);
    return AUL_R_OK;
}
