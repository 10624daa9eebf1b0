/* Stand-in for the modem-control lines of a real serial port (RS-232 DSR/CTS/CD).
 * Preloaded with LD_PRELOAD so that Mono's System.IO.Ports.SerialPort can open a socat
 * pseudo-terminal: ptys refuse TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC, which SerialPort calls
 * on Open and for DtrEnable/RtsEnable/DsrHolding. Those ioctls succeed here and report
 * DSR, CTS and CD set; every other ioctl goes on to the C library. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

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
    if (rc == -1 && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DSR | TIOCM_CTS | TIOCM_CD | TIOCM_DTR | TIOCM_RTS;
        errno = 0;
        return 0;
    }
    return rc;
}
