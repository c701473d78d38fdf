/*
 * Stand-in for the device's native library fendevio.dll: a WiFi adapter that sees the access points
 * listed in the file named by FENDEVIO_APS, one "SSID,RSSI,KEY" a line (RSSI in dBm; an empty KEY is an
 * open network, a key a WEP one). The radar sweep renderer draws no sweep: InitRadarFader keeps the
 * background bitmap (a libgdiplus bitmap under Mono), and CreateImage copies the frame's area of it into
 * the buffer, so only the blips drawn after it show.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SSID_LEN 33
#define PIXEL_FORMAT_32BPP_RGB 0x22009
#define IMAGE_LOCK_MODE_READ 1

typedef struct {
	char ssid[SSID_LEN];
	int rssi;
	int wep;
} APInfo;

/* libgdiplus's bitmap calls, as its GpRect and BitmapData lay them out. */
typedef struct { int x, y, width, height; } GpRect;
typedef struct { unsigned int width, height; int stride, format; void *scan0; unsigned int reserved; } GpBitmapData;
int GdipGetImageWidth(void *image, unsigned int *width);
int GdipGetImageHeight(void *image, unsigned int *height);
int GdipBitmapLockBits(void *bitmap, const GpRect *rect, unsigned int flags, int format, GpBitmapData *data);

static int connected;
static GpBitmapData background;

/* Reads the next listed network; returns 0 at the end of the file. */
static int next_ap(FILE *f, char *ssid, int *rssi, char *key)
{
	char line[256];
	while (fgets(line, sizeof line, f)) {
		char *first = strchr(line, ','), *second;
		if (!first || !(second = strchr(first + 1, ',')))
			continue;
		*first = *second = '\0';
		second[1 + strcspn(second + 1, "\r\n")] = '\0';
		snprintf(ssid, SSID_LEN, "%s", line);
		*rssi = atoi(first + 1);
		snprintf(key, 128, "%s", second + 1);
		return 1;
	}
	return 0;
}

static FILE *open_list(void)
{
	const char *path = getenv("FENDEVIO_APS");
	return path ? fopen(path, "r") : NULL;
}

int ConnectToAdapter(void)
{
	FILE *f = open_list();
	if (!f)
		return 0;
	fclose(f);
	return 1;
}

int DisconnectFromAdapter(void)
{
	connected = 0;
	return 1;
}

int StartScan(void)
{
	return ConnectToAdapter();
}

int GetAPsList(APInfo *aps, int maxAPs, int *foundAPs)
{
	char ssid[SSID_LEN], key[128];
	int rssi;
	FILE *f = open_list();
	if (!f)
		return 0;
	*foundAPs = 0;
	while (*foundAPs < maxAPs && next_ap(f, ssid, &rssi, key)) {
		APInfo *ap = &aps[(*foundAPs)++];
		memcpy(ap->ssid, ssid, SSID_LEN);
		ap->rssi = rssi;
		ap->wep = key[0] != '\0';
	}
	fclose(f);
	return 1;
}

int ConnectToAP(int maxWaitTimeSeconds, const char *ssid, int isWepEnabled, const char *wepKey)
{
	char listed[SSID_LEN], key[128];
	int rssi;
	FILE *f = open_list();
	(void)maxWaitTimeSeconds;
	connected = 0;
	if (!f)
		return 0;
	while (next_ap(f, listed, &rssi, key)) {
		if (strcmp(listed, ssid) != 0)
			continue;
		connected = key[0] == '\0' || (isWepEnabled && wepKey && strcmp(key, wepKey) == 0);
		break;
	}
	fclose(f);
	return connected;
}

int RenewIPAddress(int maxWaitTimeSeconds)
{
	(void)maxWaitTimeSeconds;
	return connected;
}

/* Keeps the background's pixels locked for reading, as 32-bit RGB, for every frame to come. */
int InitRadarFader(void *hWnd, void *hBitmapBack, void *hBitmapFront)
{
	GpRect all = { 0, 0, 0, 0 };
	(void)hWnd; (void)hBitmapFront;
	if (GdipGetImageWidth(hBitmapBack, (unsigned int *)&all.width) != 0 ||
		GdipGetImageHeight(hBitmapBack, (unsigned int *)&all.height) != 0)
		return 0;
	return GdipBitmapLockBits(hBitmapBack, &all, IMAGE_LOCK_MODE_READ, PIXEL_FORMAT_32BPP_RGB, &background) == 0;
}

/* Copies the area xMin..xMax, yMin..yMax of the background into the buffer, whose row is the bitmap's width. */
int CreateImage(int bVGAMode, void *pBuffer, int scanAngle, int xMin, int yMin, int xMax, int yMax)
{
	int y;
	(void)bVGAMode; (void)scanAngle;
	if (!background.scan0)
		return 0;
	for (y = yMin; y <= yMax; y++)
		memcpy((unsigned int *)pBuffer + y * background.width + xMin,
			(char *)background.scan0 + y * background.stride + xMin * 4, (xMax - xMin + 1) * 4);
	return 1;
}
