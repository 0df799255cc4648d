// install: /usr/lib/libcoreapp-api.so
/* Stand-in for the TV's core app service client: the audio and subtitle tracks of the current
   service, read from <TvRoot>/device/coreapp/service (see the file's first lines). */
#include "tvstub.h"

#define MAX_TRACKS 64

struct track { char language[8]; char attr[32]; };

static const char *encodings[] = { "MPEG", "AC3", "AAV", "HEAAV" };
static const char *modes[] = { "Normal", "HardOfHearing" };

/* The tracks of that kind ("audio" or "subtitle"), in the file's order; returns their count, or -1
   when the service's data cannot be read. */
static int tracks(const char *kind, struct track *out)
{
    char path[4096], *save = NULL;
    char *text = tv_read_file(tv_path(path, sizeof path, "device/coreapp/service"), NULL);
    if (!text)
        return -1;
    int n = 0;
    for (char *line = strtok_r(text, "\n", &save); line && n < MAX_TRACKS; line = strtok_r(NULL, "\n", &save)) {
        char k[16], lang[8], attr[32];
        if (line[0] == '#' || sscanf(line, "%15s %7s %31s", k, lang, attr) != 3 || strcmp(k, kind) != 0)
            continue;
        snprintf(out[n].language, sizeof out[n].language, "%s", lang);
        snprintf(out[n].attr, sizeof out[n].attr, "%s", attr);
        n++;
    }
    free(text);
    return n;
}

static int language_code(const char *kind, int index)
{
    struct track t[MAX_TRACKS];
    int n = tracks(kind, t);
    if (index < 0 || index >= n || strlen(t[index].language) != 3)
        return -1;
    const unsigned char *l = (const unsigned char *)t[index].language;
    return l[0] << 16 | l[1] << 8 | l[2];
}

/* The index of the track's attribute among names, or -1. */
static int attribute(const char *kind, int index, const char **names, int count)
{
    struct track t[MAX_TRACKS];
    int n = tracks(kind, t);
    if (index < 0 || index >= n)
        return -1;
    for (int i = 0; i < count; i++)
        if (strcmp(t[index].attr, names[i]) == 0)
            return i;
    return -1;
}

int get_size_of_subtitle_list(void)
{
    struct track t[MAX_TRACKS];
    return tracks("subtitle", t);
}

int get_size_of_audio_list(void)
{
    struct track t[MAX_TRACKS];
    return tracks("audio", t);
}

int get_subtitle_language_code_for_index(int index)
{
    return language_code("subtitle", index);
}

int get_audio_language_code_for_index(int index)
{
    return language_code("audio", index);
}

int get_audio_encoding_for_index(int index)
{
    return attribute("audio", index, encodings, 4);
}

int get_subtitle_mode_for_index(int index)
{
    return attribute("subtitle", index, modes, 2);
}
