/* Stand-in for coredll.dll, the Windows CE system library, with the six calls that Util makes.
 * The device model is this machine's hardware name, and text is measured by libgdiplus. */
#include <stdio.h>
#include <sys/utsname.h>

#define SPI_GETOEMINFO 258
#define DT_WORDBREAK 0x10

typedef struct { float X, Y, Width, Height; } RectF;
typedef struct { int left, top, right, bottom; } RECT;

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipGetImageGraphicsContext(void *image, void **graphics);
int GdipDeleteGraphics(void *graphics);
int GdipMeasureString(void *graphics, const unsigned short *text, int length, void *font,
                      const RectF *layout, void *format, RectF *box, int *fitted, int *lines);

static void *selected_font;
static void *bitmap;

int SystemParametersInfo(unsigned int action, unsigned int size, char *buffer, unsigned int winIni)
{
    struct utsname name;
    if (action != SPI_GETOEMINFO || uname(&name) != 0)
        return 0;
    snprintf(buffer, size, "%s", name.machine);
    return 1;
}

/* A new graphics on one 1x1 bitmap, the drawing context that text is measured on. */
void *GetDC(void *hwnd)
{
    void *graphics = NULL;
    if (bitmap == NULL)
        GdipCreateBitmapFromScan0(1, 1, 0, 0x26200A /* 32bpp ARGB */, NULL, &bitmap);
    GdipGetImageGraphicsContext(bitmap, &graphics);
    return graphics;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    return GdipDeleteGraphics(hdc) == 0;
}

/* Under Mono, Font.ToHfont hands out the font's own GDI+ object, which the Font frees when it
 * is disposed, so there is nothing to free here. */
int DeleteObject(void *object)
{
    return 1;
}

/* Remembers the font that DrawText measures with, and returns the one remembered before. */
void *SelectObject(void *hdc, void *object)
{
    void *previous = selected_font;
    selected_font = object;
    return previous;
}

/* Only measures: sets the rectangle's right and bottom to fit the text, wrapping at its width
 * with DT_WORDBREAK. The text comes as 8-bit characters. */
int DrawText(void *hdc, const char *text, int count, RECT *rect, int format)
{
    unsigned short wide[count + 1];
    RectF layout = { rect->left, rect->top, (format & DT_WORDBREAK) ? rect->right - rect->left : 0, 0 };
    RectF box = { 0, 0, 0, 0 };
    int i, fitted, lines;

    for (i = 0; i < count; i++)
        wide[i] = (unsigned char)text[i];
    wide[count] = 0;
    if (GdipMeasureString(hdc, wide, count, selected_font, &layout, NULL, &box, &fitted, &lines) != 0)
        return 0;
    rect->right = rect->left + (int)(box.Width + 0.999f);
    rect->bottom = rect->top + (int)(box.Height + 0.999f);
    return rect->bottom - rect->top;
}
