/* Stand-in for the camera's native library SCamera (a 360-degree camera on USB; the device is not
 * rebuilt). The camera's storage is the folder that UVC_Connect is given: videos as <ID>.mp4,
 * photos as <ID>.jpg. Live frames are a moving test picture, a file's frames and sound are made
 * from its bytes, and the mapping is a plain resampling of the output onto the input frame.
 * The build compiles it into libSCamera.so beside the programs that load it. */
#include <ctype.h>
#include <dirent.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define PHONE "/storage/emulated/0/DalriVel720/"
#define FRAME_W 1920
#define FRAME_H 720
#define PACKET 4096
#define MAX_ITEMS 1024

typedef void (*LogFn)(int, const char *);
typedef void (*DrawFn)(uint8_t *, uint8_t *, uint8_t *, int, int);
typedef void (*AudioFn)(uint8_t *, int);

/* A connected camera, or an open file when file is set. */
typedef struct {
    FILE *file;
    char dir[512];
    LogFn log;
    DrawFn draw;
    AudioFn audio;
    int running, recording;
    unsigned frame;
    int count[2];
    uint32_t ids[2][MAX_ITEMS];
    uint8_t yuv[FRAME_W * FRAME_H * 3 / 2];
} Handle;

typedef struct {
    FILE *in, *out;
    long size, done;
    int state; /* 2 running, 1 done, 3 failed */
} Task;

typedef struct {
    int inW, inH, outW, outH;
} Map;

static const char *ext[2] = { "mp4", "jpg" };

static void say(Handle *h, const char *fmt, ...)
{
    char text[600];
    va_list args;
    va_start(args, fmt);
    vsnprintf(text, sizeof text, fmt, args);
    va_end(args);
    if (h->log) h->log(0, text);
}

static void phone_path(char *path, size_t n, int type, uint32_t id)
{
    snprintf(path, n, PHONE "%s/%u.%s", type == 0 ? "Movie" : "Photo", id, ext[type != 0]);
}

static void draw(Handle *h)
{
    h->draw(h->yuv, h->yuv + FRAME_W * FRAME_H, h->yuv + FRAME_W * FRAME_H * 5 / 4, FRAME_W, FRAME_H);
}

void *UVC_Connect(int vid, int pid, int fd, const char *fs, LogFn log)
{
    DIR *d = fs ? opendir(fs) : NULL;
    if (!d) return NULL;
    closedir(d);
    Handle *h = calloc(1, sizeof *h);
    snprintf(h->dir, sizeof h->dir, "%s", fs);
    h->log = log;
    say(h, "connected %s", fs);
    return h;
}

void UVC_UpdateAlbum(Handle *h)
{
    DIR *d = opendir(h->dir);
    struct dirent *e;
    h->count[0] = h->count[1] = 0;
    while (d && (e = readdir(d))) {
        char *end;
        unsigned long id = strtoul(e->d_name, &end, 10);
        for (int type = 0; type < 2; type++)
            if (isdigit((unsigned char)e->d_name[0]) && *end == '.' && !strcmp(end + 1, ext[type]) && h->count[type] < MAX_ITEMS)
                h->ids[type][h->count[type]++] = (uint32_t)id;
    }
    if (d) closedir(d);
    say(h, "album: %d videos, %d photos", h->count[0], h->count[1]);
}

int UVC_GetAlbumCount(Handle *h, int type) { return h->count[type != 0]; }

uint32_t UVC_GetAlbumData(Handle *h, int type, int index) { return h->ids[type != 0][index]; }

static long copy_part(FILE *in, FILE *out, long n)
{
    char buf[65536];
    long done = 0;
    size_t got;
    while (done < n && (got = fread(buf, 1, n - done < (long)sizeof buf ? n - done : sizeof buf, in)) > 0)
        done += fwrite(buf, 1, got, out);
    return done;
}

int UVC_DownloadFile(Handle *h, int type, uint32_t id)
{
    char from[600], to[600];
    if (!h) return 0;
    snprintf(from, sizeof from, "%s/%u.%s", h->dir, id, ext[type != 0]);
    phone_path(to, sizeof to, type, id);
    FILE *in = fopen(from, "rb"), *out = in ? fopen(to, "wb") : NULL;
    int ok = out != NULL;
    if (ok) copy_part(in, out, 1L << 62);
    if (in) fclose(in);
    if (out) ok = fclose(out) == 0;
    say(h, "download %s: %s", from, ok ? "done" : "failed");
    return ok;
}

int UVC_DeleteFile(Handle *h, int type, uint32_t id)
{
    char path[600];
    phone_path(path, sizeof path, type, id);
    return remove(path) == 0;
}

int UVC_StartRecv(Handle *h, DrawFn callback)
{
    h->draw = callback;
    h->running = 1;
    say(h, "start receiving");
    return 1;
}

int UVC_StopRecv(Handle *h)
{
    h->running = 0;
    say(h, "stop receiving");
    return 1;
}

int UVC_SendCmd(Handle *h, int cmd)
{
    if (cmd == 0xa2) h->recording = 1;
    if (cmd == 0xa3) h->recording = 0;
    say(h, "command 0x%x%s", cmd, h->recording ? ", recording" : "");
    return 1;
}

void UVC_Run(Handle *h)
{
    if (!h || !h->running) return;
    h->frame++;
    if (!h->file) {
        for (int y = 0; y < FRAME_H; y++)
            memset(h->yuv + y * FRAME_W, (y + h->frame * 8) & 255, FRAME_W);
        memset(h->yuv + FRAME_W * FRAME_H, 128, FRAME_W * FRAME_H / 2);
        draw(h);
        return;
    }
    uint8_t packet[PACKET];
    size_t n = fread(packet, 1, sizeof packet, h->file);
    if (n == 0) {
        h->running = 0;
        return;
    }
    for (size_t i = 0; i < sizeof h->yuv; i++) h->yuv[i] = packet[i % n];
    draw(h);
    h->audio(packet, (int)(n & ~(size_t)1));
}

void *UVC_OpenFile(const char *name, DrawFn drawCallback, AudioFn audioCallback)
{
    FILE *f = fopen(name, "rb");
    if (!f) return NULL;
    Handle *h = calloc(1, sizeof *h);
    h->file = f;
    h->draw = drawCallback;
    h->audio = audioCallback;
    h->running = 1;
    return h;
}

void UVC_Pause(Handle *h) { if (h) h->running = 0; }

void UVC_Play(Handle *h) { if (h) h->running = !feof(h->file); }

void UVC_CloseFile(Handle *h)
{
    if (!h) return;
    fclose(h->file);
    free(h);
}

/* Writes saveDir from the phone's copy of the video, a tenth each time it is polled. */
Task *CreateExportTask(int ox0, int oy0, int ox1, int oy1, uint32_t id, int outSizeW, const char *saveDir)
{
    char path[600];
    Task *t = calloc(1, sizeof *t);
    phone_path(path, sizeof path, 0, id);
    t->in = fopen(path, "rb");
    t->out = t->in ? fopen(saveDir, "wb") : NULL;
    t->state = t->out ? 2 : 3;
    if (t->in) {
        fseek(t->in, 0, SEEK_END);
        t->size = ftell(t->in);
        rewind(t->in);
    }
    return t;
}

int GetExportTaskProgressRate(Task *t)
{
    if (t->state == 2) {
        long part = t->size / 10 + 1;
        long n = copy_part(t->in, t->out, part);
        t->done += n;
        if (t->done >= t->size) t->state = fflush(t->out) == 0 ? 1 : 3;
        else if (n < part) t->state = 3;
    }
    return t->size ? (int)(t->done * 1000000LL / t->size) : 1000000;
}

int GetExportTaskState(Task *t) { return t->state; }

void DestroyExportTask(Task *t)
{
    if (t->in) fclose(t->in);
    if (t->out) fclose(t->out);
    free(t);
}

Map *Map_InitMap(int ox0, int oy0, int ox1, int oy1, int inW, int inH, int outW, int outH)
{
    Map *m = malloc(sizeof *m);
    *m = (Map){ inW, inH, outW, outH };
    return m;
}

void Map_Release(Map *m) { free(m); }

/* Both lenses' maps hold, for each output pixel, the input point it shows (0 to 1); alpha is 1. */
void Map_GenVideoMappingTexture(Map *m, float *a, float *b, float *alpha)
{
    for (int y = 0; y < m->outH; y++)
        for (int x = 0; x < m->outW; x++) {
            long i = (long)y * m->outW + x;
            a[2 * i] = b[2 * i] = (x + 0.5f) / m->outW;
            a[2 * i + 1] = b[2 * i + 1] = (y + 0.5f) / m->outH;
            alpha[i] = 1.0f;
        }
}

void MapPhoto(int ox0, int oy0, int ox1, int oy1, int inW, int inH, int outW, int outH, const uint8_t *src, uint8_t *out)
{
    for (long y = 0; y < outH; y++)
        for (long x = 0; x < outW; x++)
            memcpy(out + (y * outW + x) * 3, src + ((y * inH / outH) * inW + x * inW / outW) * 3, 3);
}
