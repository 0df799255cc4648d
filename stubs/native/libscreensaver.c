// install: /usr/lib/libscreensaver.so.0
/* Stand-in for the TV's screensaver service: the screensaver comes on after a while without input,
   counted from the time kept in <TvRoot>/device/screensaver/last_input, which a reset sets to now. */
#include "tvstub.h"
#include <time.h>

int screensaver_reset_timeout(void)
{
    char path[4096];
    tv_path(path, sizeof path, "device/screensaver/last_input");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return -1;
    fprintf(f, "%ld\n", (long)time(NULL));
    fclose(f);
    return 0;
}
