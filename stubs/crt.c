/*
 * Stand-in for the Visual C++ runtime's FILE calls that PAC Manager writes files with:
 * _Fiopen, fwrite, fclose and remove, part of libwinapi.so.
 * A FILE here is a block from the arena that holds the file descriptor.
 */
#include <fcntl.h>
#include <stdint.h>
#include <unistd.h>

void *new(uint32_t size);
void delete2(void *ptr);

typedef struct { int fd; } stub_file;

/* mode: the ios_base open mode (in 1, out 2, app 8, trunc 0x10, binary 0x20); prot: sharing. */
void *_Fiopen(const char *name, int32_t mode, int32_t prot)
{
	int flags = (mode & 1) ? ((mode & 2) ? O_RDWR : O_RDONLY) : O_WRONLY;
	if (mode & 2)
		flags |= O_CREAT;
	if ((mode & 0x10) || ((mode & 3) == 2 && !(mode & 8)))
		flags |= O_TRUNC;
	if (mode & 8)
		flags |= O_APPEND;
	int fd = open(name, flags, 0666);
	if (fd < 0)
		return 0;
	stub_file *file = new(sizeof(stub_file));
	file->fd = fd;
	return file;
}

uint32_t fwrite(const void *data, uint32_t size, uint32_t count, stub_file *file)
{
	uint64_t total = (uint64_t)size * count, done = 0;
	while (done < total) {
		ssize_t n = write(file->fd, (const char *)data + done, total - done);
		if (n <= 0)
			break;
		done += n;
	}
	return size ? (uint32_t)(done / size) : 0;
}

int32_t fclose(stub_file *file)
{
	int result = close(file->fd);
	delete2(file);
	return result == 0 ? 0 : -1;
}

int32_t remove(const char *name)
{
	return unlink(name) == 0 ? 0 : -1;
}
