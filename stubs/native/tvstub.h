/* Shared by the stand-ins for the TV's native libraries: where the device's data lives, small file helpers. */
#ifndef TVSTUB_H
#define TVSTUB_H
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <errno.h>

__attribute__((used)) static const char tvstub_marker[] = "TVSTUB-STANDIN";

/* <TvRoot>/<sub>, in buf. */
static inline const char *tv_path(char *buf, size_t size, const char *sub)
{
    const char *root = getenv("TV_ROOT");
    snprintf(buf, size, "%s%s%s", root ? root : TV_ROOT, (root && root[strlen(root) - 1] != '/') ? "/" : "", sub);
    return buf;
}

/* mkdir -p of the folder that holds path. */
static inline void tv_mkdirs(const char *path)
{
    char tmp[4096];
    snprintf(tmp, sizeof tmp, "%s", path);
    for (char *p = tmp + 1; *p; p++) {
        if (*p == '/') {
            *p = 0;
            mkdir(tmp, 0755);
            *p = '/';
        }
    }
}

/* The whole file, NUL-terminated (free it), or NULL. */
static inline char *tv_read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return NULL;
    struct stat st;
    if (fstat(fileno(f), &st) != 0 || !S_ISREG(st.st_mode)) {
        /* A folder (a key that other keys are named under) holds no value. */
        fclose(f);
        return NULL;
    }
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *buf = malloc(n + 1);
    size_t got = fread(buf, 1, n, f);
    fclose(f);
    buf[got] = 0;
    if (len)
        *len = got;
    return buf;
}
#endif
