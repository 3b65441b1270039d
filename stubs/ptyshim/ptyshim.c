/*
 * Stands in for the modem lines (DTR, RTS, ...) of a real serial port on a pseudo-terminal.
 *
 * An LD_PRELOAD library: Mono's SerialPort.Open sets DTR and RTS with TIOCMBIS/TIOCMBIC, and a
 * pseudo-terminal refuses those ioctls ("Inappropriate ioctl for device"), so Open fails. When one
 * of the modem-line ioctls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) fails on a pty, this library
 * keeps the line state for that descriptor itself and reports success. Every other call, and the
 * same calls on a real tty, go to the C library unchanged.
 *
 * Build: see README.md beside this file.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>
#include <termios.h>

#define MAX_FDS 4096

static int line_state[MAX_FDS];

typedef int (*ioctl_fn)(int, unsigned long, ...);

/* UNIX98 pty slaves have majors 136-143. */
static int is_pty(int fd)
{
    struct stat st;

    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
    {
        return 0;
    }
    return major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl = 0;
    va_list args;
    void *arg;
    int result;
    int saved_errno;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
    {
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");
    }

    result = real_ioctl(fd, request, arg);
    if (result == 0 || fd < 0 || fd >= MAX_FDS)
    {
        return result;
    }
    if (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC)
    {
        return result;
    }

    saved_errno = errno;
    if (!is_pty(fd))
    {
        errno = saved_errno;
        return result;
    }

    switch (request)
    {
    case TIOCMGET:
        *(int *)arg = line_state[fd];
        break;
    case TIOCMSET:
        line_state[fd] = *(const int *)arg;
        break;
    case TIOCMBIS:
        line_state[fd] |= *(const int *)arg;
        break;
    case TIOCMBIC:
        line_state[fd] &= ~*(const int *)arg;
        break;
    }
    return 0;
}
