/*
 * STAND-IN: not the Windows shell. Built by RENMETO.Util.csproj into libshell32.so, which mono
 * loads beside RENMETO.Util.dll for KcEnv's DllImport("shell32.dll"). It serves SHGetFolderPath
 * for the two folders KcEnv asks for: CSIDL_PERSONAL gives $HOME/Documents and
 * CSIDL_COMMON_DOCUMENTS gives /var/tmp/Public Documents. Any other folder fails.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

#define CSIDL_PERSONAL         0x0005
#define CSIDL_COMMON_DOCUMENTS 0x002e
#define CSIDL_FLAG_CREATE      0x8000
#define MAX_PATH               260
#define S_OK                   0
#define E_FAIL                 ((int)0x80004005)

/* Writes the UTF-8 path into the caller's buffer of MAX_PATH UTF-16 units. */
static void to_utf16(const unsigned char *s, uint16_t *out)
{
    int n = 0;
    while (*s && n < MAX_PATH - 2) {
        uint32_t c = *s++;
        if (c >= 0xF0) { c = (c & 0x07) << 18; c |= (*s++ & 0x3F) << 12; c |= (*s++ & 0x3F) << 6; c |= *s++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 0x0F) << 12; c |= (*s++ & 0x3F) << 6; c |= *s++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6; c |= *s++ & 0x3F; }
        if (c > 0xFFFF) {
            c -= 0x10000;
            out[n++] = (uint16_t)(0xD800 | (c >> 10));
            c = 0xDC00 | (c & 0x3FF);
        }
        out[n++] = (uint16_t)c;
    }
    out[n] = 0;
}

int SHGetFolderPath(void *hwndOwner, int nFolder, void *hToken, uint32_t dwFlags, uint16_t *pszPath)
{
    char path[MAX_PATH];
    const char *home = getenv("HOME");
    switch (nFolder & ~CSIDL_FLAG_CREATE) {
    case CSIDL_PERSONAL:
        snprintf(path, sizeof path, "%s/Documents", home ? home : "");
        break;
    case CSIDL_COMMON_DOCUMENTS:
        snprintf(path, sizeof path, "/var/tmp/Public Documents");
        break;
    default:
        pszPath[0] = 0;
        return E_FAIL;
    }
    if (nFolder & CSIDL_FLAG_CREATE)
        mkdir(path, 0777);
    to_utf16((const unsigned char *)path, pszPath);
    return S_OK;
}
