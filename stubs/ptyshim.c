/* Stand-in for the device's serial line, preloaded: lets Mono's SerialPort open a pty by making the
 * modem-line ioctls that a pty refuses with ENOTTY succeed, TIOCMGET reporting no line up. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <asm/ioctls.h>

int ioctl(int fd, unsigned long request, void *arg)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    int result;

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET
            || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
