/*
 * Stand-in for the Windows DLLs (user32, gdi32, shlwapi, kernel32, ...) that the project's code
 * calls through DllImport. Under Linux those DLLs do not exist; Mono's dllmap (the
 * <assembly>.config files beside the assemblies) sends the calls here. Only the entries that a
 * job reaches are exported, each doing that entry's work on Linux. Strings come as UTF-8
 * (CharSet.Ansi under Mono).
 */
#include <string.h>

#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define MAX_PATH 260

static int is_sep(char c) { return c == '/' || c == '\\'; }

/* Splits a path into its components; returns their number. */
static int split(char *path, char **parts, int max)
{
    int n = 0;
    char *p = path;
    while (*p && n < max) {
        while (is_sep(*p)) *p++ = 0;
        if (!*p) break;
        parts[n++] = p;
        while (*p && !is_sep(*p)) p++;
    }
    return n;
}

/*
 * shlwapi PathRelativePathTo: the relative path from pszFrom (a folder, or the folder of a file)
 * to pszTo, "./sub/file" below it or "../other/file" beside it. Returns 0 when the two paths
 * share no root.
 */
int PathRelativePathTo(char *pszPath, const char *pszFrom, int dwAttrFrom, const char *pszTo, int dwAttrTo)
{
    char from[4096], to[4096], out[4096] = "";
    char *fp[512], *tp[512];
    int fn, tn, common = 0, i;
    (void)dwAttrTo;

    if (!pszPath || !pszFrom || !pszTo) return 0;
    if (is_sep(pszFrom[0]) != is_sep(pszTo[0])) return 0;
    strncpy(from, pszFrom, sizeof from - 1); from[sizeof from - 1] = 0;
    strncpy(to, pszTo, sizeof to - 1); to[sizeof to - 1] = 0;
    fn = split(from, fp, 512);
    tn = split(to, tp, 512);
    if (!(dwAttrFrom & FILE_ATTRIBUTE_DIRECTORY) && fn > 0) fn--;
    if (!is_sep(pszFrom[0]) && (fn == 0 || tn == 0 || strcmp(fp[0], tp[0]) != 0)) return 0;

    while (common < fn && common < tn && strcmp(fp[common], tp[common]) == 0) common++;
    if (common == fn) strcat(out, ".");
    for (i = common; i < fn; i++) strcat(out, i == common ? ".." : "/..");
    for (i = common; i < tn; i++) { strcat(out, "/"); strcat(out, tp[i]); }
    if (strlen(out) >= MAX_PATH) return 0;
    strcpy(pszPath, out);
    return 1;
}

/* ---- gdi32: font resources ---- */

#include <stdio.h>
#include <stdlib.h>

/* The font files added in this process, as Windows keeps them for the session. */
static char *added[256];
static int added_count;

/* A TrueType or OpenType file or collection, by its first four bytes. */
static int is_font_file(const char *path)
{
    unsigned char magic[4];
    FILE *f = fopen(path, "rb");
    int ok;
    if (!f) return 0;
    ok = fread(magic, 1, 4, f) == 4 &&
         (memcmp(magic, "\0\1\0\0", 4) == 0 || memcmp(magic, "OTTO", 4) == 0 ||
          memcmp(magic, "true", 4) == 0 || memcmp(magic, "ttcf", 4) == 0);
    fclose(f);
    return ok;
}

/* gdi32 AddFontResource: makes a font file available; returns the number of fonts added (0 on failure). */
int AddFontResource(const char *path)
{
    int i;
    if (!path || !is_font_file(path)) return 0;
    for (i = 0; i < added_count; i++)
        if (strcmp(added[i], path) == 0) return 1;
    if (added_count == 256) return 0;
    added[added_count++] = strdup(path);
    return 1;
}

/* gdi32 RemoveFontResource: nonzero when the file had been added. */
int RemoveFontResource(const char *path)
{
    int i;
    if (!path) return 0;
    for (i = 0; i < added_count; i++) {
        if (strcmp(added[i], path) == 0) {
            free(added[i]);
            added[i] = added[--added_count];
            return 1;
        }
    }
    return 0;
}

/* ---- user32: messages ---- */

/* No window on this desktop handles Windows messages: a message is taken and nobody answers it. */
int PostMessage(void *hWnd, unsigned int msg, void *wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 1;
}

long SendMessage(void *hWnd, unsigned int msg, void *wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
