/*
 * Stand-in for BrameTia's laboratory balances on USB HID. Windows and the device are not here: Mono loads
 * this library for kernel32.dll, hid.dll and setupapi.dll (dllmap entries of the program's App.config),
 * and it plays one or more balances, each with its own memory, identity strings, clock, archive and
 * calibration table, answering the frames that Hids.UsbWeightSendCmd and HidsSearch send.
 *
 * BRAMETIA_BALANCES  how many balances are attached (default 1), read again at each device search.
 * BRAMETIA_LOAD      a file with the load on the pan in grams, one line a balance (the last line serves the
 *                    rest), read again at each GetCurrent; while it is set and the file is missing, the
 *                    balances are unplugged. Unset: the pans are empty.
 * BRAMETIA_OTHER_HIDS how many HID devices of another kind are listed before the balances (default 0): they
 *                    take output reports and never answer one; a read waits a minute and gets nothing.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MAX_BALANCES 16
#define MAX_HANDLES 256
#define REPORT 65
#define FILL 52 /* data bytes that follow the header in a report */

/* addresses of the balance's memory */
enum {
    SETTINGS_WRITE = 4096, SETTINGS_READ = 4608, OFF_TIMER = 4208, MEAS_ID = 4432, DEV_IDENT = 4608,
    DEV_SERIAL = 4640, MAX_W = 4672, DOT_BITS = 4704, KAPROX = 4736, CFG_FLAG = 4864, CFG_FLAG2 = 4896,
    GET_CURRENT = 5120, KEY_SW = 5192, CALIBRE_TAB = 5376, CALIBRE_TAB_END = 5472, MEAS_GET_DATE = 5568,
    MEAS_SET_ADDRESS = 5631, TIME = 41456, RESET_WRITE = 41464
};
enum { OP_READ = 0x4452, OP_WRITE = 0x5257 };
/* the key codes of AppForm.KeyCode */
enum { KEY_ON_OFF = 1, KEY_TARE = 2, KEY_SAVE = 3, KEY_CALIBRE_EXT = 4, KEY_CALIBRE_INT = 5 };

#define ARCHIVE_SIZE 8192
#define CALIBRE_COUNT 192

typedef struct {
    uint8_t mem[65536];
    uint8_t archive[ARCHIVE_SIZE];
    uint32_t calibre[CALIBRE_COUNT];
    int on;
    double tare, last; /* grams */
    long skew;         /* seconds the clock is off the PC's */
} balance;

static balance balances[MAX_BALANCES];
static int attached, made, others;
static int handle_balance[MAX_HANDLES];
static uint8_t answer[MAX_HANDLES][REPORT];
static int answered[MAX_HANDLES];
static unsigned next_handle;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* per unit g, kg, ct, lb, oz, ozt, GN: per gram, and decimals beside the balance's (as ProcessingCurrent) */
static const double per_gram[7] = {1, 0.001, 5, 1 / 453.59237, 1 / 28.349523125, 1 / 31.1034768, 15.4323584};
static const int unit_dots[7] = {0, 3, -1, 3, 2, 2, -1};

static void put16(uint8_t *p, unsigned v) { p[0] = v; p[1] = v >> 8; }
static void put32(uint8_t *p, uint32_t v) { put16(p, v); put16(p + 2, v >> 16); }
static void put64(uint8_t *p, uint64_t v) { put32(p, v); put32(p + 4, v >> 32); }
static unsigned get16(const uint8_t *p) { return p[0] | p[1] << 8; }
static uint32_t get32(const uint8_t *p) { return get16(p) | (uint32_t)get16(p + 2) << 16; }
static uint64_t get64(const uint8_t *p) { return get32(p) | (uint64_t)get32(p + 4) << 32; }
static uint64_t text64(const char *s) { uint8_t b[8] = {0}; memcpy(b, s, strnlen(s, 8)); return get64(b); }

static uint16_t crc16(const uint8_t *p, int n)
{
    uint16_t crc = 0xFFFF;
    while (n-- > 0) {
        crc ^= *p++;
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 1) ? (crc >> 1) ^ 0xA001 : crc >> 1;
    }
    return crc;
}

/* the clock as the balance packs it: seconds, minutes, hours, day, month, year - 2000 */
static uint32_t pack_time(time_t t)
{
    struct tm tm;
    localtime_r(&t, &tm);
    return tm.tm_sec | tm.tm_min << 6 | tm.tm_hour << 12 | tm.tm_mday << 17 | (tm.tm_mon + 1) << 22 |
           (uint32_t)(tm.tm_year - 100) << 26;
}

static time_t unpack_time(uint32_t v)
{
    struct tm tm = {0};
    tm.tm_sec = v & 63;
    tm.tm_min = v >> 6 & 63;
    tm.tm_hour = v >> 12 & 31;
    tm.tm_mday = v >> 17 & 31;
    tm.tm_mon = (v >> 22 & 15) - 1;
    tm.tm_year = (v >> 26) + 100;
    tm.tm_isdst = -1;
    return mktime(&tm);
}

static void add_calibration(balance *b, time_t t)
{
    for (int i = 0; i < CALIBRE_COUNT; i++)
        if (b->calibre[i] == 0) {
            b->calibre[i] = pack_time(t);
            put32(b->mem + CFG_FLAG2 + 4, get32(b->mem + CFG_FLAG2 + 4) + 1);
            return;
        }
}

/* archive record k >= 2: sample ID, weight word, date */
static void add_record(balance *b, uint64_t id, uint32_t weight, time_t t)
{
    for (int k = 2; k < ARCHIVE_SIZE / 16; k++) {
        uint8_t *r = b->archive + k * 16;
        if (get32(r + 12) == 0) {
            put64(r, id);
            put32(r + 8, weight);
            put32(r + 12, pack_time(t));
            return;
        }
    }
}

static void make_balance(int k)
{
    balance *b = &balances[k];
    uint8_t *m = b->mem;
    char text[32];
    time_t now = time(NULL);

    memcpy(m, "63210415 17:30:00", 17);                    /* firmware date, archive with sample IDs */
    memcpy(m + DEV_IDENT, "VLTE", 4);                       /* model */
    memcpy(m + DEV_IDENT + 16, "310", 3);                   /* rated load */
    snprintf(text, sizeof text, "%08d", 26001001 + k);
    memcpy(m + DEV_SERIAL, text, 8);                        /* serial number */
    memcpy(m + DEV_SERIAL + 16, "2.1.07", 6);               /* version */
    put32(m + CFG_FLAG, 1 | 64 | 2048);                     /* zero tracking, beeper, backlight auto */
    put32(m + MAX_W, 310000);                               /* range 1: 310.000 g */
    put32(m + MAX_W + 4, 620000);                           /* range 2: 62.0000 g */
    put32(m + MAX_W + 8, 200000);                           /* external calibration weight 200 g */
    put32(m + MAX_W + 12, 100000);                          /* internal weight 100 g */
    m[DOT_BITS] = 3;
    m[DOT_BITS + 1] = 4;
    m[DOT_BITS + 5] = 1;                                    /* stability range 1 d */
    m[KAPROX] = 1;                                          /* text display */
    put32(m + OFF_TIMER, 60);
    put64(m + MEAS_ID, text64("1234567"));
    snprintf(text, sizeof text, "BAL%04d", k + 1);
    put64(m + MEAS_ID + 8, text64(text));                   /* balance ID */
    put64(b->archive + 16 + 8, text64(text));
    add_record(b, text64("A000001"), 12345 | 3u << 28, now - 3 * 86400);
    add_record(b, text64("A000002"), 200000 | 3u << 28, now - 2 * 86400);
    add_record(b, text64("B000010"), 6173 | 2u << 24 | 2u << 28, now - 86400);
    add_calibration(b, now - 90 * 86400);
    add_calibration(b, now - 30 * 86400);
    b->on = 1;
    b->skew = -3600;
}

static void count_balances(void)
{
    const char *n = getenv("BRAMETIA_BALANCES"), *o = getenv("BRAMETIA_OTHER_HIDS");
    others = o ? atoi(o) : 0;
    attached = n ? atoi(n) : 1;
    attached = attached < 0 ? 0 : attached > MAX_BALANCES ? MAX_BALANCES : attached;
    for (; made < attached; made++)
        make_balance(made);
}

/* the load of balance k in grams; -1 when it is unplugged */
static int read_load(int k, double *grams)
{
    const char *name = getenv("BRAMETIA_LOAD");
    char line[64];
    *grams = 0;
    if (!name)
        return 0;
    FILE *f = fopen(name, "r");
    if (!f)
        return -1;
    for (int i = 0; i <= k && fgets(line, sizeof line, f); i++)
        *grams = strtod(line, NULL);
    fclose(f);
    return 0;
}

static int plugged(void)
{
    double grams;
    return read_load(0, &grams) == 0;
}

/* GetCurrent: the weight in the balance's unit and decimals, its marks and the temperature */
static void current(balance *b, int k, uint32_t *digits_out, int *dots_out, int *negative_out)
{
    uint8_t *m = b->mem, *c = m + GET_CURRENT;
    double load;
    read_load(k, &load);
    int range2 = get32(m + CFG_FLAG) & 32;
    int unit = m[CFG_FLAG + 4] > 6 ? 0 : m[CFG_FLAG + 4];
    int dots = m[DOT_BITS + (range2 ? 1 : 0)];
    double max = get32(m + MAX_W + (range2 ? 4 : 0)) / pow(10, dots);
    double net = load - b->tare;
    double digits = b->on ? round(fabs(net) * per_gram[unit] * pow(10, dots + unit_dots[unit])) : 0;
    uint32_t flags = 0;

    if (!b->on)
        flags |= 0x2;
    if (net < 0 && digits != 0)
        flags |= 0x1;
    if (load == b->last)
        flags |= 0x100;
    if (digits == 0)
        flags |= 0x200;
    if (net > max)
        flags |= 0x800;
    if (net < -max)
        flags |= 0x1000;
    if (b->calibre[0] == 0)
        flags |= 0x40;
    b->last = load;

    memset(c, 0, 64);
    put32(c, (uint32_t)(fabs(load) * 1000));
    put32(c + 4, (uint32_t)(fabs(load) * 1000));
    put32(c + 8, (uint32_t)(fabs(load) * 1000));
    put32(c + 12, (uint32_t)(fabs(b->tare) * 1000));
    put32(c + 16, digits > 0xFFFFFF ? 0xFFFFFF : (uint32_t)digits);
    put16(c + 26, (unsigned)(23.5 * 256));
    put32(c + 44, flags);
    *digits_out = get32(c + 16);
    *dots_out = dots + unit_dots[unit] < 0 ? 0 : dots + unit_dots[unit];
    *negative_out = flags & 1;
}

static void key(balance *b, int k, int code)
{
    double load;
    uint32_t digits;
    int dots, negative;
    switch (code) {
    case KEY_ON_OFF:
        b->on = !b->on;
        break;
    case KEY_TARE:
        if (b->on && read_load(k, &load) == 0)
            b->tare = load;
        break;
    case KEY_SAVE:
        if (!b->on)
            break;
        current(b, k, &digits, &dots, &negative);
        add_record(b, get64(b->mem + MEAS_ID) & 0x00FFFFFFFFFFFFFF,
                   digits | (uint32_t)b->mem[CFG_FLAG + 4] << 24 | (uint32_t)dots << 28 | (uint32_t)negative << 31,
                   time(NULL) + b->skew);
        break;
    case KEY_CALIBRE_EXT:
    case KEY_CALIBRE_INT:
        if (b->on)
            add_calibration(b, time(NULL) + b->skew);
        break;
    }
}

static void write_memory(balance *b, int k, unsigned address, const uint8_t *data, int n)
{
    if (address == KEY_SW && n > 0)
        key(b, k, data[0]);
    else if (address == RESET_WRITE) {
        b->on = 1;
        b->tare = 0;
    } else if (address == TIME && n >= 4)
        b->skew = (long)(unpack_time(get32(data)) - time(NULL));
    else if (address == MEAS_SET_ADDRESS && n >= 2) {
        put16(b->mem + MEAS_GET_DATE, get16(data) & (ARCHIVE_SIZE - 16));
        b->mem[MEAS_SET_ADDRESS] = 1;
    } else {
        /* settings are written 512 below where they are read; the sample ID and the off timer in place */
        int moved = address >= SETTINGS_WRITE && address < SETTINGS_READ && !(address >= MEAS_ID && address < MEAS_ID + 16) &&
                    !(address >= OFF_TIMER && address < OFF_TIMER + 4);
        unsigned to = address + (moved ? 512 : 0);
        for (int i = 0; i < n && to + i < sizeof b->mem; i++)
            b->mem[to + i] = data[i];
    }
}

/* what a read at address gives: the memory from there on, or what the address stands for */
static void read_memory(balance *b, int k, unsigned address, const uint8_t *param, int params, uint8_t *out)
{
    uint32_t digits;
    int dots, negative;
    memset(out, 0, FILL);
    if (address == GET_CURRENT)
        current(b, k, &digits, &dots, &negative);
    if (address == TIME)
        put32(b->mem + TIME, pack_time(time(NULL) + b->skew));
    if (address == MEAS_GET_DATE) {
        unsigned offset = get16(b->mem + MEAS_GET_DATE);
        put32(out, offset);
        for (unsigned i = 0; i < FILL - 4 && offset + i < ARCHIVE_SIZE; i++)
            out[4 + i] = b->archive[offset + i];
        return;
    }
    if (address >= CALIBRE_TAB && address <= CALIBRE_TAB_END && params >= 2) {
        unsigned from = get16(param) + address - CALIBRE_TAB;
        for (unsigned i = 0; i < FILL && from + i < sizeof b->calibre; i++)
            out[i] = ((uint8_t *)b->calibre)[from + i];
        return;
    }
    for (unsigned i = 0; i < FILL && address + i < sizeof b->mem; i++)
        out[i] = b->mem[address + i];
}

/* one exchange: the request from byte 1 of the report, the answer into the handle's report */
static void exchange(int slot, const uint8_t *request)
{
    int k = handle_balance[slot];
    balance *b = &balances[k];
    unsigned len = get16(request + 4), address = get16(request + 6), count = get16(request + 8), op = get16(request + 10);
    uint8_t *a = answer[slot] + 1;

    answered[slot] = 0;
    if (memcmp(request, "CMD>", 4) != 0 || len < 6 || len > 56 || crc16(request, len + 6) != get16(request + 6 + len))
        return;

    memset(answer[slot], 0, REPORT);
    memcpy(a, "CMD<", 4);
    put16(a + 6, address);
    put16(a + 8, count);
    put16(a + 10, op);
    if (op == OP_WRITE) {
        write_memory(b, k, address, request + 12, len - 6);
        put16(a + 4, 6);
    } else {
        unsigned n = count < 50 ? count : 50;
        read_memory(b, k, address, request + 12, len - 6, a + 12);
        put16(a + 4, 6 + n);
    }
    put16(a + 6 + get16(a + 4), crc16(a, get16(a + 4) + 6));
    answered[slot] = 1;
}

static int slot_of(intptr_t handle)
{
    long slot = (long)handle - 0x1000;
    return slot >= 0 && slot < MAX_HANDLES ? (int)slot : -1;
}

/* hid.dll */

void HidD_GetHidGuid(uint8_t *guid)
{
    for (int i = 0; i < 16; i++)
        guid[i] = (uint8_t)(0xB0 + i);
}

int HidD_GetProductString(intptr_t handle, uint8_t *buffer, int length)
{
    static const char name[] = "PSE WeightA Controller", other[] = "USB Input Device";
    int slot = slot_of(handle);
    if (slot < 0 || length < (int)sizeof name * 2)
        return 0;
    const char *product = handle_balance[slot] < 0 ? other : name;
    for (int i = 0; i <= (int)strlen(product); i++)
        put16(buffer + 2 * i, (uint8_t)product[i]);
    return 1;
}

/* setupapi.dll: the device list is the other HID devices, then the attached balances */

intptr_t SetupDiGetClassDevs(const uint8_t *guid, void *enumerator, void *parent, int flags)
{
    pthread_mutex_lock(&lock);
    count_balances();
    pthread_mutex_unlock(&lock);
    return 1;
}

int SetupDiEnumDeviceInterfaces(intptr_t list, void *info, const uint8_t *guid, int index, uint8_t *data)
{
    if (index < 0 || index >= others + attached)
        return 0;
    memcpy(data + 20, &index, sizeof index); /* SpDeviceInterfaceData.Flags: which device */
    return 1;
}

int SetupDiGetDeviceInterfaceDetail(intptr_t list, const uint8_t *data, uint16_t *detail, int size, int *required, void *info)
{
    char path[64];
    int index;
    memcpy(&index, data + 20, sizeof index);
    int n = index < others ? snprintf(path, sizeof path, "\\\\?\\hid#brametia_other#%d", index)
                           : snprintf(path, sizeof path, "\\\\?\\hid#brametia_balance#%d", index - others);
    *required = (n + 3) * 2;
    if (size < n + 3)
        return 0;
    for (int i = 0; i <= n; i++)
        detail[2 + i] = (uint8_t)path[i]; /* after the 4-byte cbSize */
    return 1;
}

int SetupDiDestroyDeviceInfoList(intptr_t list)
{
    return 1;
}

/* kernel32.dll: a device opened by its path is a handle of its own (balance -1: another HID device) */

intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security, uint32_t disposition,
                    uint32_t flags, uint32_t template_file)
{
    const char *hash = name ? strrchr(name, '#') : NULL;
    intptr_t handle = -1;
    pthread_mutex_lock(&lock);
    if (made == 0)
        count_balances();
    if (hash && (strstr(name, "brametia_balance") || strstr(name, "brametia_other")) && plugged()) {
        int k = strstr(name, "brametia_other") ? -1 : atoi(hash + 1);
        if (k >= -1 && k < attached) {
            int slot = next_handle++ % MAX_HANDLES;
            handle_balance[slot] = k;
            answered[slot] = 0;
            handle = 0x1000 + slot;
        }
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

int WriteFile(intptr_t handle, const uint8_t *buffer, uint32_t length, int32_t *written, void *overlapped)
{
    int slot = slot_of(handle), ok = 0;
    pthread_mutex_lock(&lock);
    if (slot >= 0 && length >= REPORT && handle_balance[slot] < attached && plugged()) {
        if (handle_balance[slot] >= 0)
            exchange(slot, buffer + 1);
        *written = REPORT;
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}

int ReadFile(intptr_t handle, uint8_t *buffer, uint32_t length, int32_t *read, void *overlapped)
{
    int slot = slot_of(handle), ok = 0;
    *read = 0;
    if (slot >= 0 && handle_balance[slot] < 0) {
        sleep(60);
        return 0;
    }
    pthread_mutex_lock(&lock);
    if (slot >= 0 && length >= REPORT && plugged()) {
        if (answered[slot]) {
            memcpy(buffer, answer[slot], REPORT);
            *read = REPORT;
            answered[slot] = 0;
        }
        ok = 1;
    }
    pthread_mutex_unlock(&lock);
    return ok;
}
