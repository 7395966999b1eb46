/*
 * Stand-in of the sound card and the codec manager for the game's audio, for running under Mono.
 *
 * NAudio reaches the sound card through winmm.dll (waveOut*) and the MP3 codec through
 * Msacm32.dll (acm*); neither exists on Linux. This library has the functions that NAudio's
 * Mp3FileReader (AcmMp3FrameDecompressor, AcmStream) and WaveOutEvent call, written from
 * NAudio 1.10.0's own declarations of them. NAudio.dll.config maps both DLL names here.
 *
 * Nothing is decoded or played:
 * - the codec manager suggests 16-bit PCM with the source's channels and sample rate, and
 *   "converts" each MPEG frame into silence of the frame's length (1152 samples per channel
 *   for MPEG-1 Layer II/III, 576 for MPEG-2/2.5 Layer III, 384 for Layer I);
 * - the output device takes each buffer written to it and marks it done at once (done set,
 *   in-queue cleared), counting the bytes for the position. It never signals the callback
 *   event, so WaveOutEvent wakes on its latency timeout, which paces playback near real time.
 *
 * Build: gcc -shared -fPIC -O2 -o libaudiodevice.so audiodevice.c
 */
#include <stdint.h>
#include <string.h>

#define MMSYSERR_NOERROR     0
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_NOMEM       7
#define MMSYSERR_INVALPARAM  11
#define WAVERR_STILLPLAYING  33
#define WAVERR_UNPREPARED    34
#define ACMERR_UNPREPARED    514

#define WHDR_DONE     0x01
#define WHDR_PREPARED 0x02
#define WHDR_INQUEUE  0x10
#define WAVE_FORMAT_QUERY 0x01
#define TIME_MS      0x01
#define TIME_SAMPLES 0x02
#define TIME_BYTES   0x04

#define ACMSTREAMHEADER_STATUSF_DONE     0x00010000
#define ACMSTREAMHEADER_STATUSF_PREPARED 0x00020000
#define ACM_STREAMOPENF_QUERY     0x01
#define ACM_STREAMSIZEF_DESTINATION 0x01

#define MAX_HANDLES 256

#pragma pack(push, 2)
typedef struct { /* WAVEFORMATEX, as NAudio's WaveFormat marshals it (18 bytes) */
    uint16_t wFormatTag, nChannels;
    uint32_t nSamplesPerSec, nAvgBytesPerSec;
    uint16_t nBlockAlign, wBitsPerSample, cbSize;
} WAVEFORMATEX;
#pragma pack(pop)

typedef struct { /* WAVEHDR: NAudio's WaveHeader */
    uint8_t *lpData;
    uint32_t dwBufferLength, dwBytesRecorded;
    uintptr_t dwUser;
    uint32_t dwFlags, dwLoops;
    void *lpNext;
    uintptr_t reserved;
} WAVEHDR;

typedef struct { /* MMTIME: NAudio's MmTime */
    uint32_t wType;
    uint32_t u; /* ms, sample or cb, as wType says */
    uint32_t pad;
} MMTIME;

typedef struct { /* ACMSTREAMHEADER: NAudio's AcmStreamHeaderStruct */
    uint32_t cbStruct, fdwStatus;
    uintptr_t dwUser;
    uint8_t *pbSrc;
    uint32_t cbSrcLength, cbSrcLengthUsed;
    uintptr_t dwSrcUser;
    uint8_t *pbDst;
    uint32_t cbDstLength, cbDstLengthUsed;
    uintptr_t dwDstUser;
} ACMSTREAMHEADER;

typedef struct { volatile int used; WAVEFORMATEX src, dst; } acm_stream;
typedef struct { volatile int used; uint32_t volume, blockAlign, avgBytes; uint64_t bytes; } wave_out;

static acm_stream streams[MAX_HANDLES];
static wave_out outs[MAX_HANDLES];
static uint32_t mapperVolume = 0xFFFFFFFFu; /* volume set on a device id rather than a handle */

/* A handle is the address of a used slot in one of the tables; anything else is not ours. */
static acm_stream *stream_of(void *h)
{
    uintptr_t p = (uintptr_t)h, b = (uintptr_t)streams;
    if (p < b || p >= b + sizeof streams || (p - b) % sizeof streams[0]) return NULL;
    return ((acm_stream *)h)->used ? (acm_stream *)h : NULL;
}

static wave_out *out_of(void *h)
{
    uintptr_t p = (uintptr_t)h, b = (uintptr_t)outs;
    if (p < b || p >= b + sizeof outs || (p - b) % sizeof outs[0]) return NULL;
    return ((wave_out *)h)->used ? (wave_out *)h : NULL;
}

static acm_stream *new_stream(void)
{
    int i;
    for (i = 0; i < MAX_HANDLES; i++)
        if (__sync_bool_compare_and_swap(&streams[i].used, 0, 1)) return &streams[i];
    return NULL;
}

static wave_out *new_out(void)
{
    int i;
    for (i = 0; i < MAX_HANDLES; i++)
        if (__sync_bool_compare_and_swap(&outs[i].used, 0, 1)) return &outs[i];
    return NULL;
}

/* ---- codec manager (Msacm32.dll) ---- */

uint32_t acmFormatSuggest(void *had, const WAVEFORMATEX *src, WAVEFORMATEX *dst, uint32_t cbDst, uint32_t flags)
{
    WAVEFORMATEX pcm;
    (void)had; (void)flags;
    if (!src || !dst || cbDst < 16 || src->nChannels == 0) return MMSYSERR_INVALPARAM;
    pcm.wFormatTag = 1; /* WAVE_FORMAT_PCM */
    pcm.nChannels = src->nChannels;
    pcm.nSamplesPerSec = src->nSamplesPerSec;
    pcm.wBitsPerSample = 16;
    pcm.nBlockAlign = (uint16_t)(pcm.nChannels * 2);
    pcm.nAvgBytesPerSec = pcm.nSamplesPerSec * pcm.nBlockAlign;
    pcm.cbSize = 0;
    memcpy(dst, &pcm, cbDst < sizeof pcm ? cbDst : sizeof pcm);
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamOpen(void **phas, void *had, const WAVEFORMATEX *src, const WAVEFORMATEX *dst,
                       void *filter, uintptr_t callback, uintptr_t instance, uint32_t flags)
{
    acm_stream *s;
    (void)had; (void)filter; (void)callback; (void)instance;
    if (!src || !dst || dst->nBlockAlign == 0) return MMSYSERR_INVALPARAM;
    if (flags & ACM_STREAMOPENF_QUERY) return MMSYSERR_NOERROR;
    if (!phas) return MMSYSERR_INVALPARAM;
    s = new_stream();
    if (!s) return MMSYSERR_NOMEM;
    s->src = *src;
    s->dst = *dst;
    *phas = s;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamClose(void *has, uint32_t flags)
{
    acm_stream *s = stream_of(has);
    (void)flags;
    if (!s) return MMSYSERR_INVALHANDLE;
    __sync_lock_release(&s->used);
    return MMSYSERR_NOERROR;
}

/* Source bytes -> output bytes at the formats' average byte rates, never below one frame's
   worth; output bytes -> source bytes the other way round. */
uint32_t acmStreamSize(void *has, uint32_t cbInput, uint32_t *pdwOutput, uint32_t flags)
{
    acm_stream *s = stream_of(has);
    uint64_t srcRate, dstRate, n;
    if (!s) return MMSYSERR_INVALHANDLE;
    if (!pdwOutput) return MMSYSERR_INVALPARAM;
    srcRate = s->src.nAvgBytesPerSec ? s->src.nAvgBytesPerSec : 1;
    dstRate = s->dst.nAvgBytesPerSec ? s->dst.nAvgBytesPerSec : 1;
    if (flags & ACM_STREAMSIZEF_DESTINATION) {
        n = (uint64_t)cbInput * srcRate / dstRate;
        if (n == 0) n = 1;
    } else {
        n = (uint64_t)cbInput * dstRate / srcRate + 1152u * s->dst.nBlockAlign;
        n -= n % s->dst.nBlockAlign;
    }
    *pdwOutput = n > 0x7FFFFFFF ? 0x7FFFFFFF : (uint32_t)n;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamPrepareHeader(void *has, ACMSTREAMHEADER *h, uint32_t flags)
{
    (void)flags;
    if (!stream_of(has)) return MMSYSERR_INVALHANDLE;
    if (!h) return MMSYSERR_INVALPARAM;
    h->fdwStatus = (h->fdwStatus & ~ACMSTREAMHEADER_STATUSF_DONE) | ACMSTREAMHEADER_STATUSF_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamUnprepareHeader(void *has, ACMSTREAMHEADER *h, uint32_t flags)
{
    (void)flags;
    if (!stream_of(has)) return MMSYSERR_INVALHANDLE;
    if (!h) return MMSYSERR_INVALPARAM;
    h->fdwStatus &= ~ACMSTREAMHEADER_STATUSF_PREPARED;
    return MMSYSERR_NOERROR;
}

/* Samples per channel in the MPEG frame whose header starts p, or 0 if p holds no frame header. */
static uint32_t mpeg_frame_samples(const uint8_t *p, uint32_t n)
{
    uint32_t version, layer;
    if (!p || n < 4 || p[0] != 0xFF || (p[1] & 0xE0) != 0xE0) return 0;
    version = (p[1] >> 3) & 3; /* 3: MPEG-1, 2: MPEG-2, 0: MPEG-2.5 */
    layer = (p[1] >> 1) & 3;   /* 1: Layer III, 2: Layer II, 3: Layer I */
    if (version == 1 || layer == 0) return 0;
    if (layer == 3) return 384;
    return (layer == 1 && version != 3) ? 576 : 1152;
}

/* Consumes the whole source (one MPEG frame, as Mp3FileReader hands it over) and writes silence
   of its length; a source that is no MPEG frame gives silence at the formats' byte rates. */
uint32_t acmStreamConvert(void *has, ACMSTREAMHEADER *h, uint32_t flags)
{
    acm_stream *s = stream_of(has);
    uint32_t align, samples;
    uint64_t n;
    (void)flags;
    if (!s) return MMSYSERR_INVALHANDLE;
    if (!h) return MMSYSERR_INVALPARAM;
    if (!(h->fdwStatus & ACMSTREAMHEADER_STATUSF_PREPARED)) return ACMERR_UNPREPARED;
    align = s->dst.nBlockAlign;
    samples = mpeg_frame_samples(h->pbSrc, h->cbSrcLength);
    if (samples)
        n = (uint64_t)samples * align;
    else
        n = (uint64_t)h->cbSrcLength * s->dst.nAvgBytesPerSec / (s->src.nAvgBytesPerSec ? s->src.nAvgBytesPerSec : 1);
    if (n > h->cbDstLength) n = h->cbDstLength;
    n -= n % align;
    if (n && h->pbDst) memset(h->pbDst, 0, (size_t)n);
    h->cbSrcLengthUsed = h->cbSrcLength;
    h->cbDstLengthUsed = (uint32_t)n;
    h->fdwStatus |= ACMSTREAMHEADER_STATUSF_DONE;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamReset(void *has, uint32_t flags)
{
    (void)flags;
    return stream_of(has) ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

/* ---- sound card (winmm.dll) ---- */

uint32_t waveOutGetNumDevs(void) { return 1; }

uint32_t waveOutOpen(void **phwo, uintptr_t deviceId, const WAVEFORMATEX *fmt, uintptr_t callback,
                     uintptr_t instance, uint32_t flags)
{
    wave_out *o;
    (void)deviceId; (void)callback; (void)instance;
    if (!fmt || fmt->nBlockAlign == 0) return MMSYSERR_INVALPARAM;
    if (flags & WAVE_FORMAT_QUERY) return MMSYSERR_NOERROR;
    if (!phwo) return MMSYSERR_INVALPARAM;
    o = new_out();
    if (!o) return MMSYSERR_NOMEM;
    o->volume = 0xFFFFFFFFu;
    o->blockAlign = fmt->nBlockAlign;
    o->avgBytes = fmt->nAvgBytesPerSec;
    o->bytes = 0;
    *phwo = o;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutClose(void *hwo)
{
    wave_out *o = out_of(hwo);
    if (!o) return MMSYSERR_INVALHANDLE;
    __sync_lock_release(&o->used);
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPrepareHeader(void *hwo, WAVEHDR *h, uint32_t cbh)
{
    if (!out_of(hwo)) return MMSYSERR_INVALHANDLE;
    if (!h || cbh < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    h->dwFlags = (h->dwFlags & ~(WHDR_DONE | WHDR_INQUEUE)) | WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutUnprepareHeader(void *hwo, WAVEHDR *h, uint32_t cbh)
{
    if (!out_of(hwo)) return MMSYSERR_INVALHANDLE;
    if (!h || cbh < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    if (h->dwFlags & WHDR_INQUEUE) return WAVERR_STILLPLAYING;
    h->dwFlags &= ~WHDR_PREPARED;
    return MMSYSERR_NOERROR;
}

/* Takes the buffer and marks it played at once. */
uint32_t waveOutWrite(void *hwo, WAVEHDR *h, uint32_t cbh)
{
    wave_out *o = out_of(hwo);
    if (!o) return MMSYSERR_INVALHANDLE;
    if (!h || cbh < sizeof(WAVEHDR)) return MMSYSERR_INVALPARAM;
    if (!(h->dwFlags & WHDR_PREPARED)) return WAVERR_UNPREPARED;
    o->bytes += h->dwBufferLength;
    h->dwFlags = (h->dwFlags | WHDR_DONE) & ~WHDR_INQUEUE;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutPause(void *hwo) { return out_of(hwo) ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE; }
uint32_t waveOutRestart(void *hwo) { return out_of(hwo) ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE; }

uint32_t waveOutReset(void *hwo)
{
    wave_out *o = out_of(hwo);
    if (!o) return MMSYSERR_INVALHANDLE;
    o->bytes = 0;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutGetPosition(void *hwo, MMTIME *t, uint32_t cbt)
{
    wave_out *o = out_of(hwo);
    if (!o) return MMSYSERR_INVALHANDLE;
    if (!t || cbt < sizeof(MMTIME)) return MMSYSERR_INVALPARAM;
    if (t->wType == TIME_SAMPLES)
        t->u = (uint32_t)(o->bytes / o->blockAlign);
    else if (t->wType == TIME_MS && o->avgBytes)
        t->u = (uint32_t)(o->bytes * 1000 / o->avgBytes);
    else {
        t->wType = TIME_BYTES;
        t->u = (uint32_t)o->bytes;
    }
    return MMSYSERR_NOERROR;
}

/* A handle that is not an open device is a device id: its volume is kept for the mapper. */
uint32_t waveOutSetVolume(void *hwo, uint32_t volume)
{
    wave_out *o = out_of(hwo);
    if (o) o->volume = volume; else mapperVolume = volume;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutGetVolume(void *hwo, uint32_t *volume)
{
    wave_out *o = out_of(hwo);
    if (!volume) return MMSYSERR_INVALPARAM;
    *volume = o ? o->volume : mapperVolume;
    return MMSYSERR_NOERROR;
}
