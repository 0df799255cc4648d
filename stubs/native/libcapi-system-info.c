// install: /usr/lib/libcapi-system-info.so.0
/* Stand-in for the system-info library: it answers the TV model's keys and feature keys from the
   model's settings, <TvRoot>/device/system-info/model.conf, one "key=value" a line. A model key
   comes by number (SystemInfoKeye) and is looked up under its name; a feature key comes by name. */
#include "tvstub.h"
#include <unistd.h>

#define SYSTEM_INFO_ERROR_NONE 0
#define SYSTEM_INFO_ERROR_IO_ERROR -5
#define SYSTEM_INFO_ERROR_OUT_OF_MEMORY -12
#define SYSTEM_INFO_ERROR_INVALID_PARAMETER -22

/* The model keys that callers ask for, by their numbers. */
static const struct { int id; const char *name; } model_keys[] = {
    {1, "TV_COUNTRY"}, {2, "LOCAL_SET_KEY"}, {3, "SW_VERSION_KEY"}, {4, "SW_VERSION_MODEL_KEY"},
    {5, "BUILD_STRING"}, {6, "SCHEMA_PLATFORM_VERSION_NAME"}, {7, "FirmwareTizenVersion"},
    {8, "SMARTHUB_PLUGIN_PATH_KEY"},
    {20, "SUPPORT_TTV_KEY"}, {21, "SUPPORT_SPDIF_KEY"}, {22, "ONE_CONNECT_MINI_SUPPORT_KEY"},
    {23, "MULTI_TASKING_SUPPORT_KEY"}, {24, "MBR_SUPPORT_KEY"}, {25, "HOT_PLUG_AUTO_DETECT_SUPPORT_KEY"},
    {26, "HDR_SUPPORT_KEY"}, {27, "SUPPORTED_FULL_FRAME"}, {28, "AMBIENT_SCREEN_SUPPORT_KEY"},
    {29, "CX_CORE_IR_BLASTING"}, {30, "BT_PROFILE_BTSMARTRC"}, {31, "SUPPORT_SENIOR_MODE_KEY"},
    {32, "B2B_OPTION_SUPPORT_KEY"}, {33, "SCREEN_FLOW_HOTEL_DATA_RESET"},
    {34, "SCREEN_FLOW_HOTEL_MENU_DISPLAY"}, {35, "SCREEN_FLOW_DOWNLOADABLE_APPS"},
    {36, "SCREEN_FLOW_USB_ENABLE"}, {37, "FeatureHotelAmbientEditable"},
    {38, "FeatureHotelClockTimerType"}, {39, "FeatureHotelGenreTVOnOff"},
    {40, "FeatureHotelSecurityModeHdmiEnable"}, {41, "FeatureHotelPictureMenuLock"},
    {42, "InternationalCES"}, {43, "ExhibitionMode"},
    {60, "INFO_LINK_SERVER_TYPE_KEY"}, {61, "REGION_INFO_REGION_KIND_KEY"}, {62, "NUMBER_OF_TUNER_KEY"},
    {63, "NUMBER_OF_DTV_KEY"}, {64, "NUMBER_OF_ATV_KEY"}, {65, "EDEN_QUICK_SETTING_KEY"},
    {66, "ERROR_POPUP_ONOFF_KEY"}, {67, "PVR_SUPPORTED_KEY"}, {68, "PANEL_RESOLUTION_HEIGHT_KEY"},
    {69, "REGION_KIND_ENUM_KEY"}, {70, "SMARTHUB_VIRTUAL_CHANNEL_SUPPORT_KEY"},
    {71, "MODEL_DDR_MEMORY_SIZE_KEY"}, {72, "NUMBER_OF_PREOADING"}, {73, "NUMBEROFDISPLAY_COUNT_KEY"},
    {74, "PLATFORM_SMART_TYPE_KEY"}, {75, "FLASH_SIZE_KEY"}, {76, "VOICE_RECOGNITION_ENABLED_KEY"},
    {77, "TV_MODEL_TYPE_KEY"}, {78, "GAME_MODE_KEY"}, {79, "SYSINFO_KEY_VALUE_DVB_TYPE"},
    {80, "FeatureNumberOfHdmi"}, {81, "SYMPHONY_SUPPORT"}, {82, "TizenLite"},
    {83, "FILENAME_FASTUSBBOOTING"},
};

/* The key's value from the model's settings, in buf. */
static int lookup(const char *key, char *buf, size_t size)
{
    char path[4096];
    if (!key || !*key)
        return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    char *value = tv_conf_get("device/system-info/model.conf", key);
    if (!value)
        return access(tv_path(path, sizeof path, "device/system-info/model.conf"), R_OK) == 0 ? SYSTEM_INFO_ERROR_INVALID_PARAMETER : SYSTEM_INFO_ERROR_IO_ERROR;
    snprintf(buf, size, "%s", value);
    free(value);
    return SYSTEM_INFO_ERROR_NONE;
}

static const char *model_key(int id)
{
    for (size_t i = 0; i < sizeof model_keys / sizeof model_keys[0]; i++)
        if (model_keys[i].id == id)
            return model_keys[i].name;
    return NULL;
}

static int get_bool(const char *key, int *value)
{
    char buf[1024];
    int ret = value ? lookup(key, buf, sizeof buf) : SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (ret != SYSTEM_INFO_ERROR_NONE)
        return ret;
    if (!strcmp(buf, "true") || !strcmp(buf, "1"))
        *value = 1;
    else if (!strcmp(buf, "false") || !strcmp(buf, "0"))
        *value = 0;
    else
        return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    return SYSTEM_INFO_ERROR_NONE;
}

static int get_int(const char *key, int *value)
{
    char buf[1024], *end;
    int ret = value ? lookup(key, buf, sizeof buf) : SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (ret != SYSTEM_INFO_ERROR_NONE)
        return ret;
    long n = strtol(buf, &end, 0);
    if (end == buf || *end)
        return SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    *value = (int)n;
    return SYSTEM_INFO_ERROR_NONE;
}

/* The string value, on the C heap (the caller frees it). */
static int get_string(const char *key, char **value)
{
    char buf[1024];
    int ret = value ? lookup(key, buf, sizeof buf) : SYSTEM_INFO_ERROR_INVALID_PARAMETER;
    if (ret != SYSTEM_INFO_ERROR_NONE)
        return ret;
    *value = strdup(buf);
    return *value ? SYSTEM_INFO_ERROR_NONE : SYSTEM_INFO_ERROR_OUT_OF_MEMORY;
}

int system_info_get_value_bool(int key, int *value) { return get_bool(model_key(key), value); }
int system_info_get_value_int(int key, int *value) { return get_int(model_key(key), value); }
int system_info_get_value_string(int key, char **value) { return get_string(model_key(key), value); }
int system_info_get_custom_bool(const char *key, int *value) { return get_bool(key, value); }
int system_info_get_custom_int(const char *key, int *value) { return get_int(key, value); }
int system_info_get_custom_string(const char *key, char **value) { return get_string(key, value); }
/* A platform feature key ("tizen.org/feature/...") comes by name, as a custom key does. */
int system_info_get_platform_bool(const char *key, int *value) { return get_bool(key, value); }
