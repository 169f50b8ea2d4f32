/*
 * Stand-in for the maker's file manager F5FHFRM.dll under Mono (mapped by
 * Pelvitia.COBOL.Runtime.dll.config). MiddleFrame builds a request message with InitReqMsgBuild,
 * BldNumParm and BldStrParm, FileManager carries it out on a real file and writes the response
 * into the same buffer, and InitMsgScan, ScanErrOrInfoCode and ScanParmType read the response.
 *
 * Message: byte 0 type (1 request, 2 response), bytes 1-4 total length, then parameters of
 * [type byte][kind byte: 0 number, 1 string][4-byte value or length][string bytes].
 *
 * Files: sequential records are fixed at the maximum record length, or a 4-byte length and the
 * data when variable; line sequential records end in CR LF; relative and indexed files hold
 * slots of [presence byte][4-byte length][maximum record length], a relative record n in slot
 * n - 1 and indexed records in the order written, found by a search on the key of reference
 * (the primary key or an alternate one of the OPEN's key description, duplicates in the order
 * written).
 * Error codes are those that the runtime's tables (ZCRMOCER, ZCRMIOER) translate.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERR_FILE_NOT_FOUND 8340 /* open: file not existed */
#define ERR_FILE_LOCKED 659     /* open: locked by another user */
#define ERR_PERMANENT 48
#define ERR_DUPLICATE 2
#define ERR_END_OF_FILE 16
#define ERR_KEY_SEQUENCE 33
#define ERR_NO_RECORD 35
#define ERR_RECORD_LOCKED 153

#define MAX_FILES 256
#define MAX_KEY 256
#define MAX_KEYS 16

typedef struct {
    int used, fd, rw, org, delim, varlen, maxlen, access, lockfile, cei;
    char path[1024];
    int nkey, nseg[MAX_KEYS], segoff[MAX_KEYS][16], seglen[MAX_KEYS][16], dup[MAX_KEYS];
    off_t next;       /* sequential: offset of the next record; relative: slot of the next READ NEXT */
    off_t last;       /* offset (or slot) of the last record read, for REWRITE/DELETE LAST */
    int lastlen;
    unsigned char key[MAX_KEY]; int keylen, havekey, inclusive, kref; /* position: key kref of slot last */
    long locked;      /* slot of the record this handle holds locked, -1 none */
} fmfile;

static fmfile files[MAX_FILES];
static unsigned char *build, *scan;
static uint32_t buildlen, buildmax;
static int cei_count;

/* ---------- message building and scanning ---------- */

void InitReqMsgBuild(unsigned char *msg, int len)
{
    build = msg; buildmax = (uint32_t)len;
    msg[0] = 1; buildlen = 5;
    memcpy(msg + 1, &buildlen, 4);
}

static unsigned char put(int type, int kind, uint32_t value, const void *data)
{
    uint32_t need = 6 + (kind ? value : 0);
    if (!build || buildlen + need > buildmax) return 0;
    build[buildlen] = (unsigned char)type; build[buildlen + 1] = (unsigned char)kind;
    memcpy(build + buildlen + 2, &value, 4);
    if (kind) memcpy(build + buildlen + 6, data, value);
    buildlen += need;
    memcpy(build + 1, &buildlen, 4);
    return 1;
}

unsigned char BldNumParm(int type, uint32_t value) { return put(type, 0, value, 0); }
unsigned char BldStrParm(int type, uint32_t len, const unsigned char *s) { return put(type, 1, len, s); }

static unsigned char *find(unsigned char *msg, int type)
{
    uint32_t len, p = 5;
    memcpy(&len, msg + 1, 4);
    while (p + 6 <= len) {
        uint32_t v; memcpy(&v, msg + p + 2, 4);
        if (msg[p] == type) return msg + p;
        p += 6 + (msg[p + 1] ? v : 0);
    }
    return 0;
}

unsigned char InitMsgScan(unsigned char *msg, int type, uint32_t len)
{
    (void)len;
    scan = msg;
    return msg[0] == type;
}

unsigned char ScanErrOrInfoCode(int type, int *code)
{
    unsigned char *p = scan ? find(scan, type) : 0;
    if (!p) return 0;
    memcpy(code, p + 2, 4);
    return 1;
}

unsigned char ScanParmType(int type, uint32_t *len, int **ptr, uint32_t *value)
{
    unsigned char *p = scan ? find(scan, type) : 0;
    if (!p) return 0;
    memcpy(value, p + 2, 4);
    *len = p[1] ? *value : 4;
    *ptr = (int *)(p[1] ? p + 6 : p + 2);
    return 1;
}

static int num(unsigned char *msg, int type, uint32_t dflt)
{
    unsigned char *p = find(msg, type);
    uint32_t v = dflt;
    if (p) memcpy(&v, p + 2, 4);
    return (int)v;
}

/* ---------- sessions ---------- */

uint32_t InitFileManager(void) { return (uint32_t)__sync_add_and_fetch(&cei_count, 1); }

int SetPoolSize(uint32_t cei, uint32_t size) { (void)cei; (void)size; return 0; }

int TermFileManager(uint32_t cei)
{
    for (int i = 1; i < MAX_FILES; i++)
        if (files[i].used && files[i].cei == (int)cei) { close(files[i].fd); files[i].used = 0; }
    return 0;
}

intptr_t GetFileHandleByCOBFS(int entry)
{
    return entry > 0 && entry < MAX_FILES && files[entry].used ? files[entry].fd : -1;
}

/* ---------- records ---------- */

static int slotsize(fmfile *f) { return 5 + f->maxlen; }

static int readslot(fmfile *f, off_t slot, unsigned char *buf, int *len)
{
    unsigned char hdr[5];
    if (pread(f->fd, hdr, 5, slot * slotsize(f)) != 5 || hdr[0] == 0) return 0;
    memcpy(len, hdr + 1, 4);
    if (buf) pread(f->fd, buf, *len, slot * slotsize(f) + 5);
    return 1;
}

static int writeslot(fmfile *f, off_t slot, const unsigned char *rec, int len, int present)
{
    unsigned char *buf = calloc(1, slotsize(f));
    buf[0] = (unsigned char)present;
    memcpy(buf + 1, &len, 4);
    if (rec) memcpy(buf + 5, rec, len);
    int rc = pwrite(f->fd, buf, slotsize(f), slot * slotsize(f)) == slotsize(f);
    free(buf);
    return rc;
}

static off_t slots(fmfile *f)
{
    struct stat st;
    fstat(f->fd, &st);
    return st.st_size / slotsize(f);
}

static int keyof(fmfile *f, int k, const unsigned char *rec, unsigned char *key)
{
    int n = 0;
    for (int i = 0; i < f->nseg[k]; i++) { memcpy(key + n, rec + f->segoff[k][i], f->seglen[k][i]); n += f->seglen[k][i]; }
    return n;
}

/* In the order of key k (equal keys in slot order), the first slot that matches cond over the
   first keylen bytes of the key: 32 equal, 16 greater, 48 greater or equal; with after >= 0 an
   equal key counts only in a slot beyond after. skip is a slot left out. */
static off_t findkey(fmfile *f, int k, const unsigned char *key, int keylen, int cond, off_t after, off_t skip)
{
    unsigned char *rec = malloc(f->maxlen), rk[MAX_KEY], best[MAX_KEY];
    off_t found = -1, n = slots(f);
    int len, klen = 0;
    for (off_t s = 0; s < n; s++) {
        if (s == skip || !readslot(f, s, rec, &len)) continue;
        klen = keyof(f, k, rec, rk);
        int c = key ? memcmp(rk, key, keylen < klen ? keylen : klen) : 1;
        int ok = (cond == 32 && c == 0) || (cond == 16 && c > 0) || (cond == 48 && c >= 0);
        if (ok && c == 0 && after >= 0 && s <= after) ok = 0;
        if (ok && (found < 0 || memcmp(rk, best, klen) < 0)) { found = s; memcpy(best, rk, klen); }
    }
    free(rec);
    return found;
}

/* A key that allows no duplicates already stands in a slot other than skip. */
static int duplicate(fmfile *f, const unsigned char *rec, off_t skip)
{
    unsigned char key[MAX_KEY];
    for (int k = 0; k < f->nkey; k++)
        if (!f->dup[k] && findkey(f, k, key, keyof(f, k, rec, key), 32, -1, skip) >= 0) return 1;
    return 0;
}

/* Another handle on the same file holds this slot locked. */
static int lockedbyother(fmfile *f, off_t slot)
{
    for (int i = 1; i < MAX_FILES; i++)
        if (files[i].used && &files[i] != f && files[i].locked == slot && strcmp(files[i].path, f->path) == 0)
            return 1;
    return 0;
}

static int fmopen(unsigned char *req, int *handle)
{
    unsigned char *name = find(req, 6);
    int flags = num(req, 22, 0), h, omode;
    char path[1024];
    uint32_t nl;
    if (!name) return ERR_PERMANENT;
    memcpy(&nl, name + 2, 4);
    if (nl >= sizeof path) nl = sizeof path - 1;
    memcpy(path, name + 6, nl); path[nl] = 0;
    while (nl > 0 && (path[nl - 1] == ' ' || path[nl - 1] == 0)) path[--nl] = 0;
    for (h = 1; h < MAX_FILES && files[h].used; h++) ;
    if (h == MAX_FILES) return ERR_PERMANENT;
    for (int i = 1; i < MAX_FILES; i++)
        if (files[i].used && strcmp(files[i].path, path) == 0 && (files[i].lockfile || (flags & 0x80)))
            return ERR_FILE_LOCKED;
    omode = (flags & (0x2000 | 0x1000 | 0x400)) ? O_RDWR : O_RDONLY;
    if (!(flags & 0x100)) omode |= O_CREAT;
    if (flags & 0x10000) omode |= O_TRUNC | O_CREAT;
    int fd = open(path, omode, 0666);
    if (fd < 0) return errno == ENOENT ? ERR_FILE_NOT_FOUND : ERR_PERMANENT | (errno << 24);
    fmfile *f = &files[h];
    memset(f, 0, sizeof *f);
    f->used = 1; f->fd = fd; f->locked = -1;
    f->rw = (omode & O_RDWR) != 0;
    strcpy(f->path, path);
    f->org = num(req, 3, 2);
    f->delim = num(req, 16, 2) == 1;
    f->varlen = (flags & 0x400000) != 0;
    f->maxlen = num(req, 10, 0);
    f->access = flags & 0xC000;
    f->lockfile = (flags & 0x80) != 0;
    unsigned char *kd = find(req, 18);
    if (kd) {
        /* [length][flags: 0x10 duplicates, 0x20 another segment follows][offset low][offset high] */
        uint32_t kl; memcpy(&kl, kd + 2, 4);
        for (uint32_t i = 0; i + 4 <= kl && f->nkey < MAX_KEYS; i += 4) {
            unsigned char *e = kd + 6 + i;
            int k = f->nkey;
            if (f->nseg[k] < 16) {
                f->seglen[k][f->nseg[k]] = e[0];
                f->segoff[k][f->nseg[k]++] = e[2] | (e[3] << 8);
            }
            f->dup[k] = (e[1] & 0x10) != 0;
            if (!(e[1] & 0x20)) f->nkey++;
        }
    }
    f->next = (flags & 0x20) ? lseek(fd, 0, SEEK_END) : 0;
    f->last = -1;
    *handle = h;
    return 0;
}

static int seqread(fmfile *f, unsigned char *record, int *len)
{
    if (f->delim) {
        int n = 0; unsigned char c;
        off_t p = f->next;
        ssize_t r = 0;
        while ((r = pread(f->fd, &c, 1, p)) == 1) {
            p++;
            if (c == '\n') break;
            if (n < f->maxlen) record[n++] = c;
        }
        if (p == f->next) return ERR_END_OF_FILE;
        if (n > 0 && record[n - 1] == '\r') n--;
        f->last = f->next; f->next = p; *len = n;
        return 0;
    }
    int n = f->maxlen;
    if (f->varlen && pread(f->fd, &n, 4, f->next) != 4) return ERR_END_OF_FILE;
    off_t at = f->next + (f->varlen ? 4 : 0);
    if (n > f->maxlen || pread(f->fd, record, n, at) != n) return ERR_END_OF_FILE;
    f->last = f->next; f->lastlen = n; f->next = at + n; *len = n;
    return 0;
}

static int seqwrite(fmfile *f, const unsigned char *record, int len, int rewrite)
{
    off_t at = rewrite ? f->last : lseek(f->fd, 0, SEEK_END);
    if (rewrite && (f->last < 0 || (!f->delim && f->varlen && len != f->lastlen))) return ERR_NO_RECORD;
    if (f->delim) {
        if (pwrite(f->fd, record, len, at) != len || pwrite(f->fd, "\r\n", 2, at + len) != 2) return ERR_PERMANENT;
        return 0;
    }
    if (f->varlen) { if (pwrite(f->fd, &len, 4, at) != 4) return ERR_PERMANENT; at += 4; }
    else if (len < f->maxlen) len = f->maxlen;
    return pwrite(f->fd, record, len, at) == len ? 0 : ERR_PERMANENT;
}

static int relop(fmfile *f, int func, unsigned char *req, unsigned char *record, int *len, int *recno)
{
    int n = num(req, 31, 0), cond = num(req, 24, 32), l;
    off_t s;
    switch (func) {
    case 9: /* READ random */
        if (n < 1 || !readslot(f, n - 1, record, len)) return ERR_NO_RECORD;
        s = n - 1;
        break;
    case 10: /* READ NEXT */
        for (s = f->next; s < slots(f) && !readslot(f, s, 0, &l); s++) ;
        if (s >= slots(f)) return ERR_END_OF_FILE;
        readslot(f, s, record, len);
        f->next = s + 1;
        break;
    case 7: /* START */
        s = n - 1 + (cond == 16);
        if (s < 0) s = 0;
        while (cond != 32 && s < slots(f) && !readslot(f, s, 0, &l)) s++;
        if (n < 1 || !readslot(f, s, 0, &l)) return ERR_NO_RECORD;
        f->next = s;
        *recno = (int)s + 1;
        return 0;
    case 14: case 15: /* WRITE */
        s = func == 15 && f->access == 0x4000 ? f->next : n - 1;
        if (s < 0) return ERR_NO_RECORD;
        if (readslot(f, s, 0, &l)) return ERR_DUPLICATE;
        if (!writeslot(f, s, record, num(req, 30, f->maxlen), 1)) return ERR_PERMANENT;
        if (func == 15) f->next = s + 1;
        break;
    case 11: case 12: /* REWRITE */
    case 5: case 6:   /* DELETE */
        s = (func == 12 || func == 6) ? f->last : n - 1;
        if (s < 0 || !readslot(f, s, 0, &l)) return ERR_NO_RECORD;
        if (lockedbyother(f, s)) return ERR_RECORD_LOCKED;
        writeslot(f, s, func >= 11 ? record : 0, func >= 11 ? num(req, 30, l) : 0, func >= 11);
        break;
    default:
        return ERR_PERMANENT;
    }
    if (func == 9 || func == 10) {
        if (lockedbyother(f, s)) return ERR_RECORD_LOCKED;
        f->locked = f->rw && !(num(req, 25, 0) & 128) ? s : -1;
    }
    f->last = s;
    *recno = (int)s + 1;
    return 0;
}

/* Indexed files: the request's key description names the key of reference (its first byte,
   the key number, indexes the keys of the OPEN); DELETE and REWRITE go by the primary key. */
static int idxop(fmfile *f, int func, unsigned char *req, unsigned char *record, int *len)
{
    unsigned char key[MAX_KEY], *kv = find(req, 32), *kr = find(req, 18);
    int cond = num(req, 24, 32), k = kr && kr[6] < f->nkey ? kr[6] : 0, klen, l;
    off_t s;
    if (func == 5 || func == 11 || func == 14 || func == 15) k = 0;
    if (kv) { memcpy(&klen, kv + 2, 4); memcpy(key, kv + 6, klen); }
    else klen = keyof(f, k, record, key);
    switch (func) {
    case 9: case 5: case 11: /* READ, DELETE, REWRITE by key */
        s = findkey(f, k, key, klen, 32, -1, -1);
        if (s < 0) return ERR_NO_RECORD;
        if (lockedbyother(f, s)) return ERR_RECORD_LOCKED;
        if (func == 11 && duplicate(f, record, s)) return ERR_DUPLICATE;
        if (func == 9) readslot(f, s, record, len);
        else if (func == 5) writeslot(f, s, 0, 0, 0);
        else writeslot(f, s, record, num(req, 30, f->maxlen), 1);
        break;
    case 10: /* READ NEXT in the order of the key of reference */
        k = f->kref;
        /* after the record at the position: its key in a later slot, or a greater key */
        s = findkey(f, k, f->havekey ? f->key : 0, f->keylen, 48, f->havekey && !f->inclusive ? f->last : -1, -1);
        if (s < 0) return ERR_END_OF_FILE;
        if (lockedbyother(f, s)) return ERR_RECORD_LOCKED;
        readslot(f, s, record, len);
        break;
    case 7: /* START */
        s = findkey(f, k, key, klen, cond & 0x70, -1, -1);
        if (s < 0) return ERR_NO_RECORD;
        {
            unsigned char *rec = malloc(f->maxlen);
            readslot(f, s, rec, &l);
            f->keylen = keyof(f, k, rec, f->key);
            free(rec);
        }
        f->kref = k; f->havekey = 1; f->inclusive = 1;
        return 0;
    case 14: case 15: /* WRITE */
        if (func == 15 && f->access == 0x4000 && f->havekey && memcmp(key, f->key, klen) <= 0) return ERR_KEY_SEQUENCE;
        if (duplicate(f, record, -1)) return ERR_DUPLICATE;
        s = slots(f);
        if (!writeslot(f, s, record, num(req, 30, f->maxlen), 1)) return ERR_PERMANENT;
        memcpy(f->key, key, klen); f->keylen = klen; f->kref = 0; f->havekey = 1; f->inclusive = 0;
        f->last = s;
        return 0;
    case 12: case 6: /* REWRITE, DELETE of the last record read */
        s = f->last;
        if (s < 0 || !readslot(f, s, 0, &l)) return ERR_NO_RECORD;
        if (func == 12) {
            unsigned char *rec = malloc(f->maxlen), k1[MAX_KEY], k2[MAX_KEY];
            readslot(f, s, rec, &l);
            int n = keyof(f, 0, rec, k1);
            keyof(f, 0, record, k2);
            int same = memcmp(k1, k2, n) == 0;
            free(rec);
            if (!same) return ERR_KEY_SEQUENCE;
            if (duplicate(f, record, s)) return ERR_DUPLICATE;
            writeslot(f, s, record, num(req, 30, f->maxlen), 1);
        } else writeslot(f, s, 0, 0, 0);
        break;
    default:
        return ERR_PERMANENT;
    }
    if (func == 9 || func == 10) {
        f->keylen = keyof(f, k, record, f->key);
        f->kref = k; f->havekey = 1; f->inclusive = 0;
        f->locked = f->rw && !(num(req, 25, 0) & 128) ? s : -1;
    }
    f->last = s;
    return 0;
}

/* Carries out the request and writes the response over it; returns the error code, 0 for success. */
int FileManager(uint32_t cei, unsigned char *record, unsigned char *req, uint32_t reqlen, unsigned char *runpath)
{
    (void)reqlen; (void)runpath;
    int func = num(req, 0, 0), h = 0, err = 0, len = -1, recno = -1;
    unsigned char *hp = find(req, 5);
    if (hp) memcpy(&h, hp + 6, 4);
    fmfile *f = h > 0 && h < MAX_FILES && files[h].used ? &files[h] : 0;
    if (func == 1) {
        err = fmopen(req, &h);
        if (!err) files[h].cei = (int)cei;
    } else if (func == 16 || func == 17) {
        err = 0;
    } else if (!f) {
        err = ERR_PERMANENT;
    } else if (func == 3) {
        close(f->fd); f->used = 0;
    } else if (func == 13) {
        f->locked = -1;
    } else if (f->org == 4) {
        err = relop(f, func, req, record, &len, &recno);
    } else if (f->org == 6) {
        err = idxop(f, func, req, record, &len);
    } else if (func == 10) {
        err = seqread(f, record, &len);
    } else if (func == 15 || func == 12) {
        err = seqwrite(f, record, num(req, 30, f->maxlen), func == 12);
    } else {
        err = ERR_PERMANENT;
    }
    InitReqMsgBuild(req, 2947);
    req[0] = 2;
    BldNumParm(1, (uint32_t)err);
    if (func == 1 && !err) BldStrParm(5, 4, (unsigned char *)&h);
    if (len >= 0) BldNumParm(30, (uint32_t)len);
    if (recno >= 0) BldNumParm(31, (uint32_t)recno);
    build = 0;
    return err;
}
