/*
 * Stand-in for the attendance-gate driver ConCardReader.dll; the gates are devices that are not
 * here. ConCR_Initial listens on the given UDP port on 127.0.0.1, and each datagram is one report
 * from a gate, in this stand-in's own text form (README):
 *   REC <gate>\n<records>\n<issue file hex>\n<F05 file hex>\n<F06 file hex>  record callback
 *   PIN <gate> <PSAM card>      PIN callback; answers "<PIN>|<level>"
 *   TIME                        time callback; answers yyyyMMddHHmmss
 *   ALIVE                       heartbeat callback
 *   STATUS <gate> <code> <text> status callback
 */
#include <arpa/inet.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>

typedef void (*StatusCB)(char *device, int code, const char *des);
typedef void (*AliveCB)(char *time, unsigned char *data, int len);
typedef void (*ChecktimeCB)(int *year, int *month, int *day, int *hour, int *min, int *sec);
typedef void (*PlayRecordCB)(const char *device, int count, const char *records, int nrecords,
                             void *issue, int nissue, void *f05, int nf05, void *f06, int nf06,
                             const char *f07, int nf07, void *playinfo, int last);
typedef void (*ActivePINCB)(const char *device, const char *point, char *pin, int *level);

static StatusCB status_cb;
static AliveCB alive_cb;
static ChecktimeCB checktime_cb;
static PlayRecordCB record_cb;
static ActivePINCB pin_cb;
static int sock = -1;

/* Record reports kept per gate, sent again by ConCR_GetConsRecord. */
static char *reports[256];
static int report_count;
static pthread_mutex_t reports_lock = PTHREAD_MUTEX_INITIALIZER;

static void from_hex(const char *hex, unsigned char *out, int size)
{
    unsigned int b;
    int i;
    memset(out, 0, size);
    for (i = 0; i < size && hex && sscanf(hex + 2 * i, "%2x", &b) == 1; i++)
        out[i] = (unsigned char)b;
}

/* Calls the record callback with one REC report. */
static void play_report(const char *report, PlayRecordCB cb)
{
    unsigned char issue[34], f05[186], f06[71];
    char *copy = strdup(report), *save = NULL, *p;
    char *gate, *records, *hex[3] = {0};
    int i, count = 1;
    strtok_r(copy, " ", &save);
    gate = strtok_r(NULL, "\n", &save);
    records = strtok_r(NULL, "\n", &save);
    for (i = 0; i < 3; i++)
        hex[i] = strtok_r(NULL, "\n", &save);
    from_hex(hex[0], issue, sizeof issue);
    from_hex(hex[1], f05, sizeof f05);
    from_hex(hex[2], f06, sizeof f06);
    if (gate && records) {
        for (p = records; *p; p++)
            count += *p == '|';
        cb(gate, count, records, (int)strlen(records), issue, sizeof issue, f05, sizeof f05,
           f06, sizeof f06, "", 0, NULL, 1);
    }
    free(copy);
}

static int gate_of(const char *report, const char *gate)
{
    size_t n = strlen(gate);
    return strncmp(report + 4, gate, n) == 0 && report[4 + n] == '\n';
}

/* One datagram from a gate, answered on a thread of its own. */
struct datagram {
    char buf[8192];
    struct sockaddr_in from;
    socklen_t len;
};

static void *handle_datagram(void *arg)
{
    struct datagram *d = arg;
    char *buf = d->buf, answer[128], gate[64], point[64], des[256];
    int code;
    answer[0] = 0;
    if (strncmp(buf, "REC ", 4) == 0) {
        pthread_mutex_lock(&reports_lock);
        if (report_count < 256)
            reports[report_count++] = strdup(buf);
        pthread_mutex_unlock(&reports_lock);
        play_report(buf, record_cb);
    } else if (sscanf(buf, "PIN %63s %63s", gate, point) == 2) {
        char pin[64] = {0};
        int level = 0;
        pin_cb(gate, point, pin, &level);
        snprintf(answer, sizeof answer, "%s|%d", pin, level);
    } else if (strncmp(buf, "TIME", 4) == 0) {
        int y, mo, d, h, mi, s;
        checktime_cb(&y, &mo, &d, &h, &mi, &s);
        snprintf(answer, sizeof answer, "%04d%02d%02d%02d%02d%02d", y, mo, d, h, mi, s);
    } else if (strncmp(buf, "ALIVE", 5) == 0) {
        time_t now = time(NULL);
        unsigned char data = 0;
        strftime(des, sizeof des, "%Y%m%d%H%M%S", localtime(&now));
        alive_cb(des, &data, 1);
    } else if (sscanf(buf, "STATUS %63s %d %255[^\n]", gate, &code, des) == 3) {
        status_cb(gate, code, des);
    }
    if (answer[0])
        sendto(sock, answer, strlen(answer), 0, (struct sockaddr *)&d->from, d->len);
    free(d);
    return NULL;
}

/* The receiver never calls into the program itself, so it holds no runtime state of the caller. */
static void *listen_loop(void *arg)
{
    pthread_t thread;
    for (;;) {
        struct datagram *d = malloc(sizeof *d);
        ssize_t n;
        d->len = sizeof d->from;
        n = recvfrom(sock, d->buf, sizeof d->buf - 1, 0, (struct sockaddr *)&d->from, &d->len);
        if (n <= 0) {
            free(d);
            continue;
        }
        d->buf[n] = 0;
        pthread_create(&thread, NULL, handle_datagram, d);
        pthread_detach(thread);
    }
    return arg;
}

int ConCR_Initial(int port, StatusCB statuscb, AliveCB alivecb, ChecktimeCB checktimecb,
                  PlayRecordCB playcb, ActivePINCB pincb, void *oireqcb)
{
    struct sockaddr_in addr;
    pthread_t thread;
    status_cb = statuscb;
    alive_cb = alivecb;
    checktime_cb = checktimecb;
    record_cb = playcb;
    pin_cb = pincb;
    memset(&addr, 0, sizeof addr);
    addr.sin_family = AF_INET;
    addr.sin_port = htons(port);
    addr.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock < 0 || bind(sock, (struct sockaddr *)&addr, sizeof addr) != 0)
        return -1;
    pthread_create(&thread, NULL, listen_loop, NULL);
    pthread_detach(thread);
    return 0;
}

/* The name list goes to the gate: sent. */
int ConCR_DownLoadList_str(const char *ip, int port, const char *device, const char *date,
                           const char *company, int type, int list, const char *names)
{
    return 0;
}

/* The gate (ip: its serial number) sends its earlier records again through the callback. */
int ConCR_GetConsRecord(const char *ip, int port, const char *device, int type, const char *des,
                        PlayRecordCB cb)
{
    int i;
    pthread_mutex_lock(&reports_lock);
    for (i = 0; i < report_count; i++)
        if (gate_of(reports[i], ip))
            play_report(reports[i], cb);
    pthread_mutex_unlock(&reports_lock);
    return 0;
}
