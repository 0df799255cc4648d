/* Shared by the stand-ins of the TV service daemon (libtvs-api-lite, libtvs-api) and of the
   context-aware service (libcontextaware): the TV's services (channels) and the state it is in.
   Settings: <TvRoot>/device/tv/tvservice.conf (see its first lines). State: <TvRoot>/device/tv/state,
   one "key=value" a line (service = the current service, picture_size.<source> = a saved picture
   size, audio.<service> = the audio track a service plays). The inputs and the current source are
   the source service's: device/source/sources and device/source/current (libsource-api). */
#ifndef TVSERVICE_H
#define TVSERVICE_H
#include "tvstub.h"
#include <unistd.h>

#define TV_MAX_SERVICES 256
#define TV_MAX_SOURCES 64
#define TV_MAX_AUDIO 64
#define TV_MAX_SUBTITLES 64

typedef struct {
    unsigned long long id;
    int type, antenna, major, minor, caption;
    char name[128];
} tv_service;

typedef struct {
    int source, nsizes, sizes[16];
} tv_sizes;

/* An audio track of a service: its language (the ISO 639-2 letters in one number, first letter
   highest) and its encoding (an AudioEncodeType number). */
typedef struct {
    unsigned long long service;
    int language, encode;
} tv_audio;

/* A subtitle track of a service: its language (as an audio track's) and its mode (0 normal, 1 for the
   hard of hearing). */
typedef struct {
    unsigned long long service;
    int language, mode;
} tv_subtitle;

typedef struct {
    tv_service svc[TV_MAX_SERVICES];
    int nsvc;
    tv_sizes sizes[TV_MAX_SOURCES];
    int nsizes;
    int antenna, service_mode;
    unsigned long long current_service;
    int picture_size, reference_count;
    tv_audio audio[TV_MAX_AUDIO];
    int naudio;
    tv_subtitle subtitle[TV_MAX_SUBTITLES];
    int nsubtitle;
} tv_settings;

/* Reads the settings into s (zeroed first); 0, or -1 when the file is missing. */
static inline int tv_settings_load(tv_settings *s)
{
    char path[4096];
    memset(s, 0, sizeof *s);
    char *text = tv_read_file(tv_path(path, sizeof path, "device/tv/tvservice.conf"), NULL);
    if (!text)
        return -1;
    for (char *save = NULL, *line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save)) {
        int n = 0;
        if (line[0] == '#')
            continue;
        if (!strncmp(line, "service ", 8) && s->nsvc < TV_MAX_SERVICES) {
            tv_service *v = &s->svc[s->nsvc];
            if (sscanf(line + 8, "%llu %d %d %d %d %d %n", &v->id, &v->type, &v->antenna, &v->major, &v->minor, &v->caption, &n) >= 6 && n) {
                snprintf(v->name, sizeof v->name, "%s", line + 8 + n);
                s->nsvc++;
            }
        } else if (!strncmp(line, "picture_sizes ", 14) && s->nsizes < TV_MAX_SOURCES) {
            tv_sizes *z = &s->sizes[s->nsizes];
            char *p = line + 14;
            if (sscanf(p, "%d%n", &z->source, &n) != 1)
                continue;
            for (p += n; z->nsizes < 16 && sscanf(p, "%d%n", &z->sizes[z->nsizes], &n) == 1; p += n)
                z->nsizes++;
            s->nsizes++;
        } else if (!strncmp(line, "tv_mode ", 8)) {
            sscanf(line + 8, "%d %d", &s->antenna, &s->service_mode);
        } else if (!strncmp(line, "current_service ", 16)) {
            s->current_service = strtoull(line + 16, NULL, 10);
        } else if (!strncmp(line, "reference_count ", 16)) {
            s->reference_count = atoi(line + 16);
        } else if (!strncmp(line, "picture_size ", 13)) {
            s->picture_size = atoi(line + 13);
        } else if (!strncmp(line, "audio ", 6) && s->naudio < TV_MAX_AUDIO) {
            tv_audio *a = &s->audio[s->naudio];
            char lang[4];
            if (sscanf(line + 6, "%llu %3s %d", &a->service, lang, &a->encode) == 3 && strlen(lang) == 3) {
                a->language = (lang[0] << 16) | (lang[1] << 8) | lang[2];
                s->naudio++;
            }
        } else if (!strncmp(line, "subtitle ", 9) && s->nsubtitle < TV_MAX_SUBTITLES) {
            tv_subtitle *t = &s->subtitle[s->nsubtitle];
            char lang[4];
            if (sscanf(line + 9, "%llu %3s %d", &t->service, lang, &t->mode) == 3 && strlen(lang) == 3) {
                t->language = (lang[0] << 16) | (lang[1] << 8) | lang[2];
                s->nsubtitle++;
            }
        }
    }
    free(text);
    return 0;
}

static inline const tv_service *tv_service_find(const tv_settings *s, unsigned long long id)
{
    for (int i = 0; i < s->nsvc; i++)
        if (s->svc[i].id == id)
            return &s->svc[i];
    return NULL;
}

/* The value of key in the state file, or fallback when it holds none. */
static inline long long tv_state_get(const char *key, long long fallback)
{
    char path[4096];
    size_t klen = strlen(key);
    char *text = tv_read_file(tv_path(path, sizeof path, "device/tv/state"), NULL);
    long long value = fallback;
    if (!text)
        return fallback;
    for (char *save = NULL, *line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save))
        if (!strncmp(line, key, klen) && line[klen] == '=')
            value = strtoll(line + klen + 1, NULL, 10);
    free(text);
    return value;
}

/* Sets key in the state file (written whole, then renamed over the old one); 0 or -1. */
static inline int tv_state_set(const char *key, long long value)
{
    char path[4096], tmp[4200];
    size_t klen = strlen(key);
    tv_path(path, sizeof path, "device/tv/state");
    tv_mkdirs(path);
    char *text = tv_read_file(path, NULL);
    snprintf(tmp, sizeof tmp, "%s.%d", path, (int)getpid());
    FILE *f = fopen(tmp, "w");
    if (!f) {
        free(text);
        return -1;
    }
    if (text) {
        for (char *save = NULL, *line = strtok_r(text, "\n", &save); line; line = strtok_r(NULL, "\n", &save))
            if (strncmp(line, key, klen) || line[klen] != '=')
                fprintf(f, "%s\n", line);
        free(text);
    }
    fprintf(f, "%s=%lld\n", key, value);
    if (fclose(f) != 0)
        return -1;
    return rename(tmp, path) == 0 ? 0 : -1;
}

/* The current source (a Source number), or -1 when there is none. */
static inline int tv_current_source(void)
{
    char path[4096];
    char *text = tv_read_file(tv_path(path, sizeof path, "device/source/current"), NULL);
    int source = text && *text ? atoi(text) : -1;
    free(text);
    return source;
}
#endif
