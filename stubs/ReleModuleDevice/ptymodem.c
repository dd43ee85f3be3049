/*
 * ptymodem.so: an LD_PRELOAD library for running the relay tools against the board stand-in on
 * a pseudo-terminal; it is not part of the product. Mono's SerialPort.Open sets the modem lines
 * (DTR/RTS) with TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC, which a pseudo-terminal refuses with
 * ENOTTY. Those four succeed here when they fail so (TIOCMGET reporting no lines); every other
 * call goes to the real ioctl as it is.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    rc = real_ioctl(fd, request, arg);
    if (rc == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return rc;
}
