// install: /usr/lib/libdlog.so.0.0.0
/* Stand-in for the platform log (dlog): a line to standard error, "L/TAG: text", as Tizen.Log's
   stand-in writes. The message comes formatted; it is written as given. */
#include "tvstub.h"

int dlog_print(int prio, const char *tag, const char *fmt, ...)
{
    static const char levels[] = "??VDIWEF";
    char level = prio >= 2 && prio <= 7 ? levels[prio] : '?';
    return fprintf(stderr, "%c/%s: %s\n", level, tag ? tag : "", fmt ? fmt : "");
}
