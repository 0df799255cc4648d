// install: /usr/lib/libcapi-appfw-app-control.so.0
/* Stand-in for the platform's app control library: a launch request (operation, app id, URI, MIME type and
   extra data) as the native handle that native services take (the app host's AppControl makes one through
   its SafeAppControlHandle). An array of extra data is kept as its values joined by newlines. */
#include "tvstub.h"

#define APP_CONTROL_ERROR_NONE 0
#define APP_CONTROL_ERROR_INVALID_PARAMETER -22
#define APP_CONTROL_ERROR_KEY_NOT_FOUND -126

struct app_control {
    char *operation, *app_id, *uri, *mime;
    int count;
    char **keys, **values;
};

int app_control_create(struct app_control **handle)
{
    if (!handle)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    *handle = calloc(1, sizeof **handle);
    return APP_CONTROL_ERROR_NONE;
}

int app_control_destroy(struct app_control *h)
{
    if (!h)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    for (int i = 0; i < h->count; i++) {
        free(h->keys[i]);
        free(h->values[i]);
    }
    free(h->keys);
    free(h->values);
    free(h->operation);
    free(h->app_id);
    free(h->uri);
    free(h->mime);
    free(h);
    return APP_CONTROL_ERROR_NONE;
}

static int set(struct app_control *h, char **field, const char *value)
{
    if (!h)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    free(*field);
    *field = value ? strdup(value) : NULL;
    return APP_CONTROL_ERROR_NONE;
}

int app_control_set_operation(struct app_control *h, const char *operation) { return set(h, h ? &h->operation : NULL, operation); }
int app_control_set_app_id(struct app_control *h, const char *app_id) { return set(h, h ? &h->app_id : NULL, app_id); }
int app_control_set_uri(struct app_control *h, const char *uri) { return set(h, h ? &h->uri : NULL, uri); }
int app_control_set_mime(struct app_control *h, const char *mime) { return set(h, h ? &h->mime : NULL, mime); }

static int get(struct app_control *h, const char *field, char **value)
{
    if (!h || !value)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    *value = field ? strdup(field) : NULL;
    return APP_CONTROL_ERROR_NONE;
}

int app_control_get_app_id(struct app_control *h, char **app_id) { return get(h, h ? h->app_id : NULL, app_id); }

int app_control_add_extra_data(struct app_control *h, const char *key, const char *value)
{
    if (!h || !key || !*key || !value)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    for (int i = 0; i < h->count; i++)
        if (strcmp(h->keys[i], key) == 0)
            return set(h, &h->values[i], value);
    h->keys = realloc(h->keys, (h->count + 1) * sizeof *h->keys);
    h->values = realloc(h->values, (h->count + 1) * sizeof *h->values);
    h->keys[h->count] = strdup(key);
    h->values[h->count++] = strdup(value);
    return APP_CONTROL_ERROR_NONE;
}

int app_control_add_extra_data_array(struct app_control *h, const char *key, const char **values, int length)
{
    size_t size = 1;
    if (!values || length < 0)
        return APP_CONTROL_ERROR_INVALID_PARAMETER;
    for (int i = 0; i < length; i++)
        size += strlen(values[i]) + 1;
    char *joined = calloc(1, size);
    for (int i = 0; i < length; i++) {
        if (i)
            strcat(joined, "\n");
        strcat(joined, values[i]);
    }
    int ret = app_control_add_extra_data(h, key, joined);
    free(joined);
    return ret;
}
