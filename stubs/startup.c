/*
 * Stand-in for the Windows runtime's part in the module's start and exit, part of
 * libwinapi.so: EncodePointer and DecodePointer (kernel32, reached through the dllmap of
 * KERNEL32.dll in the program's .config) and _cexit (the Visual C++ runtime).
 *
 * EncodePointer and DecodePointer are inverse: both XOR the pointer with a per-process secret,
 * taken once from the random bytes the kernel hands each process. _cexit ends the C runtime
 * without ending the process: it flushes every open C stream.
 */
#include <stdint.h>
#include <sys/auxv.h>

int fflush(void *stream);

static volatile uintptr_t pointer_cookie;

static uintptr_t cookie(void)
{
	uintptr_t value = pointer_cookie;
	if (value == 0) {
		const uint8_t *random = (const uint8_t *)getauxval(AT_RANDOM);
		for (unsigned i = 0; random && i < sizeof value; i++)
			value = value << 8 | random[i];
		if (value == 0)
			value = (uintptr_t)&pointer_cookie;
		/* The first thread to choose a value sets it for the life of the process. */
		if (!__sync_bool_compare_and_swap(&pointer_cookie, 0, value))
			value = pointer_cookie;
	}
	return value;
}

void *EncodePointer(void *ptr) { return (void *)((uintptr_t)ptr ^ cookie()); }
void *DecodePointer(void *ptr) { return (void *)((uintptr_t)ptr ^ cookie()); }

void _cexit(void)
{
	fflush(0);
}
