// install: /usr/lib/libtvs-api.so
/* Stand-in for the TV service's utility library: the name of a service, read from tvservice.h's
   settings. A service's data come in a message buffer of libtvs-api-lite (its layout is repeated
   here), coded as that library describes: a list tagged 10 holding the service's list of tagged
   leaves; tag 2 is the service id. */
#include "tvservice.h"
#include <stdint.h>

typedef struct {
    unsigned char *data;
    unsigned size, cap;
} msgbuf;

/* The service id in a message of a service's data, or 0. */
static unsigned long long service_id_of(const msgbuf *b)
{
    unsigned pos = 6; /* inside the outer list */
    for (int depth = 0; depth < 2; depth++) {
        while (b && pos + 6 <= b->size) {
            uint16_t header;
            int32_t len;
            memcpy(&header, b->data + pos, 2);
            memcpy(&len, b->data + pos + 2, 4);
            if (len < 0 || pos + 6 + (unsigned)len > b->size)
                return 0;
            if (depth == 0 && (header >> 10) == 2) {
                pos += 6; /* into the service's list */
                break;
            }
            if (depth == 1 && (header >> 10) == 1 && (header & 0x3FF) == 2 && len == 8) {
                uint64_t id;
                memcpy(&id, b->data + pos + 6, 8);
                return id;
            }
            pos += 6 + len;
        }
    }
    return 0;
}

/* The service's name in the preferred language, as UTF-16 (big-endian) in out (size: its room in
   bytes, then the name's length in characters). The settings give each service one name, which
   stands for every language. */
int TCServiceDataUtility_GetMultilanguageServiceName(void *service_data, unsigned *size, unsigned char *out, int prefer_lang)
{
    tv_settings *s = malloc(sizeof *s);
    const tv_service *v = NULL;
    unsigned long long id = service_id_of(service_data);
    if (id && tv_settings_load(s) == 0)
        v = tv_service_find(s, id);
    if (!v || !size || !out) {
        free(s);
        return 0;
    }
    /* UTF-8 to UTF-16BE (characters of the basic plane). */
    unsigned n = 0, room = *size / 2;
    for (const unsigned char *p = (const unsigned char *)v->name; *p && n < room;) {
        unsigned c = *p++;
        if (c >= 0xE0 && p[0] && p[1]) {
            c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (c >= 0xC0 && p[0]) {
            c = ((c & 0x1F) << 6) | (p[0] & 0x3F);
            p += 1;
        }
        out[2 * n] = c >> 8;
        out[2 * n + 1] = c & 0xFF;
        n++;
    }
    *size = n;
    free(s);
    return 1;
}
