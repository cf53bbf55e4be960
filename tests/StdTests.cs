/*
 * Exercises Module1's native string, list and balanced-tree map routines by reading and writing
 * their memory at fixed byte offsets, then checks an exception-aware array teardown. A string is a
 * 24-byte block with 16 inline bytes or a heap pointer at offset 0, the length at +16 and the
 * capacity at +20. Map nodes keep left, parent and right links at 0, 4 and 8, a color byte at 12,
 * the key string at 16 and a value at 40. Released blocks are spotted through the arena header, so
 * tests can prove which buffers were freed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;

public unsafe class StdTests
{
	/// <summary>
	/// Lays out an empty inline string by hand before assigning s: length 0, capacity 15 and a
	/// terminating zero in the first byte. This gives AssignCString a valid target.
	/// </summary>
	static std.StringBlock* NewString(string s)
	{
		var e = (std.StringBlock*)Module1.@new(24u);
		*(int*)((byte*)e + 16) = 0;
		*(int*)((byte*)e + 20) = 15;
		*(byte*)e = 0;
		Assign(e, s);
		return e;
	}

	/// <summary>
	/// The text is pinned as ASCII with an appended NUL because AssignCString takes a
	/// zero-terminated pointer. Encoding.ASCII turns any non-ASCII character into '?'.
	/// </summary>
	static void Assign(std.StringBlock* e, string s)
	{
		fixed (byte* p = Encoding.ASCII.GetBytes(s + "\0"))
			Module1.AssignCString(e, (sbyte*)p);
	}

	/// <summary>
	/// A capacity of 16 or more means offset 0 holds the address of a heap buffer. Otherwise the
	/// characters sit in the block itself.
	/// </summary>
	static sbyte* Chars(std.StringBlock* e) => *(uint*)((byte*)e + 20) >= 16u ? (sbyte*)*(int*)e : (sbyte*)e;

	static string Text(std.StringBlock* e)
	{
		// Every string, inline or on the heap, must keep a zero byte right after its last
		// character.
		Assert.Equal(0, Chars(e)[*(int*)((byte*)e + 16)]);
		return new string(Chars(e), 0, *(int*)((byte*)e + 16));
	}

	// The arena's block header keeps its used flag 12 bytes below the block.
	static bool IsFree(int p) => *(int*)(p - 12) == 0;

	[Fact]
	public void StringAssignsInlineThenHeapAndCompares()
	{
		var s = NewString("short");
		// Five characters fit inline, so the capacity stays at 15.
		Assert.Equal(15, *(int*)((byte*)s + 20));
		Assert.Equal("short", Text(s));
		string big = new string('x', 40), bigger = new string('y', 100);
		Assign(s, big);
		int heap = *(int*)s;
		// A 40-character request yields capacity 47, and later 100 yields 111. Each value is the
		// request with its low four bits set.
		Assert.Equal(47, *(int*)((byte*)s + 20));
		Assert.Equal(big, Text(s));
		Assign(s, bigger);
		// Regrowing must release the previous heap buffer.
		Assert.True(IsFree(heap));
		Assert.Equal(111, *(int*)((byte*)s + 20));
		Assert.Equal(bigger, Text(s));
		Assign(s, "abc");
		// A shorter value reuses the existing heap buffer, so the capacity does not shrink.
		Assert.Equal(111, *(int*)((byte*)s + 20));
		Assert.Equal("abc", Text(s));

		Assert.Equal(0, Module1.CompareStrings(s, NewString("abc")));
		// Comparison is bytewise with a shorter prefix first: "ab" < "abc" < "abd". For the same
		// reason "abc" sorts before forty x's.
		Assert.True(Module1.CompareStrings(NewString("ab"), s) < 0);
		Assert.True(Module1.CompareStrings(NewString("abd"), s) > 0);
		Assert.True(Module1.CompareStrings(s, NewString(big)) < 0);

		// A part of the string itself, and a move that leaves the source empty and inline.
		var t = NewString("abcdefgh");
		// The source points into t's own buffer, so the copy must cope with overlapping bytes.
		Module1.AssignString(t, Chars(t) + 2, 3u);
		Assert.Equal("cde", Text(t));
		heap = *(int*)s;
		var u = NewString("");
		Module1.MoveString(u, s);
		// Ownership of the heap buffer passes to u at the same address and nothing is freed. s
		// drops back to an empty inline string with capacity 15.
		Assert.Equal(heap, *(int*)u);
		Assert.False(IsFree(heap));
		Assert.Equal("abc", Text(u));
		Assert.Equal(15, *(int*)((byte*)s + 20));
		Assert.Equal("", Text(s));

		// Only a string said to be built has its heap buffer freed (its leftovers kept inline).
		var v = NewString(big);
		heap = *(int*)v;
		// Without the built flag the buffer stays allocated, yet the block still reads back empty.
		Module1.TidyString(v, false, 0u);
		Assert.False(IsFree(heap));
		Assert.Equal("", Text(v));
		Assign(v, big);
		heap = *(int*)v;
		// Passing 2 keeps the first two characters, which read back as "xx" after the buffer is
		// released.
		Module1.TidyString(v, true, 2u);
		Assert.True(IsFree(heap));
		Assert.Equal("xx", Text(v));
	}

	[Fact]
	public void ListBuiltAndFreed()
	{
		// The list object is 8 bytes: a pointer to its sentinel head node, then the element count
		// at +4.
		var list = (std.SampleList*)Module1.@new(8u);
		Module1.InitSampleList(list);
		int head = *(int*)list;
		// A fresh sentinel links to itself both ways, with next at 0 and previous at 4.
		Assert.Equal(head, *(int*)head);
		Assert.Equal(head, *(int*)(head + 4));
		var nodes = new List<int>();
		for (int i = 0; i < 3; i++)
		{
			int prev = *(int*)(head + 4);
			// CreateSampleNode only allocates a node pointing at its neighbours. The test itself
			// splices it in after the current tail and bumps the count, as an append would.
			int node = (int)Module1.CreateSampleNode((std.SampleListData*)list, (std.SampleNode*)head, (std.SampleNode*)prev);
			Assert.Equal(head, *(int*)node);
			Assert.Equal(prev, *(int*)(node + 4));
			*(int*)prev = node;
			*(int*)(head + 4) = node;
			*(int*)((byte*)list + 4) += 1;
			nodes.Add(node);
		}
		// Tidying must zero the count and free every node as well as the sentinel.
		Module1.TidySampleList(list);
		Assert.Equal(0, *(int*)((byte*)list + 4));
		Assert.True(nodes.All(IsFree) && IsFree(head));
	}

	// operator[]: the lower bound, and a new node placed there when the key is absent.
	static int Index(std.NameMap* map, string name, int hint = -1)
	{
		var key = NewString(name);
		std.MapEntryIterator where;
		Module1.FindMapLowerBound((std.NameTree*)map, &where, key);
		int node = *(int*)&where;
		// A node is added when a hint is given, or when the lower bound is the end (the head), or
		// when the lower bound's key sorts after the new key. CompareMapKeys(map, key, nodeKey) is
		// true when key comes first.
		if (hint != -1 || node == *(int*)map || Module1.CompareMapKeys((std.NameTree*)map, key, (std.StringBlock*)(node + 16)))
		{
			std.KeyTuple tuple;
			std.piecewise_construct_t pc;
			std.NativeValue none;
			std.MapIterator at;
			*(int*)&at = hint != -1 ? hint : node;
			Module1.InitKeyTuple(&tuple, key);
			// The emplace writes its resulting node back into where, which the method returns.
			// With a hint, a key that is already present yields its existing node.
			Module1.EmplaceMapHint((std.NameTree*)map, &where, at, &pc, &tuple, &none);
		}
		return *(int*)&where;
	}

	// Checks links and colors below n; returns the black height.
	static int Check(int n, int head)
	{
		// The head stands in for every nil leaf and counts as one black level.
		if (n == head)
			return 1;
		foreach (int c in new[] { *(int*)n, *(int*)(n + 8) })
		{
			if (c != head)
				Assert.Equal(n, *(int*)(c + 4));
			// No two red nodes may be linked, so the parent or the child must have color 1. A
			// child may be the head, so the head must also read as 1.
			Assert.True(*(byte*)(n + 12) == 1 || *(byte*)(c + 12) == 1);
		}
		int h = Check(*(int*)n, head);
		// Both subtrees need equal black heights. For example, a black node over two nil leaves
		// returns 1 + 1 = 2.
		Assert.Equal(h, Check(*(int*)(n + 8), head));
		return h + *(byte*)(n + 12);
	}

	[Fact]
	public void MapInsertFindAndIterate()
	{
		var map = (std.NameMap*)Module1.@new(8u);
		Module1.InitMap(map);
		int head = *(int*)map;
		// Because 17 and 40 share no factor, i * 17 % 40 visits each of 0..39 exactly once, in
		// scrambled order. Every third name gets a suffix long enough to force a heap-stored key.
		// Each value slot at +40 then receives the name's length.
		var names = Enumerable.Range(0, 40).Select(i => (i * 17 % 40).ToString("D2") + (i % 3 == 0 ? " a name past fifteen chars" : "")).ToList();
		foreach (var name in names)
			*(uint*)(Index(map, name) + 40) = (uint)name.Length;
		Assert.Equal(40, *(int*)((byte*)map + 4));
		// The head's parent link is the root, whose own parent is the head, and the root must be
		// black.
		int root = *(int*)(head + 4);
		Assert.Equal(1, *(byte*)(root + 12));
		Assert.Equal(head, *(int*)(root + 4));
		Check(root, head);

		foreach (var name in names)
		{
			std.ConstMapIterator found;
			Module1.FindMapEntry(map, &found, NewString(name));
			Assert.Equal(name, Text((std.StringBlock*)(*(int*)&found + 16)));
			Assert.Equal(name.Length, *(int*)(*(int*)&found + 40));
		}
		std.ConstMapIterator missing;
		Module1.FindMapEntry(map, &missing, NewString("05x"));
		// A miss returns the head as the end iterator.
		Assert.Equal(head, *(int*)&missing);

		// Iteration starts at the head's left link, the leftmost node, and must match ordinal
		// order.
		var sorted = names.OrderBy(n => n, StringComparer.Ordinal).ToList();
		std.MapIterator it;
		*(int*)&it = *(int*)head;
		var seen = new List<string>();
		for (; *(int*)&it != head; Module1.AdvanceMapIterator(&it))
			seen.Add(Text((std.StringBlock*)(*(int*)&it + 16)));
		Assert.Equal(sorted, seen);
		// Advancing the end iterator leaves it at the head, and stepping back from there reaches
		// the largest key first.
		Module1.AdvanceMapIterator(&it);
		Assert.Equal(head, *(int*)&it);
		seen.Clear();
		for (int i = 0; i < 40; i++)
		{
			Module1.RetreatMapIterator(&it);
			seen.Add(Text((std.StringBlock*)(*(int*)&it + 16)));
		}
		sorted.Reverse();
		Assert.Equal(sorted, seen);

		// A hint that does not fit: the place is searched, and a present key keeps its node.
		int old = Index(map, names[1]);
		Assert.Equal(old, Index(map, names[1], head));
		// Begin is a wrong hint for "zz", the largest key, yet the node must land rightmost, where
		// head+8 points.
		int added = Index(map, "zz", *(int*)head);
		Assert.Equal(41, *(int*)((byte*)map + 4));
		Assert.Equal(added, *(int*)(head + 8));
		Check(*(int*)(head + 4), head);
	}

	static readonly List<long> torn = new List<long>();

	/// <summary>
	/// Records each address it is called on, and throws for the element holding 99.
	/// </summary>
	static void Tear(void* p)
	{
		torn.Add((long)p);
		if (*(int*)p == 99)
			throw new InvalidOperationException();
	}

	[Fact]
	public void VectorTeardownGoesLastFirstPastAThrow()
	{
		int* a = (int*)Module1.@new(12u);
		a[0] = 0;
		a[1] = 99;
		a[2] = 0;
		torn.Clear();
		try
		{
			// The three 4-byte elements are torn down from last to first. The throw from the
			// middle element must not stop the first from being torn down, and the exception
			// escapes afterwards.
			Module1.__ehvec_dtor(a, 4u, 3u, &Tear);
			Assert.Fail("no throw");
		}
		catch (InvalidOperationException)
		{
		}
		Assert.Equal(new[] { (long)(a + 2), (long)(a + 1), (long)a }, torn.ToArray());
	}
}
