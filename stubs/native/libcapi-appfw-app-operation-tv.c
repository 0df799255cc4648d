// install: /usr/lib/libcapi-appfw-app-operation-tv.so.0
/* Stand-in for the TV's app operation service: an operation is served by the applications whose manifest
   in the apps folder (<TvRoot>/apps/<package id>/tizen-manifest.xml) declares it, as
   <app-control><operation name="..."/></app-control> inside the application's element. The default app
   of an operation is the first such application, packages taken in the order of their ids. */
#include "tvstub.h"
#include <dirent.h>

#define APP_OPERATION_ERROR_NONE 0
#define APP_OPERATION_ERROR_INVALID_PARAMETER -22
#define APP_OPERATION_ERROR_NO_SUCH_APP -2

/* The id of the first application that declares the operation (free it), or NULL. */
static char *find_app(const char *operation)
{
    char apps[4096], want[2048];
    struct dirent **list;
    int n = scandir(tv_path(apps, sizeof apps, "apps"), &list, NULL, alphasort);
    char *found = NULL;
    snprintf(want, sizeof want, "<operation name=\"%s\"", operation);
    for (int i = 0; i < n; i++) {
        char path[8192];
        snprintf(path, sizeof path, "%s/%s/tizen-manifest.xml", apps, list[i]->d_name);
        char *manifest = list[i]->d_name[0] != '.' && !found ? tv_read_file(path, NULL) : NULL;
        const char *op = manifest ? strstr(manifest, want) : NULL;
        if (op) {
            /* The application's element is the last one opened before the operation. */
            const char *app = NULL;
            for (const char *p = manifest; (p = strstr(p, "appid=\"")) && p < op; p++)
                app = p + strlen("appid=\"");
            const char *end = app ? strchr(app, '"') : NULL;
            if (end)
                found = strndup(app, end - app);
        }
        free(manifest);
        free(list[i]);
    }
    if (n >= 0)
        free(list);
    return found;
}

int app_operation_get_default_app(const char *operation, char **appid)
{
    if (!operation || !appid)
        return APP_OPERATION_ERROR_INVALID_PARAMETER;
    *appid = find_app(operation);
    return *appid ? APP_OPERATION_ERROR_NONE : APP_OPERATION_ERROR_NO_SUCH_APP;
}

/* 1 when an installed application serves the operation. */
int app_operation_is_valid_operation(const char *operation)
{
    if (!operation)
        return 0;
    char *appid = find_app(operation);
    free(appid);
    return appid != NULL;
}
