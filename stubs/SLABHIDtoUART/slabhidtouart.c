/* Stand-in for SLABHIDtoUART.dll, the vendor library of the HID-to-UART bridge the ME80 talks through
   (007 UsbSupportLib's HIDUARTNativeMethods): the calls declared there, built with gcc by 007's build and
   mapped for Mono by the dllmap in Belrilin.DeviceCommunicator.SupportLib.dll.config.
   A bridge is the pseudo-terminal link of the HidSharp stand-in's device folder (the environment variable
   HID_DEVICE_FOLDER, /tmp/hid when unset) named by its vendor and product id in hex, VVVV-PPPP; the bytes
   read and written there are the UART's, with the device (stubs/devices, StubDevice) on the other end.
   No link means no device. Line settings are kept and given back; a pseudo-terminal has none. */
#include <fcntl.h>
#include <poll.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define HID_UART_SUCCESS 0x00
#define HID_UART_DEVICE_NOT_FOUND 0x01
#define HID_UART_INVALID_HANDLE 0x02
#define HID_UART_READ_ERROR 0x10
#define HID_UART_WRITE_ERROR 0x11
#define HID_UART_READ_TIMED_OUT 0x12
#define HID_UART_WRITE_TIMED_OUT 0x13

/* An open bridge; its handle is its place in the table plus one, so a closed handle is known as such. */
struct bridge {
    int open, fd;
    unsigned int baudRate, readTimeout, writeTimeout;
    unsigned char dataBits, parity, stopBits, flowControl;
};
static struct bridge bridges[16];

static void link_path(char *path, size_t size, unsigned short vid, unsigned short pid)
{
    const char *folder = getenv("HID_DEVICE_FOLDER");
    snprintf(path, size, "%s/%04X-%04X", folder ? folder : "/tmp/hid", vid, pid);
}

static struct bridge *find(void *device)
{
    size_t n = (size_t)device;
    return n >= 1 && n <= sizeof bridges / sizeof *bridges && bridges[n - 1].open ? &bridges[n - 1] : NULL;
}

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

/* Moves count bytes through the bridge's terminal within timeout ms; done tells how many moved. */
static int transfer(struct bridge *b, unsigned char *buffer, unsigned int count, unsigned int *done,
                    unsigned int timeout, short events)
{
    long long deadline = now_ms() + timeout;
    *done = 0;
    while (*done < count) {
        struct pollfd p = { b->fd, events, 0 };
        long long wait = deadline - now_ms();
        int ready = poll(&p, 1, wait > 0 ? (int)wait : 0);
        ssize_t n;
        if (ready < 0)
            continue;
        if (ready == 0)
            return events == POLLIN ? HID_UART_READ_TIMED_OUT : HID_UART_WRITE_TIMED_OUT;
        n = events == POLLIN ? read(b->fd, buffer + *done, count - *done) : write(b->fd, buffer + *done, count - *done);
        if (n <= 0)
            return events == POLLIN ? HID_UART_READ_ERROR : HID_UART_WRITE_ERROR;
        *done += n;
    }
    return HID_UART_SUCCESS;
}

int HidUart_GetNumDevices(unsigned int *numDevices, unsigned short vid, unsigned short pid)
{
    char path[4096];
    link_path(path, sizeof path, vid, pid);
    *numDevices = access(path, F_OK) == 0;
    return HID_UART_SUCCESS;
}

int HidUart_Open(void **device, unsigned int deviceNum, unsigned short vid, unsigned short pid)
{
    char path[4096];
    size_t i;
    int fd;
    for (i = 0; i < sizeof bridges / sizeof *bridges && bridges[i].open; i++)
        ;
    link_path(path, sizeof path, vid, pid);
    if (deviceNum != 0 || i == sizeof bridges / sizeof *bridges || (fd = open(path, O_RDWR | O_NOCTTY)) < 0)
        return HID_UART_DEVICE_NOT_FOUND;
    memset(&bridges[i], 0, sizeof bridges[i]);
    bridges[i].open = 1;
    bridges[i].fd = fd;
    *device = (void *)(i + 1);
    return HID_UART_SUCCESS;
}

int HidUart_IsOpened(void *device, int *opened)
{
    if (!find(device))
        return HID_UART_INVALID_HANDLE;
    *opened = 1;
    return HID_UART_SUCCESS;
}

int HidUart_Close(void *device)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    close(b->fd);
    b->open = 0;
    return HID_UART_SUCCESS;
}

int HidUart_SetUartConfig(void *device, unsigned int baudRate, unsigned char dataBits, unsigned char parity,
                          unsigned char stopBits, unsigned char flowControl)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    b->baudRate = baudRate;
    b->dataBits = dataBits;
    b->parity = parity;
    b->stopBits = stopBits;
    b->flowControl = flowControl;
    return HID_UART_SUCCESS;
}

int HidUart_GetUartConfig(void *device, unsigned int *baudRate, unsigned char *dataBits, unsigned char *parity,
                          unsigned char *stopBits, unsigned char *flowControl)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    *baudRate = b->baudRate;
    *dataBits = b->dataBits;
    *parity = b->parity;
    *stopBits = b->stopBits;
    *flowControl = b->flowControl;
    return HID_UART_SUCCESS;
}

int HidUart_SetTimeouts(void *device, unsigned int readTimeout, unsigned int writeTimeout)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    b->readTimeout = readTimeout;
    b->writeTimeout = writeTimeout;
    return HID_UART_SUCCESS;
}

/* Reads and writes here finish before they return, so there is nothing to cancel. */
int HidUart_CancelIo(void *device)
{
    return find(device) ? HID_UART_SUCCESS : HID_UART_INVALID_HANDLE;
}

int HidUart_FlushBuffers(void *device, int flushTransmit, int flushReceive)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    if (flushTransmit)
        tcflush(b->fd, TCOFLUSH);
    if (flushReceive)
        tcflush(b->fd, TCIFLUSH);
    return HID_UART_SUCCESS;
}

int HidUart_Read(void *device, unsigned char *buffer, unsigned int numBytesToRead, unsigned int *numBytesRead)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    return transfer(b, buffer, numBytesToRead, numBytesRead, b->readTimeout, POLLIN);
}

int HidUart_Write(void *device, unsigned char *buffer, unsigned int numBytesToWrite, unsigned int *numBytesWritten)
{
    struct bridge *b = find(device);
    if (!b)
        return HID_UART_INVALID_HANDLE;
    return transfer(b, buffer, numBytesToWrite, numBytesWritten, b->writeTimeout, POLLOUT);
}
