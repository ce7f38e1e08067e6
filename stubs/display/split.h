/* Shared by the display stand-ins (user32.c, gdi32.c): the data file line format. */
#include <string.h>

/* Splits a line at '|' in place; empty fields are kept. */
static int split(char *s, char **f, int max)
{
    int n = 0;
    s[strcspn(s, "\r\n")] = 0;
    while (n < max) {
        f[n++] = s;
        if (!(s = strchr(s, '|'))) break;
        *s++ = 0;
    }
    return n;
}
