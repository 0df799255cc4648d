// install: /usr/lib/libhdmicec.so
/* Stand-in for the HDMI-CEC service's client library. The devices on the HDMI ports come from
   <TvRoot>/device/hdmicec/devices.conf; the service's state (CEC on/off, the receiver's power,
   volume and mute, the view whose sound it plays in multi view) is kept in <TvRoot>/device/hdmicec/state,
   and every CEC frame the TV sends is appended to <TvRoot>/device/hdmicec/bus.log as
   "<from>-><to> <opcode> [operands]" in hex (the TV is logical address 0). */
#include "tvstub.h"
#include <stddef.h>

#define MAX_DEVICES 15
#define TV_ADDRESS 0

/* CEC opcodes and user-control codes that the TV sends. */
#define OP_STANDBY 0x36
#define OP_USER_CONTROL_PRESSED 0x44
#define OP_USER_CONTROL_RELEASED 0x45
#define UI_POWER_ON_FUNCTION 0x6D
#define UI_VOLUME_UP 0x41
#define UI_VOLUME_DOWN 0x42
#define UI_MUTE 0x43

/* CEC power status of the receiver. */
#define POWER_ON 0
#define POWER_STANDBY 1
#define POWER_UNKNOWN -1

/* cec_check_receiver_availability_in_multiview */
#define CEC_AUDIO_RECEIVER_NOT_AVAILABLE 0
#define CEC_AUDIO_RECEIVER_AVAILABLE 1

/* cec_is_only_receiver_connected, as the callers read it */
#define RECEIVER_UNKNOWN -1
#define RECEIVER_HTS_FIRST 0
#define RECEIVER_ONLY 1

struct device {
    int address;
    int port;
    char type[16];
    char name[64];
};

struct state {
    int enable;
    int receiver_on;
    int volume;
    int mute;
    char view[64]; /* in multi view, the view (vsId) whose sound the receiver plays */
};

static int load_devices(struct device *dev)
{
    char path[4096], line[256];
    FILE *f = fopen(tv_path(path, sizeof path, "device/hdmicec/devices.conf"), "r");
    int n = 0;
    if (!f)
        return 0;
    while (n < MAX_DEVICES && fgets(line, sizeof line, f)) {
        unsigned vendor;
        int used = 0;
        if (line[0] == '#')
            continue;
        if (sscanf(line, "%d %d %15s %x %n", &dev[n].address, &dev[n].port, dev[n].type, &vendor, &used) < 4 || !used)
            continue;
        snprintf(dev[n].name, sizeof dev[n].name, "%s", line + used);
        dev[n].name[strcspn(dev[n].name, "\r\n")] = 0;
        n++;
    }
    fclose(f);
    /* The receiver goes last, so that the devices without it are the first of the list. */
    for (int i = 0, moved = 0; i < n - moved; i++) {
        if (!strcmp(dev[i].type, "audio")) {
            struct device r = dev[i];
            memmove(&dev[i], &dev[i + 1], (n - i - 1) * sizeof *dev);
            dev[n - 1] = r;
            moved++;
            i--;
        }
    }
    return n;
}

static void load_state(struct state *s)
{
    char path[4096], line[320], key[32], value[256];
    memset(s, 0, sizeof *s);
    s->enable = 1;
    FILE *f = fopen(tv_path(path, sizeof path, "device/hdmicec/state"), "r");
    if (!f)
        return;
    while (fgets(line, sizeof line, f)) {
        value[0] = 0;
        if (sscanf(line, "%31s %255[^\r\n]", key, value) < 1)
            continue;
        if (!strcmp(key, "enable"))
            s->enable = atoi(value);
        else if (!strcmp(key, "receiver"))
            s->receiver_on = !strcmp(value, "on");
        else if (!strcmp(key, "volume"))
            s->volume = atoi(value);
        else if (!strcmp(key, "mute"))
            s->mute = atoi(value);
        else if (!strcmp(key, "view"))
            snprintf(s->view, sizeof s->view, "%.63s", value);
    }
    fclose(f);
}

static void save_state(const struct state *s)
{
    char path[4096];
    tv_path(path, sizeof path, "device/hdmicec/state");
    tv_mkdirs(path);
    FILE *f = fopen(path, "w");
    if (!f)
        return;
    fprintf(f, "enable %d\nreceiver %s\nvolume %d\nmute %d\n", s->enable, s->receiver_on ? "on" : "standby", s->volume, s->mute);
    if (s->view[0])
        fprintf(f, "view %s\n", s->view);
    fclose(f);
}

/* Sends a frame from the TV to a device: appends it to the bus log. */
static void send_frame(int to, int opcode, int operand)
{
    char path[4096];
    tv_path(path, sizeof path, "device/hdmicec/bus.log");
    tv_mkdirs(path);
    FILE *f = fopen(path, "a");
    if (!f)
        return;
    if (operand >= 0)
        fprintf(f, "%X->%X %02X %02X\n", TV_ADDRESS, to, opcode, operand);
    else
        fprintf(f, "%X->%X %02X\n", TV_ADDRESS, to, opcode);
    fclose(f);
}

/* The receiver (the audio system) among the devices, or NULL. */
static const struct device *receiver(const struct device *dev, int n)
{
    for (int i = 0; i < n; i++)
        if (!strcmp(dev[i].type, "audio"))
            return &dev[i];
    return NULL;
}

static const struct device *device_at(const struct device *dev, int n, int index)
{
    return index >= 0 && index < n ? &dev[index] : NULL;
}

int cec_get_device_count(int is_receiver_included, int *device_count)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    int n = load_devices(dev), count = 0;
    load_state(&s);
    if (!device_count)
        return -1;
    if (s.enable)
        for (int i = 0; i < n; i++)
            if (is_receiver_included || strcmp(dev[i].type, "audio"))
                count++;
    *device_count = count;
    return 0;
}

/* The field at the offset of the device's record: a copy of its text (name, type) or its number (port). */
static int device_field(int device_index, size_t offset, int text, void *value)
{
    struct device dev[MAX_DEVICES];
    const struct device *d = device_at(dev, load_devices(dev), device_index);
    if (!d || !value)
        return -1;
    if (text)
        *(char **)value = strdup((const char *)d + offset);
    else
        *(int *)value = *(const int *)((const char *)d + offset);
    return 0;
}

int cec_get_device_name(int device_index, char **device_name)
{
    return device_field(device_index, offsetof(struct device, name), 1, device_name);
}

int cec_get_device_port_num(int device_index, int *device_port_num)
{
    return device_field(device_index, offsetof(struct device, port), 0, device_port_num);
}

int cec_get_device_type(int device_index, char **device_type)
{
    return device_field(device_index, offsetof(struct device, type), 1, device_type);
}

int cec_is_receiver_available(void)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    load_state(&s);
    return s.enable && receiver(dev, load_devices(dev)) ? 1 : 0;
}

int cec_set_receiver_power_onoff(int onoff)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    const struct device *r = receiver(dev, load_devices(dev));
    load_state(&s);
    if (!s.enable || !r)
        return -1;
    if (onoff) {
        send_frame(r->address, OP_USER_CONTROL_PRESSED, UI_POWER_ON_FUNCTION);
        send_frame(r->address, OP_USER_CONTROL_RELEASED, -1);
    } else {
        send_frame(r->address, OP_STANDBY, -1);
        s.view[0] = 0;
    }
    s.receiver_on = onoff ? 1 : 0;
    save_state(&s);
    return 0;
}

int cec_set_receiver_on(void)
{
    return cec_set_receiver_power_onoff(1);
}

int cec_set_receiver_off(void)
{
    return cec_set_receiver_power_onoff(0);
}

int cec_get_receiver_power_status(void)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    load_state(&s);
    if (!s.enable || !receiver(dev, load_devices(dev)))
        return POWER_UNKNOWN;
    return s.receiver_on ? POWER_ON : POWER_STANDBY;
}

/* The TV's volume keys go to the receiver while it is on. */
int cec_is_volume_control_enable(void)
{
    return cec_get_receiver_power_status() == POWER_ON ? 1 : 0;
}

/* The receiver, where CEC is on and so is the receiver, else NULL; the state in *s. */
static const struct device *receiver_on(struct device *dev, struct state *s)
{
    const struct device *r = receiver(dev, load_devices(dev));
    load_state(s);
    return r && s->enable && s->receiver_on ? r : NULL;
}

/* A remote key passed to the receiver (volume up, down, mute): a <User Control Pressed>. */
int cec_send_key_to_hdmicec(int key)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    const struct device *r = receiver_on(dev, &s);
    if (!r)
        return -1;
    if (key != UI_VOLUME_UP && key != UI_VOLUME_DOWN && key != UI_MUTE)
        return -1;
    send_frame(r->address, OP_USER_CONTROL_PRESSED, key);
    if (key == UI_VOLUME_UP && s.volume < 100)
        s.volume++;
    else if (key == UI_VOLUME_DOWN && s.volume > 0)
        s.volume--;
    else if (key == UI_MUTE)
        s.mute = !s.mute;
    save_state(&s);
    return 0;
}

int cec_release_key_to_hdmicec(int key)
{
    struct device dev[MAX_DEVICES];
    struct state s;
    const struct device *r = receiver_on(dev, &s);
    if (!r)
        return -1;
    send_frame(r->address, OP_USER_CONTROL_RELEASED, -1);
    return 0;
}

/* What is behind an HDMI port: a receiver alone, a home theater that is also a source (the
   receiver and another device on the port), or no receiver. */
int cec_is_only_receiver_connected(int hdmi_port)
{
    struct device dev[MAX_DEVICES];
    int n = load_devices(dev), has_receiver = 0, others = 0;
    for (int i = 0; i < n; i++) {
        if (dev[i].port != hdmi_port)
            continue;
        if (!strcmp(dev[i].type, "audio"))
            has_receiver = 1;
        else
            others++;
    }
    if (!has_receiver)
        return RECEIVER_UNKNOWN;
    return others ? RECEIVER_HTS_FIRST : RECEIVER_ONLY;
}

int cec_check_receiver_availability_in_multiview(const char *vsId)
{
    return vsId && cec_is_receiver_available() ? CEC_AUDIO_RECEIVER_AVAILABLE : CEC_AUDIO_RECEIVER_NOT_AVAILABLE;
}

/* In multi view the receiver plays one view's sound: switching it on for a view routes that view. */
int cec_set_receiver_on_in_multi_view(const char *vsId)
{
    struct state s;
    if (!vsId || cec_set_receiver_power_onoff(1) != 0)
        return -1;
    load_state(&s);
    snprintf(s.view, sizeof s.view, "%s", vsId);
    save_state(&s);
    return 0;
}

/* Switching it off for a view turns the receiver off only when that view was the one it played. */
int cec_set_receiver_off_in_multi_view(const char *vsId)
{
    struct state s;
    if (!vsId || !cec_is_receiver_available())
        return -1;
    load_state(&s);
    if (strcmp(s.view, vsId))
        return 0;
    return cec_set_receiver_power_onoff(0);
}
