/*
 * Gives each native type Module1 works on a blittable size, so pointer casts and offsets match the
 * 32-bit memory image. Module1 never reads these types' fields. It reaches into them by byte
 * offset, so a wrong Size here shifts every offset that follows it. Types of Size 4 hold one
 * pointer or handle. Types of Size 1 carry no data and exist only as types to cast to.
 */
using System;
using System.Runtime.InteropServices;

// The native types that Module1 works on, as value types with their 32-bit sizes. Their fields are
// reached through pointer offsets, as Module1 does it; only the sizes matter here.

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StringBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StringValue { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StringStorage { }
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct StringData
	{
		/// <summary>
		/// The 16-byte inline part of the string, which holds up to 15 chars plus the terminator
		/// before the string needs a heap block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { }
	}
	/// <summary>
	/// A 32-bit pointer, so every iterator type here is 4 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct StringIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ConstStringIterator { }
	/// <summary>
	/// Stateless allocator and tag types have no fields; Size 1 keeps them as one placeholder byte,
	/// as an empty C++ object takes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct StringAllocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CharAllocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct IteratorBase { }

	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SampleList { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SampleListData { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SampleListValue { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SampleListPair { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct SampleListStorage { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct SampleNode { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SampleIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ConstSampleIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SampleNodeIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct SampleListIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct SampleNodeAllocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct SampleAllocator { }

	/// <summary>
	/// An owning pointer of 4 bytes; Impl keeps three of them at +188 (entries), +192 (seek data)
	/// and +196 (wave data), each freed with ResetBuffer in FreeImpl.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueBytes { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueBytesPointer { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueBytesPair { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct BytesDeleter { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueChars { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueCharsPointer { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueCharsPair { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CharsDeleter { }
	/// <summary>
	/// One Win32 handle stored as an int; Impl holds the file handle at +0 and the event at +4, and
	/// Module1 reads them back with *(int*).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ScopedHandle { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ScopedHandlePointer { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ScopedHandlePair { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueImpl { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueImplPointer { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct UniqueImplPair { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ImplDeleter { }

	/// <summary>
	/// The names map at Impl+180; its first word points at the head node, so ReadWaveBankNames
	/// tests a lower_bound result against *(int*)names to detect "not found".
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct NameMap { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct NameTree { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MapStorage { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MapPair { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MapStoragePair { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MapListHead { }
	/// <summary>
	/// A map node of 44 bytes; ReadWaveBankNames writes the entry index into its value at +40.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct MapNode { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MapEntryIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MapIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MapNodeIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ConstMapIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct MapNodeAllocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct MapAllocator { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct MapKeyCompare { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct MapValue { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct KeyTuple { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct KeyReference { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct NativeValue { }

	[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct StreamBufferBase { }
	[StructLayout(LayoutKind.Sequential, Size = 88)]
	internal struct OutputStream
	{
		internal enum _Initfl { _Newfl, _Openfl, _Closefl }
	}
	[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct InputStream { }
	[StructLayout(LayoutKind.Sequential, Size = 72)] internal struct StreamBufferWrapper { }
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct StreamBuffer
	{
		[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct sentry { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct StreamSource { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StreamPosition { }
	[StructLayout(LayoutKind.Sequential, Size = 176)] internal struct StringStream { }
	[StructLayout(LayoutKind.Sequential, Size = 176)] internal struct OutputFileStream { }
	[StructLayout(LayoutKind.Sequential, Size = 184)] internal struct InputFileStream { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct bj { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct CharTraits { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct CodeConverter { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct codecvt_base { }
	[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct ios_base { }
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct locale
	{
		[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LocaleId { }
		[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct facet { }
		[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Locimp { }
	}

	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct nothrow_t { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct piecewise_construct_t { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Nil { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Exact_args_t { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _One_then_variadic_args_t { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Zero_then_variadic_args_t { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Container_base0 { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base12 { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Iterator_base0 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Iterator_base12 { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct exception_ptr { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Fac_node { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Fac_tidy_reg_t { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Facet_base { }
}

namespace DirectX
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	internal struct WaveBankReader
	{
		/// <summary>
		/// Byte layout of the reader as Module1 uses it: handles at 0 and 4, the OVERLAPPED at 8 to
		/// 28, the prepared flag at 28, HEADER at 29 to 81, BANKDATA at 81 to 177, padding, the
		/// names map at 180 and three buffer pointers at 188, 192 and 196, which gives 200.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct Impl { }
		/// <summary>
		/// Five uint fields: duration, loop start, loop length, play offset and play length, filled
		/// by GetImplMetadata.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct Metadata { }
	}
}

namespace WaveBankFormat
{
	/// <summary>
	/// Signature, content version and header version, then five offset and length pairs from 12 (12
	/// + 5 * 8 = 52). Pack = 1 lets it sit unaligned at Impl+29, so the names offset reads at e+65
	/// (29 + 36) and the wave length at e+77 (29 + 48).
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 52, Pack = 1)] internal struct HEADER { }
	/// <summary>
	/// Flags at 0, entry count at 4, entry element size at 72, name element size at 76 and the
	/// compact bank's shared MINIWAVEFORMAT at 84, which is Impl+165.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct BANKDATA { }
	/// <summary>
	/// A full entry: a word whose top 28 bits are the duration, the MINIWAVEFORMAT at 4, the play
	/// region at 8 and 12, and the loop region at 16 and 20.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ENTRY { }
	/// <summary>
	/// A compact bank stores 4 bytes per entry at index * 4; GetImplWaveData and GetImplMetadata
	/// pass it to ComputePacketLayout to get the offset and length.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ENTRYCOMPACT { }
	/// <summary>
	/// One packed word. Bits 0 to 1 hold the format tag, bits 2 to 4 the channel count, bits 5 to
	/// 22 the rate and bits 23 to 30 the block align field. For example, an xWMA field of 40 gives
	/// 40 &amp; 31 = 8, which picks WmaBlockAlign[8] = 2304.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MINIWAVEFORMAT { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct handle_closer { }
}

namespace WavFileFormat
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct RIFFChunk { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct handle_closer { }
}

[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct pacfile { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct SampleEntry { }
/// <summary>
/// WAVEFORMATEX without padding: tag, channels, rate, average bytes per second, block align, bits
/// and cbSize at 16. GetImplWaveFormat writes cbSize as the total size minus these 18 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 18, Pack = 1)] internal struct tWAVEFORMATEX { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct WindowHandle { }
[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct ClosableHandleBuffer { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct _iobuf { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Mbstatet { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IUnknown { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct _SECURITY_ATTRIBUTES { }
/// <summary>
/// Internal, InternalHigh, Offset at 8, OffsetHigh at 12 and hEvent at 16, which
/// ReadWaveBankSegment fills before each ReadFile call.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct _OVERLAPPED { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct __std_exception_data { }
/// <summary>
/// Member order fixes the values: FileStandardInfo is 1, the class number passed to
/// GetFileInformationByHandleEx to read the file size.
/// </summary>
internal enum _FILE_INFO_BY_HANDLE_CLASS { FileBasicInfo, FileStandardInfo }
internal enum __scrt_native_startup_state { __scrt_uninitialized, __scrt_initializing, __scrt_initialized }
