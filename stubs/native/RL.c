/* Stand-in for the licence library RL.dll (WRTools' GetRegInfo and ValidateCode): it refuses everything, since no
 * licence can be had here. GetRegInfo fails; ValidateCode accepts no code. */
#include <string.h>

typedef struct {
	unsigned char bDemoVersion;
	int nDaysLeft;
	unsigned uVersion;
	int nSkuId;
} REGINFO;

int GetRegInfo(void *productId, unsigned version, int days, unsigned pVersion, int versionCount, REGINFO *info)
{
	memset(info, 0, sizeof *info);
	return 1;
}

int ValidateCode(const void *code, void *productId, unsigned version, const void *userName)
{
	return 0;
}
