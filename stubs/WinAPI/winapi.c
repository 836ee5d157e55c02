/* winapi.c - a stand-in for the Windows API functions (user32, wininet,
 * urlmon) that dorvaRel.Helpers.Classes.WinAPIHelper calls, so the helper
 * library runs under Mono; dorvaRel.Helpers.dll.config maps them here.
 * Mono passes CharSet.Auto/Ansi strings as UTF-8, LPWStr as UTF-16, and reads
 * the last error from errno.
 * Cookies come from the Netscape cookies.txt named by WINAPI_COOKIE_FILE
 * ("#HttpOnly_" marks HttpOnly ones), read again when that name changes.
 * Ending the browser session drops session cookies (expiry 0) and writes the
 * jar back, unless persisting was suppressed (option 81, value 3). */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_NOT_FOUND 1168
#define ERROR_INVALID_WINDOW_HANDLE 1400
#define ERROR_INTERNET_INVALID_OPTION 12009
#define E_INVALIDARG ((int32_t)0x80070057)

typedef struct { char *domain, *path, *name, *value; int sub, secure, httponly; long long expiry; } cookie;
typedef struct reason { void *hwnd; uint16_t *text; struct reason *next; } reason;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static cookie *jar;
static int jar_n, no_persist;
static char *jar_file;
static char *user_agent;
static reason *reasons;

static int fail(int err) { errno = err; return 0; }

static void cookie_free(cookie *c) { free(c->domain); free(c->path); free(c->name); free(c->value); }

static void jar_clear(void)
{
    for (int i = 0; i < jar_n; i++) cookie_free(&jar[i]);
    free(jar); jar = NULL; jar_n = 0;
}

/* Reads the cookie file when WINAPI_COOKIE_FILE names another file. */
static void jar_load(void)
{
    const char *file = getenv("WINAPI_COOKIE_FILE");
    if (!file) file = "";
    if (jar_file && strcmp(jar_file, file) == 0) return;
    jar_clear(); free(jar_file); jar_file = strdup(file);
    FILE *f = *file ? fopen(file, "r") : NULL;
    if (!f) return;
    char line[8192];
    while (fgets(line, sizeof line, f)) {
        char *p = line, *fld[7];
        int httponly = 0, n = 0;
        line[strcspn(line, "\r\n")] = 0;
        if (strncmp(p, "#HttpOnly_", 10) == 0) { httponly = 1; p += 10; }
        else if (*p == '#' || !*p) continue;
        for (fld[n++] = p; n < 7 && (p = strchr(p, '\t')); fld[n++] = p) *p++ = 0;
        if (n < 7) continue;
        cookie *c = realloc(jar, (jar_n + 1) * sizeof *jar);
        if (!c) break;
        jar = c; c = &jar[jar_n++];
        c->domain = strdup(fld[0]); c->sub = strcasecmp(fld[1], "TRUE") == 0;
        c->path = strdup(fld[2]); c->secure = strcasecmp(fld[3], "TRUE") == 0;
        c->expiry = strtoll(fld[4], NULL, 10);
        c->name = strdup(fld[5]); c->value = strdup(fld[6]); c->httponly = httponly;
    }
    fclose(f);
}

static void jar_save(void)
{
    FILE *f = jar_file && *jar_file ? fopen(jar_file, "w") : NULL;
    if (!f) return;
    fputs("# Netscape HTTP Cookie File\n", f);
    for (int i = 0; i < jar_n; i++) {
        cookie *c = &jar[i];
        fprintf(f, "%s%s\t%s\t%s\t%s\t%lld\t%s\t%s\n", c->httponly ? "#HttpOnly_" : "",
                c->domain, c->sub ? "TRUE" : "FALSE", c->path, c->secure ? "TRUE" : "FALSE",
                c->expiry, c->name, c->value);
    }
    fclose(f);
}

static int cookie_matches(const cookie *c, const char *host, size_t hlen, const char *path, int https)
{
    const char *d = c->domain + (c->domain[0] == '.');
    size_t dlen = strlen(d), plen = strlen(c->path);
    if (hlen == dlen ? strncasecmp(host, d, hlen) != 0
        : !(hlen > dlen && (c->sub || c->domain[0] == '.') && host[hlen - dlen - 1] == '.'
            && strncasecmp(host + hlen - dlen, d, dlen) == 0))
        return 0;
    if (strncmp(path, c->path, plen) != 0
        || !(path[plen] == 0 || path[plen] == '/' || path[plen] == '?' || path[plen] == '#'
             || (plen && c->path[plen - 1] == '/')))
        return 0;
    if (c->secure && !https) return 0;
    return c->expiry == 0 || c->expiry > (long long)time(NULL);
}

int InternetGetCookieEx(const char *url, const char *cookieName, char *data, uint32_t *size,
                        uint32_t flags, void *reserved)
{
    (void)reserved;
    if (!url || !size) return fail(ERROR_INVALID_PARAMETER);
    const char *host = strstr(url, "://");
    if (!host) return fail(ERROR_INVALID_PARAMETER);
    int https = strncasecmp(url, "https:", 6) == 0;
    host += 3;
    size_t hlen = strcspn(host, ":/?#");
    const char *path = host + strcspn(host, "/?#");
    if (*path != '/') path = "/";

    pthread_mutex_lock(&lock);
    jar_load();
    size_t len = 0, cap = 1;
    for (int i = 0; i < jar_n; i++)
        cap += strlen(jar[i].name) + strlen(jar[i].value) + 3;
    char *out = malloc(cap);
    if (!out) { pthread_mutex_unlock(&lock); return fail(ERROR_NOT_ENOUGH_MEMORY); }
    out[0] = 0;
    for (int i = 0; i < jar_n; i++) {
        cookie *c = &jar[i];
        if ((c->httponly && !(flags & 0x2000)) || (cookieName && strcmp(cookieName, c->name) != 0)
            || !cookie_matches(c, host, hlen, path, https))
            continue;
        len += sprintf(out + len, "%s%s%s%s", len ? "; " : "", c->name, *c->name ? "=" : "", c->value);
    }
    pthread_mutex_unlock(&lock);

    int err = 0;
    if (len == 0) err = ERROR_NO_MORE_ITEMS;
    else if (data && *size < len + 1) { *size = (uint32_t)len + 1; err = ERROR_INSUFFICIENT_BUFFER; }
    else if (!data) *size = (uint32_t)len + 1;
    else { memcpy(data, out, len + 1); *size = (uint32_t)len; }
    free(out);
    if (err) return fail(err);
    errno = 0;
    return 1;
}

int InternetSetOption(void *internet, uint32_t option, void *buffer, uint32_t length)
{
    (void)internet;
    if (option == 42) {
        pthread_mutex_lock(&lock);
        jar_load();
        int n = 0;
        for (int i = 0; i < jar_n; i++) {
            if (jar[i].expiry) jar[n++] = jar[i];
            else cookie_free(&jar[i]);
        }
        int changed = n != jar_n;
        jar_n = n;
        if (changed && !no_persist) jar_save();
        pthread_mutex_unlock(&lock);
    } else if (option == 81) {
        if (!buffer || length < 4) return fail(ERROR_INVALID_PARAMETER);
        if (*(int32_t *)buffer == 3) no_persist = 1;
    } else {
        return fail(ERROR_INTERNET_INVALID_OPTION);
    }
    errno = 0;
    return 1;
}

/* The length counts UTF-16 units on the managed side, so the whole string is kept. */
int32_t UrlMkSetSessionOption(int32_t option, const char *buffer, int32_t length, int32_t reserved)
{
    (void)length; (void)reserved;
    if (option != 0x10000002 && (option != 0x10000001 || !buffer)) return E_INVALIDARG;
    pthread_mutex_lock(&lock);
    free(user_agent);
    user_agent = option == 0x10000001 ? strdup(buffer) : NULL;
    pthread_mutex_unlock(&lock);
    return 0;
}

int ShutdownBlockReasonCreate(void *hwnd, const uint16_t *text)
{
    if (!hwnd) return fail(ERROR_INVALID_WINDOW_HANDLE);
    if (!text) return fail(ERROR_INVALID_PARAMETER);
    size_t n = 1;
    while (text[n - 1]) n++;
    uint16_t *copy = malloc(n * sizeof *copy);
    if (!copy) return fail(ERROR_NOT_ENOUGH_MEMORY);
    memcpy(copy, text, n * sizeof *copy);
    pthread_mutex_lock(&lock);
    reason *r = reasons;
    while (r && r->hwnd != hwnd) r = r->next;
    if (!r && (r = calloc(1, sizeof *r))) { r->hwnd = hwnd; r->next = reasons; reasons = r; }
    if (r) { free(r->text); r->text = copy; } else free(copy);
    pthread_mutex_unlock(&lock);
    if (!r) return fail(ERROR_NOT_ENOUGH_MEMORY);
    errno = 0;
    return 1;
}

int ShutdownBlockReasonDestroy(void *hwnd)
{
    pthread_mutex_lock(&lock);
    reason **p = &reasons, *r;
    while ((r = *p) && r->hwnd != hwnd) p = &r->next;
    if (r) { *p = r->next; free(r->text); free(r); }
    pthread_mutex_unlock(&lock);
    if (!r) return fail(hwnd ? ERROR_NOT_FOUND : ERROR_INVALID_WINDOW_HANDLE);
    errno = 0;
    return 1;
}
