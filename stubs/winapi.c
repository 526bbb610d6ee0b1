/*
 * Stand-in for the Windows DLLs that FolderEX calls (user32.dll, uxtheme.dll, shell32.dll,
 * kernel32, netapi32), which do not exist under Mono on Linux. Only the entry points FolderEX
 * reaches are here; FolderEX.dll.config maps the DLL names to this library.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

/* libgdiplus: under Mono a GpBitmap pointer is the HICON that Icon.FromHandle accepts. */
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
extern int GdipDisposeImage(void *image);
#define PIXEL_FORMAT_32BPP_ARGB 0x26200A
#define E_FAIL ((int32_t)0x80004005)
#define ERROR_NOT_SUPPORTED 50

/* No native tree view here: extended styles and themes are not applied. */
intptr_t SendMessage(intptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam) { return 0; }
int SetWindowTheme(intptr_t hwnd, const void *app, const void *idlist) { return 0; }

/* Shell settings: every flag is left clear (hidden and system folders are not shown). */
void SHGetSettings(int32_t *state, int mask) { *state = 0; }

/* There are no Windows known folders here. */
int32_t SHGetKnownFolderPath(const void *rfid, uint32_t flags, intptr_t token, void **path)
{
    *path = NULL;
    return E_FAIL;
}

static void *blank_icon(void)
{
    void *bitmap = NULL;
    if (GdipCreateBitmapFromScan0(16, 16, 0, PIXEL_FORMAT_32BPP_ARGB, NULL, &bitmap) != 0) return NULL;
    return bitmap;
}

/* No icon resources here: every request gets one blank 16x16 icon. */
int ExtractIconExW(const void *file, int index, void **large, void **small, unsigned int count)
{
    if (large) *large = blank_icon();
    if (small) *small = blank_icon();
    return 1;
}

/* Frees an icon made above. */
int DestroyIcon(void *icon) { return icon != NULL && GdipDisposeImage(icon) == 0; }

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Reads key in [section] of an INI file; the default when the file, section or key is missing. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *path)
{
    char line[1024];
    const char *value = def ? def : "";
    char found[1024];
    int insection = 0, length;
    FILE *file = path ? fopen(path, "r") : NULL;
    if (file) {
        while (fgets(line, sizeof line, file)) {
            char *text = trim(line), *equals;
            if (*text == '[') {
                char *close = strchr(text, ']');
                if (close) *close = '\0';
                insection = strcasecmp(trim(text + 1), section) == 0;
            } else if (insection && (equals = strchr(text, '=')) != NULL) {
                *equals = '\0';
                if (strcasecmp(trim(text), key) == 0) {
                    strcpy(found, trim(equals + 1));
                    value = found;
                    break;
                }
            }
        }
        fclose(file);
    }
    if (size <= 0) return 0;
    length = (int)strlen(value);
    if (length > size - 1) length = size - 1;
    memcpy(buffer, value, length);
    buffer[length] = '\0';
    return length;
}

/* No network browse service here: no servers and no shares. */
int NetServerEnum(const void *server, int level, void **buffer, int maxlen, int *read, int *total,
                  int type, const void *domain, int *resume)
{
    *read = *total = *resume = 0;
    return ERROR_NOT_SUPPORTED;
}

int NetShareEnum(const void *server, int level, void **buffer, int maxlen, int *read, int *total, int *resume)
{
    *buffer = NULL;
    *read = *total = 0;
    return ERROR_NOT_SUPPORTED;
}

int NetApiBufferFree(void *buffer) { return 0; }
