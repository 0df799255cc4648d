// install: /usr/lib/libsecurestorage-client.so
/* Stand-in for the TV's secure storage: each item is kept in a file under
   <TvRoot>/device/securestorage/<module>-<uuid1>-<uuid2>/<data name>, readable only by its owner. */
#include "tvstub.h"
#include <stdint.h>
#include <unistd.h>

#define SS_SUCCESS 0
#define SS_PARAM_ERROR -1
#define SS_FILE_OPEN_ERROR -5
#define SS_FILE_WRITE_ERROR -7

typedef struct { uint32_t major, minor; } ver_info;
typedef struct { ver_info version; uint32_t module_id; uint64_t uuid1, uuid2; } ss_credential;

int ss_init_credential(ss_credential *c, uint32_t module_id, uint64_t a, uint64_t b, uint32_t major, uint32_t minor)
{
    if (!c)
        return SS_PARAM_ERROR;
    c->version.major = major;
    c->version.minor = minor;
    c->module_id = module_id;
    c->uuid1 = a;
    c->uuid2 = b;
    return SS_SUCCESS;
}

static int item_path(char *buf, size_t size, const char *name, const ss_credential *c)
{
    char rel[1024];
    if (!name || !*name || strchr(name, '/') || !c)
        return SS_PARAM_ERROR;
    snprintf(rel, sizeof rel, "device/securestorage/%u-%llx-%llx/%s", c->module_id,
             (unsigned long long)c->uuid1, (unsigned long long)c->uuid2, name);
    tv_path(buf, size, rel);
    return SS_SUCCESS;
}

int ss_write(const unsigned char *data, uint32_t size, uint32_t offset, const char *base, const char *name, const ss_credential *c, uint32_t options)
{
    char path[4096];
    if (!data || item_path(path, sizeof path, name, c) != SS_SUCCESS)
        return SS_PARAM_ERROR;
    tv_mkdirs(path);
    FILE *f = fopen(path, "wb");
    if (!f)
        return SS_FILE_OPEN_ERROR;
    chmod(path, 0600);
    size_t n = fwrite(data, 1, size, f);
    fclose(f);
    return n == size ? SS_SUCCESS : SS_FILE_WRITE_ERROR;
}

int ss_read(unsigned char **result, uint32_t *size, uint32_t offset, const char *base, const char *name, const ss_credential *c, uint32_t options)
{
    char path[4096];
    size_t len;
    if (!result || !size || item_path(path, sizeof path, name, c) != SS_SUCCESS)
        return SS_PARAM_ERROR;
    char *buf = tv_read_file(path, &len);
    if (!buf)
        return SS_FILE_OPEN_ERROR;
    *result = (unsigned char *)buf;
    *size = (uint32_t)len;
    return SS_SUCCESS;
}

int ss_free_buffer(unsigned char *buffer)
{
    free(buffer);
    return SS_SUCCESS;
}

int ss_delete(const char *base, const char *name, const ss_credential *c, uint32_t options)
{
    char path[4096];
    if (item_path(path, sizeof path, name, c) != SS_SUCCESS)
        return SS_PARAM_ERROR;
    return unlink(path) == 0 ? SS_SUCCESS : SS_FILE_OPEN_ERROR;
}

int ss_set_security_param(const char *cert, const char *sign, ss_credential *c)
{
    struct stat st;
    if (!cert || !sign || !c || stat(cert, &st) != 0 || stat(sign, &st) != 0)
        return SS_PARAM_ERROR;
    return SS_SUCCESS;
}
