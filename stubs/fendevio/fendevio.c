/*
 * Stand-in for the device's native library fendevio.dll: a WiFi adapter that sees the access points
 * listed in the file named by FENDEVIO_APS, one "SSID,RSSI,KEY" a line (RSSI in dBm; an empty KEY is an
 * open network, a key a WEP one). The radar sweep renderer (InitRadarFader, CreateImage) leaves the
 * frame as it is.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SSID_LEN 33

typedef struct {
	char ssid[SSID_LEN];
	int rssi;
	int wep;
} APInfo;

static int connected;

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

int InitRadarFader(void *hWnd, void *hBitmapBack, void *hBitmapFront)
{
	(void)hWnd; (void)hBitmapBack; (void)hBitmapFront;
	return 1;
}

int CreateImage(int bVGAMode, void *pBuffer, int scanAngle, int xMin, int yMin, int xMax, int yMax)
{
	(void)bVGAMode; (void)pBuffer; (void)scanAngle; (void)xMin; (void)yMin; (void)xMax; (void)yMax;
	return 1;
}
