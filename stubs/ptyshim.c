/* libptyshim: an LD_PRELOAD library for runs of galroVex on this machine only (Mono on Linux,
   with the device stand-ins of stubs/ on ptys). It is not part of the program and changes nothing
   on Windows or with real serial ports. Build: stubs/build.sh. Use:
   LD_PRELOAD=$PWD/stubs/libptyshim.so xvfb-run -a mono galroVexBin.exe
   1) A pty has no modem lines: TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail there, and Mono's
      SerialPort.Open() then throws. On a tty such a failure becomes success (lines reported up).
   2) Linux never reports more than 4095 bytes waiting on a tty (FIONREAD), so code that waits for
      BytesToRead >= 4096 (EmulatorController.WaitForBytes) waits forever. When a tty reports 4095,
      the shim says 4096, and the next read() on that fd collects the full count it asks for
      (giving up after 2 s). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <time.h>
#include <unistd.h>

#define MAXFD 4096
static volatile char topped[MAXFD]; /* FIONREAD on this fd was raised to 4096 */

int ioctl(int fd, unsigned long req, ...)
{
   static int (*real)(int, unsigned long, void *);
   va_list ap;
   va_start(ap, req);
   void *arg = va_arg(ap, void *);
   va_end(ap);
   if (!real) real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
   int r = real(fd, req, arg);
   if (r == -1 && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC) && isatty(fd))
   {
      if (req == TIOCMGET) *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
      return 0;
   }
   if (r == 0 && req == FIONREAD && fd >= 0 && fd < MAXFD && *(int *)arg >= 4095 && isatty(fd))
   {
      *(int *)arg = 4096;
      topped[fd] = 1;
   }
   return r;
}

static long ms_now(void)
{
   struct timespec t;
   clock_gettime(CLOCK_MONOTONIC, &t);
   return t.tv_sec * 1000L + t.tv_nsec / 1000000L;
}

ssize_t read(int fd, void *buf, size_t count)
{
   static ssize_t (*real)(int, void *, size_t);
   if (!real) real = (ssize_t (*)(int, void *, size_t))dlsym(RTLD_NEXT, "read");
   ssize_t n = real(fd, buf, count);
   if (fd < 0 || fd >= MAXFD || !topped[fd]) return n;
   topped[fd] = 0;
   if (n <= 0) return n;
   size_t got = (size_t)n;
   long end = ms_now() + 2000;
   while (got < count && ms_now() < end)
   {
      struct pollfd p = { fd, POLLIN, 0 };
      if (poll(&p, 1, 50) <= 0) continue;
      n = real(fd, (char *)buf + got, count - got);
      if (n > 0) got += (size_t)n;
      else if (n == 0 || (errno != EAGAIN && errno != EINTR)) break;
   }
   return (ssize_t)got;
}

int close(int fd)
{
   static int (*real)(int);
   if (!real) real = (int (*)(int))dlsym(RTLD_NEXT, "close");
   if (fd >= 0 && fd < MAXFD) topped[fd] = 0;
   return real(fd);
}
