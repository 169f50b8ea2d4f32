/*
 * Stand-in for the kernel32.dll calls of Pelvitia.COBOL.Runtime.dll under Mono (mapped by
 * Pelvitia.COBOL.Runtime.dll.config for that assembly only). ReadFile, WriteFile and
 * SetFilePointer work on the descriptors that the file manager stand-in hands out for BSAM
 * files; LoadLibrary, GetProcAddress and FreeLibrary load an external file handler over
 * dlopen, dlsym and dlclose; GetPrivateProfileString reads one key of an information file into
 * the caller's UTF-16 buffer.
 */
#include <ctype.h>
#include <dlfcn.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

int ReadFile(intptr_t file, void *buffer, uint32_t size, uint32_t *done, void *overlapped)
{
    (void)overlapped;
    ssize_t n = read((int)file, buffer, size);
    *done = n < 0 ? 0 : (uint32_t)n;
    return n >= 0;
}

int WriteFile(intptr_t file, const void *buffer, uint32_t size, uint32_t *done, void *overlapped)
{
    (void)overlapped;
    ssize_t n = write((int)file, buffer, size);
    *done = n < 0 ? 0 : (uint32_t)n;
    return n >= 0;
}

/* Move methods 0 from the start, 1 from the current position, 2 from the end; the high half of
   the distance comes in and the high half of the new position goes out through high. */
uint32_t SetFilePointer(intptr_t file, int32_t distance, int32_t *high, uint32_t method)
{
    off_t move = high ? ((off_t)*high << 32) | (uint32_t)distance : distance;
    off_t at = lseek((int)file, move, method == 2 ? SEEK_END : method == 1 ? SEEK_CUR : SEEK_SET);
    if (at < 0) return UINT32_MAX;
    if (high) *high = (int32_t)(at >> 32);
    return (uint32_t)at;
}

void *LoadLibrary(const char *name) { return dlopen(name, RTLD_NOW); }

void *GetProcAddress(void *module, const char *name) { return dlsym(module, name); }

uint32_t FreeLibrary(void *module) { return dlclose(module) == 0; }

static char *trim(char *s)
{
    char *e = s + strlen(s);
    while (isspace((unsigned char)*s)) s++;
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* The caller's UTF-16 text as UTF-8 in out, which holds size bytes with the terminator. */
static void narrow(const uint16_t *in, char *out, size_t size)
{
    size_t left = 0;
    char *from = (char *)in;
    while (in && in[left]) left++;
    left *= 2;
    size--;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &from, &left, &out, &size);
    iconv_close(cd);
    *out = 0;
}

/* The value of key in [section] of file, or the default; all strings are UTF-16, as the W
   function takes them. Returns the number of characters copied into value, which holds size
   characters with the terminator. */
uint32_t GetPrivateProfileString(const uint16_t *section, const uint16_t *key, const uint16_t *dflt, uint16_t *value, uint32_t size, const uint16_t *file)
{
    char want_section[256], want_key[256], name[1024], line[1024], *found = 0;
    int in = 0;
    narrow(section, want_section, sizeof want_section);
    narrow(key, want_key, sizeof want_key);
    narrow(file, name, sizeof name);
    FILE *f = fopen(name, "r");
    while (f && !found && fgets(line, sizeof line, f)) {
        char *t = trim(line), *eq = strchr(t, '=');
        if (*t == '[') {
            char *close = strchr(t, ']');
            if (close) *close = 0;
            in = strcasecmp(t + 1, want_section) == 0;
        } else if (in && eq) {
            *eq = 0;
            if (strcasecmp(trim(t), want_key) == 0) found = trim(eq + 1);
        }
    }
    uint32_t n = 0;
    if (size > 0 && found) {
        char *to = (char *)value;
        size_t left = strlen(found), room = (size_t)(size - 1) * 2;
        iconv_t cd = iconv_open("UTF-16LE", "UTF-8");
        iconv(cd, &found, &left, &to, &room);
        iconv_close(cd);
        n = (uint32_t)((to - (char *)value) / 2);
    } else if (size > 0) {
        while (dflt && dflt[n] && n < size - 1) n++;
        memmove(value, dflt, n * 2);
    }
    if (size > 0) value[n] = 0;
    if (f) fclose(f);
    return n;
}
