// install: /usr/lib/libwebappservice-api.so
/* Stand-in for the TV's web app service (WAS), the daemon that syncs, installs, updates, uninstalls and
   launches the downloadable web apps, and its client library. Its parts here:
   - the store server: <TvRoot>/device/was/store/<store id>/, each a web app package (config.xml: the
     widget's version, <tizen:application id=... package=...>, <name>, <icon src=...>, and its files);
     the apps the server holds for this TV's account, which a sync installs, are the store ids listed in
     <TvRoot>/device/was/sync.list, one a line;
   - installing: the package's files are downloaded (copied) into the apps folder,
     <TvRoot>/apps/<package>/res/wgt/, with a tizen-manifest.xml that declares the app (a UI app), so the
     platform sees it installed; a TV web app has one id, its package's, which is its app id as well;
     an update does it again from a newer version, an uninstall removes it;
   - the app DB: <TvRoot>/device/was/apps.db, one app a line (store id, app id, package, title, version,
     installed path, icon path, install date, tab-separated); the sync state in <TvRoot>/device/was/sync_status;
   - launching: the web runtime is not here; a launch marks the app running (<TvRoot>/device/was/running,
     one store id a line) and reports it started and shown, a terminate marks it stopped; each launch is
     also told to the home screen as the most recent app (vconf memory/eden/apps/apps_recent_changed,
     {"app_id":"<app id>"}).
   Each request is answered at once (0: taken) and worked on a thread of its own, which reports progress and
   the result through the request's callback, one request at a time. */
#define _GNU_SOURCE /* nftw */
#include "tvstub.h"
#include <dirent.h>
#include <dlfcn.h>
#include <ftw.h>
#include <pthread.h>
#include <time.h>
#include <unistd.h>

enum {
    EV_INSTALL_START = 100, EV_DOWNLOAD_PROGRESS = 101, EV_DOWNLOAD_SUCCESS = 102, EV_DOWNLOAD_FAILED = 103,
    EV_INSTALL_PROGRESS = 109, EV_INSTALL_SUCCESS = 110, EV_INSTALL_FAILED = 111,
    EV_UNINSTALL_START = 120, EV_UNINSTALL_PROGRESS = 121, EV_UNINSTALL_SUCCESS = 122, EV_UNINSTALL_FAILED = 123,
    EV_APP_SYNC_COMPLETED = 200, EV_APP_SYNC_INSTALL_COMPLETED = 202,
    EV_LAUNCH_START = 300, EV_LAUNCHED = 301, EV_SHOWED = 302, EV_LAUNCH_FAILED = 303, EV_RESUME = 304
};

/* Error codes of the results (AppManager.ErrorCodeEnum, AppLaunch.LaunchedErrCode). */
enum {
    ERR_NONE = 0, ERR_COPY = 12, ERR_CREATE_DIR = 18, ERR_DOWNLOAD_APP = 102, ERR_APP_VERSION_NOT_CHANGED = 117,
    ERR_INVALID_APP_PACKAGE = 119, ERR_SAVE_APP_INFO = 120, ERR_APP_IS_NOT_INSTALLED = 132, LAUNCH_ERR_OTHERS = 404
};

#define WAS_ERROR_NONE 0
#define WAS_ERROR_INVALID_PARAMETER -1
#define WAS_ERROR_NOT_FOUND -2
#define WAS_ERROR_IO -3

enum { WAS_TV_SYNC_NOTSYNC = 0, WAS_TV_SYNC_DOING = 1, WAS_TV_SYNC_DONE = 2 };
enum { APP_STOPPED = 0, APP_RUNNING = 1 };

typedef void (*was_app_notify_cb)(const char *app_id, int type, int progress, int result, void *user_data);
typedef void (*was_app_list_cb)(void *user_data, int result, void *apps, unsigned count);

typedef struct { const char *id; int type; } was_app_id_s;
typedef struct { int app_featured, is_premium_game, app_type; } was_app_filter_s;

/* The layout of Interop.AppInfoData. */
typedef struct {
    char *app_id, *app_tizen_id, *app_version, *app_title, *app_runtitle, *app_package_name, *app_installed_path,
        *app_icon_path, *app_panel_icon_path, *install_date, *app_widget_category, *type, *icon_colorpick,
        *title_font_colorpick, *app_firstscreen_icon_path, *gamepad, *firstscreen_icon_dir, *ambient_screen_support,
        *ambient_icon_path, *hbbtv, *native_id, *waiting_screen_type, *launch_user_data;
    unsigned app_size, use_count;
    int app_index, app_featured, app_type, install_state, is_hidden, is_support_voice, is_support_gesture, is_network,
        is_removable, is_display, is_multi_screen, is_lock, rating, is_premium_game, is_need_login, is_need_update,
        installed_source_type, is_updated, is_ticker, is_multi_screen2, is_multi_tasking, is_usb_app, is_age_auth,
        app_age_limit, is_need_uninstall, is_icon_multilang_support, launch_type, is_transparent_support,
        is_partial_overlay_support, is_websdi_support, is_disk_cache, is_force_launch_support;
} app_info_s;

/* The layout of Interop.AppSyncListData. */
typedef struct {
    char *app_id, *app_icon, *panel_icon, *firstscreen_icon, *app_title, *app_version, *updated_date;
    int app_size, app_featured, app_state;
    char *icon_colorpick, *font_colorpick;
    int display;
    char *firstscreen_icon_dir;
    int is_hidden_install;
} app_sync_list_s;

#define APP_FEATURED_MYAPP 1
#define APP_TYPE_WEB_APP 2
#define PREMIUM_GAME_FALSE 1
#define FILTER_ANY 0xFFFF

/* ---- the app DB ---- */

enum { F_STORE_ID, F_APP_ID, F_PACKAGE, F_TITLE, F_VERSION, F_PATH, F_ICON, F_DATE, NFIELDS };
struct entry { char *f[NFIELDS]; };

static pthread_mutex_t db_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_mutex_t work_lock = PTHREAD_MUTEX_INITIALIZER;

static const char *db_path(char *buf, size_t size) { return tv_path(buf, size, "device/was/apps.db"); }

static void entries_free(struct entry *e, int n)
{
    for (int i = 0; i < n; i++)
        for (int j = 0; j < NFIELDS; j++)
            free(e[i].f[j]);
    free(e);
}

/* All the apps of the DB; caller holds db_lock. */
static struct entry *db_load(int *count)
{
    char path[4096];
    char *all = tv_read_file(db_path(path, sizeof path), NULL);
    struct entry *e = NULL;
    int n = 0;
    char *save = NULL;
    for (char *line = all ? strtok_r(all, "\n", &save) : NULL; line; line = strtok_r(NULL, "\n", &save)) {
        e = realloc(e, (n + 1) * sizeof *e);
        char *p = line;
        for (int j = 0; j < NFIELDS; j++) {
            char *tab = p ? strchr(p, '\t') : NULL;
            if (tab)
                *tab = 0;
            e[n].f[j] = strdup(p ? p : "");
            p = tab ? tab + 1 : NULL;
        }
        n++;
    }
    free(all);
    *count = n;
    return e;
}

static int db_save(struct entry *e, int n)
{
    char path[4096], tmp[4200];
    db_path(path, sizeof path);
    tv_mkdirs(path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *f = fopen(tmp, "w");
    if (!f)
        return -1;
    for (int i = 0; i < n; i++)
        for (int j = 0; j < NFIELDS; j++)
            fprintf(f, "%s%c", e[i].f[j], j == NFIELDS - 1 ? '\n' : '\t');
    fclose(f);
    return rename(tmp, path);
}

/* The index of the app whose store id or app id is id, or -1. */
static int db_find(struct entry *e, int n, const char *id)
{
    for (int i = 0; i < n; i++)
        if (strcmp(e[i].f[F_STORE_ID], id) == 0 || strcmp(e[i].f[F_APP_ID], id) == 0)
            return i;
    return -1;
}

static char *dup_or_empty(const char *s) { return strdup(s ? s : ""); }

static void fill_info(app_info_s *info, const struct entry *e)
{
    memset(info, 0, sizeof *info);
    info->app_id = strdup(e->f[F_STORE_ID]);
    info->app_tizen_id = strdup(e->f[F_APP_ID]);
    info->app_package_name = strdup(e->f[F_PACKAGE]);
    info->app_title = strdup(e->f[F_TITLE]);
    info->app_runtitle = strdup(e->f[F_TITLE]);
    info->app_version = strdup(e->f[F_VERSION]);
    info->app_installed_path = strdup(e->f[F_PATH]);
    info->app_icon_path = strdup(e->f[F_ICON]);
    /* The folder of the first screen's icons: the app's own icon's folder (it holds no sized ones). */
    info->firstscreen_icon_dir = strdup(e->f[F_ICON]);
    char *slash = strrchr(info->firstscreen_icon_dir, '/');
    if (slash)
        slash[1] = 0;
    info->install_date = strdup(e->f[F_DATE]);
    info->type = strdup("webapp");
    info->app_featured = APP_FEATURED_MYAPP;
    info->app_type = APP_TYPE_WEB_APP;
    info->is_premium_game = PREMIUM_GAME_FALSE;
    info->is_removable = 1;
    info->is_display = 1;
}

static int matches(const was_app_filter_s *filter)
{
    return (filter->app_featured == FILTER_ANY || filter->app_featured == 255 || filter->app_featured == APP_FEATURED_MYAPP) &&
           (filter->app_type == FILTER_ANY || (filter->app_type & APP_TYPE_WEB_APP)) &&
           (filter->is_premium_game == FILTER_ANY || filter->is_premium_game == PREMIUM_GAME_FALSE);
}

static void set_sync_status(int status)
{
    char path[4096];
    tv_path(path, sizeof path, "device/was/sync_status");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (f) {
        fprintf(f, "%d\n", status);
        fclose(f);
    }
}

/* ---- the store's packages ---- */

struct package { char *store_id, *app_id, *package, *title, *version, *icon, *dir; };

static void package_free(struct package *p)
{
    free(p->store_id);
    free(p->app_id);
    free(p->package);
    free(p->title);
    free(p->version);
    free(p->icon);
    free(p->dir);
}

/* The value of attribute name="..." in the element that starts with tag, or NULL. */
static char *attr(const char *xml, const char *tag, const char *name)
{
    char want[128];
    const char *start = strstr(xml, tag);
    if (!start)
        return NULL;
    const char *end = strchr(start, '>');
    snprintf(want, sizeof want, " %s=\"", name);
    const char *v = strstr(start, want);
    if (!v || (end && v > end))
        return NULL;
    v += strlen(want);
    const char *q = strchr(v, '"');
    return q ? strndup(v, q - v) : NULL;
}

/* The text of the element <tag ...>text<, or NULL. */
static char *text(const char *xml, const char *tag)
{
    const char *start = strstr(xml, tag);
    const char *v = start ? strchr(start, '>') : NULL;
    const char *end = v ? strchr(v + 1, '<') : NULL;
    return end ? strndup(v + 1, end - v - 1) : NULL;
}

/* Reads the package in dir (its config.xml); the store id names it. */
static int package_read(const char *dir, const char *store_id, struct package *p)
{
    char path[4096];
    memset(p, 0, sizeof *p);
    snprintf(path, sizeof path, "%s/config.xml", dir);
    char *xml = tv_read_file(path, NULL);
    if (!xml)
        return -1;
    p->store_id = strdup(store_id);
    p->dir = strdup(dir);
    p->version = attr(xml, "<widget", "version");
    p->package = attr(xml, "<tizen:application", "package");
    p->title = text(xml, "<name");
    p->icon = attr(xml, "<icon", "src");
    free(xml);
    if (!p->package)
        p->package = strdup(store_id);
    p->app_id = strdup(p->package);
    if (!p->version)
        p->version = strdup("1.0.0");
    if (!p->title)
        p->title = strdup(store_id);
    return 0;
}

static int store_package(const char *store_id, struct package *p)
{
    char rel[1024], dir[4096];
    if (strchr(store_id, '/'))
        return -1;
    snprintf(rel, sizeof rel, "device/was/store/%s", store_id);
    return package_read(tv_path(dir, sizeof dir, rel), store_id, p);
}

/* ---- files ---- */

static long long total_bytes;
static long long copied_bytes;
static const char *copy_from, *copy_to;
static was_app_notify_cb copy_cb;
static const char *copy_id;
static void *copy_user;
static int copy_error;

static int count_file(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
    if (type == FTW_F)
        total_bytes += st->st_size;
    return 0;
}

/* Copies one file of the package and reports how much of it is downloaded. */
static int copy_file(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
    char dest[8192];
    snprintf(dest, sizeof dest, "%s%s", copy_to, path + strlen(copy_from));
    if (type == FTW_D) {
        if (mkdir(dest, 0755) != 0 && errno != EEXIST)
            copy_error = ERR_CREATE_DIR;
        return copy_error;
    }
    if (type != FTW_F)
        return 0;
    size_t len;
    char *data = tv_read_file(path, &len);
    FILE *f = fopen(dest, "wb");
    if (!data || !f || fwrite(data, 1, len, f) != len)
        copy_error = ERR_COPY;
    if (f)
        fclose(f);
    free(data);
    copied_bytes += st->st_size;
    if (!copy_error && copy_cb)
        copy_cb(copy_id, EV_DOWNLOAD_PROGRESS, total_bytes ? (int)(copied_bytes * 100 / total_bytes) : 100, ERR_NONE, copy_user);
    return copy_error;
}

/* Copies the folder from into to (made anew), reporting the download's progress; an error code or 0. */
static int copy_tree(const char *from, const char *to, const char *id, was_app_notify_cb cb, void *user)
{
    total_bytes = copied_bytes = 0;
    copy_from = from;
    copy_to = to;
    copy_cb = cb;
    copy_id = id;
    copy_user = user;
    copy_error = 0;
    nftw(from, count_file, 16, FTW_PHYS);
    if (cb)
        cb(id, EV_DOWNLOAD_PROGRESS, 0, ERR_NONE, user);
    nftw(from, copy_file, 16, FTW_PHYS);
    return copy_error;
}

static int remove_file(const char *path, const struct stat *st, int type, struct FTW *ftw)
{
    return remove(path);
}

static void remove_tree(const char *dir)
{
    nftw(dir, remove_file, 16, FTW_DEPTH | FTW_PHYS);
}

/* ---- requests ---- */

enum { OP_INSTALL, OP_UPDATE, OP_UNINSTALL, OP_SYNC, OP_LAUNCH };

struct request {
    int op;
    char *id;
    int by_title;
    char *pkg_path;
    was_app_notify_cb cb;
    was_app_list_cb list_cb;
    void *user;
};

static void notify(const struct request *r, const char *id, int type, int progress, int result)
{
    if (r->cb)
        r->cb(id, type, progress, result, r->user);
}

/* The store id of the app that the request names by its title, or a copy of its id. */
static char *store_id_of(const struct request *r)
{
    if (!r->by_title)
        return strdup(r->id);
    char dir[4096];
    struct dirent **list;
    char *found = NULL;
    int n = scandir(tv_path(dir, sizeof dir, "device/was/store"), &list, NULL, alphasort);
    for (int i = 0; i < n; i++) {
        struct package p;
        if (!found && list[i]->d_name[0] != '.' && store_package(list[i]->d_name, &p) == 0) {
            if (strcmp(p.title, r->id) == 0)
                found = strdup(p.store_id);
            package_free(&p);
        }
        free(list[i]);
    }
    if (n >= 0)
        free(list);
    return found ? found : strdup(r->id);
}

/* Downloads and installs the package (from the store, or pkg_path); reports the events under the store id. */
static int install(const struct request *r, const char *store_id, const char *pkg_path, int update)
{
    struct package p;
    int err = ERR_NONE, n, at;
    notify(r, store_id, EV_INSTALL_START, 0, ERR_NONE);
    if ((pkg_path && *pkg_path ? package_read(pkg_path, store_id, &p) : store_package(store_id, &p)) != 0) {
        notify(r, store_id, EV_DOWNLOAD_FAILED, 0, ERR_DOWNLOAD_APP);
        return ERR_DOWNLOAD_APP;
    }
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    at = db_find(e, n, store_id);
    if (update && at < 0)
        err = ERR_APP_IS_NOT_INSTALLED;
    else if (at >= 0 && strcmp(e[at].f[F_VERSION], p.version) == 0)
        err = ERR_APP_VERSION_NOT_CHANGED;
    entries_free(e, n);
    pthread_mutex_unlock(&db_lock);
    if (err) {
        notify(r, store_id, EV_INSTALL_FAILED, 0, err);
        package_free(&p);
        return err;
    }

    char rel[1024], download[4096], root[3800], wgt[4096], manifest[4096];
    snprintf(rel, sizeof rel, "device/was/download/%s", store_id);
    tv_path(download, sizeof download, rel);
    remove_tree(download);
    tv_mkdirs(download);
    err = copy_tree(p.dir, download, store_id, r->cb, r->user);
    if (err) {
        notify(r, store_id, EV_DOWNLOAD_FAILED, 0, ERR_DOWNLOAD_APP);
        remove_tree(download);
        package_free(&p);
        return ERR_DOWNLOAD_APP;
    }
    notify(r, store_id, EV_DOWNLOAD_SUCCESS, 100, ERR_NONE);

    /* The downloaded files become the package's res/wgt, beside a manifest that declares the app. */
    snprintf(rel, sizeof rel, "apps/%s", p.package);
    tv_path(root, sizeof root, rel);
    snprintf(wgt, sizeof wgt, "%s/res/wgt", root);
    snprintf(manifest, sizeof manifest, "%s/tizen-manifest.xml", root);
    remove_tree(wgt);
    tv_mkdirs(manifest);
    notify(r, store_id, EV_INSTALL_PROGRESS, 0, ERR_NONE);
    tv_mkdirs(wgt);
    FILE *f = fopen(manifest, "w");
    if (rename(download, wgt) != 0 || !f) {
        if (f)
            fclose(f);
        remove_tree(download);
        notify(r, store_id, EV_INSTALL_FAILED, 0, ERR_INVALID_APP_PACKAGE);
        package_free(&p);
        return ERR_INVALID_APP_PACKAGE;
    }
    fprintf(f, "<manifest package=\"%s\" version=\"%s\">\n  <ui-application appid=\"%s\" type=\"webapp\" />\n</manifest>\n",
            p.package, p.version, p.app_id);
    fclose(f);
    notify(r, store_id, EV_INSTALL_PROGRESS, 50, ERR_NONE);

    char icon[4400], date[32];
    time_t now = time(NULL);
    strftime(date, sizeof date, "%Y-%m-%d %H:%M:%S", localtime(&now));
    snprintf(icon, sizeof icon, "%s/%s", wgt, p.icon ? p.icon : "icon.png");
    pthread_mutex_lock(&db_lock);
    e = db_load(&n);
    at = db_find(e, n, store_id);
    if (at < 0) {
        e = realloc(e, (n + 1) * sizeof *e);
        memset(&e[n], 0, sizeof e[n]);
        at = n++;
    } else {
        for (int j = 0; j < NFIELDS; j++)
            free(e[at].f[j]);
    }
    const char *fields[NFIELDS] = {store_id, p.app_id, p.package, p.title, p.version, root, icon, date};
    for (int j = 0; j < NFIELDS; j++)
        e[at].f[j] = dup_or_empty(fields[j]);
    err = db_save(e, n) == 0 ? ERR_NONE : ERR_SAVE_APP_INFO;
    entries_free(e, n);
    pthread_mutex_unlock(&db_lock);
    package_free(&p);
    if (err) {
        notify(r, store_id, EV_INSTALL_FAILED, 0, err);
        return err;
    }
    notify(r, store_id, EV_INSTALL_PROGRESS, 100, ERR_NONE);
    notify(r, store_id, EV_INSTALL_SUCCESS, 100, ERR_NONE);
    return ERR_NONE;
}

static void set_running(const char *store_id, int running);

static void uninstall(const struct request *r, const char *store_id)
{
    int n;
    notify(r, store_id, EV_UNINSTALL_START, 0, ERR_NONE);
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    int at = db_find(e, n, store_id);
    char *sid = at >= 0 ? strdup(e[at].f[F_STORE_ID]) : NULL;
    char *root = at >= 0 ? strdup(e[at].f[F_PATH]) : NULL;
    entries_free(e, n);
    pthread_mutex_unlock(&db_lock);
    if (!sid) {
        notify(r, store_id, EV_UNINSTALL_FAILED, 0, ERR_APP_IS_NOT_INSTALLED);
        return;
    }
    notify(r, store_id, EV_UNINSTALL_PROGRESS, 0, ERR_NONE);
    remove_tree(root);
    notify(r, store_id, EV_UNINSTALL_PROGRESS, 50, ERR_NONE);
    pthread_mutex_lock(&db_lock);
    e = db_load(&n);
    at = db_find(e, n, sid);
    if (at >= 0) {
        for (int j = 0; j < NFIELDS; j++)
            free(e[at].f[j]);
        memmove(&e[at], &e[at + 1], (n - at - 1) * sizeof *e);
        n--;
    }
    int ok = db_save(e, n) == 0;
    entries_free(e, n);
    set_running(sid, 0);
    pthread_mutex_unlock(&db_lock);
    free(sid);
    free(root);
    notify(r, store_id, EV_UNINSTALL_PROGRESS, 100, ERR_NONE);
    notify(r, store_id, ok ? EV_UNINSTALL_SUCCESS : EV_UNINSTALL_FAILED, 100, ok ? ERR_NONE : ERR_SAVE_APP_INFO);
}

/* Installs the apps of the account (sync.list) that the TV lacks or has in another version than the store. */
static void sync_apps(const struct request *r)
{
    char path[4096];
    set_sync_status(WAS_TV_SYNC_DOING);
    char *ids = tv_read_file(tv_path(path, sizeof path, "device/was/sync.list"), NULL);
    struct package *todo = NULL;
    int count = 0, n;
    char *save = NULL;
    for (char *id = ids ? strtok_r(ids, "\n\r \t", &save) : NULL; id; id = strtok_r(NULL, "\n\r \t", &save)) {
        struct package p;
        if (store_package(id, &p) != 0)
            continue;
        pthread_mutex_lock(&db_lock);
        struct entry *e = db_load(&n);
        int at = db_find(e, n, id);
        int needed = at < 0 || strcmp(e[at].f[F_VERSION], p.version) != 0;
        entries_free(e, n);
        pthread_mutex_unlock(&db_lock);
        if (!needed) {
            package_free(&p);
            continue;
        }
        todo = realloc(todo, (count + 1) * sizeof *todo);
        todo[count++] = p;
    }
    free(ids);

    app_sync_list_s *list = calloc(count ? count : 1, sizeof *list);
    for (int i = 0; i < count; i++) {
        list[i].app_id = todo[i].store_id;
        list[i].app_title = todo[i].title;
        list[i].app_version = todo[i].version;
        list[i].app_icon = todo[i].icon;
        list[i].app_featured = APP_FEATURED_MYAPP;
        list[i].display = 1;
    }
    if (r->list_cb)
        r->list_cb(r->user, ERR_NONE, list, count);
    free(list);
    for (int i = 0; i < count; i++) {
        install(r, todo[i].store_id, NULL, 0);
        package_free(&todo[i]);
    }
    free(todo);
    set_sync_status(WAS_TV_SYNC_DONE);
    notify(r, "", EV_APP_SYNC_INSTALL_COMPLETED, 100, ERR_NONE);
    notify(r, "", EV_APP_SYNC_COMPLETED, 100, ERR_NONE);
}

/* ---- running apps ---- */

static int is_running(const char *store_id)
{
    char path[4096];
    char *all = tv_read_file(tv_path(path, sizeof path, "device/was/running"), NULL);
    int found = 0;
    char *save = NULL;
    for (char *line = all ? strtok_r(all, "\n", &save) : NULL; line && !found; line = strtok_r(NULL, "\n", &save))
        found = strcmp(line, store_id) == 0;
    free(all);
    return found;
}

static void set_running(const char *store_id, int running)
{
    char path[4096];
    tv_path(path, sizeof path, "device/was/running");
    tv_mkdirs(path);
    char *all = tv_read_file(path, NULL);
    FILE *f = fopen(path, "w");
    char *save = NULL;
    for (char *line = all ? strtok_r(all, "\n", &save) : NULL; f && line; line = strtok_r(NULL, "\n", &save))
        if (strcmp(line, store_id) != 0)
            fprintf(f, "%s\n", line);
    if (f && running)
        fprintf(f, "%s\n", store_id);
    if (f)
        fclose(f);
    free(all);
}

/* The launch history that the home screen's Apps row reads: the last launched app, in vconf. */
static void set_recent(const char *app_id)
{
    void *lib = dlopen("libvconf.so.0", RTLD_NOW);
    int (*set_str)(const char *, const char *) = lib ? (int (*)(const char *, const char *))dlsym(lib, "vconf_set_str") : NULL;
    char value[512];
    snprintf(value, sizeof value, "{\"app_id\":\"%s\"}", app_id);
    if (set_str)
        set_str("memory/eden/apps/apps_recent_changed", value);
}

static void launch(const struct request *r)
{
    int n;
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    int at = db_find(e, n, r->id);
    char *store_id = at >= 0 ? strdup(e[at].f[F_STORE_ID]) : NULL;
    char *app_id = at >= 0 ? strdup(e[at].f[F_APP_ID]) : NULL;
    entries_free(e, n);
    if (!store_id) {
        pthread_mutex_unlock(&db_lock);
        notify(r, r->id, EV_LAUNCH_FAILED, 0, LAUNCH_ERR_OTHERS);
        return;
    }
    int resume = is_running(store_id);
    if (!resume)
        set_running(store_id, 1);
    pthread_mutex_unlock(&db_lock);
    if (resume) {
        notify(r, store_id, EV_RESUME, 0, ERR_NONE);
    } else {
        notify(r, store_id, EV_LAUNCH_START, 0, ERR_NONE);
        notify(r, store_id, EV_LAUNCHED, 0, ERR_NONE);
        notify(r, store_id, EV_SHOWED, 0, ERR_NONE);
    }
    set_recent(app_id);
    free(store_id);
    free(app_id);
}

static void *work(void *arg)
{
    struct request *r = arg;
    pthread_mutex_lock(&work_lock);
    char *store_id = r->id ? store_id_of(r) : NULL;
    switch (r->op) {
    case OP_INSTALL:
        install(r, store_id, r->pkg_path, 0);
        break;
    case OP_UPDATE:
        install(r, store_id, NULL, 1);
        break;
    case OP_UNINSTALL:
        uninstall(r, store_id);
        break;
    case OP_SYNC:
        sync_apps(r);
        break;
    case OP_LAUNCH:
        launch(r);
        break;
    }
    pthread_mutex_unlock(&work_lock);
    free(store_id);
    free(r->id);
    free(r->pkg_path);
    free(r);
    return NULL;
}

static int submit(int op, const char *id, int by_title, const char *pkg_path, was_app_notify_cb cb, was_app_list_cb list_cb, void *user)
{
    pthread_t thread;
    struct request *r = calloc(1, sizeof *r);
    r->op = op;
    r->id = id ? strdup(id) : NULL;
    r->by_title = by_title;
    r->pkg_path = pkg_path ? strdup(pkg_path) : NULL;
    r->cb = cb;
    r->list_cb = list_cb;
    r->user = user;
    if (pthread_create(&thread, NULL, work, r) != 0) {
        free(r->id);
        free(r->pkg_path);
        free(r);
        return WAS_ERROR_IO;
    }
    pthread_detach(thread);
    return WAS_ERROR_NONE;
}

/* ---- the client library's calls ---- */

int was_app_sync(was_app_list_cb list_cb, was_app_notify_cb cb, void *user_data)
{
    return submit(OP_SYNC, NULL, 0, NULL, cb, list_cb, user_data);
}

int was_install_webapp(was_app_id_s id, const char *pkg_path, const char *install_path, was_app_notify_cb cb, void *user_data)
{
    if (!id.id || !*id.id)
        return WAS_ERROR_INVALID_PARAMETER;
    return submit(OP_INSTALL, id.id, id.type == 1, pkg_path, cb, NULL, user_data);
}

int was_update_webapp(was_app_id_s id, was_app_notify_cb cb, void *user_data)
{
    if (!id.id || !*id.id)
        return WAS_ERROR_INVALID_PARAMETER;
    return submit(OP_UPDATE, id.id, id.type == 1, NULL, cb, NULL, user_data);
}

int was_uninstall_webapp(was_app_id_s id, was_app_notify_cb cb, void *user_data)
{
    if (!id.id || !*id.id)
        return WAS_ERROR_INVALID_PARAMETER;
    return submit(OP_UNINSTALL, id.id, id.type == 1, NULL, cb, NULL, user_data);
}

int was_db_get_tv_sync_status(int *status)
{
    char path[4096];
    if (!status)
        return WAS_ERROR_INVALID_PARAMETER;
    char *s = tv_read_file(tv_path(path, sizeof path, "device/was/sync_status"), NULL);
    *status = s ? atoi(s) : WAS_TV_SYNC_NOTSYNC;
    free(s);
    return WAS_ERROR_NONE;
}

int was_db_get_app_list(was_app_filter_s filter, int view_mode, int start_index, int end_index, app_info_s **list, int *count)
{
    int n;
    if (!list || !count)
        return WAS_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    pthread_mutex_unlock(&db_lock);
    /* Indexes 0 and 0 ask for all the apps. */
    int first = start_index > 0 ? start_index : 0, last = end_index > 0 && end_index < n ? end_index : n - 1;
    *count = 0;
    *list = calloc(n ? n : 1, sizeof **list);
    for (int i = first; matches(&filter) && i <= last; i++)
        fill_info(&(*list)[(*count)++], &e[i]);
    entries_free(e, n);
    if (*count == 0) {
        free(*list);
        *list = NULL;
        return WAS_ERROR_NOT_FOUND;
    }
    return WAS_ERROR_NONE;
}

int was_db_get_app_info(const char *id, app_info_s *info)
{
    int n;
    if (!id || !info)
        return WAS_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    pthread_mutex_unlock(&db_lock);
    int at = db_find(e, n, id);
    if (at >= 0)
        fill_info(info, &e[at]);
    entries_free(e, n);
    return at >= 0 ? WAS_ERROR_NONE : WAS_ERROR_NOT_FOUND;
}

/* The app id of an app control handle of the platform's app control library. */
static char *request_app_id(void *app_control)
{
    void *lib = dlopen("libcapi-appfw-app-control.so.0", RTLD_NOW);
    int (*get_app_id)(void *, char **) = lib ? (int (*)(void *, char **))dlsym(lib, "app_control_get_app_id") : NULL;
    char *id = NULL;
    if (get_app_id)
        get_app_id(app_control, &id);
    return id;
}

int was_launch_app_ex(void *app_control, was_app_notify_cb cb, void *user_data)
{
    char *id = app_control ? request_app_id(app_control) : NULL;
    if (!id || !*id) {
        free(id);
        return WAS_ERROR_INVALID_PARAMETER;
    }
    int ret = submit(OP_LAUNCH, id, 0, NULL, cb, NULL, user_data);
    free(id);
    return ret;
}

int was_get_app_status(const char *id, unsigned *status)
{
    int n;
    if (!id || !status)
        return WAS_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    int at = db_find(e, n, id);
    if (at >= 0)
        *status = is_running(e[at].f[F_STORE_ID]) ? APP_RUNNING : APP_STOPPED;
    entries_free(e, n);
    pthread_mutex_unlock(&db_lock);
    return at >= 0 ? WAS_ERROR_NONE : WAS_ERROR_NOT_FOUND;
}

int was_terminate_app(const char *id)
{
    int n;
    if (!id)
        return WAS_ERROR_INVALID_PARAMETER;
    pthread_mutex_lock(&db_lock);
    struct entry *e = db_load(&n);
    int at = db_find(e, n, id);
    int running = at >= 0 && is_running(e[at].f[F_STORE_ID]);
    if (running)
        set_running(e[at].f[F_STORE_ID], 0);
    entries_free(e, n);
    pthread_mutex_unlock(&db_lock);
    return running ? WAS_ERROR_NONE : WAS_ERROR_NOT_FOUND;
}
