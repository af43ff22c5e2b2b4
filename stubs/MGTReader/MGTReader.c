/*
 * Stand-in for the ID card-reader drivers, a device that is not here: built as MGTReadCard.dll
 * (one reader, MGTReadCardCommand) and, with -DMULTI_READER, as MGTReadCardM.dll (readers by
 * handle, MGTReadCardCommandM). It has one reader. The card on it is read from the text file
 * that the environment variable MGT_CARD_FILE names, one UTF-8 line each: the card's fields 0-17,
 * its physical number (decimal), the PSAM card number, the PSAM card's valid-until date
 * (yyyyMMdd) and the reader's serial number. No file: no card. An empty PSAM card number: the
 * reader has no SAM card.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FIELDS 18
enum { PHY_NO = FIELDS, PSAM_NO, PSAM_DATE, READER_SN, LINES };

static char card[LINES][256];
static uint16_t text[FIELDS][256];
static unsigned int blocked[64];
static int blocked_count;
static int psam_ready;

/* Reads the card file; 0 when a card is on the reader. */
static int load_card(void)
{
    const char *path = getenv("MGT_CARD_FILE");
    FILE *f = path ? fopen(path, "r") : NULL;
    int i;
    if (!f)
        return 1;
    memset(card, 0, sizeof card);
    for (i = 0; i < LINES && fgets(card[i], sizeof card[i], f); i++)
        card[i][strcspn(card[i], "\r\n")] = 0;
    fclose(f);
    return 0;
}

/* UTF-8 to the UTF-16 text that the driver hands back. */
static void to_utf16(const char *s, uint16_t *out)
{
    const unsigned char *p = (const unsigned char *)s;
    int n = 0;
    while (*p && n < 255) {
        if (*p < 0x80) {
            out[n++] = *p++;
        } else if ((*p & 0xE0) == 0xC0 && p[1]) {
            out[n++] = ((p[0] & 0x1F) << 6) | (p[1] & 0x3F);
            p += 2;
        } else if (p[1] && p[2]) {
            out[n++] = ((p[0] & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F);
            p += 3;
        } else {
            break;
        }
    }
    out[n] = 0;
}

static int is_blocked(unsigned int phy)
{
    int i;
    for (i = 0; i < blocked_count; i++)
        if (blocked[i] == phy)
            return 1;
    return 0;
}

/* 0 read; 1 no card; 2 the PSAM card wants Psam_Init first; 3 the card is blocked. */
static int read_card(void)
{
    int i;
    if (load_card() != 0)
        return 1;
    if (!psam_ready)
        return 2;
    if (is_blocked(strtoul(card[PHY_NO], NULL, 10)))
        return 3;
    for (i = 0; i < FIELDS; i++)
        to_utf16(card[i], text[i]);
    return 0;
}

/* 1 when the card file is there and names no PSAM card. */
static int no_sam(void)
{
    return load_card() == 0 && card[PSAM_NO][0] == 0;
}

static const char *psam_data(int kind)
{
    return kind == 1 ? card[PSAM_DATE] : card[PSAM_NO];
}

#ifndef MULTI_READER

static int reader_open;

int MGT_SSCRD_Init(void) { return 0; }
int MGT_SSCRD_Deinit(void) { reader_open = 0; return 0; }
int MGT_SSCRD_Open(void) { reader_open = 1; psam_ready = 0; return 0; }
int MGT_SSCRD_Close(void) { reader_open = 0; return 0; }
int MGT_SSCRD_Check_Reader(void) { return reader_open ? 0 : 1; }
int MGT_SSCRD_Psam_Init(unsigned int mode, const char *seconds) { psam_ready = !no_sam(); return !psam_ready; }
int MGT_SSCRD_Read_Card(void) { return read_card(); }
uint16_t *MGT_SSCRD_GetData(int field) { return text[field]; }

int MGT_SSCRD_Psam_GetData(int kind, char **data)
{
    if (load_card() != 0 || card[PSAM_NO][0] == 0)
        return 1;
    *data = strdup(psam_data(kind));
    return 0;
}

#else

static void *owner; /* the handle that has the one reader open */

void *MGT_SSCRD_Init(void) { return calloc(1, 1); }
int MGT_SSCRD_Close(void *h) { if (owner == h) owner = NULL; return 0; }
int MGT_SSCRD_Deinit(void *h) { MGT_SSCRD_Close(h); free(h); return 0; }
int MGT_SSCRD_Check_Reader(void *h) { return owner == h ? 0 : 1; }
long long MGT_SSCRD_GetReaderSN(void *h) { return load_card() == 0 ? atoll(card[READER_SN]) : 0; }
int MGT_SSCRD_Psam_Init(void *h, unsigned int mode, const char *seconds) { psam_ready = !no_sam(); return !psam_ready; }
int MGT_SSCRD_Read_Card(void *h) { return read_card(); }
uint16_t *MGT_SSCRD_GetData(void *h, int field) { return text[field]; }
unsigned int MGT_SSCRD_Search_Card(void *h) { return load_card() == 0 ? strtoul(card[PHY_NO], NULL, 10) : 0; }

/* 0 opened; 2 opened, but without a SAM card; 1 no reader left to open. */
int MGT_SSCRD_Open(void *h)
{
    if (owner && owner != h)
        return 1;
    owner = h;
    psam_ready = 0;
    return no_sam() ? 2 : 0;
}

int MGT_SSCRD_Psam_GetData(void *h, int kind, char *data)
{
    if (load_card() != 0 || card[PSAM_NO][0] == 0)
        return 1;
    strcpy(data, psam_data(kind));
    return 0;
}

int MGT_SSCRD_Card_Block(void *h)
{
    if (load_card() != 0 || blocked_count == 64)
        return 1;
    blocked[blocked_count++] = strtoul(card[PHY_NO], NULL, 10);
    return 0;
}

#endif
