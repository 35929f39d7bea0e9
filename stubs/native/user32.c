/* Stand-in for Windows' user32.dll: the window functions the project imports (WRCommunication.WRWindowsAPI).
 * The background program's window (class "WebReplayClassName") exists while the stand-in host is up, that is
 * while the file "up" is in the host folder $WR_HOST. What is posted or sent to it is appended to $WR_HOST/log,
 * and the Studio's window handle that comes with E_UI_2_WR_INIT is kept in $WR_HOST/studio.
 * Any other handle is a window of a Mono Windows Forms program: Mono's X11 driver takes a ClientMessage of
 * atom _SWF_PostMessageAtom (hwnd, msg, wParam, lParam) on the X window whose id is the handle and hands it
 * to that control's WndProc. */
#include <stdio.h>
#include <stdlib.h>
#include <stdint.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include <unistd.h>
#include <X11/Xlib.h>

#define HOST_HWND ((intptr_t)0x7FFF0001)	/* X window ids keep their top three bits clear, so no window has it */
#define UI2WR_MSG "BelveMex to WebReplay comm msg"
#define UI2WR_INIT 0
#define UI2WR_SHUTDOWN 1
#define WM_SETTEXT 0x000C

static char names[32][256];	/* the names this process registered, for the log */
static int nnames;
static int x_failed;

static int host_path(char *buf, size_t size, const char *name)
{
	const char *host = getenv("WR_HOST");
	return host && snprintf(buf, size, "%s/%s", host, name) < (int)size;
}

static int host_up(void)
{
	char path[4096];
	return host_path(path, sizeof path, "up") && access(path, F_OK) == 0;
}

/* The same name gives the same id in every process: a hash of the name (case-insensitive, as on Windows). */
intptr_t RegisterWindowMessage(const char *name)
{
	uint32_t h = 2166136261u;
	const char *p;
	int i;
	for (p = name; *p; p++)
		h = (h ^ (unsigned char)tolower((unsigned char)*p)) * 16777619u;
	for (i = 0; i < nnames && strcasecmp(names[i], name); i++)
		;
	if (i == nnames && nnames < 32)
		snprintf(names[nnames++], sizeof names[0], "%s", name);
	return 0xC000 + h % 0x4000;
}

static const char *msg_name(unsigned msg, char *buf, size_t size)
{
	int i;
	for (i = 0; i < nnames; i++)
		if (RegisterWindowMessage(names[i]) == msg)
			return names[i];
	snprintf(buf, size, "0x%X", msg);
	return buf;
}

intptr_t FindWindow(const char *cls, const char *title)
{
	return cls && !strcmp(cls, "WebReplayClassName") && host_up() ? HOST_HWND : 0;
}

/* The host: one line in its log; it keeps the Studio's handle from INIT until SHUTDOWN. */
static int to_host(const char *how, unsigned msg, int wp, int lp)
{
	char path[4096], buf[16];
	FILE *f;
	if (!host_up() || !host_path(path, sizeof path, "log") || !(f = fopen(path, "a")))
		return 0;
	fprintf(f, "%s \"%s\" %d %d\n", how, msg_name(msg, buf, sizeof buf), wp, lp);
	fclose(f);
	host_path(path, sizeof path, "studio");
	if (msg == RegisterWindowMessage(UI2WR_MSG) && wp == UI2WR_INIT && (f = fopen(path, "w"))) {
		fprintf(f, "%d\n", lp);
		fclose(f);
	}
	else if (msg == RegisterWindowMessage(UI2WR_MSG) && wp == UI2WR_SHUTDOWN)
		unlink(path);
	return 1;
}

static int on_x_error(Display *d, XErrorEvent *e)
{
	x_failed = 1;
	return 0;
}

/* Runs fn on a connection of its own; X errors (a dead window) make it fail instead of ending the process. */
static int with_x(intptr_t hwnd, void (*fn)(Display *, Window, void *), void *arg)
{
	Display *d = XOpenDisplay(NULL);
	XErrorHandler old;
	XWindowAttributes attr;
	int ok;
	if (!d)
		return 0;
	old = XSetErrorHandler(on_x_error);
	x_failed = 0;
	if (XGetWindowAttributes(d, (Window)hwnd, &attr) && fn)
		fn(d, (Window)hwnd, arg);
	XSync(d, False);
	ok = !x_failed;
	XSetErrorHandler(old);
	XCloseDisplay(d);
	return ok;
}

static void x_post(Display *d, Window w, void *arg)
{
	long *m = arg;
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.format = 32;
	ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
	memcpy(ev.xclient.data.l, m, 4 * sizeof(long));
	XSendEvent(d, w, False, NoEventMask, &ev);
}

int PostMessage(intptr_t hwnd, unsigned msg, intptr_t wp, intptr_t lp)
{
	long m[4] = { (long)hwnd, (long)msg, (int)wp, (int)lp };
	if (hwnd == HOST_HWND)
		return to_host("PostMessage", msg, (int)wp, (int)lp);
	return hwnd && with_x(hwnd, x_post, m);
}

static Window top_of(Display *d, Window w)
{
	Window root, parent, *children;
	unsigned n;
	while (XQueryTree(d, w, &root, &parent, &children, &n)) {
		if (children)
			XFree(children);
		if (parent == root)
			break;
		w = parent;
	}
	return w;
}

/* The caption, as Windows' default window procedure sets it for WM_SETTEXT: on the top-level window. */
static void x_settext(Display *d, Window w, void *text)
{
	w = top_of(d, w);
	XStoreName(d, w, text);
	XChangeProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), XInternAtom(d, "UTF8_STRING", False), 8,
		PropModeReplace, text, strlen(text));
}

/* lParam is a string for WM_SETTEXT (the overload with a string), a number otherwise. */
intptr_t SendMessage(intptr_t hwnd, unsigned msg, intptr_t wp, intptr_t lp)
{
	if (hwnd == HOST_HWND)
		return to_host("SendMessage", msg, (int)wp, (int)lp);
	if (msg == WM_SETTEXT)
		return hwnd && lp && with_x(hwnd, x_settext, (void *)lp);
	PostMessage(hwnd, msg, wp, lp);
	return 0;
}

int IsWindow(intptr_t hwnd)
{
	if (hwnd == HOST_HWND)
		return host_up();
	return hwnd && with_x(hwnd, NULL, NULL);
}

static void x_raise(Display *d, Window w, void *arg)
{
	XEvent ev;
	w = top_of(d, w);
	XRaiseWindow(d, w);
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.format = 32;
	ev.xclient.message_type = XInternAtom(d, "_NET_ACTIVE_WINDOW", False);
	ev.xclient.data.l[0] = 2;
	XSendEvent(d, DefaultRootWindow(d), False, SubstructureRedirectMask | SubstructureNotifyMask, &ev);
}

int SetForegroundWindow(intptr_t hwnd)
{
	if (hwnd == HOST_HWND)
		return host_up();
	return hwnd && with_x(hwnd, x_raise, NULL);
}
