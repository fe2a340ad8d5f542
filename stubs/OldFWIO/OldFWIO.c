/*
 * Stand-in for FabriWIN's native OldFWIO.dll (old tool inventory, special tool and part files).
 * Built with gcc into libOldFWIO.so, which Mono loads for [DllImport("OldFWIO.dll")].
 * The real library's binary formats are not used: it reads and writes this plain text form.
 *
 * All three forms: one record a line, '#' starts a comment line, blank lines are skipped, numbers
 * are C-locale decimals. Paths may use '\' as separator. Lengths are in inches, angles in radians.
 *
 * .inv (old tool inventory), one tool a line, fields separated by commas:
 *     shape, dimX, dimY, dimZ, toolSize, n, a1..an, m, d1..dm
 *   shape: a shape name (ROUND, SQUARE, RECTANGLE, OBROUND, SINGLE D, DOUBLE D, TRIANGLE, ... or
 *   RO, SQ, RE, ...) or else a special tool's name, whose shape is in <name>.spt; n key angles
 *   and m die clearances, at most 6 each.     e.g.   RECTANGLE, 1.0, 0.25, 0, 1.25, 2, 0, 1.5708, 1, 0.004
 *
 * .spt (special tool), keyword lines in any order, then the shapes in drawing order:
 *     station <stationSize>
 *     size <toolSize>
 *     dim <x> <y> <z>
 *     keys <n> a1..an
 *     dies <m> d1..dm
 *     deadzone <x> <y>
 *     shape <type> <originX> <originY> <p0> <p1> <p2> <p3>
 *   type: 1 circle (p0 radius), 4 line (p0,p1 end offset), 5 arc (p0 radius, p1 start, p2 sweep),
 *   3/14 rectangle (p0 width, p1 height, p2 rotation), 17 pin, 11 grid, ... (the codes callers draw).
 *
 * .prt (part), written by SaveFwPart from what InitFwPart and the Add* calls collected:
 *     version <vers>
 *     part <width> <height> <thickness> <quantity>
 *     product|assembly|material|machine|inventor|materialfile <text>      (only those given)
 *     pattern <type> <flags> <x> <y> <p0..p8> <toolFlags> <toolAngle> <ptX> <ptY> <firstX> <firstY> <rows> <cols> <xSpace> <ySpace> [spToolName]
 *     group <id> <x> <y> <angle> <spToolName>
 *     grouppat <groupId> <type> <flags> <x> <y> <p0..p8>
 */
#define _GNU_SOURCE
#include <locale.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAXLINE 1024
#define NPARM 9

static locale_t c_locale(void)
{
    static locale_t loc = (locale_t)0;
    if (!loc)
        loc = newlocale(LC_NUMERIC_MASK, "C", (locale_t)0);
    return loc;
}

static FILE *open_path(const char *path, const char *mode)
{
    char buf[4096];
    size_t i;
    if (!path || strlen(path) >= sizeof buf)
        return NULL;
    for (i = 0; path[i]; i++)
        buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = 0;
    return fopen(buf, mode);
}

/* Reads one number from *s (skipping spaces and one comma); 0 when there is none. */
static int read_num(char **s, double *v)
{
    char *end;
    while (**s == ' ' || **s == '\t' || **s == ',')
        (*s)++;
    *v = strtod_l(*s, &end, c_locale());
    if (end == *s)
        return 0;
    *s = end;
    return 1;
}

/* A counted list: n then n values (n from 0 to 6). */
static int read_list(char **s, int *n, float v[6])
{
    double d;
    int i;
    if (!read_num(s, &d) || d < 0 || d > 6 || d != (int)d)
        return 0;
    *n = (int)d;
    for (i = 0; i < 6; i++)
        v[i] = 0;
    for (i = 0; i < *n; i++) {
        if (!read_num(s, &d))
            return 0;
        v[i] = (float)d;
    }
    return 1;
}

static int at_end(const char *s)
{
    while (*s == ' ' || *s == '\t' || *s == ',' || *s == '\r' || *s == '\n')
        s++;
    return *s == 0;
}

static int skip_line(const char *s)
{
    while (*s == ' ' || *s == '\t')
        s++;
    return *s == 0 || *s == '\r' || *s == '\n' || *s == '#';
}

/* ---- old tool inventory (.inv) ---- */

typedef struct {
    char shape[128];
    float dim[4];           /* x, y, z, tool size */
    int acount, dcount;
    float a[6], d[6];
} InvTool;

static InvTool *inv_tools;
static int inv_count;

/* Loads the file; iCount gets the number of tools. Returns 1, or 0 when the file is missing or a
   line is malformed (then iCount is 0). */
int LoadOldToolInventoryForCount(const char *invFilepath, int *iCount)
{
    char line[MAXLINE];
    FILE *f = open_path(invFilepath, "r");
    int cap = 0, ok = 1;
    inv_count = 0;
    *iCount = 0;
    if (!f)
        return 0;
    while (ok && fgets(line, sizeof line, f)) {
        InvTool t;
        char *s = line, *comma;
        double v;
        int i, n;
        if (skip_line(line))
            continue;
        memset(&t, 0, sizeof t);
        comma = strchr(s, ',');
        n = comma ? (int)(comma - s) : (int)strcspn(s, "\r\n");
        while (n > 0 && (s[n - 1] == ' ' || s[n - 1] == '\t'))
            n--;
        while (*s == ' ' || *s == '\t')
            s++, n--;
        if (n <= 0 || n >= (int)sizeof t.shape) {
            ok = 0;
            break;
        }
        memcpy(t.shape, s, n);
        s = comma ? comma : s + n;
        for (i = 0; i < 4 && ok; i++) {
            ok = read_num(&s, &v);
            t.dim[i] = (float)v;
        }
        ok = ok && read_list(&s, &t.acount, t.a) && read_list(&s, &t.dcount, t.d) && at_end(s);
        if (!ok)
            break;
        if (inv_count == cap) {
            cap = cap ? cap * 2 : 16;
            inv_tools = realloc(inv_tools, cap * sizeof *inv_tools);
        }
        inv_tools[inv_count++] = t;
    }
    fclose(f);
    if (!ok) {
        inv_count = 0;
        return 0;
    }
    *iCount = inv_count;
    return 1;
}

/* Tool atIndex of the last loaded inventory; an index out of range gives an empty shape and zeros. */
void GetOldToolInventoryInformation(int atIndex, char *strShape, float *iDimX, float *iDimY, float *iDimZ,
        float *iToolSize, int *acount, float *ia1, float *ia2, float *ia3, float *ia4, float *ia5, float *ia6,
        int *dcount, float *id1, float *id2, float *id3, float *id4, float *id5, float *id6)
{
    static const InvTool none;
    const InvTool *t = atIndex >= 0 && atIndex < inv_count ? &inv_tools[atIndex] : &none;
    strcpy(strShape, t->shape);
    *iDimX = t->dim[0]; *iDimY = t->dim[1]; *iDimZ = t->dim[2]; *iToolSize = t->dim[3];
    *acount = t->acount;
    *ia1 = t->a[0]; *ia2 = t->a[1]; *ia3 = t->a[2]; *ia4 = t->a[3]; *ia5 = t->a[4]; *ia6 = t->a[5];
    *dcount = t->dcount;
    *id1 = t->d[0]; *id2 = t->d[1]; *id3 = t->d[2]; *id4 = t->d[3]; *id5 = t->d[4]; *id6 = t->d[5];
}

/* ---- special tool file (.spt) ---- */

typedef struct {
    int type;
    float v[6];             /* originX, originY, p0..p3 */
} SptShape;

static SptShape *spt_shapes;
static int spt_count;

/* Opens a special tool file and keeps its shapes for GetShapeAt. OpenSucess gets the number of
   shapes (0 when the file is missing or malformed; then every output is 0). Returns 1 or 0.
   flag is accepted and not used. */
int OpenSpecialToolFile(const char *spFilepath, int *OpenSucess, float *stationSize, float *toolSize,
        float *dimX, float *dimY, float *dimZ, int *nKeyCount, float *a1, float *a2, float *a3, float *a4,
        float *a5, float *a6, int *nDieCount, float *d1, float *d2, float *d3, float *d4, float *d5,
        float *d6, float *deadZoneX, float *deadZoneY, const char *flag)
{
    char line[MAXLINE], key[16];
    float st = 0, sz = 0, dim[3] = { 0, 0, 0 }, a[6] = { 0 }, d[6] = { 0 }, dz[2] = { 0, 0 };
    int na = 0, nd = 0, cap = 0, ok = 1, i;
    FILE *f = open_path(spFilepath, "r");
    (void)flag;
    spt_count = 0;
    if (!f)
        ok = 0;
    while (ok && fgets(line, sizeof line, f)) {
        char *s = line;
        double v[7];
        int k, n;
        if (skip_line(line))
            continue;
        if (sscanf(line, " %15s%n", key, &n) != 1) {
            ok = 0;
            break;
        }
        s += n;
        if (!strcmp(key, "station") || !strcmp(key, "size")) {
            ok = read_num(&s, v);
            *(!strcmp(key, "size") ? &sz : &st) = (float)v[0];
        } else if (!strcmp(key, "dim") || !strcmp(key, "deadzone")) {
            n = strcmp(key, "dim") ? 2 : 3;
            for (k = 0; k < n && ok; k++) {
                ok = read_num(&s, v);
                (n == 3 ? dim : dz)[k] = (float)v[0];
            }
        } else if (!strcmp(key, "keys")) {
            ok = read_list(&s, &na, a);
        } else if (!strcmp(key, "dies")) {
            ok = read_list(&s, &nd, d);
        } else if (!strcmp(key, "shape")) {
            SptShape sh;
            for (k = 0; k < 7 && ok; k++)
                ok = read_num(&s, &v[k]);
            if (!ok)
                break;
            sh.type = (int)v[0];
            for (k = 0; k < 6; k++)
                sh.v[k] = (float)v[k + 1];
            if (spt_count == cap) {
                cap = cap ? cap * 2 : 16;
                spt_shapes = realloc(spt_shapes, cap * sizeof *spt_shapes);
            }
            spt_shapes[spt_count++] = sh;
        } else {
            ok = 0;
        }
        ok = ok && at_end(s);
    }
    if (f)
        fclose(f);
    if (!ok) {
        spt_count = 0;
        st = sz = dz[0] = dz[1] = 0;
        na = nd = 0;
        for (i = 0; i < 6; i++)
            a[i] = d[i] = 0;
        for (i = 0; i < 3; i++)
            dim[i] = 0;
    }
    *OpenSucess = spt_count;
    *stationSize = st; *toolSize = sz;
    *dimX = dim[0]; *dimY = dim[1]; *dimZ = dim[2];
    *nKeyCount = na;
    *a1 = a[0]; *a2 = a[1]; *a3 = a[2]; *a4 = a[3]; *a5 = a[4]; *a6 = a[5];
    *nDieCount = nd;
    *d1 = d[0]; *d2 = d[1]; *d3 = d[2]; *d4 = d[3]; *d5 = d[4]; *d6 = d[5];
    *deadZoneX = dz[0]; *deadZoneY = dz[1];
    return ok;
}

/* Shape atIndex of the file last opened; an index out of range gives type 0 and zeros. */
void GetShapeAt(int atIndex, int *shapeType, float *originX, float *originY, float *parm0, float *parm1,
        float *parm2, float *parm3)
{
    static const SptShape none;
    const SptShape *s = atIndex >= 0 && atIndex < spt_count ? &spt_shapes[atIndex] : &none;
    *shapeType = s->type;
    *originX = s->v[0]; *originY = s->v[1];
    *parm0 = s->v[2]; *parm1 = s->v[3]; *parm2 = s->v[4]; *parm3 = s->v[5];
}

/* ---- part (.prt) ---- */

typedef struct {
    int group;              /* 0: a pattern of the part; else the group it belongs to */
    int type, flags, toolFlags;
    short rows, cols;
    float x, y, parm[NPARM], tool[7]; /* toolAngle, ptX, ptY, firstX, firstY, xSpace, ySpace */
    char *name;
} FwPattern;

typedef struct {
    float x, y, angle;
    char *name;
    int count;
} FwGroup;

static int part_open;
static float part_size[3];
static short part_quantity;
static char *part_text[6];
static FwPattern *pats;
static int pat_count, pat_cap, part_pat_count;
static FwGroup *groups;
static int group_count, group_cap;

static char *dup_text(const char *s)
{
    return s ? strdup(s) : NULL;
}

/* Starts a new part in memory, dropping the one before. Strings may be null. */
void InitFwPart(float width, float height, float thickness, short quantity, const char *pProductName,
        const char *pAssembleName, const char *materialName, const char *pMachineName,
        const char *pInventorName, const char *pMaterialFileName)
{
    const char *text[6] = { pProductName, pAssembleName, materialName, pMachineName, pInventorName, pMaterialFileName };
    int i;
    for (i = 0; i < pat_count; i++)
        free(pats[i].name);
    for (i = 0; i < group_count; i++)
        free(groups[i].name);
    pat_count = group_count = part_pat_count = 0;
    for (i = 0; i < 6; i++) {
        free(part_text[i]);
        part_text[i] = dup_text(text[i]);
    }
    part_size[0] = width; part_size[1] = height; part_size[2] = thickness;
    part_quantity = quantity;
    part_open = 1;
}

static FwPattern *new_pattern(int group, float x, float y, unsigned char type, int flags, const float *parm)
{
    FwPattern *p;
    if (pat_count == pat_cap) {
        pat_cap = pat_cap ? pat_cap * 2 : 64;
        pats = realloc(pats, pat_cap * sizeof *pats);
    }
    p = &pats[pat_count++];
    memset(p, 0, sizeof *p);
    p->group = group;
    p->x = x; p->y = y; p->type = type; p->flags = flags;
    if (parm)
        memcpy(p->parm, parm, sizeof p->parm);
    return p;
}

/* Adds a pattern (an outline entity, bend line or hit) to the part; parm holds 9 values.
   Returns the pattern's number (from 1), or -1 before InitFwPart. */
int AddPatternToFwPart(float coordinateX, float coordinateY, unsigned char type, int flags, const float *parm,
        int toolFlags, float toolAngle, float ptXOnToolEdge, float ptYOnToolEdge, float firstOriginX,
        float firstOriginY, const char *pSpToolName, short nPunchOutGridRow, short nPunchOutGridCol,
        float xSpace, float ySpace)
{
    FwPattern *p;
    if (!part_open)
        return -1;
    p = new_pattern(0, coordinateX, coordinateY, type, flags, parm);
    p->toolFlags = toolFlags;
    p->tool[0] = toolAngle; p->tool[1] = ptXOnToolEdge; p->tool[2] = ptYOnToolEdge;
    p->tool[3] = firstOriginX; p->tool[4] = firstOriginY; p->tool[5] = xSpace; p->tool[6] = ySpace;
    p->rows = nPunchOutGridRow; p->cols = nPunchOutGridCol;
    p->name = dup_text(pSpToolName);
    return ++part_pat_count;
}

/* Adds a special tool hit (a group pattern) at a point and angle. Returns the group's id (from 1),
   or -1 before InitFwPart. */
int AddGroupPatIntoFwPart(float coordinateX, float coordinateY, float toolAngle, const char *pSpToolName)
{
    FwGroup *g;
    if (!part_open)
        return -1;
    if (group_count == group_cap) {
        group_cap = group_cap ? group_cap * 2 : 16;
        groups = realloc(groups, group_cap * sizeof *groups);
    }
    g = &groups[group_count++];
    g->x = coordinateX; g->y = coordinateY; g->angle = toolAngle;
    g->name = dup_text(pSpToolName ? pSpToolName : "");
    g->count = 0;
    return group_count;
}

/* Adds a pattern to group GroupId. Returns its number within the group (from 1), or -1 when there
   is no such group. */
short AddPatIntoGroupPat(int GroupId, float coordinateX, float coordinateY, unsigned char type, int flags,
        const float *parm)
{
    if (!part_open || GroupId < 1 || GroupId > group_count)
        return -1;
    new_pattern(GroupId, coordinateX, coordinateY, type, flags, parm);
    return (short)++groups[GroupId - 1].count;
}

static void put_floats(FILE *f, const float *v, int n)
{
    int i;
    for (i = 0; i < n; i++)
        fprintf(f, " %.7g", v[i]);
}

/* Writes the part to pFullPath. Returns the number of bytes written, or -1 before InitFwPart or
   when the file cannot be written. */
long long SaveFwPart(const char *pFullPath, short vers)
{
    static const char *names[6] = { "product", "assembly", "material", "machine", "inventor", "materialfile" };
    locale_t old;
    FILE *f;
    long long size;
    int i, g;
    if (!part_open || !(f = open_path(pFullPath, "w")))
        return -1;
    old = uselocale(c_locale());
    fprintf(f, "# FabriWIN part (OldFWIO stand-in text form)\nversion %d\npart", vers);
    put_floats(f, part_size, 3);
    fprintf(f, " %d\n", part_quantity);
    for (i = 0; i < 6; i++)
        if (part_text[i])
            fprintf(f, "%s %s\n", names[i], part_text[i]);
    for (i = 0; i < pat_count; i++) {
        FwPattern *p = &pats[i];
        if (p->group)
            continue;
        fprintf(f, "pattern %d %d", p->type, p->flags);
        put_floats(f, &p->x, 2);
        put_floats(f, p->parm, NPARM);
        fprintf(f, " %d", p->toolFlags);
        put_floats(f, p->tool, 5);
        fprintf(f, " %d %d", p->rows, p->cols);
        put_floats(f, p->tool + 5, 2);
        fprintf(f, "%s%s\n", p->name ? " " : "", p->name ? p->name : "");
    }
    for (g = 1; g <= group_count; g++) {
        fprintf(f, "group %d", g);
        put_floats(f, &groups[g - 1].x, 3);
        fprintf(f, " %s\n", groups[g - 1].name);
        for (i = 0; i < pat_count; i++) {
            if (pats[i].group != g)
                continue;
            fprintf(f, "grouppat %d %d %d", g, pats[i].type, pats[i].flags);
            put_floats(f, &pats[i].x, 2);
            put_floats(f, pats[i].parm, NPARM);
            fputc('\n', f);
        }
    }
    uselocale(old);
    size = ftell(f);
    if (fclose(f) != 0)
        return -1;
    return size;
}
