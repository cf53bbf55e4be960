using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
	/// <summary>
	/// codecvt&lt;char, char, _Mbstatet&gt;::id. Zero until GetLocaleFacetCount numbers it on first use.
	/// </summary>
	[FixedAddressValueType]
	internal static std.locale.LocaleId CodecvtId;

	/// <summary>
	/// The codecvt facet that UseCodecvt had to make because the locale held none, kept for later
	/// calls.
	/// </summary>
	internal static std.locale.facet* CodecvtSave;

	/// <summary>
	/// Leaves the string empty and inline with size _Newsize. Only a built string (_Built) can own
	/// a heap buffer: its first _Newsize chars are copied inline before the buffer (capacity + 1
	/// bytes) is freed. An unbuilt one may hold garbage, so it is never read.
	/// </summary>
	internal static void TidyString(std.StringBlock* e, [MarshalAs(UnmanagedType.U1)] bool _Built, uint _Newsize)
	{
		if (_Built && (uint)(*(int*)((nint)e + 20)) >= 16u)
		{
			sbyte* ptr = (sbyte*)(*(int*)e);
			if (_Newsize != 0u)
			{
				CopyChars((sbyte*)e, ptr, _Newsize);
			}
			DeallocateChars((std.StringAllocator*)e, ptr, (uint)(*(int*)((nint)e + 20)) + 1u);
		}
		*(int*)((nint)e + 20) = 15;
		*(int*)((nint)e + 16) = (int)_Newsize;
		*(sbyte*)((nint)e + (nint)_Newsize) = 0;
	}

	/// <summary>
	/// Assigns _Count chars from _Ptr. A pointer into this string itself keeps that part only,
	/// moved to the front. A count beyond the capacity moves the text to a new heap buffer of
	/// capacity _Count | 15 (or 1.5 times the old capacity when that is larger), and TidyString frees
	/// the old one. A heap buffer is never given back for a shorter text. A count past
	/// GetStringMaxSize ends the process, as AllocateAligned does for a size that cannot fit.
	/// </summary>
	internal static std.StringBlock* AssignString(std.StringBlock* e, sbyte* _Ptr, uint _Count)
	{
		if (IsInsideString(e, _Ptr))
		{
			sbyte* begin = ((uint)(*(int*)((nint)e + 20)) >= 16u) ? (sbyte*)(*(int*)e) : (sbyte*)e;
			_Count = ClampStringSize(e, (uint)((nint)_Ptr - (nint)begin), _Count);
		}
		else
		{
			uint max = GetStringMaxSize(e);
			if (max < _Count)
			{
				TerminateProcess();
			}
			uint capacity = (uint)(*(int*)((nint)e + 20));
			if (capacity < _Count)
			{
				uint newCapacity = _Count | 15u;
				if (max < newCapacity)
				{
					newCapacity = _Count;
				}
				else if (capacity / 2u > newCapacity / 3u)
				{
					newCapacity = (capacity <= max - capacity / 2u) ? (capacity + capacity / 2u) : max;
				}
				sbyte* buffer = AllocateChars((std.StringAllocator*)e, newCapacity + 1u);
				TidyString(e, true, 0u);
				ConstructCharPointer((std.StringAllocator*)e, (sbyte**)e, &buffer);
				*(int*)((nint)e + 20) = (int)newCapacity;
			}
		}
		sbyte* dst = ((uint)(*(int*)((nint)e + 20)) >= 16u) ? (sbyte*)(*(int*)e) : (sbyte*)e;
		CopyChars(dst, _Ptr, _Count);
		*(int*)((nint)e + 16) = (int)_Count;
		*(sbyte*)((nint)dst + (nint)_Count) = 0;
		return e;
	}

	internal static int CompareStrings(std.StringBlock* e, std.StringBlock* _Right)
	{
		sbyte* left = ((uint)(*(int*)((nint)e + 20)) >= 16u) ? (sbyte*)(*(int*)e) : (sbyte*)e;
		sbyte* right = ((uint)(*(int*)((nint)_Right + 20)) >= 16u) ? (sbyte*)(*(int*)_Right) : (sbyte*)_Right;
		return CompareBytes(left, (uint)(*(int*)((nint)e + 16)), right, (uint)(*(int*)((nint)_Right + 16)));
	}

	/// <summary>
	/// A null _Next makes a node linked to itself both ways, as the list's head starts out.
	/// </summary>
	internal static std.SampleNode* CreateSampleNode(std.SampleListData* e, std.SampleNode* _Next, std.SampleNode* _Prev)
	{
		std.SampleNodeAllocator* al = GetSampleNodeAllocator(e);
		std.SampleNode* ptr = AllocateSampleNodes(al, 1u);
		if (_Next == null)
		{
			_Next = ptr;
			_Prev = ptr;
		}
		ConstructSampleNodePointer(al, GetSampleNodeNext(ptr), &_Next);
		ConstructSampleNodePointer(al, GetSampleNodePrev(ptr), &_Prev);
		return ptr;
	}

	/// <summary>
	/// Empties the list (the head is relinked to itself and the size cleared before the nodes are
	/// freed), then frees the head.
	/// </summary>
	internal static void TidySampleList(std.SampleList* e)
	{
		std.SampleNode* head = (std.SampleNode*)(*(int*)e);
		std.SampleNode* ptr = (std.SampleNode*)(*(int*)head);
		*(int*)head = (int)head;
		*(int*)((nint)head + 4) = (int)head;
		*(int*)((nint)e + 4) = 0;
		while (ptr != head)
		{
			std.SampleNode* next = (std.SampleNode*)(*(int*)ptr);
			FreeSampleNode((std.SampleListStorage*)e, ptr);
			ptr = next;
		}
		FreeSampleListHead((std.SampleListStorage*)e);
	}

	/// <summary>
	/// The head node: black, isnil set, its left (leftmost), parent (root) and right (rightmost)
	/// all pointing at itself while the map is empty. Every missing child link points at it too.
	/// </summary>
	internal static std.MapNode* CreateMapHead(std.MapStorage* e)
	{
		std.MapNodeAllocator* al = GetMapNodeAllocator(e);
		std.MapNode* ptr = AllocateMapNodes(al, 1u);
		ConstructMapNodePointer(al, GetMapNodeLeft(ptr), &ptr);
		ConstructMapNodePointer(al, GetMapNodeParent(ptr), &ptr);
		ConstructMapNodePointer(al, GetMapNodeRight(ptr), &ptr);
		*GetMapNodeColor(ptr) = 1;
		*GetMapNodeIsNil(ptr) = 1;
		return ptr;
	}

	/// <summary>
	/// Steps to the next key: the smallest of the right subtree, or else up to the first parent
	/// reached from a left child (the head past the last key). The end iterator does not move.
	/// </summary>
	internal static void AdvanceMapNodeIterator(std.MapNodeIterator* e)
	{
		std.MapNode* ptr = GetMapNode(e);
		if (*GetMapNodeIsNil(ptr) != 0)
		{
			return;
		}
		std.MapNode* next = (std.MapNode*)(*(int*)((nint)ptr + 8));
		if (*GetMapNodeIsNil(next) == 0)
		{
			while (*(sbyte*)(*(int*)next + 13) == 0)
			{
				next = (std.MapNode*)(*(int*)next);
			}
		}
		else
		{
			while (*GetMapNodeIsNil(next = (std.MapNode*)(*(int*)((nint)ptr + 4))) == 0 && (nint)ptr == *(int*)((nint)next + 8))
			{
				ptr = next;
			}
		}
		*(int*)e = (int)next;
	}

	/// <summary>
	/// Steps to the previous key: the end iterator goes to the rightmost node, otherwise the
	/// largest of the left subtree, or else up to the first parent reached from a right child. The
	/// first key does not move.
	/// </summary>
	internal static void RetreatMapNodeIterator(std.MapNodeIterator* e)
	{
		std.MapNode* ptr = GetMapNode(e);
		std.MapNode* next;
		if (*GetMapNodeIsNil(ptr) != 0)
		{
			next = (std.MapNode*)(*(int*)((nint)ptr + 8));
		}
		else if (*GetMapNodeIsNil(next = (std.MapNode*)(*(int*)ptr)) == 0)
		{
			while (*(sbyte*)(*(int*)((nint)next + 8) + 13) == 0)
			{
				next = (std.MapNode*)(*(int*)((nint)next + 8));
			}
		}
		else
		{
			while (*GetMapNodeIsNil(next = (std.MapNode*)(*(int*)((nint)ptr + 4))) == 0 && (nint)ptr == *(int*)next)
			{
				ptr = next;
			}
			if (*GetMapNodeIsNil(next) != 0)
			{
				return;
			}
		}
		*(int*)e = (int)next;
	}

	/// <summary>
	/// The first node whose key is not less than _Keyval, or the head when there is none.
	/// </summary>
	internal static std.MapNode* FindMapLowerBoundNode(std.NameTree* e, std.StringBlock* _Keyval)
	{
		std.MapNode* ptr = (std.MapNode*)(*(int*)GetMapRoot(e));
		std.MapNode* result = (std.MapNode*)(*(int*)e);
		while (*GetMapNodeIsNil(ptr) == 0)
		{
			if (CompareMapKeys(e, GetMapKey(e, ptr), _Keyval))
			{
				ptr = (std.MapNode*)(*(int*)((nint)ptr + 8));
			}
			else
			{
				result = ptr;
				ptr = (std.MapNode*)(*(int*)ptr);
			}
		}
		return result;
	}

	internal static std.ConstMapIterator* FindMapNode(std.NameMap* e, std.ConstMapIterator* h, std.StringBlock* _Keyval)
	{
		std.MapEntryIterator it = default(std.MapEntryIterator);
		FindMapLowerBound((std.NameTree*)e, &it, _Keyval);
		std.MapNode* ptr = (std.MapNode*)(*(int*)(&it));
		if (*GetMapNodeIsNil(ptr) != 0 || CompareMapKeys((std.NameTree*)e, _Keyval, GetMapKey((std.NameTree*)e, ptr)))
		{
			GetMapEnd((std.NameTree*)e, (std.MapIterator*)h);
		}
		else
		{
			*(int*)h = (int)ptr;
		}
		return h;
	}

	/// <summary>
	/// A red, non-nil node whose links all point at the head, holding the pair that ConstructMapPair
	/// builds.
	/// </summary>
	internal static std.MapNode* CreateMapNode(std.MapStorage* e, std.piecewise_construct_t* t, std.KeyTuple* x, std.NativeValue* @as)
	{
		std.MapNodeAllocator* al = GetMapNodeAllocator(e);
		std.MapNode* ptr = AllocateMapNodes(al, 1u);
		ConstructMapNodePointer(al, GetMapNodeLeft(ptr), GetMapHeadRef(e));
		ConstructMapNodePointer(al, GetMapNodeParent(ptr), GetMapHeadRef(e));
		ConstructMapNodePointer(al, GetMapNodeRight(ptr), GetMapHeadRef(e));
		*GetMapNodeColor(ptr) = 0;
		*GetMapNodeIsNil(ptr) = 0;
		ConstructMapValue(al, GetMapNodeValue(ptr), t, x, @as);
		return ptr;
	}

	/// <summary>
	/// Links _Newnode in and writes the iterator to it into h. The hint (FindMapLowerBound's node,
	/// or the head for the end) is used when the new key falls between the hint's predecessor and
	/// the hint; otherwise the place is searched from the root, and a key already present drops
	/// the new node and yields the existing one. The red-black fix-up then recolors and rotates
	/// upward. Red is 0 and black 1; the head is black, which stops it above the root.
	/// </summary>
	internal static std.MapEntryIterator* InsertMapNode(std.NameTree* e, std.MapEntryIterator* h, std.MapIterator _Where, std.MapValue* _Val, std.MapNode* _Newnode)
	{
		std.MapNode* head = (std.MapNode*)(*(int*)e);
		std.StringBlock* key = GetMapValueKey(e, _Val);
		std.MapNode* where = (std.MapNode*)(*(int*)(&_Where));
		std.MapIterator it = _Where;
		RetreatMapIterator(&it);
		std.MapNode* ptr = (std.MapNode*)(*(int*)(&it));
		std.MapNode* parent = head;
		bool addLeft = true;
		if (GetMapCount(e) == 0u)
		{
			// The first node hangs from the head as the root.
		}
		else if ((where == head || CompareMapKeys(e, key, GetMapKey(e, where))) && ((nint)where == *(int*)GetMapLeftmost(e) || CompareMapKeys(e, GetMapKey(e, ptr), key)))
		{
			// The hint's left link is free, or else its predecessor's right link is.
			if (where != head && *(sbyte*)(*(int*)where + 13) != 0)
			{
				parent = where;
			}
			else
			{
				parent = ptr;
				addLeft = false;
			}
		}
		else
		{
			for (ptr = (std.MapNode*)(*(int*)GetMapRoot(e)); *GetMapNodeIsNil(ptr) == 0; ptr = (std.MapNode*)(*(int*)((nint)ptr + (addLeft ? 0 : 8))))
			{
				parent = ptr;
				addLeft = CompareMapKeys(e, key, GetMapKey(e, ptr));
			}
			// The key is already present when the node just before the new place holds it.
			*(int*)(&it) = (int)parent;
			if (!addLeft || (nint)parent != *(int*)GetMapLeftmost(e))
			{
				if (addLeft)
				{
					RetreatMapIterator(&it);
				}
				ptr = (std.MapNode*)(*(int*)(&it));
				if (!CompareMapKeys(e, GetMapKey(e, ptr), key))
				{
					TidyString(key, true, 0u);
					FreeMapNode((std.MapStorage*)e, _Newnode);
					*(int*)h = (int)ptr;
					return h;
				}
			}
		}
		*(int*)((nint)e + 4) += 1;
		*(int*)((nint)_Newnode + 4) = (int)parent;
		if (parent == head)
		{
			*(int*)GetMapRoot(e) = (int)_Newnode;
			*(int*)GetMapLeftmost(e) = (int)_Newnode;
			*(int*)GetMapRightmost(e) = (int)_Newnode;
		}
		else
		{
			*(int*)((nint)parent + (addLeft ? 0 : 8)) = (int)_Newnode;
			int* end = (int*)(addLeft ? GetMapLeftmost(e) : GetMapRightmost(e));
			if (*end == (nint)parent)
			{
				*end = (int)_Newnode;
			}
		}
		for (ptr = _Newnode; *(sbyte*)(*(int*)((nint)ptr + 4) + 12) == 0;)
		{
			// The parent is red, so it is not the root and the grandparent is a real node. side is
			// the parent's link under the grandparent (0 left, 8 right); the uncle is the other.
			parent = (std.MapNode*)(*(int*)((nint)ptr + 4));
			std.MapNode* grand = (std.MapNode*)(*(int*)((nint)parent + 4));
			int side = (*(int*)grand == (nint)parent) ? 0 : 8;
			std.MapNode* uncle = (std.MapNode*)(*(int*)((nint)grand + 8 - side));
			if (*GetMapNodeColor(uncle) == 0)
			{
				*GetMapNodeColor(parent) = 1;
				*GetMapNodeColor(uncle) = 1;
				*GetMapNodeColor(grand) = 0;
				ptr = grand;
			}
			else
			{
				if (*(int*)((nint)parent + 8 - side) == (nint)ptr)
				{
					ptr = parent;
					RotateMapNode(e, ptr, 8 - side);
				}
				parent = (std.MapNode*)(*(int*)((nint)ptr + 4));
				grand = (std.MapNode*)(*(int*)((nint)parent + 4));
				*GetMapNodeColor(parent) = 1;
				*GetMapNodeColor(grand) = 0;
				RotateMapNode(e, grand, side);
			}
		}
		*(sbyte*)(*(int*)GetMapRoot(e) + 12) = 1;
		*(int*)h = (int)_Newnode;
		return h;
	}

	/// <summary>
	/// Promotes the child of _Wherenode at link _Side (0 left, 8 right) into its place. _Wherenode
	/// becomes that child's other child and takes over the child's inner subtree.
	/// </summary>
	internal static void RotateMapNode(std.NameTree* e, std.MapNode* _Wherenode, int _Side)
	{
		std.MapNode* ptr = (std.MapNode*)(*(int*)((nint)_Wherenode + _Side));
		int inner = *(int*)((nint)ptr + 8 - _Side);
		*(int*)((nint)_Wherenode + _Side) = inner;
		if (*(sbyte*)((nint)inner + 13) == 0)
		{
			*(int*)((nint)inner + 4) = (int)_Wherenode;
		}
		std.MapNode* parent = (std.MapNode*)(*(int*)((nint)_Wherenode + 4));
		*(int*)((nint)ptr + 4) = (int)parent;
		if (*(int*)GetMapRoot(e) == (nint)_Wherenode)
		{
			*(int*)GetMapRoot(e) = (int)ptr;
		}
		else
		{
			*(int*)((nint)parent + ((*(int*)parent == (nint)_Wherenode) ? 0 : 8)) = (int)ptr;
		}
		*(int*)((nint)ptr + 8 - _Side) = (int)_Wherenode;
		*(int*)((nint)_Wherenode + 4) = (int)ptr;
	}

	/// <summary>
	/// Builds the pair in place: a copy of the key string, and the value 0.
	/// </summary>
	internal static void ConstructMapPair(std.MapAllocator* e, std.MapValue* _Ptr, std.piecewise_construct_t* h, std.KeyTuple* t, std.NativeValue* x)
	{
		std.StringBlock* key = GetTupleKey(t);
		TidyString((std.StringBlock*)_Ptr, false, 0u);
		sbyte* ptr = ((uint)(*(int*)((nint)key + 20)) >= 16u) ? (sbyte*)(*(int*)key) : (sbyte*)key;
		AssignString((std.StringBlock*)_Ptr, ptr, GetStringLength(key));
		*(int*)((nint)_Ptr + 24) = 0;
	}

	/// <summary>
	/// The stringstream's teardown. e is its basic_ios part (+104); the stringbuf lies at +24, and
	/// the basic_iostream teardown takes the same pointer as this one.
	/// </summary>
	internal static void TeardownStringStream(std.StringStream* e)
	{
		std.InputStream* ptr = (std.InputStream*)((nint)e - 80);
		ResetInputStream(ptr);
		ResetStreamBufferRef((std.StreamBufferBase*)ptr);
		ResetCharTraits((std.CharTraits*)e);
	}

	/// <summary>
	/// The ofstream's teardown. e is its basic_ios part (+104); the filebuf lies at +4.
	/// </summary>
	internal static void TeardownOutputFileStream(std.OutputFileStream* e)
	{
		DestroyFileBuffer((std.OutputStream*)((nint)e - 100));
		ClearStreamBuffer((std.StreamBuffer*)e);
	}

	/// <summary>
	/// The ifstream's teardown. e is its basic_ios part (+112); the filebuf lies at +16.
	/// </summary>
	internal static void TeardownInputFileStream(std.InputFileStream* e)
	{
		DestroyFileBuffer((std.OutputStream*)((nint)e - 96));
		ResetStreamSource((std.StreamSource*)e);
	}

	/// <summary>
	/// The filebuf's teardown: the one-byte area is left, and a FILE the stream opened itself
	/// (flag at +72) is closed. A char stream keeps no converter (SetCodecvt stores null for one
	/// that does no conversion), so no shift sequence is written before fclose.
	/// </summary>
	internal static void DestroyFileBuffer(std.OutputStream* e)
	{
		if (*(int*)((nint)e + 76) != 0)
		{
			RestorePutArea(e);
		}
		if (*(byte*)((nint)e + 72) != 0)
		{
			if (*(int*)((nint)e + 76) != 0)
			{
				fclose((_iobuf*)(*(int*)((nint)e + 76)));
			}
			InitFileBuffer(e, null, std.OutputStream._Initfl._Closefl);
		}
		ResetStreamBufferRef((std.StreamBufferBase*)e);
	}

	/// <summary>
	/// use_facet for the char codecvt: the locale's own facet, or the global locale's when the
	/// locale is transparent. Failing both, the facet made once by GetLocaleFacetIndex is used,
	/// counted and registered so that TidyFacets frees it. A locale that allows none throws.
	/// </summary>
	internal static std.CodeConverter* UseCodecvt(std.locale* _Loc)
	{
		std.locale.facet* save = CodecvtSave;
		uint id;
		fixed (std.locale.LocaleId* ptr = &CodecvtId)
		{
			id = GetLocaleFacetCount(ptr);
		}
		std.locale._Locimp* imp = (std.locale._Locimp*)(*(int*)_Loc);
		std.locale.facet* facet = GetLocaleFacet(imp, id);
		if (facet == null && *(byte*)((nint)imp + 20) != 0)
		{
			facet = GetLocaleFacet(GetLocaleImp(), id);
		}
		if (facet == null)
		{
			if (save != null)
			{
				facet = save;
			}
			else
			{
				if (GetLocaleFacetIndex(&save, _Loc) == uint.MaxValue)
				{
					throw new InvalidCastException();
				}
				facet = save;
				CodecvtSave = save;
				Interlocked.Increment(ref *(int*)((nint)save + 4));
				RegisterFacet((std._Facet_base*)save);
			}
		}
		return (std.CodeConverter*)facet;
	}

	/// <summary>
	/// Entry _Id of the locale's facet table (pointer +8, count +12), null past its end.
	/// </summary>
	internal static std.locale.facet* GetLocaleFacet(std.locale._Locimp* e, uint _Id)
	{
		if (_Id >= (uint)(*(int*)((nint)e + 12)))
		{
			return null;
		}
		return (std.locale.facet*)(*(int*)(*(int*)((nint)e + 8) + (nint)_Id * 4));
	}

	/// <summary>
	/// Sets the filebuf up on _File: the close flag (+72) only for _Openfl, nothing written yet
	/// (+61), the stream pointers those of the FILE's own buffer, the conversion state (+64)
	/// initial and no converter.
	/// </summary>
	internal static void InitFileBuffer(std.OutputStream* e, _iobuf* _File, std.OutputStream._Initfl _Which)
	{
		*(byte*)((nint)e + 72) = (byte)((_Which == std.OutputStream._Initfl._Openfl) ? 1 : 0);
		*(byte*)((nint)e + 61) = 0;
		InitStreamBuffer((std.StreamBufferBase*)e);
		if (_File != null)
		{
			sbyte** first = null;
			sbyte** next = null;
			int* count = null;
			_get_stream_buffer_pointers(_File, &first, &next, &count);
			InitStreamBuffer((std.StreamBufferBase*)e, first, next, count, first, next, count);
		}
		*(int*)((nint)e + 76) = (int)_File;
		*(long*)((nint)e + 64) = 0L;
		*(int*)((nint)e + 56) = 0;
	}

	/// <summary>
	/// Copies the text into a buffer of its own (flag bit 0), unless it is empty or the state
	/// forbids both reading (bit 4) and writing (bit 2). Reading covers the whole text; writing
	/// starts at its end for bit 16, else at its start. The high-water mark (+56) is its end.
	/// </summary>
	internal static void InitStringBuffer(std.InputStream* e, sbyte* _Ptr, uint _Count, int _State)
	{
		*(int*)((nint)e + 56) = 0;
		*(int*)((nint)e + 60) = _State;
		if (_Count != 0u && (_State & 6) != 6)
		{
			std.StreamBufferBase* sb = (std.StreamBufferBase*)e;
			sbyte* ptr = AllocateCharBuffer((std.CharAllocator*)e, _Count);
			CopyChars(ptr, _Ptr, _Count);
			sbyte* end = (sbyte*)((nint)ptr + (nint)_Count);
			*(int*)((nint)e + 56) = (int)end;
			if ((_State & 4) == 0)
			{
				SetStreamPointers(sb, ptr, ptr, end);
			}
			if ((_State & 2) == 0)
			{
				SetPutPointers(sb, ptr, ((_State & 16) != 0) ? end : ptr, end);
				if (GetStreamBufferCurrent(sb) == null)
				{
					SetStreamPointers(sb, ptr, null, ptr);
				}
			}
			*(int*)((nint)e + 60) |= 1;
		}
	}

	/// <summary>
	/// Tears down count elements of size bytes, the last first. When a destructor throws, the
	/// elements before it are still torn down before the exception goes on; a second throw ends
	/// the program.
	/// </summary>
	internal static void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor)
	{
		bool success = false;
		ptr = (void*)((nint)ptr + (nint)size * (nint)count);
		try
		{
			for (; count != 0u; count--)
			{
				ptr = (void*)((nint)ptr - (nint)size);
				destructor(ptr);
			}
			success = true;
		}
		finally
		{
			if (!success)
			{
				try
				{
					for (count--; count != 0u; count--)
					{
						ptr = (void*)((nint)ptr - (nint)size);
						destructor(ptr);
					}
				}
				catch
				{
					terminate();
				}
			}
		}
	}
}
