/* Stand-in for the Windows virtual serial port driver that braviVan.Vspc calls through
 * DllImport("vspc.dll"); Mono loads it as libvspc.so from beside the exe. Each port is a
 * pseudo-terminal with a link named after the port in the folder that vspc_open opens ($VSPC_DIR,
 * else /tmp), so any serial program can open it: what the program writes is read by vspc_read,
 * what vspc_write writes reaches the program. */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <poll.h>
#include <stdlib.h>
#include <termios.h>
#include <unistd.h>

/* The far side of each port, kept open so that the port reads no hangup while no program has it. */
static int slaves[4096];

int vspc_open(void)
{
    const char *dir = getenv("VSPC_DIR");
    return open(dir ? dir : "/tmp", O_RDONLY | O_DIRECTORY);
}

int vspc_create(int ctrl, const char *name)
{
    struct termios tio;
    int port = posix_openpt(O_RDWR | O_NOCTTY);
    if (port < 0 || port >= 4096 || grantpt(port) || unlockpt(port)) return -1;
    slaves[port] = open(ptsname(port), O_RDWR | O_NOCTTY);
    tcgetattr(slaves[port], &tio);
    cfmakeraw(&tio);
    tcsetattr(slaves[port], TCSANOW, &tio);
    unlinkat(ctrl, name, 0);
    if (symlinkat(ptsname(port), ctrl, name)) {
        close(slaves[port]);
        close(port);
        return -1;
    }
    return port;
}

/* Returns the bytes read, 0 when nothing came within timeoutMs (or a signal broke in), -1 on an
 * error. */
int vspc_read(int port, unsigned char *buf, int len, int timeoutMs)
{
    struct pollfd pfd = { port, POLLIN, 0 };
    int n = poll(&pfd, 1, timeoutMs);
    if (n > 0) n = (int)read(port, buf, len);
    return n < 0 && errno == EINTR ? 0 : n;
}

int vspc_write(int port, const unsigned char *buf, int len)
{
    return (int)write(port, buf, len);
}

void vspc_delete(int ctrl, int port, const char *name)
{
    unlinkat(ctrl, name, 0);
    close(slaves[port]);
    close(port);
}
