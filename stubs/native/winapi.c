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
#include <limits.h>
#include <unistd.h>
#include <sys/stat.h>
#include <dlfcn.h>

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

/*
 * The link that makes a font file available to the session's programs: the file's name in the
 * user's fontconfig font folder, $XDG_DATA_HOME/fonts (~/.local/share/fonts). The folder is made
 * when asked.
 */
static void font_link(const char *path, char *link, int make_folder)
{
    const char *data = getenv("XDG_DATA_HOME"), *name = strrchr(path, '/');
    char *p;
    if (data && *data) snprintf(link, PATH_MAX, "%s/fonts/", data);
    else snprintf(link, PATH_MAX, "%s/.local/share/fonts/", getenv("HOME") ? getenv("HOME") : "");
    for (p = link + 1; make_folder && *p; p++)
        if (*p == '/') { *p = 0; mkdir(link, 0755); *p = '/'; }
    strncat(link, name ? name + 1 : path, PATH_MAX - strlen(link) - 1);
}

/* True when the file lies in (or below) one of fontconfig's font folders: it is available already. */
static int in_font_folder(const char *path)
{
    void *fc = dlopen("libfontconfig.so.1", RTLD_NOW);
    void *(*loadConfig)(void), *(*fontDirs)(void *);
    char *(*next)(void *);
    void (*listDone)(void *), (*configDestroy)(void *);
    void *config, *dirs;
    char *dir, real[PATH_MAX];
    int found = 0;
    if (!fc) return 0;
    loadConfig = (void *(*)(void))dlsym(fc, "FcInitLoadConfig");
    fontDirs = (void *(*)(void *))dlsym(fc, "FcConfigGetFontDirs");
    next = (char *(*)(void *))dlsym(fc, "FcStrListNext");
    listDone = (void (*)(void *))dlsym(fc, "FcStrListDone");
    configDestroy = (void (*)(void *))dlsym(fc, "FcConfigDestroy");
    if (!loadConfig || !fontDirs || !next || !listDone || !configDestroy || !(config = loadConfig())) return 0;
    dirs = fontDirs(config);
    while (dirs && !found && (dir = next(dirs))) {
        size_t n;
        if (!realpath(dir, real)) continue;
        n = strlen(real);
        found = strncmp(path, real, n) == 0 && path[n] == '/';
    }
    if (dirs) listDone(dirs);
    configDestroy(config);
    return found;
}

/*
 * gdi32 AddFontResource: makes a font file available to the session's programs, as fontconfig
 * does, through a link in the user's font folder (a file in a font folder needs none). Returns the
 * number of fonts added (0 on failure).
 */
int AddFontResource(const char *path)
{
    char full[PATH_MAX], link[PATH_MAX], target[PATH_MAX];
    if (!path || !is_font_file(path) || !realpath(path, full)) return 0;
    if (in_font_folder(full)) return 1;
    font_link(full, link, 1);
    /* An older link of that name gives way; a file of that name stays. */
    if (readlink(link, target, sizeof target) >= 0) unlink(link);
    return symlink(full, link) == 0;
}

/* gdi32 RemoveFontResource: removes the file's link; nonzero when there was one. */
int RemoveFontResource(const char *path)
{
    char full[PATH_MAX], link[PATH_MAX], target[PATH_MAX];
    ssize_t n;
    if (!path) return 0;
    if (!realpath(path, full)) strncpy(full, path, PATH_MAX - 1), full[PATH_MAX - 1] = 0;
    font_link(full, link, 0);
    n = readlink(link, target, sizeof target - 1);
    if (n < 0) return 0;
    target[n] = 0;
    return strcmp(target, full) == 0 && unlink(link) == 0;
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

/* No window of this desktop is a Windows window: the mouse wheel stays with its own window. */
void *WindowFromPoint(long pt)
{
    (void)pt;
    return 0;
}

/* Mono draws its own caret; there is no Windows caret to hide. */
long HideCaret(void *hWnd)
{
    (void)hWnd;
    return 1;
}

/* ---- kernel32 ---- */

/* Nothing restarts programs after an update or a crash here: registered, nothing more (S_OK). */
int RegisterApplicationRestart(const void *commandLine, int flags)
{
    (void)commandLine; (void)flags;
    return 0;
}

/* ---- gdi32: the installed font families, from fontconfig ---- */

#pragma pack(push, 1)
typedef struct {
    int lfHeight, lfWidth, lfEscapement, lfOrientation, lfWeight;
    unsigned char lfItalic, lfUnderline, lfStrikeOut, lfCharSet;
    unsigned char lfOutPrecision, lfClipPrecision, lfQuality, lfPitchAndFamily;
    char lfFaceName[32];
} LOGFONTA;

typedef struct {
    LOGFONTA elfLogFont;
    char elfFullName[64];
    char elfStyle[32];
    char elfScript[32];
} ENUMLOGFONTEXA;
#pragma pack(pop)

typedef struct { int nfont; int sfont; void **fonts; } FcFontSet;
typedef int (*EnumFontExProc)(ENUMLOGFONTEXA *elfe, void *ntme, int fontType, int lParam);

#define TRUETYPE_FONTTYPE 4

/*
 * gdi32 EnumFontFamiliesEx: calls back once for each style of each family fontconfig knows, with
 * the family as the face and full name, the weight (700 for bold) and italic from the style.
 * Returns the last callback's answer, as Windows does.
 */
int EnumFontFamiliesEx(void *hdc, LOGFONTA *logfont, EnumFontExProc proc, int lParam, unsigned int flags)
{
    void *fc = dlopen("libfontconfig.so.1", RTLD_NOW);
    void *(*loadConfigAndFonts)(void), *config;
    void (*configDestroy)(void *);
    void *(*patternCreate)(void);
    void *(*objectSetBuild)(const char *, ...);
    FcFontSet *(*fontList)(void *, void *, void *);
    int (*getString)(void *, const char *, int, char **);
    int (*getInteger)(void *, const char *, int, int *);
    void (*fontSetDestroy)(FcFontSet *);
    void *pattern, *objects;
    FcFontSet *set;
    int i, result = 0;
    unsigned char ntme[256] = {0};
    (void)hdc; (void)flags;

    if (!fc || !proc) return 0;
    patternCreate = (void *(*)(void))dlsym(fc, "FcPatternCreate");
    objectSetBuild = (void *(*)(const char *, ...))dlsym(fc, "FcObjectSetBuild");
    fontList = (FcFontSet *(*)(void *, void *, void *))dlsym(fc, "FcFontList");
    getString = (int (*)(void *, const char *, int, char **))dlsym(fc, "FcPatternGetString");
    getInteger = (int (*)(void *, const char *, int, int *))dlsym(fc, "FcPatternGetInteger");
    fontSetDestroy = (void (*)(FcFontSet *))dlsym(fc, "FcFontSetDestroy");
    loadConfigAndFonts = (void *(*)(void))dlsym(fc, "FcInitLoadConfigAndFonts");
    configDestroy = (void (*)(void *))dlsym(fc, "FcConfigDestroy");
    if (!patternCreate || !objectSetBuild || !fontList || !getString || !getInteger || !fontSetDestroy
        || !loadConfigAndFonts || !configDestroy || !(config = loadConfigAndFonts())) return 0;

    /* A configuration read now: it lists the fonts made available since the program started. */
    pattern = patternCreate();
    objects = objectSetBuild("family", "style", "weight", "slant", (char *)0);
    set = fontList(config, pattern, objects);
    for (i = 0; set && i < set->nfont; i++) {
        ENUMLOGFONTEXA elfe;
        char *family = 0, *style = 0;
        int weight = 80, slant = 0;
        if (getString(set->fonts[i], "family", 0, &family) != 0 || !family) continue;
        if (logfont && logfont->lfFaceName[0] && strcmp(logfont->lfFaceName, family) != 0) continue;
        getString(set->fonts[i], "style", 0, &style);
        getInteger(set->fonts[i], "weight", 0, &weight);
        getInteger(set->fonts[i], "slant", 0, &slant);

        memset(&elfe, 0, sizeof elfe);
        elfe.elfLogFont.lfWeight = weight >= 200 ? 700 : 400;
        elfe.elfLogFont.lfItalic = slant >= 100;
        elfe.elfLogFont.lfCharSet = 1;
        strncpy(elfe.elfLogFont.lfFaceName, family, 31);
        strncpy(elfe.elfFullName, family, 63);
        if (style) strncpy(elfe.elfStyle, style, 31);
        result = proc(&elfe, ntme, TRUETYPE_FONTTYPE, lParam);
        if (!result) break;
    }
    if (set) fontSetDestroy(set);
    configDestroy(config);
    return result;
}

/* gdi32 CreateFontIndirect: a new font handle; GDI+ (libgdiplus) makes the fonts themselves here. */
void *CreateFontIndirect(const LOGFONTA *logfont)
{
    static long handles;
    return logfont ? (void *)++handles : 0;
}

/* gdi32 DeleteObject: the handles above hold nothing to free. */
int DeleteObject(void *handle)
{
    return handle != 0;
}
