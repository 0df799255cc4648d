// install: /usr/lib/libcomss-api.so
/* Stand-in for the TV's ComSS service (common server settings): the countries served, the country the TV's
   servers are chosen for, each service's GPM server and target-group tag, all from the settings file
   <TvRoot>/device/comss/comss.conf (key=value lines; shipped in stubs/native/data/comss). The country the TV
   sets is kept in <TvRoot>/device/comss/countrycode. As the service does, each call answers 1 for done and
   0 for failed. */
#include "tvstub.h"
#include <ctype.h>

#define COMSS_OK 1
#define COMSS_FAIL 0

static char *setting(const char *key)
{
    return tv_conf_get("device/comss/comss.conf", key);
}

static char *country(void)
{
    char *cc = tv_conf_get("device/comss/countrycode", "countrycode");
    return cc ? cc : setting("countrycode");
}

/* Is the code one of the comma-separated list? */
static int listed(const char *list, const char *code)
{
    size_t n = strlen(code);
    for (const char *p = list; n && (p = strstr(p, code)); p++)
        if ((p == list || p[-1] == ',') && (p[n] == ',' || p[n] == 0))
            return 1;
    return 0;
}

int comss_set_gpm_countrycode(const char *code)
{
    char path[4096];
    char *list = setting("countrylist");
    int ok = code && list && listed(list, code);
    free(list);
    if (!ok)
        return COMSS_FAIL;
    tv_path(path, sizeof path, "device/comss/countrycode");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return COMSS_FAIL;
    fprintf(f, "countrycode=%s\n", code);
    fclose(f);
    return COMSS_OK;
}

int comss_get_countrylist(char **list)
{
    if (!list)
        return COMSS_FAIL;
    *list = setting("countrylist");
    return *list ? COMSS_OK : COMSS_FAIL;
}

int comss_get_gpmurl(const char *service_key, char **url)
{
    char key[512];
    if (!service_key || !url)
        return COMSS_FAIL;
    *url = NULL;
    snprintf(key, sizeof key, "gpmurl.%s", service_key);
    char *pattern = setting(key);
    char *cc = country();
    if (pattern && cc) {
        /* {country} becomes the country code in lower case. */
        const char *mark = strstr(pattern, "{country}");
        size_t size = strlen(pattern) + strlen(cc) + 1;
        *url = malloc(size);
        if (mark) {
            int at = snprintf(*url, size, "%.*s", (int)(mark - pattern), pattern);
            for (const char *c = cc; *c; c++)
                (*url)[at++] = tolower((unsigned char)*c);
            snprintf(*url + at, size - at, "%s", mark + strlen("{country}"));
        } else {
            snprintf(*url, size, "%s", pattern);
        }
    }
    free(pattern);
    free(cc);
    return *url ? COMSS_OK : COMSS_FAIL;
}

int comss_get_target_group_tag_by_service(const char *service_key, char **tag)
{
    char key[512];
    if (!service_key || !tag)
        return COMSS_FAIL;
    snprintf(key, sizeof key, "tag.%s", service_key);
    *tag = setting(key);
    return *tag ? COMSS_OK : COMSS_FAIL;
}
