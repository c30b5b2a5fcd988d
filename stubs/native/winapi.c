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
