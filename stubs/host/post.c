/* The stand-in host's sender, used by `send`: posts one registered message to a window through the user32 stand-in,
 * as the background program does. Usage: wrpost HWND "MESSAGE NAME" WPARAM LPARAM */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>

intptr_t RegisterWindowMessage(const char *name);
int PostMessage(intptr_t hwnd, unsigned msg, intptr_t wp, intptr_t lp);

int main(int argc, char **argv)
{
	if (argc != 5) {
		fprintf(stderr, "usage: wrpost HWND \"MESSAGE NAME\" WPARAM LPARAM\n");
		return 2;
	}
	return !PostMessage(strtol(argv[1], NULL, 0), RegisterWindowMessage(argv[2]), atoi(argv[3]), atoi(argv[4]));
}
