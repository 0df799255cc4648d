// install: /usr/lib/libcontent-db-api.so.0
/* Stand-in for the TV's content database client: each package's preview metadata (JSON) is kept in
   <TvRoot>/device/contentdb/<package id>.json. The device's content tiles provider watches that
   folder and tells its subscribers of each change (stubs/Tizen/Applications/MessagePort.cs). */
#include "tvstub.h"
#include <ctype.h>

static int metadata_path(char *buf, size_t size, const char *package)
{
    char rel[1024];
    if (!package || !*package || strchr(package, '/') || strcmp(package, ".") == 0 || strcmp(package, "..") == 0)
        return 0;
    snprintf(rel, sizeof rel, "device/contentdb/%s.json", package);
    tv_path(buf, size, rel);
    return 1;
}

/* The package's metadata, to be released with finalize_json_bytes; NULL when it has none. */
char *get_preview_metadata(const char *package)
{
    char path[4096];
    if (!metadata_path(path, sizeof path, package))
        return NULL;
    return tv_read_file(path, NULL);
}

int finalize_json_bytes(char *json)
{
    if (!json)
        return 0;
    free(json);
    return 1;
}

/* Replaces the package's metadata with a JSON object or array; 1 on success. */
int set_preview_metadata(const char *json, const char *package)
{
    char path[4096], tmp[4200];
    if (!json || !metadata_path(path, sizeof path, package))
        return 0;
    const char *p = json;
    while (isspace((unsigned char)*p))
        p++;
    if (*p != '{' && *p != '[')
        return 0;
    tv_mkdirs(path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *out = fopen(tmp, "w");
    if (!out)
        return 0;
    fputs(json, out);
    if (fclose(out) != 0)
        return 0;
    return rename(tmp, path) == 0;
}
