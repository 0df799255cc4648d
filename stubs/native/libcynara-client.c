// install: /usr/lib/libcynara-client.so.0
/* Stand-in for the privilege service's client: a client label "User::Pkg::<package id>" is allowed a
   privilege when that package's manifest (<TvRoot>/apps/<package id>/tizen-manifest.xml) declares it. */
#include "tvstub.h"

#define CYNARA_API_SUCCESS 0
#define CYNARA_API_ACCESS_DENIED 1
#define CYNARA_API_ACCESS_ALLOWED 2
#define CYNARA_API_INVALID_PARAM -4

struct cynara { int open; };

int cynara_initialize(struct cynara **p, const void *conf)
{
    if (!p)
        return CYNARA_API_INVALID_PARAM;
    *p = calloc(1, sizeof **p);
    (*p)->open = 1;
    return CYNARA_API_SUCCESS;
}

int cynara_finish(struct cynara *p)
{
    free(p);
    return CYNARA_API_SUCCESS;
}

int cynara_check(struct cynara *p, const char *client, const char *session, const char *user, const char *privilege)
{
    const char *prefix = "User::Pkg::";
    char rel[1024], path[4096], want[1100];
    if (!p || !client || !privilege)
        return CYNARA_API_INVALID_PARAM;
    if (strncmp(client, prefix, strlen(prefix)) != 0)
        return CYNARA_API_ACCESS_DENIED;
    snprintf(rel, sizeof rel, "apps/%s/tizen-manifest.xml", client + strlen(prefix));
    char *manifest = tv_read_file(tv_path(path, sizeof path, rel), NULL);
    if (!manifest)
        return CYNARA_API_ACCESS_DENIED;
    snprintf(want, sizeof want, "<privilege>%s</privilege>", privilege);
    int allowed = strstr(manifest, want) != NULL;
    free(manifest);
    return allowed ? CYNARA_API_ACCESS_ALLOWED : CYNARA_API_ACCESS_DENIED;
}
