/*
 * Stand-in for the Visual C++ runtime's memory functions (operator new and delete, malloc,
 * calloc, free, memmove), part of libwinapi.so, which stands in for the Windows runtime that
 * PAC Manager's module was linked against.
 *
 * Module1 is 32-bit code that keeps pointers in 4-byte fields, so every block comes from one
 * arena mapped below 2 GB. Blocks carry a 16-byte header; freed blocks are reused, first fit,
 * split when large and merged with free neighbours.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <sys/mman.h>

#ifndef MAP_FIXED_NOREPLACE
#define MAP_FIXED_NOREPLACE 0x100000
#endif

#define HEADER 16u

typedef struct block { uint32_t size; uint32_t used; uint32_t pad[2]; } block;

static uint8_t *arena, *top, *limit;
static volatile int arena_lock;

static int arena_map(void)
{
	/* The largest free range that can be had between 256 MB and 2 GB: the runtime keeps code
	   of its own in that part of the address space too. */
	for (uint32_t size = 1u << 30; size >= 1u << 26; size >>= 1) {
		for (uintptr_t at = 0x10000000u; at + size <= 0x80000000u; at += 0x04000000u) {
			void *p = mmap((void *)at, size, PROT_READ | PROT_WRITE,
			               MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE | MAP_FIXED_NOREPLACE, -1, 0);
			if (p == MAP_FAILED)
				continue;
			if (p != (void *)at) {
				munmap(p, size);
				continue;
			}
			arena = top = p;
			limit = arena + size;
			return 1;
		}
	}
	return 0;
}

static void *arena_alloc(uint32_t count)
{
	uint32_t size = (count + 15u) & ~15u;
	void *result = 0;
	if (size < count)
		return 0;
	if (size == 0)
		size = 16u;
	while (__sync_lock_test_and_set(&arena_lock, 1))
		;
	if (arena || arena_map()) {
		for (uint8_t *p = arena; p < top; p += HEADER + ((block *)p)->size) {
			block *b = (block *)p;
			if (b->used)
				continue;
			/* Merge the free blocks that follow this one. */
			while (p + HEADER + b->size < top && !((block *)(p + HEADER + b->size))->used)
				b->size += HEADER + ((block *)(p + HEADER + b->size))->size;
			if (p + HEADER + b->size == top) {
				/* The last block is free: give it back to the top. */
				top = p;
				break;
			}
			if (b->size < size)
				continue;
			if (b->size >= size + HEADER + 64u) {
				block *rest = (block *)(p + HEADER + size);
				rest->size = b->size - size - HEADER;
				rest->used = 0;
				b->size = size;
			}
			b->used = 1;
			result = p + HEADER;
			break;
		}
		if (!result && (uint64_t)(limit - top) >= (uint64_t)size + HEADER) {
			block *b = (block *)top;
			b->size = size;
			b->used = 1;
			result = top + HEADER;
			top += HEADER + size;
		}
	}
	__sync_lock_release(&arena_lock);
	return result;
}

static void arena_free(void *ptr)
{
	if (ptr)
		((block *)((uint8_t *)ptr - HEADER))->used = 0;
}

void *new(uint32_t size) { return arena_alloc(size); }
void *NewNoThrow(uint32_t size, void *nothrow) { return arena_alloc(size); }
void delete(void *ptr, uint32_t size) { arena_free(ptr); }
void delete2(void *ptr) { arena_free(ptr); }
void DeleteArray(void *ptr, uint32_t size) { arena_free(ptr); }
void DeleteArray2(void *ptr) { arena_free(ptr); }
void *malloc(uint32_t size) { return arena_alloc(size); }
void FreeMemory(void *ptr) { arena_free(ptr); }

void *calloc(uint32_t count, uint32_t size)
{
	uint64_t total = (uint64_t)count * size;
	uint8_t *p = total > 0xFFFFFFFFu ? 0 : arena_alloc((uint32_t)total);
	for (uint32_t i = 0; p && i < total; i++)
		p[i] = 0;
	return p;
}

void *memmove(void *dst, const void *src, uint32_t count)
{
	uint8_t *d = dst;
	const uint8_t *s = src;
	if (d < s)
		for (uint32_t i = 0; i < count; i++)
			d[i] = s[i];
	else
		for (uint32_t i = count; i > 0; i--)
			d[i - 1] = s[i - 1];
	return dst;
}
