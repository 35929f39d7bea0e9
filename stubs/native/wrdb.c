/* Stand-in for the product's native wrdb.dll: the master password token, the current database's sync-dirty flag,
 * the database file upgrade and the licence state. The token is kept in the host folder $WR_HOST (file "token",
 * UTF-16LE), so BelveMex, WRSync and the stand-in host share it; the flag is the file "syncdirty" there.
 * Licence state: unpaid (the free edition); a trial can't be started here. Strings are UTF-16 (CharSet.Unicode). */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>

#define REG_USE_FREE 1	/* WRTools.REGISTRATION_STATE, in declaration order */

static FILE *host_file(const char *name, const char *mode)
{
	char path[4096];
	const char *host = getenv("WR_HOST");
	if (!host || snprintf(path, sizeof path, "%s/%s", host, name) >= (int)sizeof path)
		return NULL;
	return fopen(path, mode);
}

int GetToken(uint16_t *token, int size)
{
	FILE *f = host_file("token", "rb");
	size_t n = 0;
	if (size <= 0)
		return 0;
	if (f) {
		n = fread(token, 2, size - 1, f);
		fclose(f);
	}
	token[n] = 0;
	return f != NULL;
}

int SetToken(const uint16_t *token)
{
	FILE *f = host_file("token", "wb");
	size_t n = 0;
	if (!f)
		return 0;
	while (token && token[n])
		n++;
	fwrite(token, 2, n, f);
	return !fclose(f);
}

int SetCrntDbSyncDirtyFlag(void)
{
	FILE *f = host_file("syncdirty", "w");
	if (!f)
		return 0;
	fputs("1\n", f);
	return !fclose(f);
}

/* The stand-in's database files (SQLite, see stubs/System.Data.SqlServerCe) have one format only: they are
 * all current already, so there is nothing to upgrade. */
int UpgradeDatabaseFileTo35(const uint16_t *path, const uint16_t *password)
{
	return 1;
}

int GetRegistrationState(void)
{
	return REG_USE_FREE;
}

int IsFreeProductType(void)
{
	return 1;
}

int UseFreeVersion(void)
{
	return 1;
}

/* No trial can be started: it refuses and nothing changes. */
int StartTrialFromFree(void)
{
	return 0;
}
