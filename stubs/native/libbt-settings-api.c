// install: /usr/lib/libbt-settings-api.so
/* Stand-in for the TV's Bluetooth settings client: the connected Bluetooth audio devices are kept in
   <TvRoot>/device/bluetooth/speakers (see the file's first lines). Setting a device's info records
   it (audio type 0, "disconnected", removes it) and reports it to the registered callback, from a
   thread of the service as the TV's signal would come. The list handed out is a GSList in glib's
   layout, which the caller walks with glib. */
#include "tvstub.h"
#include <pthread.h>

#define BT_ERROR_NONE 0
#define BT_ERROR_INVALID_PARAMETER -22
#define BT_ERROR_OPERATION_FAILED -29

#pragma pack(push, 1)
typedef struct { char *address; char *name; char *icon_type; int speaker_type; } bt_spk_info_t;
typedef struct { char *vsid; bt_spk_info_t info; } bt_speaker_t;
#pragma pack(pop)

typedef struct slist { void *data; struct slist *next; } slist;
typedef void (*speaker_changed_cb)(bt_speaker_t *speaker, void *user_data);

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static speaker_changed_cb changed_cb;
static void *changed_user_data;

static const char *speakers_file(char *buf, size_t size)
{
    return tv_path(buf, size, "device/bluetooth/speakers");
}

static bt_speaker_t *speaker_new(const char *vsid, const char *address, const char *name, const char *icon, int type)
{
    bt_speaker_t *s = calloc(1, sizeof *s);
    s->vsid = strdup(vsid);
    s->info.address = strdup(address);
    s->info.name = strdup(name);
    s->info.icon_type = strdup(icon);
    s->info.speaker_type = type;
    return s;
}

static void speaker_free(bt_speaker_t *s)
{
    free(s->vsid);
    free(s->info.address);
    free(s->info.name);
    free(s->info.icon_type);
    free(s);
}

/* The speakers of the file, in its order, as a list; *comments gets the file's comment lines. */
static slist *load(char **comments)
{
    char path[4096], *save = NULL;
    slist *head = NULL, **tail = &head;
    char *text = tv_read_file(speakers_file(path, sizeof path), NULL);
    if (comments)
        *comments = calloc(1, text ? strlen(text) + 1 : 1);
    if (!text)
        return NULL;
    for (char *line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        char *f[5] = { 0 }, *p = line;
        if (line[0] == '#') {
            if (comments)
                strcat(strcat(*comments, line), "\n");
            continue;
        }
        for (int i = 0; i < 5 && p; i++) {
            f[i] = p;
            if ((p = strchr(p, '\t')))
                *p++ = 0;
        }
        if (!f[4])
            continue;
        *tail = calloc(1, sizeof **tail);
        (*tail)->data = speaker_new(f[0], f[1], f[2], f[3], atoi(f[4]));
        tail = &(*tail)->next;
    }
    free(text);
    return head;
}

static void list_free(slist *l)
{
    while (l) {
        slist *next = l->next;
        speaker_free(l->data);
        free(l);
        l = next;
    }
}

int bt_settings_get_connected_bt_speaker_infos(slist **speakers)
{
    if (!speakers)
        return BT_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    *speakers = load(NULL);
    pthread_mutex_unlock(&lock);
    return BT_ERROR_NONE;
}

int bt_settings_free_connected_bt_spaekr_infos(slist **speakers)
{
    if (!speakers)
        return BT_ERROR_INVALID_PARAMETER;
    list_free(*speakers);
    *speakers = NULL;
    return BT_ERROR_NONE;
}

/* The value of "key" in a flat JSON object, malloc'ed: a string unescaped, else the value's text.
   NULL when the key is absent. */
static char *json_value(const char *json, const char *key)
{
    char want[128];
    snprintf(want, sizeof want, "\"%s\"", key);
    const char *p = strstr(json, want);
    if (!p)
        return NULL;
    p += strlen(want);
    while (*p == ' ' || *p == '\t' || *p == '\n' || *p == '\r' || *p == ':')
        p++;
    char *out = calloc(1, strlen(p) + 1), *o = out;
    if (*p != '"') {
        while (*p && *p != ',' && *p != '}' && *p != '\n' && *p != '\r' && *p != ' ')
            *o++ = *p++;
        return out;
    }
    for (p++; *p && *p != '"'; p++) {
        if (*p == '\\' && p[1]) {
            p++;
            *o++ = *p == 'n' ? '\n' : *p == 't' ? '\t' : *p;
        } else {
            *o++ = *p;
        }
    }
    return out;
}

static void *report(void *arg)
{
    bt_speaker_t *s = arg;
    pthread_mutex_lock(&lock);
    speaker_changed_cb cb = changed_cb;
    void *user_data = changed_user_data;
    pthread_mutex_unlock(&lock);
    if (cb)
        cb(s, user_data);
    speaker_free(s);
    return NULL;
}

int bt_settings_set_connected_bt_speaker_info_with_serialization(const char *data)
{
    char path[4096], tmp[4200], *comments = NULL;
    if (!data)
        return BT_ERROR_INVALID_PARAMETER;
    char *vsid = json_value(data, "vsid"), *address = json_value(data, "address"), *name = json_value(data, "name");
    char *icon = json_value(data, "iconType"), *type = json_value(data, "audioType");
    int ret = BT_ERROR_INVALID_PARAMETER;
    if (vsid && address && name && icon && type) {
        pthread_mutex_lock(&lock);
        slist *list = load(&comments), *l;
        speakers_file(path, sizeof path);
        snprintf(tmp, sizeof tmp, "%s.tmp", path);
        tv_mkdirs(path);
        FILE *out = fopen(tmp, "w");
        if (out) {
            fputs(comments, out);
            for (l = list; l; l = l->next) {
                bt_speaker_t *s = l->data;
                if (strcmp(s->info.address, address) != 0)
                    fprintf(out, "%s\t%s\t%s\t%s\t%d\n", s->vsid, s->info.address, s->info.name, s->info.icon_type, s->info.speaker_type);
            }
            if (atoi(type) != 0)
                fprintf(out, "%s\t%s\t%s\t%s\t%d\n", vsid, address, name, icon, atoi(type));
            ret = fclose(out) == 0 && rename(tmp, path) == 0 ? BT_ERROR_NONE : BT_ERROR_OPERATION_FAILED;
        } else {
            ret = BT_ERROR_OPERATION_FAILED;
        }
        list_free(list);
        free(comments);
        pthread_mutex_unlock(&lock);
    }
    if (ret == BT_ERROR_NONE) {
        pthread_t th;
        bt_speaker_t *changed = speaker_new(vsid, address, name, icon, atoi(type));
        if (pthread_create(&th, NULL, report, changed) == 0)
            pthread_detach(th);
        else
            speaker_free(changed);
    }
    free(vsid); free(address); free(name); free(icon); free(type);
    return ret;
}

int bt_settings_register_bt_spaeker_info_changed_cb(speaker_changed_cb cb, void *user_data)
{
    if (!cb)
        return BT_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&lock);
    changed_cb = cb;
    changed_user_data = user_data;
    pthread_mutex_unlock(&lock);
    return BT_ERROR_NONE;
}

int bt_settings_unregister_bt_spaeker_info_changed_cb(void)
{
    pthread_mutex_lock(&lock);
    changed_cb = NULL;
    changed_user_data = NULL;
    pthread_mutex_unlock(&lock);
    return BT_ERROR_NONE;
}
