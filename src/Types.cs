using System;
using System.Runtime.InteropServices;

// The native types that Module1 works on, as value types with their 32-bit sizes. Their fields are
// reached through pointer offsets, as Module1 does it; only the sizes matter here.

namespace std
{
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct StringBlock { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct de { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct di { }
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct dm
	{
		[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _Bxty { }
	}
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct dn { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ea { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct dp { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct dt { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ec { }

	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ho { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hu { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ht { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hy { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hq { }
	[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct hs { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hj { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hk { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hl { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hv { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct hz { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ib { }

	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hp { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct hw { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ia { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct hx { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jd { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jn { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jt { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct ju { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jh { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jo { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jv { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ji { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jr { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jz { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct js { }

	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jc { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jg { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jp { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct jw { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ka { }
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct MapListHead { }
	[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct MapNode { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct je { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MapIterator { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct jl { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct kc { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct jy { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct kb { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct jq { }
	[StructLayout(LayoutKind.Sequential, Size = 28)] internal struct jf { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct kf { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct kg { }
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
	[StructLayout(LayoutKind.Sequential, Size = 176)] internal struct bv { }
	[StructLayout(LayoutKind.Sequential, Size = 176)] internal struct bw { }
	[StructLayout(LayoutKind.Sequential, Size = 184)] internal struct hn { }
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
		[StructLayout(LayoutKind.Sequential, Size = 200)] internal struct Impl { }
		[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct Metadata { }
	}
}

namespace WaveBankFormat
{
	[StructLayout(LayoutKind.Sequential, Size = 52, Pack = 1)] internal struct HEADER { }
	[StructLayout(LayoutKind.Sequential, Size = 96)] internal struct BANKDATA { }
	[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct ENTRY { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct ENTRYCOMPACT { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MINIWAVEFORMAT { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct handle_closer { }
}

namespace WavFileFormat
{
	[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct RIFFChunk { }
	[StructLayout(LayoutKind.Sequential, Size = 1)] internal struct handle_closer { }
}

namespace a
{
	[StructLayout(LayoutKind.Sequential, Size = 64)] internal struct ClosableHandleBuffer { }
}

[StructLayout(LayoutKind.Sequential, Size = 56)] internal struct pacfile { }
[StructLayout(LayoutKind.Sequential, Size = 24)] internal struct SampleEntry { }
[StructLayout(LayoutKind.Sequential, Size = 18, Pack = 1)] internal struct tWAVEFORMATEX { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct WindowHandle { }
[StructLayout(LayoutKind.Sequential, Size = 32)] internal struct _iobuf { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Mbstatet { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _GUID { }
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct IUnknown { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _EXCEPTION_POINTERS { }
[StructLayout(LayoutKind.Sequential, Size = 12)] internal struct _SECURITY_ATTRIBUTES { }
[StructLayout(LayoutKind.Sequential, Size = 20)] internal struct _OVERLAPPED { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _s__ThrowInfo { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct __std_exception_data { }
internal enum _FILE_INFO_BY_HANDLE_CLASS { FileBasicInfo, FileStandardInfo }
internal enum __scrt_native_startup_state { __scrt_uninitialized, __scrt_initializing, __scrt_initialized }
