/*
 * Stand-in for the kernel32 file and event functions that the wave bank reader calls
 * (CreateFileW, ReadFile, GetOverlappedResult, CreateEventExW, WaitForSingleObjectEx,
 * GetFileInformationByHandleEx, CloseHandle, GetLastError) and for the C runtime's strncpy_s,
 * part of libwinapi.so, which stands in for the Windows runtime that PAC Manager's module was
 * linked against.
 *
 * Module1 keeps handles in 4-byte fields, so a handle is a small number: (slot + 1) * 4 in a table
 * of open files and events. OVERLAPPED and FILE_STANDARD_INFO are the 32-bit layouts. A read with
 * an OVERLAPPED completes at once: it reads at Offset/OffsetHigh, records its status (Internal)
 * and byte count (InternalHigh) and sets the event, as Windows does when the I/O is done.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <errno.h>
#include <fcntl.h>
#include <unistd.h>
#include <time.h>
#include <pthread.h>
#include <sys/stat.h>

#define ERROR_FILE_NOT_FOUND 2u
#define ERROR_PATH_NOT_FOUND 3u
#define ERROR_TOO_MANY_OPEN_FILES 4u
#define ERROR_ACCESS_DENIED 5u
#define ERROR_INVALID_HANDLE 6u
#define ERROR_BAD_LENGTH 24u
#define ERROR_GEN_FAILURE 31u
#define ERROR_HANDLE_EOF 38u
#define ERROR_FILE_EXISTS 80u
#define ERROR_INVALID_PARAMETER 87u
#define ERROR_FILENAME_EXCED_RANGE 206u
#define ERROR_IO_INCOMPLETE 996u
#define ERROR_IO_DEVICE 1117u

#define STATUS_PENDING 0x103u
#define STATUS_END_OF_FILE 0xC0000011u
#define STATUS_IO_DEVICE_ERROR 0xC0000185u

#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define INFINITE 0xFFFFFFFFu
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu

typedef struct {
	uint32_t Internal, InternalHigh, Offset, OffsetHigh, hEvent;
} OVERLAPPED32;

enum { FREE, FILE_OBJECT, EVENT_OBJECT };

typedef struct {
	int kind, fd, manual, signaled;
} object;

#define MAX_OBJECTS 256

static object objects[MAX_OBJECTS];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static __thread uint32_t last_error;

uint32_t GetLastError(void) { return last_error; }

/* Takes a free slot; the caller holds the lock. Null when the table is full. */
static void *add_object(int kind, int fd, int manual, int signaled)
{
	for (int i = 0; i < MAX_OBJECTS; i++) {
		if (objects[i].kind != FREE)
			continue;
		objects[i] = (object){ kind, fd, manual, signaled };
		return (void *)(uintptr_t)((i + 1) * 4);
	}
	last_error = ERROR_TOO_MANY_OPEN_FILES;
	return 0;
}

/* The object behind a handle, of the given kind (FREE for any); the caller holds the lock. */
static object *find_object(void *h, int kind)
{
	uintptr_t v = (uintptr_t)h;
	if (v == 0 || v % 4 != 0 || v / 4 > MAX_OBJECTS)
		return 0;
	object *o = &objects[v / 4 - 1];
	if (o->kind == FREE || (kind != FREE && o->kind != kind))
		return 0;
	return o;
}

static void set_event(uint32_t h, int signaled)
{
	object *o = find_object((void *)(uintptr_t)h, EVENT_OBJECT);
	if (o) {
		o->signaled = signaled;
		if (signaled)
			pthread_cond_broadcast(&changed);
	}
}

/* Windows gives ERROR_PATH_NOT_FOUND when a folder on the way is missing. */
static uint32_t open_error(const char *path, int err)
{
	if (err == ENOENT) {
		char dir[4096];
		int last = -1, i;
		for (i = 0; path[i]; i++) {
			dir[i] = path[i];
			if (path[i] == '/')
				last = i;
		}
		if (last < 0)
			return ERROR_FILE_NOT_FOUND;
		dir[last > 0 ? last : 1] = 0;
		struct stat st;
		return stat(dir, &st) == 0 && S_ISDIR(st.st_mode) ? ERROR_FILE_NOT_FOUND : ERROR_PATH_NOT_FOUND;
	}
	switch (err) {
	case ENOTDIR: return ERROR_PATH_NOT_FOUND;
	case EACCES: case EPERM: case EISDIR: case EROFS: return ERROR_ACCESS_DENIED;
	case EEXIST: return ERROR_FILE_EXISTS;
	case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
	case EMFILE: case ENFILE: return ERROR_TOO_MANY_OPEN_FILES;
	default: return ERROR_GEN_FAILURE;
	}
}

void *CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                  uint32_t disposition, uint32_t flags, void *templateFile)
{
	/* CREATE_NEW, CREATE_ALWAYS, OPEN_EXISTING, OPEN_ALWAYS, TRUNCATE_EXISTING */
	static const int creation[] = { O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
	char path[4096];
	uint32_t n = 0;

	if (!name || disposition < 1 || disposition > 5) {
		last_error = ERROR_INVALID_PARAMETER;
		return INVALID_HANDLE_VALUE;
	}
	/* UTF-16 to UTF-8. */
	for (const uint16_t *s = name; *s; s++) {
		uint32_t c = *s;
		if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000)
			c = 0x10000 + ((c - 0xD800) << 10) + (*++s - 0xDC00);
		if (n + 5 > sizeof(path)) {
			last_error = ERROR_FILENAME_EXCED_RANGE;
			return INVALID_HANDLE_VALUE;
		}
		if (c < 0x80) {
			path[n++] = (char)c;
		} else if (c < 0x800) {
			path[n++] = (char)(0xC0 | c >> 6);
			path[n++] = (char)(0x80 | (c & 0x3F));
		} else if (c < 0x10000) {
			path[n++] = (char)(0xE0 | c >> 12);
			path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
			path[n++] = (char)(0x80 | (c & 0x3F));
		} else {
			path[n++] = (char)(0xF0 | c >> 18);
			path[n++] = (char)(0x80 | (c >> 12 & 0x3F));
			path[n++] = (char)(0x80 | (c >> 6 & 0x3F));
			path[n++] = (char)(0x80 | (c & 0x3F));
		}
	}
	path[n] = 0;

	int mode = (access & 0x80000000u) && (access & 0x40000000u) ? O_RDWR
	         : (access & 0x40000000u) ? O_WRONLY : O_RDONLY;
	int fd = open(path, mode | creation[disposition - 1] | O_CLOEXEC, 0666);
	if (fd < 0) {
		last_error = open_error(path, errno);
		return INVALID_HANDLE_VALUE;
	}
	/* A folder opens only with FILE_FLAG_BACKUP_SEMANTICS. */
	struct stat st;
	if (fstat(fd, &st) == 0 && S_ISDIR(st.st_mode) && !(flags & 0x02000000u)) {
		close(fd);
		last_error = ERROR_ACCESS_DENIED;
		return INVALID_HANDLE_VALUE;
	}
	pthread_mutex_lock(&lock);
	void *h = add_object(FILE_OBJECT, fd, 0, 0);
	pthread_mutex_unlock(&lock);
	if (!h) {
		close(fd);
		return INVALID_HANDLE_VALUE;
	}
	return h;
}

int32_t ReadFile(void *h, void *buffer, uint32_t count, uint32_t *bytesRead, OVERLAPPED32 *ov)
{
	pthread_mutex_lock(&lock);
	object *o = find_object(h, FILE_OBJECT);
	int fd = o ? o->fd : -1;
	if (o && ov) {
		ov->Internal = STATUS_PENDING;
		ov->InternalHigh = 0;
		set_event(ov->hEvent, 0);
	}
	pthread_mutex_unlock(&lock);
	if (!o) {
		last_error = ERROR_INVALID_HANDLE;
		return 0;
	}

	uint64_t offset = ov ? ov->Offset | (uint64_t)ov->OffsetHigh << 32 : 0;
	uint32_t done = 0;
	int err = 0;
	while (done < count) {
		ssize_t r = ov ? pread(fd, (char *)buffer + done, count - done, (off_t)(offset + done))
		               : read(fd, (char *)buffer + done, count - done);
		if (r < 0 && errno == EINTR)
			continue;
		if (r < 0)
			err = errno;
		if (r <= 0)
			break;
		done += (uint32_t)r;
	}
	if (bytesRead)
		*bytesRead = done;
	if (!ov) {
		if (err) {
			last_error = ERROR_IO_DEVICE;
			return 0;
		}
		return 1;
	}

	/* An overlapped read that starts at the end of the file fails with ERROR_HANDLE_EOF. */
	uint32_t status = err ? STATUS_IO_DEVICE_ERROR : (done == 0 && count > 0) ? STATUS_END_OF_FILE : 0;
	pthread_mutex_lock(&lock);
	ov->Internal = status;
	ov->InternalHigh = done;
	set_event(ov->hEvent, 1);
	pthread_mutex_unlock(&lock);
	if (status) {
		last_error = status == STATUS_END_OF_FILE ? ERROR_HANDLE_EOF : ERROR_IO_DEVICE;
		return 0;
	}
	return 1;
}

uint32_t WaitForSingleObjectEx(void *h, uint32_t milliseconds, int32_t alertable)
{
	struct timespec deadline;
	clock_gettime(CLOCK_REALTIME, &deadline);
	deadline.tv_sec += milliseconds / 1000;
	deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000;
	if (deadline.tv_nsec >= 1000000000) {
		deadline.tv_sec++;
		deadline.tv_nsec -= 1000000000;
	}

	pthread_mutex_lock(&lock);
	object *o;
	uint32_t result = 0;
	while ((o = find_object(h, EVENT_OBJECT)) && !o->signaled) {
		if (milliseconds == 0 ||
		    (milliseconds != INFINITE ? pthread_cond_timedwait(&changed, &lock, &deadline)
		                              : pthread_cond_wait(&changed, &lock)) == ETIMEDOUT) {
			result = WAIT_TIMEOUT;
			break;
		}
	}
	if (!o) {
		last_error = ERROR_INVALID_HANDLE;
		result = WAIT_FAILED;
	} else if (result == 0 && !o->manual) {
		o->signaled = 0;
	}
	pthread_mutex_unlock(&lock);
	return result;
}

int32_t GetOverlappedResult(void *h, OVERLAPPED32 *ov, uint32_t *transferred, int32_t wait)
{
	if (ov->Internal == STATUS_PENDING) {
		if (!wait) {
			last_error = ERROR_IO_INCOMPLETE;
			return 0;
		}
		if (WaitForSingleObjectEx((void *)(uintptr_t)ov->hEvent, INFINITE, 0) != 0)
			return 0;
	}
	*transferred = ov->InternalHigh;
	if (ov->Internal != 0) {
		last_error = ov->Internal == STATUS_END_OF_FILE ? ERROR_HANDLE_EOF : ERROR_IO_DEVICE;
		return 0;
	}
	return 1;
}

/* Flags: CREATE_EVENT_MANUAL_RESET 1, CREATE_EVENT_INITIAL_SET 2. Only unnamed events. */
void *CreateEventExW(void *security, const uint16_t *name, uint32_t flags, uint32_t access)
{
	pthread_mutex_lock(&lock);
	void *h = add_object(EVENT_OBJECT, -1, (flags & 1u) != 0, (flags & 2u) != 0);
	pthread_mutex_unlock(&lock);
	return h;
}

/* FileStandardInfo (1) only: AllocationSize, EndOfFile, NumberOfLinks, DeletePending, Directory. */
int32_t GetFileInformationByHandleEx(void *h, int32_t infoClass, void *info, uint32_t size)
{
	pthread_mutex_lock(&lock);
	object *o = find_object(h, FILE_OBJECT);
	int fd = o ? o->fd : -1;
	pthread_mutex_unlock(&lock);
	struct stat st;
	if (!o) {
		last_error = ERROR_INVALID_HANDLE;
		return 0;
	}
	if (infoClass != 1) {
		last_error = ERROR_INVALID_PARAMETER;
		return 0;
	}
	if (size < 24u) {
		last_error = ERROR_BAD_LENGTH;
		return 0;
	}
	if (fstat(fd, &st) != 0) {
		last_error = ERROR_GEN_FAILURE;
		return 0;
	}
	uint8_t *p = info;
	*(int64_t *)p = (int64_t)st.st_blocks * 512;
	*(int64_t *)(p + 8) = (int64_t)st.st_size;
	*(uint32_t *)(p + 16) = (uint32_t)st.st_nlink;
	p[20] = 0;
	p[21] = S_ISDIR(st.st_mode) ? 1 : 0;
	p[22] = p[23] = 0;
	return 1;
}

int32_t CloseHandle(void *h)
{
	pthread_mutex_lock(&lock);
	object *o = find_object(h, FREE);
	if (o) {
		if (o->kind == FILE_OBJECT)
			close(o->fd);
		o->kind = FREE;
	}
	pthread_mutex_unlock(&lock);
	if (!o) {
		last_error = ERROR_INVALID_HANDLE;
		return 0;
	}
	return 1;
}

/*
 * Copies at most count characters of src, stopping at its terminator, and terminates dest.
 * A copy that does not fit in destSize leaves dest empty and gives ERANGE; with count _TRUNCATE
 * (all ones) it is cut to fit instead and gives STRUNCATE. Null pointers or a zero destSize give
 * EINVAL, as the C runtime documents.
 */
int32_t strncpy_s(char *dest, uint32_t destSize, const char *src, uint32_t count)
{
	if (count == 0 && !dest && destSize == 0)
		return 0;
	if (!dest || destSize == 0)
		return EINVAL;
	if (count == 0) {
		dest[0] = 0;
		return 0;
	}
	if (!src) {
		dest[0] = 0;
		return EINVAL;
	}
	uint32_t n = 0;
	if (count == 0xFFFFFFFFu) {
		while (n < destSize - 1 && src[n])
			n++;
		for (uint32_t i = 0; i < n; i++)
			dest[i] = src[i];
		dest[n] = 0;
		return src[n] ? 80 /* STRUNCATE */ : 0;
	}
	while (n < count && src[n])
		n++;
	if (n >= destSize) {
		dest[0] = 0;
		return ERANGE;
	}
	for (uint32_t i = 0; i < n; i++)
		dest[i] = src[i];
	dest[n] = 0;
	return 0;
}
