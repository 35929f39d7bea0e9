/* Stand-in for Windows' kernel32.dll: the functions the project imports (GetDriveType in WRWindowsAPI,
 * Get/WritePrivateProfileString in CIniFile). A drive is a mount point; INI files are read and written for real. */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <limits.h>
#include <libgen.h>
#include <mntent.h>
#include <sys/stat.h>

#define DRIVE_NO_ROOT_DIR 1
#define DRIVE_REMOVABLE 2
#define DRIVE_FIXED 3

/* 1 when the block device of a mount is removable (its disk says so in /sys) or mounted where USB sticks are. */
static int removable(const char *dev, const char *dir)
{
	char path[PATH_MAX], real[PATH_MAX];
	FILE *f;
	int c = '0';
	if (!strncmp(dir, "/media/", 7) || !strncmp(dir, "/run/media/", 11))
		return 1;
	snprintf(path, sizeof path, "/sys/class/block/%s", basename((char *)dev));
	if (strncmp(dev, "/dev/", 5) || !realpath(path, real))
		return 0;
	strcat(real, "/removable");
	if (!(f = fopen(real, "r"))) {		/* a partition: the flag is on its disk */
		dirname(dirname(real));
		strcat(real, "/removable");
		f = fopen(real, "r");
	}
	if (f) {
		c = fgetc(f);
		fclose(f);
	}
	return c == '1';
}

unsigned GetDriveType(const char *root)
{
	char real[PATH_MAX];
	struct stat st;
	struct mntent *m;
	FILE *f;
	size_t best = 0;
	int type = DRIVE_FIXED;
	if (!root || !realpath(root, real) || stat(real, &st) || !S_ISDIR(st.st_mode))
		return DRIVE_NO_ROOT_DIR;
	if (!(f = setmntent("/proc/self/mounts", "r")))
		return DRIVE_FIXED;
	while ((m = getmntent(f))) {		/* the mount that holds the path: the longest matching mount point */
		size_t n = strlen(m->mnt_dir);
		if (n >= best && !strncmp(real, m->mnt_dir, n) && (real[n] == 0 || real[n] == '/' || n == 1)) {
			best = n;
			type = removable(m->mnt_fsname, m->mnt_dir) ? DRIVE_REMOVABLE : DRIVE_FIXED;
		}
	}
	endmntent(f);
	return type;
}

static char *trim(char *s)
{
	char *e = s + strlen(s);
	while (isspace((unsigned char)*s))
		s++;
	while (e > s && isspace((unsigned char)e[-1]))
		*--e = 0;
	return s;
}

/* The line's section name into sec (for "[name]"), or its key with *val at the value (for "key=value"). */
static int parse(char *line, char **sec, char **key, char **val)
{
	char *s = trim(line), *e;
	*sec = *key = *val = NULL;
	if (*s == '[' && (e = strchr(s, ']'))) {
		*e = 0;
		*sec = trim(s + 1);
	}
	else if (*s != ';' && (e = strchr(s, '='))) {
		*e = 0;
		*key = trim(s);
		*val = trim(e + 1);
	}
	return *sec || *key;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *file)
{
	char line[4096], *s, *k, *v, *found = NULL;
	FILE *f = fopen(file, "r");
	size_t n;
	int in = 0;
	if (size <= 0)
		return 0;
	while (f && !found && fgets(line, sizeof line, f))
		if (parse(line, &s, &k, &v) && s)
			in = !strcasecmp(s, section);
		else if (in && k && !strcasecmp(k, key))
			found = v;
	if (f)
		fclose(f);
	if (!found) {
		snprintf(line, sizeof line, "%s", def ? def : "");
		found = trim(line);
	}
	n = strlen(found);
	if (n >= 2 && (*found == '"' || *found == '\'') && found[n - 1] == *found) {	/* quotes are dropped */
		found[n - 1] = 0;
		found++;
	}
	snprintf(out, size, "%s", found);
	return strlen(out);
}

/* Sets key in section (adding both as needed); a NULL value deletes the key, a NULL key the whole section. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
	char line[4096], copy[4096], *s, *k, *v, *buf = NULL;
	size_t size;
	int in = 0, seen = 0, done = !key || !val;
	FILE *f = fopen(file, "r"), *out = open_memstream(&buf, &size);
	while (f && fgets(line, sizeof line, f)) {
		strcpy(copy, line);
		parse(copy, &s, &k, &v);
		if (s) {
			if (in && !done)
				fprintf(out, "%s=%s\n", key, val);
			done |= in;
			in = !strcasecmp(s, section);
			seen |= in;
			if (in && !key)
				continue;
		}
		else if (in && (!key || (k && !strcasecmp(k, key)))) {
			if (key && val && !done)
				fprintf(out, "%s=%s\n", key, val);
			done = 1;
			continue;
		}
		fputs(line, out);
		if (!strchr(line, '\n'))
			fputc('\n', out);
	}
	if (!done)
		fprintf(out, seen ? "%s=%s\n" : "[%3$s]\n%1$s=%2$s\n", key, val, section);
	fclose(out);
	if (f)
		fclose(f);
	if ((f = fopen(file, "w"))) {
		fputs(buf, f);
		done = !fclose(f);
	}
	else
		done = 0;
	free(buf);
	return done;
}
