/* Stand-in for the Windows CE kernel (Coredll.dll): only GetTickCount, the milliseconds of a monotonic clock. */
#include <stdint.h>
#include <time.h>

uint32_t GetTickCount(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return (uint32_t)(ts.tv_sec * 1000u + ts.tv_nsec / 1000000);
}
