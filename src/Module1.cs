/*
 * Gathers native support for a Windows Forms program whose winMain shows a PACManagerDialog:
 * imported C runtime, stream, COM and file functions, offset-based accessors for strings, lists,
 * maps and stream buffers, wave bank and RIFF parsers, and module load and exit plumbing. Many
 * pointers are stored as int fields, so a helper often reads one field and passes it to the next.
 * Blocks of 4096 bytes or more from AllocateAligned must be released through FreeAligned with the
 * same count and size. Load increments DomainCount and unload or failed load decrements it; exit
 * callbacks sit in encoded lists changed under the state lock.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using ModuleLifecycle;
using PACManager;
using DirectX;

internal unsafe partial class Module1
{
	/// <summary>
	/// Startup stage marker that ResetInitProgress returns to Progress.None. FixedAddressValueType
	/// on this and each static below keeps the field at one address for its whole lifetime.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress InitProgress;

	/// <summary>
	/// Zero until the first OnAppDomainUnload call swaps in 1 through Interlocked.Exchange; any
	/// later call gets back the old value 1 and returns at once, so the unload work runs at most
	/// once until ResetUnloadGuard clears it.
	/// </summary>
	[FixedAddressValueType]
	internal static int UnloadGuard;

	/// <summary>
	/// Exit stage marker, returned to Progress.None by ResetExitProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress ExitProgress;

	/// <summary>
	/// OnAppDomainUnload does nothing while this is zero, and it tests this before taking the
	/// guard, so a zero here also leaves UnloadGuard untouched. ResetExitCount sets it back to
	/// zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int ExitCount;

	/// <summary>
	/// Unload stage marker, returned to Progress.None by ResetUnloadProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress UnloadProgress;

	/// <summary>
	/// Cleared to false by ResetIsInitialized.
	/// </summary>
	[FixedAddressValueType]
	internal static bool IsInitialized;

	/// <summary>
	/// Shutdown stage marker, returned to Progress.None by ResetShutdownProgress.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress ShutdownProgress;

	/// <summary>
	/// Encoded pointer one past the last stored entry of the app-domain exit list. It equals the
	/// begin pointer when the list is empty and must pass through DecodePointer before any
	/// arithmetic.
	/// </summary>
	[FixedAddressValueType]
	internal static void* __onexitend_app_domain;

	/// <summary>
	/// Raw GCHandle value for the object whose monitor guards the exit lists; null means there is
	/// none. GetStateObject rebuilds a GCHandle from it, and SetStateObject clears it before a new
	/// object is allocated.
	/// </summary>
	[FixedAddressValueType]
	internal static void* StateHandle;

	/// <summary>
	/// Nesting depth of EnterStartupScope calls; the state object is freed when ExitStartupScope
	/// brings it back to zero.
	/// </summary>
	[FixedAddressValueType]
	internal static int StartupDepth;

	/// <summary>
	/// Capacity of the app-domain exit list in entries, not bytes; _initatexit_app_domain starts it
	/// at 32 and _atexit_helper raises it when the list fills.
	/// </summary>
	[FixedAddressValueType]
	internal static uint __exit_list_size_app_domain;

	/// <summary>
	/// Encoded start of the app-domain exit list's block from Marshal.AllocHGlobal; growth may move
	/// the block, so the stored value can change after each resize.
	/// </summary>
	[FixedAddressValueType]
	internal static void* __onexitbegin_app_domain;

	/// <summary>
	/// Reverses EncodePointer. The exit-list begin and end values are kept only in encoded form, so
	/// _atexit_helper decodes both before measuring or writing the list.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern void* DecodePointer(void* _Ptr);

	/// <summary>
	/// Encodes a pointer for storage; _atexit_helper re-encodes begin and end after each successful
	/// append, and _initatexit_m and _initatexit_app_domain encode each fresh block.
	/// </summary>
	[DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
	[SuppressUnmanagedCodeSecurity]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public static extern void* EncodePointer(void* _Ptr);

	/// <summary>
	/// Imports declared with CallingConvention.ThisCall take the native object as p0, passed the
	/// way a member call passes its object; those declared Cdecl or StdCall are free functions.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetLocaleFacetCount", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint GetLocaleFacetCount(std.locale.LocaleId* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IsNoConversionCodecvt", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsNoConversionCodecvt(std.codecvt_base* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IsIosStreamFlagSet", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsIosStreamFlagSet(std.ios_base* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetIosState", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetIosState(std.ios_base* p0);

	/// <summary>
	/// The two IosWidth overloads bind to different exports, IosWidth and IosWidth2, so the
	/// argument list alone decides which native function runs.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IosWidth", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern long IosWidth(std.ios_base* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IosWidth2", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern long IosWidth(std.ios_base* p0, long p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ResetCharTraits", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ResetCharTraits(std.CharTraits* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "AppendChars", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* AppendChars(std.StreamBuffer* p0, sbyte* p1, long p2);

	/// <summary>
	/// The float, uint and int overloads bind to InsertNumber, InsertNumber2 and InsertNumber3 in
	/// that order; changing an argument's type at a call site switches the export that is called.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "InsertNumber", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* InsertNumber(std.StreamBuffer* p0, float p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "InsertNumber2", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* InsertNumber(std.StreamBuffer* p0, uint p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "InsertNumber3", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* InsertNumber(std.StreamBuffer* p0, int p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ClearStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ClearStreamBuffer(std.StreamBuffer* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ResetStreamBufferRef", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ResetStreamBufferRef(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "DestroyStreamBufferWrapper", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void DestroyStreamBufferWrapper(std.StreamBufferWrapper* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConvertCharsToWide", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ConvertCharsToWide(std.CodeConverter* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConvertWideToChars", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ConvertWideToChars(std.CodeConverter* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4, sbyte* p5, sbyte* p6, sbyte** p7);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "CopyStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.CharTraits* CopyStreamBuffer(std.CharTraits* p0, std.StreamBufferBase* p1, int p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "WriteStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* WriteStreamBuffer(std.StreamBuffer* p0, std.StreamBufferBase* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3);

	/// <summary>
	/// The pointer getters below all return positions inside the same stream buffer; managed
	/// helpers such as GetStreamChar, PutStreamChar and SetupPutArea compare them as unsigned
	/// addresses.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamNextPointer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetStreamNextPointer(std.StreamBufferBase* p0);

	/// <summary>
	/// The three-pointer overload binds to SetPutPointers and the two-pointer one to
	/// SetPutPointers2; ResetInputStream uses the two-pointer form to clear the put side.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetPutPointers", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetPutPointers(std.StreamBufferBase* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetPutPointers2", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetPutPointers(std.StreamBufferBase* p0, sbyte* p1, sbyte* p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetStreamFlags", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetStreamFlags(std.StreamBufferBase* p0, int p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamBufferEnd", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetStreamBufferEnd(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "AdvanceStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* AdvanceStreamBuffer(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetPutCurrent", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetPutCurrent(std.StreamBufferBase* p0);

	/// <summary>
	/// Takes three positions inside one buffer; SetupPutArea passes the one-byte range from offset
	/// 60 to 61 of the stream object, and ResetInputStream passes three nulls.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetStreamPointers", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetStreamPointers(std.StreamBufferBase* p0, sbyte* p1, sbyte* p2, sbyte* p3);

	/// <summary>
	/// PutBackStreamChar calls this with -1 before writing the put-back byte.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetStreamMode", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetStreamMode(std.StreamBufferBase* p0, int p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetReadEnd", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetReadEnd(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamPutEnd", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetStreamPutEnd(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetPutBase", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetPutBase(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamBufferCurrent", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetStreamBufferCurrent(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamBufferNext", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte* GetStreamBufferNext(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ReadChars", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern long ReadChars(std.StreamBufferBase* p0, sbyte* p1, long p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConstructStreamBufferWrapper", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBufferWrapper* ConstructStreamBufferWrapper(std.StreamBufferWrapper* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetFillChar", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern sbyte GetFillChar(std.StreamBufferWrapper* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBufferBase* GetStreamBuffer(std.StreamBufferWrapper* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SetStreamState", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void SetStreamState(std.StreamBufferWrapper* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ClearStreamState", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ClearStreamState(std.StreamBufferWrapper* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ConvertPartialChars", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ConvertPartialChars(std.CodeConverter* p0, _Mbstatet* p1, sbyte* p2, sbyte* p3, sbyte** p4);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "CopyStreamBufferValue", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* CopyStreamBufferValue(std.StreamBuffer* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ReleaseStreamBufferValue", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ReleaseStreamBufferValue(std.StreamBuffer* p0);

	/// <summary>
	/// The seven-argument overload binds to InitStreamBuffer and the one-argument one to
	/// InitStreamBuffer2; SetCodecvt and ResetCodecvt call the one-argument form after storing a
	/// converter.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "InitStreamBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void InitStreamBuffer(std.StreamBufferBase* p0, sbyte** p1, sbyte** p2, int* p3, sbyte** p4, sbyte** p5, int* p6);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "InitStreamBuffer2", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void InitStreamBuffer(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SwapLocale", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.locale* SwapLocale(std.StreamBufferBase* p0, std.locale* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetStreamBufferBase", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBufferBase* GetStreamBufferBase(std.StreamBufferBase* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "GetWrapperStream", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamBuffer* GetWrapperStream(std.StreamBufferWrapper* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "PutChar", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int PutChar(std.StreamBufferBase* p0, sbyte p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLocaleFacetIndex", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint GetLocaleFacetIndex(std.locale.facet** p0, std.locale* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_get_stream_buffer_pointers", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int _get_stream_buffer_pointers(_iobuf* p0, sbyte*** p1, sbyte*** p2, int** p3);

	/// <summary>
	/// AllocateAligned and FreeAligned call this when a size, alignment or stored-address check
	/// fails.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_invalid_parameter_noinfo_noreturn", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _invalid_parameter_noinfo_noreturn();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SeekFile64", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SeekFile64(_iobuf* p0, long p1, int p2);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fsetpos", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int fsetpos(_iobuf* p0, long* p1);

	/// <summary>
	/// ungetc refuses the value -1, so PutStreamChar and UngetByte widen their byte through byte
	/// first: a byte of value 255, held as sbyte -1, is passed as 255 rather than -1.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ungetc", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ungetc(int p0, _iobuf* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeMemory", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void FreeMemory(void* p0);

	/// <summary>
	/// The __Cxx imports serve C++ exception handling; all are declared Cdecl except
	/// _CxxThrowException, which is declared StdCall.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxQueryExceptionSize", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxQueryExceptionSize();

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "_CxxThrowException", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "SetFileBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int SetFileBuffer(_iobuf* p0, sbyte* p1, int p2, uint p3);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fgetpos", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int fgetpos(_iobuf* p0, long* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxDetectRethrow", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxDetectRethrow(void* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxUnregisterExceptionObject", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	/// <summary>
	/// Returns the address of the calling thread's errno slot; the value means something only right
	/// after a C runtime call that reports failure through it.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_errno", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int* _errno();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxExceptionFilter", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	/// <summary>
	/// Returns the number of whole items written, which is below p2 when the write stops early.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fwrite", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint fwrite(void* p0, uint p1, uint p2, _iobuf* p3);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_lock_file", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _lock_file(_iobuf* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_unlock_file", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _unlock_file(_iobuf* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__ExceptionPtrDestroy", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __ExceptionPtrDestroy(void* p0);

	/// <summary>
	/// delete(void*, uint) binds to the export delete and delete(void*) to delete2. The sized form
	/// receives the object size (8, 56 or 200 bytes) from the destroy helpers, while FreeAligned
	/// uses the unsized form on the raw address. A third, managed overload taking two pointers does
	/// nothing.
	/// </summary>
	[DllImport("winapi", EntryPoint = "delete")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void delete(void* p0, uint p1);

	[DllImport("winapi", EntryPoint = "delete2")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void delete(void* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_invalid_parameter_noinfo", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _invalid_parameter_noinfo();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fgetc", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int fgetc(_iobuf* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__std_exception_copy", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeRawString", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void FreeRawString(sbyte* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_Fiopen", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern _iobuf* _Fiopen(sbyte* p0, int p1, int p2);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeStringBuffer", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void FreeStringBuffer(sbyte* p0);

	/// <summary>
	/// Called with no arguments by AllocateAligned when count times size, or the size plus the
	/// 35-byte alignment pad, does not fit in 32 bits.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TerminateProcess", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void TerminateProcess();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "IsStartupComplete", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsStartupComplete();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetLocaleImp", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.locale._Locimp* GetLocaleImp();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ExitWithCode", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ExitWithCode(int p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AbortProcess", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void AbortProcess(int p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__ExceptionPtrCopy", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __ExceptionPtrCopy(void* p0, void* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fclose", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int fclose(_iobuf* p0);

	[DllImport("winapi", EntryPoint = "new")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void* @new(uint p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fflush", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int fflush(_iobuf* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__CxxRegisterExceptionObject", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	/// <summary>
	/// memmove permits the source and destination ranges to overlap; CopyChars and MoveString call
	/// it for their copies.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "memmove", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* memmove(void* p0, void* p1, uint p2);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "calloc", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* calloc(uint p0, uint p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "WriteFileByte", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int WriteFileByte(int p0, _iobuf* p1);

	/// <summary>
	/// The sized form binds to DeleteArray and the unsized form, declared further down, to
	/// DeleteArray2; the buffer and string holders use the unsized one.
	/// </summary>
	[DllImport("winapi", EntryPoint = "DeleteArray")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void DeleteArray(void* p0, uint p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__std_exception_destroy", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void __std_exception_destroy(__std_exception_data* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "IsIosFailbit", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static extern bool IsIosFailbit(std.ios_base* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ReadFromStreamPosition", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamPosition* ReadFromStreamPosition(std.StreamSource* p0, std.StreamPosition* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "SeekStreamSource", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamSource* SeekStreamSource(std.StreamSource* p0, std.StreamPosition p1);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "WriteStreamSource", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamSource* WriteStreamSource(std.StreamSource* p0, sbyte* p1, long p2);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ResetStreamSource", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ResetStreamSource(std.StreamSource* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.ThisCall, EntryPoint = "ExtendStreamSource", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern std.StreamSource* ExtendStreamSource(std.StreamSource* p0, std.StreamBufferBase* p1, [MarshalAs(UnmanagedType.U1)] bool p2, int p3);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "malloc", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* malloc(uint p0);

	/// <summary>
	/// Wrapped one-to-one by MessageBox; p0 may be null for no owner window, and the return
	/// identifies the button pressed.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "MessageBoxW", SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int MessageBoxW(WindowHandle* p0, char* p1, char* p2, uint p3);

	/// <summary>
	/// COM lifetime imports: a thread calls CoInitializeEx before CoCreateInstance, and each
	/// successful CoInitializeEx is balanced by one CoUninitialize on the same thread.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CoInitializeEx", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int CoInitializeEx(void* p0, uint p1);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "remove", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int @remove(sbyte* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CoCreateInstance", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CoUninitialize", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void CoUninitialize();

	[DllImport("winapi", EntryPoint = "DeleteArray2")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void DeleteArray(void* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "ExitProgram", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void ExitProgram(int p0);

	[DllImport("winapi", EntryPoint = "NewNoThrow")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void* NewNoThrow(uint p0, std.nothrow_t* p1);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetOverlappedResult", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetOverlappedResult(void* p0, _OVERLAPPED* p1, uint* p2, int p3);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CloseHandle", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int CloseHandle(void* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "WaitForSingleObjectEx", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint WaitForSingleObjectEx(void* p0, uint p1, int p2);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetLastError", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint GetLastError();

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateFileW", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* CreateFileW(char* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "WaitForSingleObject", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern uint WaitForSingleObject(void* p0, uint p1);

	/// <summary>
	/// CopyName calls this with 64 as the destination size; it returns zero on success and an error
	/// code otherwise.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "strncpy_s", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int strncpy_s(sbyte* p0, uint p1, sbyte* p2, uint p3);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "CreateEventExW", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void* CreateEventExW(_SECURITY_ATTRIBUTES* p0, char* p1, uint p2, uint p3);

	/// <summary>
	/// With a non-null _OVERLAPPED the read may finish later; its result is then collected through
	/// GetOverlappedResult, optionally after waiting on the event with WaitForSingleObjectEx.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "ReadFile", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "GetFileInformationByHandleEx", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int GetFileInformationByHandleEx(void* p0, _FILE_INFO_BY_HANDLE_CLASS p1, void* p2, uint p3);

	[DllImport("winapi", EntryPoint = "_getFiberPtrId")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void* _getFiberPtrId();

	/// <summary>
	/// OnProcessExit calls this only while IsNativeStartBegun is set.
	/// </summary>
	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_cexit", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void _cexit();

	[DllImport("winapi", CallingConvention = CallingConvention.StdCall, EntryPoint = "Sleep", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void Sleep(uint p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "abort", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void abort();

	[DllImport("winapi", EntryPoint = "__security_init_cookie")]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal static extern void __security_init_cookie();

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__FrameUnwindFilter", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[DllImport("winapi", CallingConvention = CallingConvention.Cdecl, EntryPoint = "terminate", ExactSpelling = false, PreserveSig = true, SetLastError = true, BestFitMapping = false)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	internal static extern void terminate();

	internal static void ReleaseExceptionPtr(std.exception_ptr* e)
	{
		__ExceptionPtrDestroy(e);
	}

	/// <summary>
	/// Copies the exception_ptr from _Rhs into e through __ExceptionPtrCopy and returns e, as an
	/// assignment operator does, so calls can be chained.
	/// </summary>
	[SpecialName]
	internal static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* e, std.exception_ptr* _Rhs)
	{
		__ExceptionPtrCopy(e, _Rhs);
		return e;
	}

	/// <summary>
	/// Placement form: no memory is allocated, _Size is ignored and _Where comes back unchanged, so
	/// the caller supplies storage at least _Size bytes long.
	/// </summary>
	internal static void* @new(uint _Size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Counts the bytes before the first zero. The empty case is handled apart because the do-while
	/// moves the pointer before its first test. Example: for the bytes 'a', 'b', 0 the loop stops
	/// at offset 2 and 2 is returned.
	/// </summary>
	internal static uint StrLength(sbyte* _First)
	{
		uint _Count;
		if (*_First == 0)
		{
			_Count = 0u;
		}
		else
		{
			sbyte* tmp = _First;
			do
			{
				tmp = (sbyte*)((nint)tmp + 1);
			}
			while (*tmp != 0);
			_Count = (uint)((nint)tmp - (nint)_First);
		}
		return _Count;
	}

	/// <summary>
	/// A zero count returns _First1 without touching memory; otherwise memmove copies _Count bytes
	/// and its result, the destination, is returned.
	/// </summary>
	internal static sbyte* CopyChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		sbyte* result;
		if (_Count == 0)
		{
			result = _First1;
		}
		else
		{
			result = (sbyte*)memmove(_First1, _First2, _Count);
		}
		return result;
	}

	internal static void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EqualChars(sbyte* _Left, sbyte* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// Keeps only the low 8 bits of the value; for example 321 becomes 65.
	/// </summary>
	internal static sbyte ToNarrowChar(int* _Meta)
	{
		return (sbyte)(*_Meta);
	}

	/// <summary>
	/// Widens through byte, so a negative sbyte maps into 128 to 255; for example -1 becomes 255,
	/// which keeps every real character distinct from the end value -1 that EofValue returns.
	/// </summary>
	internal static int ToUnsignedChar(sbyte* _Ch)
	{
		return (byte)(*_Ch);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EqualMeta(int* _Left, int* _Right)
	{
		return *_Left == *_Right;
	}

	/// <summary>
	/// Maps the end value -1 to 0 and passes any other value through, so the result never equals
	/// -1; PutStreamChar and PutBackStreamChar build their success results the same way.
	/// </summary>
	internal static int MetaToInt(int* _Meta)
	{
		int _Ch = *_Meta;
		int result;
		if (_Ch == -1)
		{
			result = 0;
		}
		else
		{
			result = _Ch;
		}
		return result;
	}

	/// <summary>
	/// The end marker used throughout: fgetc, ungetc and the stream helpers here signal end or
	/// failure with -1.
	/// </summary>
	internal static int EofValue()
	{
		return -1;
	}

	internal static void OrphanIterator(std._Iterator_base0* e, void* A_0)
	{
	}

	/// <summary>
	/// Clears the first word of e instead of copying anything from A_0, then returns e for
	/// chaining.
	/// </summary>
	[SpecialName]
	internal static std._Container_base12* AssignContainer(std._Container_base12* e, std._Container_base12* A_0)
	{
		*(int*)e = 0;
		return e;
	}

	/// <summary>
	/// Copies the parent's first word into the iterator only when a parent is given; a null parent
	/// leaves the iterator as it was.
	/// </summary>
	internal static void AdoptIterator(std._Iterator_base12* e, std._Container_base12* _Parent)
	{
		if (_Parent != null)
		{
			*(int*)e = *(int*)_Parent;
		}
	}

	internal static void* AllocateAligned(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
	{
		if (_Count == 0)
		{
			return null;
		}
		// Divides before multiplying so the overflow test cannot itself wrap: with a size of 32,
		// any count above 134217727 is rejected.
		if (uint.MaxValue / _Sz < _Count)
		{
			TerminateProcess();
		}
		uint num = _Count * _Sz;
		void* poff;
		// The pad of 35 bytes covers up to 31 bytes of rounding to a 32-byte boundary plus the 4
		// bytes that hold the raw address.
		if (_Try_aligned_allocation && num >= 4096u)
		{
			uint num2 = num + 35u;
			// If adding 35 wrapped past 32 bits, num2 ends up no larger than num.
			if (num2 <= num)
			{
				TerminateProcess();
			}
			uint num3 = (uint)@new(num2);
			if (num3 == 0)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// Adding 35 and clearing the low five bits rounds up to a multiple of 32 that lies 4
			// to 35 bytes above the raw address. Example: raw 4100 gives 4128, and 4100 is stored
			// in the 4 bytes at 4124.
			poff = (void*)((num3 + 35u) & 4294967264u);
			((int*)poff)[-1] = (int)num3;
		}
		else
		{
			poff = @new(num);
			if (poff == null)
			{
				_invalid_parameter_noinfo_noreturn();
			}
		}
		return poff;
	}

	/// <summary>
	/// Undoes AllocateAligned. Count times size must fit in 32 bits. For blocks of 4096 bytes or
	/// more, the pointer must be 32-byte aligned and the raw address read from just below it must
	/// lie 4 to 35 bytes lower, exactly the gap AllocateAligned can produce; delete then receives
	/// the raw address. Smaller blocks go to delete as given.
	/// </summary>
	internal static void FreeAligned(void* _Ptr, uint _Count, uint _Sz)
	{
		if (_Count > uint.MaxValue / _Sz)
		{
			_invalid_parameter_noinfo_noreturn();
		}
		// The same 4096-byte threshold as in AllocateAligned picks the path, so a count or size
		// that differs from the allocation's can choose the other path and misread the block.
		if (_Count * _Sz >= 4096u)
		{
			if (((uint)_Ptr & 31u) != 0)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			// Example: _Ptr 4128 with 4100 stored below it gives a gap of 28, which passes both
			// range checks.
			uint addrTest = (uint)(((int*)_Ptr)[-1]);
			if (addrTest >= (nuint)_Ptr)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			uint diff = (uint)((nint)_Ptr - (nint)addrTest);
			if (diff < 4u)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			if (diff > 35u)
			{
				_invalid_parameter_noinfo_noreturn();
			}
			_Ptr = (void*)addrTest;
		}
		delete(_Ptr);
	}

	/// <summary>
	/// Returns e without copying anything from A_0.
	/// </summary>
	[SpecialName]
	internal static std.bj* CopyLocale(std.bj* e, std.bj* A_0)
	{
		return e;
	}

	/// <summary>
	/// fgetc returns -1 at end of file or on error; only then is false returned, and *_Byte is left
	/// unchanged in that case.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ReadByte(sbyte* _Byte, _iobuf* _File)
	{
		int num = fgetc(_File);
		if (num == -1)
		{
			return false;
		}
		*_Byte = (sbyte)num;
		return true;
	}

	/// <summary>
	/// True unless WriteFileByte returns -1.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool WriteByte(sbyte _Byte, _iobuf* _File)
	{
		return WriteFileByte((int)_Byte, _File) != -1;
	}

	/// <summary>
	/// The byte is widened through byte before ungetc, so a stored -1, meaning 255, is not mistaken
	/// for the end value that ungetc refuses.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool UngetByte(sbyte* _Byte, _iobuf* _File)
	{
		return ungetc((byte)(*_Byte), _File) != -1;
	}

	/// <summary>
	/// Always runs FreePacFile; the 56-byte object itself is freed only when bit 0 of A_0 is set,
	/// so one routine serves both heap objects and objects whose storage the caller owns. e is
	/// returned either way.
	/// </summary>
	internal static void* DestroyPacFile(pacfile* e, uint A_0)
	{
		FreePacFile(e);
		if ((A_0 & 1u) != 0)
		{
			delete(e, 56u);
		}
		return e;
	}

	/// <summary>
	/// The stream part begins 104 bytes into the object; it is torn down first and the wrapper at
	/// that same address destroyed after, in that order.
	/// </summary>
	internal static void DestroyStringStream(std.StringStream* e)
	{
		std.StringStream* ptr = (std.StringStream*)((nint)e + 104);
		TeardownStringStream(ptr);
		DestroyStreamBufferWrapper((std.StreamBufferWrapper*)ptr);
	}

	/// <summary>
	/// Same two-step teardown as DestroyStringStream, with the stream part also 104 bytes in.
	/// </summary>
	internal static void DestroyOutputFileStream(std.OutputFileStream* e)
	{
		std.OutputFileStream* ptr = (std.OutputFileStream*)((nint)e + 104);
		TeardownOutputFileStream(ptr);
		DestroyStreamBufferWrapper((std.StreamBufferWrapper*)ptr);
	}

	/// <summary>
	/// EnableVisualStyles and SetCompatibleTextRenderingDefault must run before the first window is
	/// created, so they come before the dialog. ShowDialog blocks until the dialog closes and
	/// winMain returns after it; Windows Forms expects the single-threaded apartment that STAThread
	/// gives this entry.
	/// </summary>
	[STAThread]
	internal static void winMain(string[] args)
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		new PACManagerDialog().ShowDialog();
	}

	/// <summary>
	/// Offset 56 holds the converter pointer. When IsNoConversionCodecvt reports that the converter
	/// changes nothing, zero is stored so later code can test the field; PutStreamChar tries ungetc
	/// only when it is zero. Otherwise the pointer is stored and the buffer state reset through
	/// InitStreamBuffer.
	/// </summary>
	internal static void SetCodecvt(std.OutputStream* e, std.locale* _Loc)
	{
		std.CodeConverter* ptr = UseCodecvt(_Loc);
		if (IsNoConversionCodecvt((std.codecvt_base*)ptr))
		{
			*(int*)((nint)e + 56) = 0;
		}
		else
		{
			*(int*)((nint)e + 56) = (int)ptr;
			InitStreamBuffer((std.StreamBufferBase*)e);
		}
	}

	/// <summary>
	/// Acts only when a file is attached at offset 76. A null buffer together with a zero count
	/// selects mode 4, anything else mode 0. When SetFileBuffer returns 0, the buffer pointers are
	/// rebuilt from the same file by InitFileBuffer and the stream is returned; any failure, or no
	/// file, returns null.
	/// </summary>
	internal static std.StreamBufferBase* SetStreamBuffer(std.OutputStream* e, sbyte* _Buffer, long _Count)
	{
		uint ptr = *(uint*)((nint)e + 76);
		if (ptr != 0u)
		{
			int num;
			if (_Buffer == null && _Count == 0L)
			{
				num = 4;
			}
			else
			{
				num = 0;
			}
			if (SetFileBuffer((_iobuf*)ptr, _Buffer, num, (uint)_Count) == 0)
			{
				InitFileBuffer(e, (_iobuf*)(*(int*)((nint)e + 76)), std.OutputStream._Initfl._Openfl);
				return (std.StreamBufferBase*)e;
			}
		}
		return null;
	}

	/// <summary>
	/// Puts _Meta back ahead of the read position, trying three ways in turn. If buffered bytes lie
	/// between the next and current pointers and the byte just before current equals _Meta, or
	/// _Meta is -1, AdvanceStreamBuffer is called. Else, with a file and no converter, ungetc is
	/// tried. Else the byte goes into the one-byte slot at offset 60 through SetupPutArea. -1 means
	/// none worked.
	/// </summary>
	internal static int PutStreamChar(std.OutputStream* e, int _Meta)
	{
		if (GetStreamBufferCurrent((std.StreamBufferBase*)e) != null && (nuint)(nint)GetStreamBufferNext((std.StreamBufferBase*)e) < (nuint)(nint)GetStreamBufferCurrent((std.StreamBufferBase*)e))
		{
			// Comparing as byte lets a stored negative sbyte match a _Meta in 0 to 255; example: a
			// stored -56 matches _Meta 200.
			if (-1 == _Meta || (byte)(*(sbyte*)((nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) - 1)) == _Meta)
			{
				AdvanceStreamBuffer((std.StreamBufferBase*)e);
				int result;
				if (_Meta == -1)
				{
					result = 0;
				}
				else
				{
					result = _Meta;
				}
				return result;
			}
		}
		// An end value cannot be written back to a file or to the slot, so -1 skips both remaining
		// ways.
		uint ptr = *(uint*)((nint)e + 76);
		if (ptr != 0u && -1 != _Meta)
		{
			if (*(int*)((nint)e + 56) == 0)
			{
				_iobuf* ptr2 = (_iobuf*)ptr;
				int num;
				if (ungetc((byte)_Meta, ptr2) == -1)
				{
					num = 0;
				}
				else
				{
					num = 1;
				}
				if (num != 0)
				{
					return _Meta;
				}
			}
			// The slot is refused when current already points at it, because it then still holds
			// an earlier put-back byte.
			std.OutputStream* ptr3 = (std.OutputStream*)((nint)e + 60);
			if ((nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) != (nint)ptr3)
			{
				*(sbyte*)ptr3 = (sbyte)_Meta;
				SetupPutArea(e);
				return _Meta;
			}
		}
		return -1;
	}

	internal static void UnlockFile(std.OutputStream* e)
	{
		uint ptr = *(uint*)((nint)e + 76);
		if (ptr != 0u)
		{
			_unlock_file((_iobuf*)ptr);
		}
	}

	/// <summary>
	/// Paired with UnlockFile. Both become no-ops when no file is attached at offset 76, so they
	/// stay balanced for a stream without a file.
	/// </summary>
	internal static void LockFile(std.OutputStream* e)
	{
		uint ptr = *(uint*)((nint)e + 76);
		if (ptr != 0u)
		{
			_lock_file((_iobuf*)ptr);
		}
	}

	/// <summary>
	/// The string stream's input buffer sits 24 bytes into the object.
	/// </summary>
	internal static void AssignStringBuffer(std.StringStream* e, std.StringBlock* _Newstr)
	{
		AssignStreamString((std.InputStream*)((nint)e + 24), _Newstr);
	}

	/// <summary>
	/// Returns the byte at the current position without moving it, or -1. When the read end has
	/// been reached, flag 4 of the mode word at offset 60 is clear and a put area exists, the read
	/// end is pushed forward to the pointer kept at offset 56, which is first raised to the put end
	/// when it lies lower. Bytes come back widened through byte, in 0 to 255.
	/// </summary>
	internal static int GetStreamChar(std.InputStream* e)
	{
		if (GetStreamBufferCurrent((std.StreamBufferBase*)e) == null)
		{
			return -1;
		}
		if ((nuint)(nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) < (nuint)(nint)GetReadEnd((std.StreamBufferBase*)e))
		{
			return (byte)(*GetStreamBufferCurrent((std.StreamBufferBase*)e));
		}
		if ((*(int*)((nint)e + 60) & 4) == 0 && GetStreamPutEnd((std.StreamBufferBase*)e) != null)
		{
			// Extension is done only when the put end or the stored pointer lies beyond current;
			// otherwise no new bytes would become readable and -1 is returned.
			if ((nuint)(nint)GetStreamPutEnd((std.StreamBufferBase*)e) > (nuint)(nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) || !((uint)(*(int*)((nint)e + 56)) <= (nuint)(nint)GetStreamBufferCurrent((std.StreamBufferBase*)e)))
			{
				if (!((uint)(*(int*)((nint)e + 56)) >= (nuint)(nint)GetStreamPutEnd((std.StreamBufferBase*)e)))
				{
					*(int*)((nint)e + 56) = (int)GetStreamPutEnd((std.StreamBufferBase*)e);
				}
				SetStreamPointers((std.StreamBufferBase*)e, GetStreamBufferNext((std.StreamBufferBase*)e), GetStreamBufferCurrent((std.StreamBufferBase*)e), (sbyte*)(*(int*)((nint)e + 56)));
				return (byte)(*GetStreamBufferCurrent((std.StreamBufferBase*)e));
			}
		}
		return -1;
	}

	/// <summary>
	/// Puts _Meta back one position. It needs room before current; with flag 2 set in the mode word
	/// at offset 60, putting back a byte different from the one already there fails. Otherwise
	/// SetStreamMode(-1) is called and _Meta written at the new current position. Example: after
	/// reading 'x', putting back 'y' fails under flag 2 and overwrites 'x' without it. For -1 only
	/// the pointer moves and 0 is returned.
	/// </summary>
	internal static int PutBackStreamChar(std.InputStream* e, int _Meta)
	{
		if (GetStreamBufferCurrent((std.StreamBufferBase*)e) != null && (nuint)(nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) > (nuint)(nint)GetStreamBufferNext((std.StreamBufferBase*)e))
		{
			if (-1 != _Meta)
			{
				sbyte* previous = (sbyte*)((nint)GetStreamBufferCurrent((std.StreamBufferBase*)e) - 1);
				if ((sbyte)_Meta != *previous && (*(int*)((nint)e + 60) & 2) != 0)
				{
					return -1;
				}
			}
			SetStreamMode((std.StreamBufferBase*)e, -1);
			if (-1 != _Meta)
			{
				*GetStreamBufferCurrent((std.StreamBufferBase*)e) = (sbyte)_Meta;
			}
			int result;
			if (_Meta == -1)
			{
				result = 0;
			}
			else
			{
				result = _Meta;
			}
			return result;
		}
		return -1;
	}

	/// <summary>
	/// Does nothing; DestroyStringStorage, DestroyStringData and DestroyStringBox below are empty
	/// in the same way.
	/// </summary>
	internal static void DestroyStringValue(std.StringValue* e)
	{
	}

	internal static void DestroyStringStorage(std.StringStorage* e)
	{
	}

	internal static void DestroyStringData(std.StringData* e)
	{
	}

	/// <summary>
	/// True when the byte at offset 4 of the sentry is nonzero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSentryOk(std.StreamBuffer.sentry* e)
	{
		return *(byte*)((nint)e + 4) != 0;
	}

	internal static void DestroyStringBox(std.StringData._Bxty* e)
	{
	}

	/// <summary>
	/// Iterators here are a single address word, returned as is.
	/// </summary>
	internal static sbyte* GetIteratorPointer(std.StringIterator* e)
	{
		return (sbyte*)(*(int*)e);
	}

	internal static std.StringAllocator* SelectAllocator(std.StringAllocator* e, std.StringAllocator* h, std._Nil A_0)
	{
		return h;
	}

	/// <summary>
	/// Strings use one layout: the first 16 bytes hold the characters inline or, when the capacity
	/// at offset 20 is 16 or more, a heap pointer in the first word; the length sits at offset 16.
	/// The accessors here return the addresses of those fields.
	/// </summary>
	internal static uint* GetStringSizeRef(std.StringValue* e)
	{
		return (uint*)((nint)e + 16);
	}

	internal static std.StringAllocator* GetStringAllocator(std.StringValue* e)
	{
		return (std.StringAllocator*)(e);
	}

	internal static std.StringAllocator* GetStringAllocatorConst(std.StringValue* e)
	{
		return (std.StringAllocator*)(e);
	}

	/// <summary>
	/// Reads the length word at offset 16, which does not count the terminator.
	/// </summary>
	internal static uint GetStringLength(std.StringBlock* e)
	{
		return (uint)(*(int*)((nint)e + 16));
	}

	/// <summary>
	/// Capacity below 16 means the characters live inside the object; example: capacity 15 points h
	/// at e itself, while capacity 31 points it at the heap buffer whose address is in e's first
	/// word.
	/// </summary>
	internal static std.StringIterator* GetStringBegin(std.StringBlock* e, std.StringIterator* h)
	{
		sbyte* ptr;
		if (((uint)(*(int*)((nint)e + 20))) >= 16u)
		{
			ptr = (sbyte*)(*(int*)(e));
		}
		else
		{
			ptr = (sbyte*)(e);
		}
		*(int*)(h) = (int)ptr;
		return h;
	}

	/// <summary>
	/// For short sources, size+1 bytes (including the terminator) are copied inline. For long
	/// sources, the heap pointer is taken and the source's pointer cleared so the buffer is not
	/// freed twice. Size and capacity are copied in both cases before the source is reset by
	/// TidyString.
	/// </summary>
	internal static void MoveString(std.StringBlock* e, std.StringBlock* _Right)
	{
		if ((uint)(*(int*)((nint)_Right + 20)) < 16u)
		{
			uint tmp = (uint)(*(int*)((nint)_Right + 16)) + 1;
			if (tmp != 0u)
			{
				memmove(e, _Right, tmp);
			}
		}
		else
		{
			if (e != null)
			{
				*(int*)e = *(int*)_Right;
			}
			*(int*)_Right = 0;
		}
		*(int*)((nint)e + 16) = *(int*)((nint)_Right + 16);
		*(int*)((nint)e + 20) = *(int*)((nint)_Right + 20);
		TidyString(_Right, false, 0u);
	}

	/// <summary>
	/// Redirects the buffer to the one-byte slot at offset 60. The previous next pointer and read
	/// end are saved at offsets 80 and 84 first, unless the buffer already uses the slot, so a
	/// second call cannot overwrite the saved range with the slot's own addresses. RestorePutArea
	/// undoes the switch.
	/// </summary>
	internal static void SetupPutArea(std.OutputStream* e)
	{
		std.OutputStream* ptr = (std.OutputStream*)((nint)e + 60);
		if ((nint)GetStreamBufferNext((std.StreamBufferBase*)e) != (nint)ptr)
		{
			*(int*)((nint)e + 80) = (int)GetStreamBufferNext((std.StreamBufferBase*)e);
			*(int*)((nint)e + 84) = (int)GetReadEnd((std.StreamBufferBase*)e);
		}
		SetStreamPointers((std.StreamBufferBase*)e, (sbyte*)ptr, (sbyte*)ptr, (sbyte*)((nint)e + 61));
	}

	/// <summary>
	/// Acts only while the buffer still uses the slot; it restores the range saved at offsets 80
	/// and 84, with next and current both set to the saved start.
	/// </summary>
	internal static void RestorePutArea(std.OutputStream* e)
	{
		if ((nint)GetStreamBufferNext((std.StreamBufferBase*)e) == (nint)e + 60)
		{
			int tmp = *(int*)((nint)e + 80);
			SetStreamPointers((std.StreamBufferBase*)e, (sbyte*)tmp, (sbyte*)tmp, (sbyte*)(*(int*)((nint)e + 84)));
		}
	}

	/// <summary>
	/// Same rule as SetCodecvt, but with the converter given directly instead of taken from a
	/// locale.
	/// </summary>
	internal static void ResetCodecvt(std.OutputStream* e, std.CodeConverter* _Newpcvt)
	{
		if (IsNoConversionCodecvt((std.codecvt_base*)_Newpcvt))
		{
			*(int*)((nint)e + 56) = 0;
		}
		else
		{
			*(int*)((nint)e + 56) = (int)_Newpcvt;
			InitStreamBuffer((std.StreamBufferBase*)e);
		}
	}

	/// <summary>
	/// Flag 1 of the mode word marks a buffer the stream owns. Its length is measured from next to
	/// the put current pointer when a put area exists, else to the read end, and it is freed with
	/// FreeAligned; that length must fall on the same side of 4096 as the allocation did. All
	/// pointers are then cleared, offset 56 zeroed and flag 1 dropped by the and with -2.
	/// </summary>
	internal static void ResetInputStream(std.InputStream* e)
	{
		if ((*(int*)((nint)e + 60) & 1) != 0)
		{
			sbyte* ptr;
			if (GetStreamPutEnd((std.StreamBufferBase*)e) != null)
			{
				ptr = GetPutCurrent((std.StreamBufferBase*)e);
			}
			else
			{
				ptr = GetReadEnd((std.StreamBufferBase*)e);
			}
			uint ptr2 = (uint)((nint)ptr - (nint)GetStreamBufferNext((std.StreamBufferBase*)e));
			FreeAligned(GetStreamBufferNext((std.StreamBufferBase*)e), ptr2, 1u);
		}
		SetStreamPointers((std.StreamBufferBase*)e, null, null, null);
		SetPutPointers((std.StreamBufferBase*)e, null, null);
		*(int*)((nint)e + 56) = 0;
		*(int*)((nint)e + 60) = *(int*)((nint)e + 60) & -2;
	}

	/// <summary>
	/// Releases any owned buffer before reading the new string, then gives InitStringBuffer the
	/// characters (inline or on the heap, by the capacity test), the length, and the current mode
	/// word unchanged.
	/// </summary>
	internal static void AssignStreamString(std.InputStream* e, std.StringBlock* _Newstr)
	{
		ResetInputStream(e);
		uint ptr = (uint)(*(int*)((nint)_Newstr + 16));
		sbyte* ptr2;
		if (((uint)(*(int*)((nint)_Newstr + 20))) >= 16u)
		{
			ptr2 = (sbyte*)(*(int*)(_Newstr));
		}
		else
		{
			ptr2 = (sbyte*)(_Newstr);
		}
		InitStringBuffer(e, ptr2, ptr, *(int*)((nint)e + 60));
	}

	/// <summary>
	/// Characters are one byte each, so 4096 or more of them take the 32-byte aligned path.
	/// </summary>
	internal static sbyte* AllocateCharBuffer(std.CharAllocator* e, uint _Count)
	{
		return (sbyte*)AllocateAligned(_Count, 1u, true);
	}

	internal static void FreeCharBuffer(std.CharAllocator* e, sbyte* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 1u);
	}

	/// <summary>
	/// Adds the 64-bit fields at offsets 8 and 0; example: 100 and 20 give 120.
	/// </summary>
	internal static long StreamEndPosition(std.StreamPosition* e)
	{
		return *(long*)((nint)e + 8) + (*(long*)e);
	}

	/// <summary>
	/// Reads only the 64-bit field at offset 8; StreamEndPosition adds the field at offset 0 to it.
	/// </summary>
	internal static long StreamCurrentOffset(std.StreamPosition* e)
	{
		return *(long*)((nint)e + 8);
	}

	internal static std.StringAllocator* GetStringValueAllocator(std.StringStorage* e)
	{
		return (std.StringAllocator*)(e);
	}

	internal static std.StringAllocator* GetStringValueAllocatorConst(std.StringStorage* e)
	{
		return (std.StringAllocator*)(e);
	}

	internal static sbyte* GetConstIteratorPointer(std.ConstStringIterator* e)
	{
		return (sbyte*)(*(int*)(e));
	}

	/// <summary>
	/// Stores _Parg as the iterator's only word; the container argument is not kept.
	/// </summary>
	internal static std.StringIterator* InitStringIterator(std.StringIterator* e, sbyte* _Parg, std._Container_base0* _Pstring)
	{
		*(int*)(e) = (int)_Parg;
		return e;
	}

	internal static std.CharAllocator* CopyCharAllocator(std.CharAllocator* e, std.CharAllocator* _Al)
	{
		return e;
	}

	internal static void DeallocateChars(std.StringAllocator* e, sbyte* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 1u);
	}

	internal static sbyte* IdentityChar(std.StringAllocator* e, sbyte* _Val)
	{
		return _Val;
	}

	internal static uint* GetStringCapacityRef(std.StringValue* e)
	{
		return (uint*)((nint)e + 20);
	}

	internal static uint* GetStringSizeRefConst(std.StringValue* e)
	{
		return (uint*)((nint)e + 16);
	}

	internal static std.StringData._Bxty* GetStringBox(std.StringValue* e)
	{
		return (std.StringData._Bxty*)(e);
	}

	internal static std.StringData* GetStringData(std.StringValue* e)
	{
		return (std.StringData*)(e);
	}

	internal static std.StringData* GetStringDataConst(std.StringValue* e)
	{
		return (std.StringData*)(e);
	}

	/// <summary>
	/// True when _Ptr lies in the half-open range from the string's start to start plus length.
	/// Example: start 1000, length 5: 1004 is inside and 1005 is not. Null is never inside.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInsideString(std.StringBlock* e, sbyte* _Ptr)
	{
		if (_Ptr != null)
		{
			sbyte* ptr;
			uint tmp = (uint)(*(int*)((nint)e + 20));
			if (16u <= tmp)
			{
				ptr = (sbyte*)(*(int*)(e));
			}
			else
			{
				ptr = (sbyte*)(e);
			}
			if ((nuint)(nint)_Ptr >= (nuint)(nint)ptr)
			{
				sbyte* tmp2;
				if (16u <= tmp)
				{
					tmp2 = (sbyte*)(*(int*)(e));
				}
				else
				{
					tmp2 = (sbyte*)(e);
				}
				if ((nuint)(*(int*)((nint)e + 16) + (nint)tmp2) > (nuint)(nint)_Ptr)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the smaller of _Size and the characters left after _Off. _Off must not exceed the
	/// length, or the unsigned subtraction wraps to a huge count and nothing is clamped. Example:
	/// length 10, _Off 4, _Size 100 gives 6.
	/// </summary>
	internal static uint ClampStringSize(std.StringBlock* e, uint _Off, uint _Size)
	{
		uint num = (uint)(*(int*)((nint)e + 16)) - _Off;
		uint result;
		if (_Size > num)
		{
			result = num;
		}
		else
		{
			result = _Size;
		}
		return result;
	}

	/// <summary>
	/// Turns open-mode bits into buffer flags: without bit 1 the flags start at 4, without bit 2
	/// flag 2 is added, bit 8 passes through and bit 4 becomes 16. Example: mode 1 gives 2, mode 2
	/// gives 4, mode 3 gives 0. Flag 4 is the one GetStreamChar tests and flag 2 the one
	/// PutBackStreamChar tests.
	/// </summary>
	internal static int ToOpenMode(std.InputStream* e, int _Mode)
	{
		int _Mask = 0;
		int num;
		if ((_Mode & 1) != 0)
		{
			num = _Mask;
		}
		else
		{
			num = 4;
		}
		_Mask = num;
		if ((_Mode & 2) == 0)
		{
			_Mask |= 2;
		}
		if ((_Mode & 8) != 0)
		{
			_Mask |= 8;
		}
		if ((_Mode & 4) != 0)
		{
			_Mask |= 16;
		}
		return _Mask;
	}

	internal static std.CharAllocator* GetCharAllocator(std.CharAllocator* e)
	{
		return e;
	}

	internal static sbyte* ForwardChars(sbyte* _Val)
	{
		return _Val;
	}

	internal static std.StringData* GetStringValueData(std.StringStorage* e)
	{
		return (std.StringData*)(e);
	}

	internal static std.StringData* GetStringValueDataConst(std.StringStorage* e)
	{
		return (std.StringData*)(e);
	}

	internal static std.ConstStringIterator* InitConstStringIterator(std.ConstStringIterator* e, sbyte* _Parg, std._Container_base0* _Pstring)
	{
		*(int*)(e) = (int)_Parg;
		return e;
	}

	internal static uint GetStringMaxSize(std.StringBlock* e)
	{
		return uint.MaxValue - 1u;
	}

	[SpecialName]
	internal static std.IteratorBase* AssignIteratorBase(std.IteratorBase* e, std.IteratorBase* A_0)
	{
		return e;
	}

	[SpecialName]
	internal static std.CharAllocator* AssignCharAllocator(std.CharAllocator* e, std.CharAllocator* A_0)
	{
		return e;
	}

	/// <summary>
	/// Allocator bounds here are plain uint.MaxValue; AllocateAligned still rejects any count whose
	/// byte size overflows.
	/// </summary>
	internal static uint GetAllocatorMaxSize(std.StringAllocator* e, std._Nil A_0)
	{
		return uint.MaxValue;
	}

	internal static sbyte* AllocateChars(std.StringAllocator* e, uint _Count)
	{
		return (sbyte*)AllocateAligned(_Count, 1u, true);
	}

	internal static uint GetCharAllocatorMaxSize(std.CharAllocator* _Al)
	{
		return uint.MaxValue;
	}

	internal static uint GetCharAllocatorMaxSizeD(std.CharAllocator* e)
	{
		return uint.MaxValue;
	}

	internal static std.StringAllocator* ForwardAllocator(std.StringAllocator* _Arg)
	{
		return _Arg;
	}

	internal static std.StringBlock* ForwardString(std.StringBlock* _Arg)
	{
		return _Arg;
	}

	internal static std.StringAllocator* ConvertAllocator(std.StringAllocator* e, std.CharAllocator* _Right)
	{
		return e;
	}

	internal static sbyte** ForwardCharPointer(sbyte** _Val)
	{
		return _Val;
	}

	internal static void DestroyCharPointer(std.StringAllocator* e, sbyte** _Ptr)
	{
	}

	internal static sbyte* UnfancyPointer(sbyte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Copies the pointer into the slot only when the slot is non-null; each Construct...Pointer
	/// helper below follows the same rule.
	/// </summary>
	internal static void ConstructCharPointer(std.StringAllocator* e, sbyte** _Ptr, sbyte** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	internal static sbyte* ForwardCharsD(sbyte* _Val)
	{
		return _Val;
	}

	internal static std.StringAllocator* GetAllocatorRef(std.StringAllocator* e)
	{
		return e;
	}

	internal static std.StringData._Bxty* GetStringBoxRef(std.StringData._Bxty* e)
	{
		return e;
	}

	internal static std.StringAllocator* ForwardAllocatorD(std.StringAllocator* _Arg)
	{
		return _Arg;
	}

	internal static std.CharAllocator* ForwardCharAllocator(std.CharAllocator* _Arg)
	{
		return _Arg;
	}

	internal static void DestroyCharPointerD(std.CharAllocator* _Al, sbyte** _Ptr)
	{
	}

	internal static sbyte** ForwardCharPointerD(sbyte** _Arg)
	{
		return _Arg;
	}

	internal static void ConstructCharPointerD(std.CharAllocator* _Al, sbyte** _Ptr, sbyte** e)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)e;
		}
	}

	internal static std.StringAllocator* CopyAllocator(std.StringAllocator* e, std.StringAllocator* _Right)
	{
		return e;
	}

	internal static void DestroyCharPointerE(std.CharAllocator* e, sbyte** _Ptr)
	{
	}

	internal static void ConstructCharPointerE(std.CharAllocator* e, sbyte** _Ptr, sbyte** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	internal static std._Container_base0* GetIteratorContainer(std._Iterator_base0* e)
	{
		return null;
	}

	/// <summary>
	/// Forwards unchanged to MessageBoxW and returns its result.
	/// </summary>
	internal static int MessageBox(WindowHandle* hWnd, char* lpText, char* lpCaption, uint uType)
	{
		return MessageBoxW(hWnd, lpText, lpCaption, uType);
	}

	internal static uint GetNextChunkSize(pacfile* e, sbyte* @in)
	{
		return (uint)(*(int*)((nint)@in + 28));
	}

	internal static uint FindRiffTag(pacfile* e, sbyte* @in)
	{
		int i = 0;
		do
		{
			uint tmp = (uint)(*(int*)((nint)@in + i));
			switch (tmp)
			{
			case 1635017060u:
				return 1635017060u;
			case 1263424842u:
				return 1263424842u;
			case 543520099u:
				return 543520099u;
			}
			i++;
		}
		while (i < 32);
		return 0u;
	}

	/// <summary>
	/// Same teardown as DestroyStringStream, but the stream part starts 112 bytes in.
	/// </summary>
	internal static void DestroyInputFileStream(std.InputFileStream* e)
	{
		std.InputFileStream* ptr = (std.InputFileStream*)((nint)e + 112);
		TeardownInputFileStream(ptr);
		DestroyStreamBufferWrapper((std.StreamBufferWrapper*)ptr);
	}

	/// <summary>
	/// Reads the 32-bit word at offset 52 of the pacfile.
	/// </summary>
	internal static uint GetBankOffset(pacfile* e)
	{
		return (uint)(*(int*)((nint)e + 52));
	}

	/// <summary>
	/// Sample list nodes are 32 bytes: next link at 0, previous link at 4, and the SampleEntry from
	/// offset 8, so an iterator's node address plus 8 is its entry.
	/// </summary>
	internal static SampleEntry* GetSampleEntry(std.SampleIterator* e)
	{
		return (SampleEntry*)(*(int*)(e) + 8);
	}

	internal static SampleEntry* GetSampleEntryConst(std.SampleIterator* e)
	{
		return (SampleEntry*)(*(int*)(e) + 8);
	}

	internal static std.SampleIterator* InitSampleIterator(std.SampleIterator* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	/// <summary>
	/// Iterators are unequal exactly when they hold different node addresses.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool SampleIteratorNotEqual(std.ConstSampleIterator* e, std.ConstSampleIterator* _Right)
	{
		return *(int*)e != *(int*)_Right;
	}

	/// <summary>
	/// The count word sits at offset 4, just after the head pointer.
	/// </summary>
	internal static uint GetSampleCount(std.SampleList* e)
	{
		return (uint)(*(int*)((nint)e + 4));
	}

	internal static std.SampleIterator* GetSampleBegin(std.SampleList* e, std.SampleIterator* h)
	{
		*(int*)(h) = *(int*)e;
		return h;
	}

	/// <summary>
	/// Zeroes the head and count, then creates the head node with null links, so even an empty list
	/// holds a head. GetSampleBegin and GetSampleListEnd both copy this head word.
	/// </summary>
	internal static std.SampleList* InitSampleList(std.SampleList* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateSampleNode((std.SampleListData*)e, null, null);
		return e;
	}

	/// <summary>
	/// Frees the buffer when one is held; unlike ResetBuffer it leaves the stored word unchanged.
	/// </summary>
	internal static void FreeSampleData(std.UniqueBytes* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			DeleteArray((void*)tmp);
		}
	}

	internal static std.UniqueBytes* InitSampleData(std.UniqueBytes* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	/// <summary>
	/// Open when the word at offset 80 is nonzero; the input stream keeps its word at offset 92 and
	/// the plain file stream at 76.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsOutputFileStreamOpen(std.OutputFileStream* e)
	{
		return *(int*)((nint)e + 80) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInputFileStreamOpen(std.InputFileStream* e)
	{
		return *(int*)((nint)e + 92) != 0;
	}

	/// <summary>
	/// Frees exactly one 32-byte node, the head created by InitSampleList.
	/// </summary>
	internal static void FreeSampleListHead(std.SampleListStorage* e)
	{
		FreeAligned((void*)(*(int*)(e)), 1u, 32u);
	}

	internal static SampleEntry* ForwardSampleEntry(SampleEntry* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Stores the node address; the list argument is not kept.
	/// </summary>
	internal static std.SampleIterator* InitSampleIterator(std.SampleIterator* e, std.SampleNode* _Pnode, std.SampleListValue* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool SampleIteratorEqual(std.ConstSampleIterator* e, std.ConstSampleIterator* _Right)
	{
		return *(int*)e == *(int*)_Right;
	}

	internal static SampleEntry* GetConstSampleEntry(std.ConstSampleIterator* e)
	{
		return (SampleEntry*)(*(int*)(e) + 8);
	}

	internal static std.SampleNodeIterator* ToConstSampleIterator(std.ConstSampleIterator* e, std.SampleNodeIterator* h)
	{
		*(int*)(h) = *(int*)e;
		return h;
	}

	internal static std.ConstSampleIterator* InitConstSampleIterator(std.ConstSampleIterator* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	internal static uint* GetSampleListSizeRef(std.SampleListData* e)
	{
		return (uint*)((nint)e + 4);
	}

	internal static uint* GetSampleListSizeRefConst(std.SampleListData* e)
	{
		return (uint*)((nint)e + 4);
	}

	internal static std.SampleNode** GetSampleListHeadRef(std.SampleListData* e)
	{
		return (std.SampleNode**)(e);
	}

	internal static std.SampleListValue* GetSampleListData(std.SampleListData* e)
	{
		return (std.SampleListValue*)(e);
	}

	internal static void FreeSampleListStorage(std.SampleListData* e)
	{
		FreeAligned((void*)(*(int*)(e)), 1u, 32u);
	}

	/// <summary>
	/// Offset 4 of a node is its previous link and offset 0 its next link; the D variants below
	/// return the same addresses.
	/// </summary>
	internal static std.SampleNode** GetSampleNodePrev(std.SampleNode* _Pnode)
	{
		return (std.SampleNode**)((nint)_Pnode + 4);
	}

	internal static std.SampleNode** GetSampleNodeNext(std.SampleNode* _Pnode)
	{
		return (std.SampleNode**)(_Pnode);
	}

	internal static void FreeSampleNode(std.SampleListStorage* e, std.SampleNode* _Pnode)
	{
		FreeAligned(_Pnode, 1u, 32u);
	}

	internal static std.SampleListStorage* InitSampleListStorage(std.SampleListStorage* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateSampleNode((std.SampleListData*)e, null, null);
		return e;
	}

	/// <summary>
	/// Hands the whole list to TidySampleList.
	/// </summary>
	internal static void DestroySampleList(std.SampleList* e)
	{
		TidySampleList(e);
	}

	internal static std.SampleListIterator* GetSampleListEnd(std.SampleList* e, std.SampleListIterator* h)
	{
		*(int*)(h) = *(int*)e;
		return h;
	}

	internal static void FreeSampleBuffer(std.UniqueBytes* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			DeleteArray((void*)tmp);
		}
	}

	/// <summary>
	/// Measures the length with the same loop as StrLength, then passes pointer and length to
	/// AssignString. Example: "wav" assigns 3 characters.
	/// </summary>
	internal static std.StringBlock* AssignCString(std.StringBlock* e, sbyte* _Ptr)
	{
		uint _Count;
		if (*_Ptr == 0)
		{
			_Count = 0u;
		}
		else
		{
			sbyte* tmp = _Ptr;
			do
			{
				tmp = (sbyte*)((nint)tmp + 1);
			}
			while (*tmp != 0);
			_Count = (uint)((nint)tmp - (nint)_Ptr);
		}
		return AssignString(e, _Ptr, _Count);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsFileStreamOpen(std.OutputStream* e)
	{
		return *(int*)((nint)e + 76) != 0;
	}

	internal static std.BytesDeleter* GetBufferDeleter(std.UniqueBytesPointer* e)
	{
		return (std.BytesDeleter*)(e);
	}

	internal static std.SampleListValue* GetSampleListValue(std.SampleListPair* e)
	{
		return (std.SampleListValue*)(e);
	}

	internal static std.SampleListIterator* InitSampleListIterator(std.SampleListIterator* e, std.SampleNode* _Pnode, std.SampleListValue* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	internal static std.SampleNode* GetSampleNode(std.SampleNodeIterator* e)
	{
		return (std.SampleNode*)(*(int*)(e));
	}

	internal static std.SampleNodeIterator* InitSampleNodeIterator(std.SampleNodeIterator* e, std.SampleNode* _Pnode, std.SampleListValue* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	internal static std.SampleNodeIterator* InitSampleNodeIterator(std.SampleNodeIterator* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	internal static std.ConstSampleIterator* InitConstSampleIterator(std.ConstSampleIterator* e, std.SampleNode* _Pnode, std.SampleListValue* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	/// <summary>
	/// The entry starts 8 bytes into the node, after the two links.
	/// </summary>
	internal static SampleEntry* GetSampleNodeValue(std.SampleNode* _Pnode)
	{
		return (SampleEntry*)((nint)_Pnode + 8);
	}

	internal static std.SampleNode** GetSampleNodePrevD(std.SampleNode* _Pnode)
	{
		return (std.SampleNode**)((nint)_Pnode + 4);
	}

	internal static std.SampleNode** GetSampleNodeNextD(std.SampleNode* _Pnode)
	{
		return (std.SampleNode**)(_Pnode);
	}

	internal static void DeallocateSampleNodes(std.SampleNodeAllocator* e, std.SampleNode* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 32u);
	}

	internal static std.SampleListValue* GetSampleListValueD(std.SampleListData* e)
	{
		return (std.SampleListValue*)(e);
	}

	internal static std.SampleNodeAllocator* GetSampleNodeAllocator(std.SampleListData* e)
	{
		return (std.SampleNodeAllocator*)(e);
	}

	internal static void FreeSampleNodeD(std.SampleListData* e, std.SampleNode* _Pnode)
	{
		FreeAligned(_Pnode, 1u, 32u);
	}

	internal static std.SampleListData* InitSampleListData(std.SampleListData* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateSampleNode(e, null, null);
		return e;
	}

	internal static SampleEntry* GetSampleNodeValueD(std.SampleNode* _Pnode)
	{
		return (SampleEntry*)((nint)_Pnode + 8);
	}

	internal static byte* GetSampleBuffer(std.UniqueBytes* e)
	{
		return (byte*)(*(int*)(e));
	}

	internal static std.BytesDeleter* GetBufferDeleterD(std.UniqueBytesPair* e)
	{
		return (std.BytesDeleter*)(e);
	}

	internal static byte** GetBufferPointerRef(std.UniqueBytesPointer* e)
	{
		return (byte**)(e);
	}

	internal static std.SampleListValue* GetSampleListValueE(std.SampleListPair* e)
	{
		return (std.SampleListValue*)(e);
	}

	internal static std.SampleNodeAllocator* GetSampleNodeAllocatorD(std.SampleListPair* e)
	{
		return (std.SampleNodeAllocator*)(e);
	}

	internal static void DeallocateSampleNodesD(std.SampleAllocator* e, std.SampleNode* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 32u);
	}

	internal static std.SampleNode* CreateSampleHead(std.SampleListData* e)
	{
		return CreateSampleNode(e, null, null);
	}

	internal static byte** GetBufferPointerRefD(std.UniqueBytesPair* e)
	{
		return (byte**)(e);
	}

	/// <summary>
	/// Nodes are 32 bytes, so allocating 128 or more at once reaches 4096 bytes and takes the
	/// aligned path.
	/// </summary>
	internal static std.SampleNode* AllocateSampleNodes(std.SampleNodeAllocator* e, uint _Count)
	{
		return (std.SampleNode*)AllocateAligned(_Count, 32u, true);
	}

	internal static std.SampleNode* AllocateSampleNodesD(std.SampleAllocator* e, uint _Count)
	{
		return (std.SampleNode*)AllocateAligned(_Count, 32u, true);
	}

	internal static std.UniqueBytesPointer* InitBufferPointer(std.UniqueBytesPointer* e, byte* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static SampleEntry* ForwardSampleEntryD(SampleEntry* _Val)
	{
		return _Val;
	}

	internal static std.SampleNode** ForwardSampleNodePointer(std.SampleNode** _Val)
	{
		return _Val;
	}

	internal static void DestroySampleNodePointer(std.SampleNodeAllocator* e, std.SampleNode** _Ptr)
	{
	}

	internal static void DestroySampleEntry(std.SampleNodeAllocator* e, SampleEntry* _Ptr)
	{
	}

	internal static void DeleteBuffer(std.BytesDeleter* e, byte* _Ptr)
	{
		DeleteArray(_Ptr);
	}

	/// <summary>
	/// Zeroes both words without creating a head node, unlike InitSampleList; the argument only
	/// selects this overload.
	/// </summary>
	internal static std.SampleListPair* InitSampleListPair(std.SampleListPair* e, std._Zero_then_variadic_args_t A_0)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static void ConstructSampleNodePointer(std.SampleNodeAllocator* e, std.SampleNode** _Ptr, std.SampleNode** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	/// <summary>
	/// Also zeroes both words and creates no head node.
	/// </summary>
	internal static std.SampleListValue* InitSampleListValue(std.SampleListValue* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static std.SampleNodeAllocator* GetSampleAllocator(std.SampleNodeAllocator* e)
	{
		return e;
	}

	internal static std.SampleAllocator* GetSampleAllocatorD(std.SampleAllocator* e)
	{
		return e;
	}

	/// <summary>
	/// uint.MaxValue divided by 32 is 134217727, the largest node count whose byte size
	/// AllocateAligned accepts.
	/// </summary>
	internal static uint GetSampleListMaxSize(std.SampleList* e)
	{
		return uint.MaxValue / 32u;
	}

	internal static uint GetSampleAllocatorMaxSize(std.SampleNodeAllocator* e, std._Nil A_0)
	{
		return uint.MaxValue / 32u;
	}

	internal static std.SampleNodeAllocator* GetSampleNodeAllocatorE(std.SampleListData* e)
	{
		return (std.SampleNodeAllocator*)(e);
	}

	internal static std.SampleNodeAllocator* GetSampleNodeAllocatorF(std.SampleListPair* e)
	{
		return (std.SampleNodeAllocator*)(e);
	}

	internal static uint GetSampleNodeMaxSize(std.SampleAllocator* _Al)
	{
		return uint.MaxValue / 32u;
	}

	internal static uint GetSampleNodeMaxSizeD(std.SampleAllocator* e)
	{
		return uint.MaxValue / 32u;
	}

	internal static SampleEntry* ForwardSampleEntryE(SampleEntry* _Arg)
	{
		return _Arg;
	}

	internal static SampleEntry* ForwardSampleEntryF(SampleEntry* _Arg)
	{
		return _Arg;
	}

	internal static std.UniqueBytesPair* InitBufferPair(std.UniqueBytesPair* e, std._Zero_then_variadic_args_t __unnamed000, byte** h)
	{
		*(int*)(e) = *(int*)(h);
		return e;
	}

	internal static void DestroySampleNodePointerD(std.SampleAllocator* _Al, std.SampleNode** _Ptr)
	{
	}

	internal static void DestroySampleEntryD(std.SampleAllocator* _Al, SampleEntry* _Ptr)
	{
	}

	internal static std.SampleNode** ForwardSampleNodePointerD(std.SampleNode** _Arg)
	{
		return _Arg;
	}

	internal static void ConstructSampleNodePointerD(std.SampleAllocator* _Al, std.SampleNode** _Ptr, std.SampleNode** e)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)e;
		}
	}

	internal static byte** ForwardBufferPointer(byte** _Arg)
	{
		return _Arg;
	}

	internal static void DestroySampleNodePointerE(std.SampleAllocator* e, std.SampleNode** _Ptr)
	{
	}

	internal static void DestroySampleEntryE(std.SampleAllocator* e, SampleEntry* _Ptr)
	{
	}

	internal static void ConstructSampleNodePointerE(std.SampleAllocator* e, std.SampleNode** _Ptr, std.SampleNode** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	/// <summary>
	/// Values that are zero or negative as int come back unchanged. Others keep their low 16 bits
	/// and have the fixed high bits 2147942400 added; example: 2 becomes 2147942402, which reads as
	/// -2147024894 once cast to int.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint result;
		if ((int)x <= 0)
		{
			result = x;
		}
		else
		{
			result = ((x & 65535u) | 2147942400u);
		}
		return (int)result;
	}

	internal static void delete(void* A_0, void* A_1)
	{
	}

	/// <summary>
	/// Compares bytes as unsigned and returns -1 or 1 at the first difference, or 0 when all _Count
	/// bytes match or _Count is zero. Example: 1, 200 against 1, 5 returns 1 at the second byte.
	/// </summary>
	internal static int CompareMemoryLess(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		int result = 0;
		if (_Count != 0)
		{
			uint remaining = _Count;
			byte* left = (byte*)_First1;
			byte* right = (byte*)_First2;
			while (true)
			{
				if (*left < *right)
				{
					result = -1;
					break;
				}
				if (*left > *right)
				{
					result = 1;
					break;
				}
				if (remaining == 1u)
				{
					break;
				}
				remaining--;
				left++;
				right++;
			}
		}
		return result;
	}

	internal static std.NativeValue* InitNativeValue(std.NativeValue* e)
	{
		return e;
	}

	[SpecialName]
	internal static std.NativeValue* AssignNativeValue(std.NativeValue* e, std.NativeValue* A_0)
	{
		return e;
	}

	/// <summary>
	/// A null handle is skipped, so the closer may run on an empty holder.
	/// </summary>
	internal static void CloseHandleBuffer(WaveBankFormat.handle_closer* e, void* h)
	{
		if (h != null)
		{
			CloseHandle(h);
		}
	}

	/// <summary>
	/// The low two bits of the packed format word select the kind: 1 and 3 give 16 bits, 2 gives 4,
	/// and 0 gives 8 or, with the top bit set, 16. ComputeSampleCount repeats this choice inline.
	/// </summary>
	internal static ushort GetBitsPerSample(WaveBankFormat.MINIWAVEFORMAT* e)
	{
		uint tmp = *(uint*)e;
		uint num = tmp & 3u;
		if (num == 1u)
		{
			return 16;
		}
		if (num == 3u)
		{
			return 16;
		}
		if (num == 2u)
		{
			return 4;
		}
		int result;
		if ((tmp & 2147483648u) == 0u)
		{
			result = 8;
		}
		else
		{
			result = 16;
		}
		return (ushort)result;
	}

	/// <summary>
	/// Channels come from bits 2 to 4 and an 8-bit field from bits 23 to 30. The field plus 22,
	/// times channels, is doubled, divided by channels and reduced by 12. Example: field 14 and 2
	/// channels give (36 × 2 × 2) / 2 − 12 = 60.
	/// </summary>
	internal static uint GetAdpcmSamplesPerBlock(WaveBankFormat.MINIWAVEFORMAT* e)
	{
		uint tmp = *(uint*)e;
		uint num = tmp >> 2 & 7u;
		return (((tmp >> 23 & 255u) + 22u) * num << 1) / num - 12u;
	}

	/// <summary>
	/// Each compact entry packs a start in its low 21 bits, counted in units of the alignment at
	/// offset 80 of data, and a deviation in its top 11 bits. The length runs to the next entry's
	/// start, or for the last entry to the size at offset 48 of the header, less deviation and
	/// start.
	/// </summary>
	internal static void ComputePacketLayout(WaveBankFormat.ENTRYCOMPACT* e, uint* offset, uint* length, uint index, WaveBankFormat.HEADER* header, WaveBankFormat.BANKDATA* data, WaveBankFormat.ENTRYCOMPACT* entries)
	{
		int alignment = *(int*)((nint)data + 80);
		int deviation = (int)((uint)(*(int*)e) >> 21);
		uint num = (uint)((*(int*)e & 2097151) * alignment);
		*(int*)offset = (int)num;
		// Example: alignment 4, this entry 0x00200010 and the next 0x20 give offset 64, deviation
		// 1 and length 128 − 1 − 64 = 63.
		if (index < (uint)(*(int*)((nint)data + 4) - 1))
		{
			*(int*)length = (*(int*)((nint)entries + (int)(index * 4u) + 4) & 2097151) * alignment - deviation - (int)num;
			return;
		}
		*(int*)length = *(int*)((nint)header + 48) - deviation - (int)num;
	}

	/// <summary>
	/// Sample count of an entry of length bytes, by the kind in the low two bits of the format word
	/// at offset 84 of data. Kinds 1 and 3 use the seek table, kind 2 counts blocks, and kind 0
	/// divides by the sample size.
	/// </summary>
	internal static uint ComputeSampleCount(uint length, WaveBankFormat.BANKDATA* data, uint* seekTable)
	{
		uint word = *(uint*)((nint)data + 84);
		switch (word & 3u)
		{
		case 1u:
			if (seekTable != null)
			{
				uint count = *seekTable;
				if (count > 0u)
				{
					// The table is a count followed by that many words, so count times 4 bytes
					// past the start is the last word. Example: 3, 100, 200, 300 gives 300. A null
					// or empty table yields 0.
					return *(uint*)((nint)seekTable + (int)(count * 4u));
				}
			}
			return 0u;
		case 2u:
		{
			uint format = *(uint*)((nint)data + 84);
			uint channels = format >> 2 & 7u;
			uint samplesPerBlock = (((format >> 23 & 255u) + 22u) * channels << 1) / channels - 12u;
			uint samples = length / GetBlockAlign((WaveBankFormat.MINIWAVEFORMAT*)((nint)data + 84)) * samplesPerBlock;
			uint remainder = length % GetBlockAlign((WaveBankFormat.MINIWAVEFORMAT*)((nint)data + 84));
			if (remainder != 0u)
			{
				uint channelCount = *(uint*)((nint)data + 84) >> 2 & 7u;
				// A trailing partial block counts only with at least 7 bytes per channel. Example:
				// 2 channels and 20 spare bytes add 40 / 2 − 12 = 8 samples; 13 spare bytes add
				// none.
				if (remainder >= channelCount * 7u)
				{
					samples = (remainder << 1) / channelCount + samples - 12u;
				}
			}
			return samples;
		}
		case 3u:
			if (seekTable != null)
			{
				uint count = *seekTable;
				if (count > 0u)
				{
					// Kind 3 divides the last table value by twice the channel count; example:
					// 4000 with 2 channels gives 1000.
					return *(uint*)((nint)seekTable + (int)(count * 4u)) / ((word >> 2 & 7u) << 1);
				}
			}
			return 0u;
		}
		uint bitsWord = *(uint*)((nint)data + 84);
		uint kind = bitsWord & 3u;
		ushort bits;
		if (kind == 1u || kind == 3u)
		{
			bits = 16;
		}
		else if (kind == 2u)
		{
			bits = 4;
		}
		else if ((bitsWord & 2147483648u) == 0u)
		{
			bits = 8;
		}
		else
		{
			bits = 16;
		}
		// The 8uL makes the multiply 64-bit, so lengths above 536870911 bytes do not wrap.
		// Example: 1000 bytes, 2 channels, 16 bits give 8000 / 32 = 250.
		return (uint)(length * 8uL / ((word >> 2 & 7u) * bits));
	}

	/// <summary>
	/// The seek block opens with one 4-byte offset per entry, the entry count being at offset 4 of
	/// data, followed by the tables. uint.MaxValue marks an entry without a table; other offsets
	/// count from the end of that array. Each step is checked against the size at offset 32 of the
	/// header, and any failed check yields null.
	/// </summary>
	internal static uint* GetSeekTableEntry(uint index, byte* seekTable, WaveBankFormat.HEADER* header, WaveBankFormat.BANKDATA* data)
	{
		if (seekTable != null)
		{
			uint count = *(uint*)((nint)data + 4);
			if (index < count)
			{
				uint tableSize = *(uint*)((nint)header + 32);
				uint slot = index * 4u;
				if (slot > tableSize)
				{
					return null;
				}
				uint offset = *(uint*)((nint)seekTable + (int)slot);
				if (offset == uint.MaxValue)
				{
					return null;
				}
				// Example: with 3 entries an offset of 8 lands at byte 20.
				offset = count * 4u + offset;
				if (offset > tableSize)
				{
					return null;
				}
				return (uint*)((nint)seekTable + (int)offset);
			}
		}
		return null;
	}

	/// <summary>
	/// Clears the three outputs, then fails for a null pData, an index at or beyond the count at
	/// offset 85 of the state, or no entry array at offset 188. Missing seek data at offset 192 is
	/// not an error: 0 comes back with empty outputs, as it does when no table is found.
	/// </summary>
	internal static int GetImplSeekTable(WaveBankReader.Impl* e, uint index, uint** pData, uint* dataCount, uint* tag)
	{
		if (pData == null)
		{
			return -2147024809;
		}
		*(int*)pData = 0;
		*(int*)dataCount = 0;
		*(int*)tag = 0;
		if (index >= (uint)(*(int*)((nint)e + 85)))
		{
			return -2147467259;
		}
		int entries = *(int*)((nint)e + 188);
		if (entries == 0)
		{
			return -2147467259;
		}
		if (*(int*)((nint)e + 192) == 0)
		{
			return 0;
		}
		uint format;
		// When flag 131072 is set in the word at offset 81, one shared format word at offset 165
		// serves all entries; otherwise each 24-byte entry keeps its own at offset 4.
		if ((*(int*)((nint)e + 81) & 131072) != 0)
		{
			format = *(uint*)((nint)e + 165);
		}
		else
		{
			format = *(uint*)((nint)entries + (int)(index * 24u) + 4);
		}
		// Only kinds 1 and 3 have seek tables. Kind 1 sets tag 358; kind 3 sets 353, or 354 when
		// the top bit is set; other kinds return 0 with the tag left 0.
		uint kind = format & 3u;
		if (kind == 1u)
		{
			*(int*)tag = 358;
		}
		else if (kind == 3u)
		{
			int wmaTag;
			if ((format & 2147483648u) == 0u)
			{
				wmaTag = 353;
			}
			else
			{
				wmaTag = 354;
			}
			*(int*)tag = wmaTag;
		}
		else
		{
			return 0;
		}
		byte* seekData = (byte*)(*(int*)((nint)e + 192));
		WaveBankFormat.BANKDATA* bankData = (WaveBankFormat.BANKDATA*)((nint)e + 81);
		if (seekData != null)
		{
			uint count = *(uint*)((nint)bankData + 4);
			if (index < count)
			{
				// Repeats GetSeekTableEntry's checks, with the table size at offset 61 of the
				// state; on success dataCount gets the table's first word and pData the address
				// just after it.
				uint tableSize = *(uint*)((nint)e + 61);
				uint slot = index * 4u;
				if (slot <= tableSize)
				{
					uint offset = *(uint*)((nint)seekData + (int)slot);
					if (offset != uint.MaxValue)
					{
						offset = count * 4u + offset;
						if (offset <= tableSize)
						{
							uint* table = (uint*)((nint)seekData + (int)offset);
							if (table != null)
							{
								*(int*)dataCount = *(int*)table;
								*(int*)pData = (int)((nint)table + 4);
								return 0;
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Allocates the 200-byte state and stores its address, or null when allocation failed, in e's
	/// first word. If InitImpl throws, done is still false, so the finally frees the block before
	/// the exception leaves.
	/// </summary>
	internal static WaveBankReader* CreateWaveBankReader(WaveBankReader* e)
	{
		WaveBankReader.Impl* ptr = (WaveBankReader.Impl*)@new(200u);
		bool done = false;
		WaveBankReader.Impl* result;
		try
		{
			if (ptr != null)
			{
				result = InitImpl(ptr);
				done = true;
			}
			else
			{
				result = null;
				done = true;
			}
		}
		finally
		{
			if (!done)
			{
				delete(ptr, 200u);
			}
		}
		*(int*)e = (int)result;
		return e;
	}

	/// <summary>
	/// Frees the state through DestroyImpl, which skips a null pointer.
	/// </summary>
	internal static void DisposeWaveBankReader(WaveBankReader* e)
	{
		DestroyImpl((std.UniqueImpl*)e);
	}

	/// <summary>
	/// This wrapper and those below read the state address from e's first word and forward to it;
	/// they need the non-null state stored by CreateWaveBankReader.
	/// </summary>
	internal static int OpenWaveBank(WaveBankReader* e, char* szFileName)
	{
		return OpenImpl((WaveBankReader.Impl*)(*(int*)e), szFileName);
	}

	/// <summary>
	/// The bank name is stored inline at offset 89 of the state, so the returned pointer is valid
	/// only while the reader's state exists.
	/// </summary>
	internal static sbyte* GetBankName(WaveBankReader* e)
	{
		return (sbyte*)((nint)(*(int*)e) + 89);
	}

	internal static int GetWaveFormat(WaveBankReader* e, uint index, tWAVEFORMATEX* pFormat, uint maxsize)
	{
		return GetImplWaveFormat((WaveBankReader.Impl*)(*(int*)e), index, pFormat, maxsize);
	}

	internal static int GetWaveData(WaveBankReader* e, uint index, byte** pData, uint* dataSize)
	{
		return GetImplWaveData((WaveBankReader.Impl*)(*(int*)e), index, pData, dataSize);
	}

	internal static int GetSeekTable(WaveBankReader* e, uint index, uint** pData, uint* dataCount, uint* tag)
	{
		return GetImplSeekTable((WaveBankReader.Impl*)(*(int*)e), index, pData, dataCount, tag);
	}

	internal static int GetWaveMetadata(WaveBankReader* e, uint index, WaveBankReader.Metadata* metadata)
	{
		return GetImplMetadata((WaveBankReader.Impl*)(*(int*)e), index, metadata);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasString(std.UniqueChars* e)
	{
		return *(int*)(e) != 0;
	}

	internal static sbyte* GetStringPointer(std.UniqueChars* e)
	{
		return (sbyte*)(*(int*)(e));
	}

	internal static void FreeString(std.UniqueChars* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			DeleteArray((void*)tmp);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasBuffer(std.UniqueBytes* e)
	{
		return *(int*)(e) != 0;
	}

	/// <summary>
	/// Clears the holder before deleting, so the holder never refers to freed memory.
	/// </summary>
	internal static void ResetBuffer(std.UniqueBytes* e, void* A_0)
	{
		byte* tmp = (byte*)(*(int*)(e));
		*(int*)(e) = 0;
		if (tmp != null)
		{
			DeleteArray((void*)tmp);
		}
	}

	/// <summary>
	/// Map nodes are 44 bytes: left link at 0, parent at 4, right at 8, a color byte at 12, a
	/// nil-flag byte at 13, and the key-value pair from offset 16, whose first member is the key
	/// string.
	/// </summary>
	internal static std.MapValue* GetMapValue(std.MapEntryIterator* e)
	{
		return (std.MapValue*)(*(int*)(e) + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MapIteratorNotEqual(std.MapIterator* e, std.MapIterator* _Right)
	{
		return *(int*)e != *(int*)_Right;
	}

	/// <summary>
	/// Empty when the count word at offset 4 is zero; the head node exists even then.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsMapEmpty(std.NameTree* e)
	{
		return *(int*)((nint)e + 4) == 0;
	}

	/// <summary>
	/// Fills h through GetMapBegin, so end and begin both copy the head word.
	/// </summary>
	internal static std.MapIterator* GetMapEnd(std.NameTree* e, std.MapIterator* h)
	{
		GetMapBegin(e, h);
		return h;
	}

	/// <summary>
	/// Zeroes head and count, then creates the head node; InitMapWithCompare and InitMapStorage
	/// follow the same order and do not keep their comparator argument.
	/// </summary>
	internal static std.NameMap* InitMap(std.NameMap* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateMapHead((std.MapStorage*)e);
		return e;
	}

	/// <summary>
	/// Stores the new handle first and then closes the old one; a null old handle is not closed.
	/// </summary>
	internal static void ResetHandle(std.ScopedHandle* e, void* _Ptr)
	{
		void* tmp = (void*)(*(int*)(e));
		*(int*)(e) = (int)_Ptr;
		if (tmp != null)
		{
			CloseHandle(tmp);
		}
	}

	/// <summary>
	/// Hands the handle to the caller and clears the holder, so the holder will not close it.
	/// </summary>
	internal static void* ReleaseHandle(std.ScopedHandle* e)
	{
		int tmp = *(int*)(e);
		*(int*)(e) = 0;
		return (void*)(tmp);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasHandle(std.ScopedHandle* e)
	{
		return *(int*)(e) != 0;
	}

	internal static void* GetHandle(std.ScopedHandle* e)
	{
		return (void*)(*(int*)(e));
	}

	/// <summary>
	/// Closes the held handle when nonzero but leaves the word as it was.
	/// </summary>
	internal static void CloseOwnedHandle(std.ScopedHandle* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			CloseHandle((void*)tmp);
		}
	}

	internal static std.ScopedHandle* InitHandle(std.ScopedHandle* e, void* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static WaveBankReader.Impl* GetImpl(std.UniqueImpl* e)
	{
		return (WaveBankReader.Impl*)(*(int*)(e));
	}

	/// <summary>
	/// Runs FreeImpl and then deletes the 200-byte block; a zero word is skipped.
	/// </summary>
	internal static void DestroyImpl(std.UniqueImpl* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			WaveBankReader.Impl* ptr = (WaveBankReader.Impl*)tmp;
			FreeImpl(ptr);
			delete(ptr, 200u);
		}
	}

	internal static std.UniqueImpl* InitImplPointer(std.UniqueImpl* e, WaveBankReader.Impl* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static WaveBankReader.Impl* ForwardImpl(WaveBankReader.Impl* _Val)
	{
		return _Val;
	}

	internal static std.MapValue* ForwardMapValue(std.MapValue* _Val)
	{
		return _Val;
	}

	internal static std.MapNode* GetMapNode(std.MapNodeIterator* e)
	{
		return (std.MapNode*)(*(int*)(e));
	}

	internal static sbyte** GetStringPointerRef(std.UniqueCharsPointer* e)
	{
		return (sbyte**)(e);
	}

	internal static void FreeStringD(std.UniqueChars* e)
	{
		int tmp = *(int*)(e);
		if (tmp != 0)
		{
			DeleteArray((void*)tmp);
		}
	}

	internal static void** GetHandleRef(std.ScopedHandlePointer* e)
	{
		return (void**)(e);
	}

	internal static void** GetHandleRefConst(std.ScopedHandlePointer* e)
	{
		return (void**)(e);
	}

	internal static WaveBankFormat.handle_closer* GetHandleCloser(std.ScopedHandlePointer* e)
	{
		return (WaveBankFormat.handle_closer*)(e);
	}

	internal static std.MapValue* GetMapValueD(std.MapEntryIterator* e)
	{
		return (std.MapValue*)(*(int*)(e) + 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool MapIteratorEqual(std.MapIterator* e, std.MapIterator* _Right)
	{
		return *(int*)e == *(int*)_Right;
	}

	internal static uint* GetMapSizeRef(std.MapStorage* e)
	{
		return (uint*)((nint)e + 4);
	}

	internal static std.MapNode** GetMapHeadRef(std.MapStorage* e)
	{
		return (std.MapNode**)(e);
	}

	internal static std.MapKeyCompare* GetMapCompare(std.MapStorage* e)
	{
		return (std.MapKeyCompare*)(e);
	}

	/// <summary>
	/// Frees one 44-byte node, the head.
	/// </summary>
	internal static void FreeMapHead(std.MapStorage* e)
	{
		FreeAligned((void*)(*(int*)(e)), 1u, 44u);
	}

	internal static std.StringBlock* GetMapKey(std.NameTree* e, std.MapNode* _Pnode)
	{
		return (std.StringBlock*)((nint)_Pnode + 16);
	}

	/// <summary>
	/// The root is reached through the head node's word at offset 4, the rightmost node through
	/// offset 8, and the leftmost through offset 0.
	/// </summary>
	internal static std.MapNode** GetMapRoot(std.NameTree* e)
	{
		return (std.MapNode**)((*(int*)(e)) + 4);
	}

	internal static std.MapNode** GetMapRightmost(std.NameTree* e)
	{
		return (std.MapNode**)((*(int*)(e)) + 8);
	}

	internal static std.MapNode** GetMapLeftmost(std.NameTree* e)
	{
		return (std.MapNode**)(*(int*)(e));
	}

	/// <summary>
	/// Stores the node that FindMapLowerBoundNode finds for _Keyval in h and returns h.
	/// </summary>
	internal static std.MapEntryIterator* FindMapLowerBound(std.NameTree* e, std.MapEntryIterator* h, std.StringBlock* _Keyval)
	{
		*(int*)(h) = (int)FindMapLowerBoundNode(e, _Keyval);
		return h;
	}

	internal static uint GetMapCount(std.NameTree* e)
	{
		return (uint)(*(int*)((nint)e + 4));
	}

	internal static std.MapIterator* GetMapBegin(std.NameTree* e, std.MapIterator* h)
	{
		*(int*)(h) = *(int*)e;
		return h;
	}

	internal static std.MapEntryIterator* GetMapBegin(std.NameTree* e, std.MapEntryIterator* h)
	{
		*(int*)(h) = *(int*)e;
		return h;
	}

	internal static std.NameTree* InitMapWithCompare(std.NameTree* e, std.MapKeyCompare* _Parg)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateMapHead((std.MapStorage*)e);
		return e;
	}

	/// <summary>
	/// Orders keys by CompareStrings: true only when _Left sorts strictly before _Right.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CompareKeys(std.MapKeyCompare* e, std.StringBlock* _Left, std.StringBlock* _Right)
	{
		return CompareStrings(_Left, _Right) < 0;
	}

	/// <summary>
	/// Compares the common prefix bytewise as unsigned values and returns at the first difference;
	/// if the prefix matches, the shorter input is smaller. Example: "ab" against "abc" gives -1,
	/// while "b" against "abc" gives 1 from the first byte.
	/// </summary>
	internal static int CompareBytes(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
	{
		uint tmp;
		if (_Left_size >= _Right_size)
		{
			tmp = _Right_size;
		}
		else
		{
			tmp = _Left_size;
		}
		uint num = tmp;
		if (num != 0u)
		{
			int num3 = 0;
			uint remaining = num;
			byte* left = (byte*)_Left;
			byte* right = (byte*)_Right;
			while (true)
			{
				if (*left < *right)
				{
					num3 = -1;
					break;
				}
				if (*left > *right)
				{
					num3 = 1;
					break;
				}
				if (remaining == 1u)
				{
					break;
				}
				remaining--;
				left++;
				right++;
			}
			if (num3 != 0)
			{
				return num3;
			}
		}
		if (_Left_size < _Right_size)
		{
			return -1;
		}
		int result;
		if (_Left_size > _Right_size)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	internal static std.ImplDeleter* GetImplDeleter(std.UniqueImplPointer* e)
	{
		return (std.ImplDeleter*)(e);
	}

	internal static WaveBankReader.Impl* GetImplD(std.UniqueImpl* e)
	{
		return (WaveBankReader.Impl*)(*(int*)(e));
	}

	internal static WaveBankReader.Impl* GetImplE(std.UniqueImpl* e)
	{
		return (WaveBankReader.Impl*)(*(int*)(e));
	}

	/// <summary>
	/// Null is skipped; otherwise the state is torn down and its 200-byte block deleted.
	/// </summary>
	internal static void DeleteImpl(std.ImplDeleter* e, WaveBankReader.Impl* _Ptr)
	{
		if (_Ptr != null)
		{
			FreeImpl(_Ptr);
			delete(_Ptr, 200u);
		}
	}

	/// <summary>
	/// Always runs FreeImpl; the 200-byte block is deleted only when bit 0 of A_0 is set, and e is
	/// returned either way.
	/// </summary>
	internal static void* DestroyImplScalar(WaveBankReader.Impl* e, uint A_0)
	{
		FreeImpl(e);
		if ((A_0 & 1u) != 0)
		{
			delete(e, 200u);
		}
		return e;
	}

	internal static sbyte** GetStringPointerRefD(std.UniqueCharsPair* e)
	{
		return (sbyte**)(e);
	}

	internal static std.CharsDeleter* GetStringDeleter(std.UniqueCharsPointer* e)
	{
		return (std.CharsDeleter*)(e);
	}

	internal static void** GetHandleRefD(std.ScopedHandlePair* e)
	{
		return (void**)(e);
	}

	internal static void** GetHandleRefE(std.ScopedHandlePair* e)
	{
		return (void**)(e);
	}

	internal static WaveBankFormat.handle_closer* GetHandleCloserD(std.ScopedHandlePair* e)
	{
		return (WaveBankFormat.handle_closer*)(e);
	}

	internal static std.MapKeyCompare* GetMapCompareD(std.MapPair* e)
	{
		return (std.MapKeyCompare*)(e);
	}

	internal static std.MapEntryIterator* InitMapIterator(std.MapEntryIterator* e, std.MapNode* _Pnode, std.MapListHead* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	internal static std.MapValue* GetMapIteratorValue(std.MapIterator* e)
	{
		return (std.MapValue*)(*(int*)(e) + 16);
	}

	internal static std.MapIterator* InitMapIteratorD(std.MapIterator* e, std.MapNode* _Pnode, std.MapListHead* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	internal static void DeallocateMapNodes(std.MapNodeAllocator* e, std.MapNode* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 44u);
	}

	internal static uint* GetMapSizeRefD(std.MapStorage* e)
	{
		return (uint*)((nint)e + 4);
	}

	internal static std.MapNode** GetMapHeadRefD(std.MapStorage* e)
	{
		return (std.MapNode**)(e);
	}

	internal static std.MapListHead* GetMapListHead(std.MapStorage* e)
	{
		return (std.MapListHead*)(e);
	}

	internal static std.MapListHead* GetMapListHeadD(std.MapStorage* e)
	{
		return (std.MapListHead*)(e);
	}

	internal static std.MapNodeAllocator* GetMapNodeAllocator(std.MapStorage* e)
	{
		return (std.MapNodeAllocator*)(e);
	}

	internal static void FreeMapNode(std.MapStorage* e, std.MapNode* _Pnode)
	{
		FreeAligned(_Pnode, 1u, 44u);
	}

	internal static std.MapStorage* InitMapStorage(std.MapStorage* e, std.MapKeyCompare* _Parg)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		*(int*)(e) = (int)CreateMapHead(e);
		return e;
	}

	internal static std.MapValue* GetMapNodeValue(std.MapNode* _Pnode)
	{
		return (std.MapValue*)((nint)_Pnode + 16);
	}

	internal static std.MapNode** GetMapNodeRight(std.MapNode* _Pnode)
	{
		return (std.MapNode**)((nint)_Pnode + 8);
	}

	internal static std.MapNode** GetMapNodeParent(std.MapNode* _Pnode)
	{
		return (std.MapNode**)((nint)_Pnode + 4);
	}

	internal static std.MapNode** GetMapNodeLeft(std.MapNode* _Pnode)
	{
		return (std.MapNode**)(_Pnode);
	}

	internal static sbyte* GetMapNodeIsNil(std.MapNode* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 13);
	}

	internal static std.StringBlock* GetMapValueKey(std.NameTree* e, std.MapValue* _Val)
	{
		return (std.StringBlock*)(_Val);
	}

	internal static std.ImplDeleter* GetImplDeleterD(std.UniqueImplPair* e)
	{
		return (std.ImplDeleter*)(e);
	}

	internal static WaveBankReader.Impl** GetImplPointerRef(std.UniqueImplPointer* e)
	{
		return (WaveBankReader.Impl**)(e);
	}

	internal static std.MapNodeIterator* InitMapNodeIterator(std.MapNodeIterator* e, std.MapNode* _Pnode, std.MapListHead* _Plist)
	{
		*(int*)(e) = (int)_Pnode;
		return e;
	}

	internal static std.CharsDeleter* GetStringDeleterD(std.UniqueCharsPair* e)
	{
		return (std.CharsDeleter*)(e);
	}

	internal static std.MapStoragePair* GetMapStorage(std.MapPair* e)
	{
		return (std.MapStoragePair*)(e);
	}

	internal static std.MapStoragePair* GetMapStorageD(std.MapPair* e)
	{
		return (std.MapStoragePair*)(e);
	}

	internal static std.MapListHead* GetMapListHeadE(std.MapStoragePair* e)
	{
		return (std.MapListHead*)(e);
	}

	internal static std.MapListHead* GetMapListHeadF(std.MapStoragePair* e)
	{
		return (std.MapListHead*)(e);
	}

	internal static std.MapNodeAllocator* GetMapNodeAllocatorD(std.MapStoragePair* e)
	{
		return (std.MapNodeAllocator*)(e);
	}

	internal static std.MapValue* GetMapNodeValueD(std.MapNode* _Pnode)
	{
		return (std.MapValue*)((nint)_Pnode + 16);
	}

	internal static std.MapNode** GetMapNodeRightD(std.MapNode* _Pnode)
	{
		return (std.MapNode**)((nint)_Pnode + 8);
	}

	internal static std.MapNode** GetMapNodeParentD(std.MapNode* _Pnode)
	{
		return (std.MapNode**)((nint)_Pnode + 4);
	}

	internal static std.MapNode** GetMapNodeLeftD(std.MapNode* _Pnode)
	{
		return (std.MapNode**)(_Pnode);
	}

	internal static sbyte* GetMapNodeIsNilD(std.MapNode* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 13);
	}

	internal static void DeallocateMapNodesD(std.MapAllocator* e, std.MapNode* _Ptr, uint _Count)
	{
		FreeAligned(_Ptr, _Count, 44u);
	}

	/// <summary>
	/// Replaces only the head pointer; the count at offset 4 is not touched.
	/// </summary>
	internal static void InitMapHead(std.MapStorage* e)
	{
		*(int*)(e) = (int)CreateMapHead(e);
	}

	internal static WaveBankReader.Impl** GetImplPointerRefD(std.UniqueImplPair* e)
	{
		return (WaveBankReader.Impl**)(e);
	}

	/// <summary>
	/// Moves the iterator in place through AdvanceMapNodeIterator and returns the same iterator.
	/// </summary>
	internal static std.MapIterator* AdvanceMapIterator(std.MapIterator* e)
	{
		AdvanceMapNodeIterator((std.MapNodeIterator*)e);
		return e;
	}

	internal static sbyte* GetMapNodeColor(std.MapNode* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 12);
	}

	internal static sbyte* GetMapNodeColorD(std.MapNode* _Pnode)
	{
		return (sbyte*)((nint)_Pnode + 12);
	}

	/// <summary>
	/// Nodes are 44 bytes, so 94 or more at once (4136 bytes) take the aligned path while 93 (4092
	/// bytes) do not.
	/// </summary>
	internal static std.MapNode* AllocateMapNodes(std.MapNodeAllocator* e, uint _Count)
	{
		return (std.MapNode*)AllocateAligned(_Count, 44u, true);
	}

	internal static std.MapNode* AllocateMapNodesD(std.MapAllocator* e, uint _Count)
	{
		return (std.MapNode*)AllocateAligned(_Count, 44u, true);
	}

	internal static std.UniqueChars* InitStringPointer(std.UniqueChars* e, sbyte* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	/// <summary>
	/// Passes 64 as the destination size to strncpy_s and returns its result, zero on success.
	/// </summary>
	internal static int CopyName(ClosableHandleBuffer* _Destination, sbyte* _Source, uint _Count)
	{
		return strncpy_s((sbyte*)(_Destination), 64u, _Source, _Count);
	}

	/// <summary>
	/// Stores the new pointer before deleting the old one, so the holder is never left pointing at
	/// freed memory.
	/// </summary>
	internal static void ResetBufferPointer(std.UniqueBytes* e, byte* _Ptr)
	{
		byte* tmp = (byte*)(*(int*)(e));
		*(int*)(e) = (int)_Ptr;
		if (tmp != null)
		{
			DeleteArray((void*)tmp);
		}
	}

	internal static std.StringBlock* ForwardStringD(std.StringBlock* _Arg)
	{
		return _Arg;
	}

	internal static std.ConstMapIterator* FindMapEntry(std.NameMap* e, std.ConstMapIterator* h, std.StringBlock* _Keyval)
	{
		FindMapNode(e, h, _Keyval);
		return h;
	}

	internal static std.ScopedHandlePointer* InitHandleRef(std.ScopedHandlePointer* e, void* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static std.UniqueImplPointer* InitImplRef(std.UniqueImplPointer* e, WaveBankReader.Impl* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static WaveBankReader.Impl* ForwardImplD(WaveBankReader.Impl* _Val)
	{
		return _Val;
	}

	internal static std.MapValue* ForwardMapValueD(std.MapValue* _Val)
	{
		return _Val;
	}

	internal static void DeleteString(std.CharsDeleter* e, sbyte* _Ptr)
	{
		DeleteArray(_Ptr);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool StringLess(std.StringBlock* _Left, std.StringBlock* _Right)
	{
		return CompareStrings(_Left, _Right) < 0;
	}

	internal static std.MapNode** ForwardMapNodePointer(std.MapNode** _Val)
	{
		return _Val;
	}

	internal static void DestroyMapNodePointer(std.MapNodeAllocator* e, std.MapNode** _Ptr)
	{
	}

	/// <summary>
	/// Copies *h into a local only; the comparator is not stored, and both words are zeroed without
	/// creating a head node.
	/// </summary>
	internal static std.MapPair* InitMapPair(std.MapPair* e, std._One_then_variadic_args_t __unnamed000, std.MapKeyCompare* _Val1, std._Zero_then_variadic_args_t* h)
	{
		std._Zero_then_variadic_args_t tmp = *h;
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static std.StringBlock* GetMapValueKeyD(std.MapValue* _Val)
	{
		return (std.StringBlock*)(_Val);
	}

	internal static void SwapChars(sbyte* _Left, sbyte* _Right)
	{
		sbyte tmp = *_Left;
		*_Left = *_Right;
		*_Right = tmp;
	}

	internal static void ConstructMapNodePointer(std.MapNodeAllocator* e, std.MapNode** _Ptr, std.MapNode** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	internal static byte** GetBufferPointerRefE(std.UniqueBytesPointer* e)
	{
		return (byte**)(e);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool CompareMapKeys(std.NameTree* e, std.StringBlock* _Left, std.StringBlock* _Right)
	{
		return CompareStrings(_Left, _Right) < 0;
	}

	internal static byte** GetBufferPointerRefF(std.UniqueBytesPair* e)
	{
		return (byte**)(e);
	}

	internal static std.MapKeyCompare* GetMapCompareE(std.MapStorage* e)
	{
		return (std.MapKeyCompare*)(e);
	}

	internal static std.MapKeyCompare* GetMapCompareF(std.MapPair* e)
	{
		return (std.MapKeyCompare*)(e);
	}

	internal static std.UniqueCharsPointer* InitStringDeleterPointer(std.UniqueCharsPointer* e, sbyte* _Ptr)
	{
		*(int*)(e) = (int)_Ptr;
		return e;
	}

	internal static std.ScopedHandlePair* InitHandlePair(std.ScopedHandlePair* e, std._Zero_then_variadic_args_t __unnamed000, void** h)
	{
		*(int*)(e) = *(int*)(h);
		return e;
	}

	internal static std.UniqueImplPair* InitImplPair(std.UniqueImplPair* e, std._Zero_then_variadic_args_t __unnamed000, WaveBankReader.Impl** h)
	{
		*(int*)(e) = *(int*)(h);
		return e;
	}

	internal static void DestroyMapNodePointerD(std.MapAllocator* _Al, std.MapNode** _Ptr)
	{
	}

	internal static std.MapKeyCompare* ForwardMapCompare(std.MapKeyCompare* _Arg)
	{
		return _Arg;
	}

	internal static std._Zero_then_variadic_args_t* ForwardZeroArgs(std._Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal static std.MapStoragePair* InitMapStoragePair(std.MapStoragePair* e, std._Zero_then_variadic_args_t A_0)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static sbyte* ForwardCharsE(sbyte* _Arg)
	{
		return _Arg;
	}

	internal static std.MapNode** ForwardMapNodePointerD(std.MapNode** _Arg)
	{
		return _Arg;
	}

	internal static void ConstructMapNodePointerD(std.MapAllocator* _Al, std.MapNode** _Ptr, std.MapNode** e)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)e;
		}
	}

	internal static std.MapListHead* InitMapListHead(std.MapListHead* e)
	{
		*(int*)(e) = 0;
		*(int*)((nint)e + 4) = 0;
		return e;
	}

	internal static std.MapNodeAllocator* GetMapNodeAllocatorE(std.MapNodeAllocator* e)
	{
		return e;
	}

	internal static std.MapAllocator* GetMapNodeAllocatorF(std.MapAllocator* e)
	{
		return e;
	}

	internal static std.UniqueCharsPair* InitStringPair(std.UniqueCharsPair* e, std._Zero_then_variadic_args_t __unnamed000, sbyte** h)
	{
		*(int*)(e) = *(int*)(h);
		return e;
	}

	/// <summary>
	/// The tuple holds the key's address, not a copy, so the key string must stay alive while the
	/// tuple is used.
	/// </summary>
	internal static std.KeyTuple* InitKeyTuple(std.KeyTuple* e, std.StringBlock* h)
	{
		*(int*)(e) = (int)h;
		return e;
	}

	internal static std.NativeValue* InitNativeValueD(std.NativeValue* e)
	{
		return e;
	}

	/// <summary>
	/// Builds the node first and then links it at the hint _Where; InsertMapNode receives the
	/// node's value part, 16 bytes in, and the node itself.
	/// </summary>
	internal static std.MapEntryIterator* EmplaceMapHint(std.NameTree* e, std.MapEntryIterator* h, std.MapIterator _Where, std.piecewise_construct_t* t, std.KeyTuple* x, std.NativeValue* @as)
	{
		std.MapNode* ptr = CreateMapNode((std.MapStorage*)e, t, x, @as);
		InsertMapNode(e, h, _Where, (std.MapValue*)((nint)ptr + 16), ptr);
		return h;
	}

	internal static void** ForwardHandlePointer(void** _Arg)
	{
		return _Arg;
	}

	internal static WaveBankReader.Impl** ForwardImplPointer(WaveBankReader.Impl** _Arg)
	{
		return _Arg;
	}

	internal static void DestroyMapNodePointerE(std.MapAllocator* e, std.MapNode** _Ptr)
	{
	}

	internal static void ConstructMapNodePointerE(std.MapAllocator* e, std.MapNode** _Ptr, std.MapNode** h)
	{
		if (_Ptr != null)
		{
			*(int*)_Ptr = *(int*)h;
		}
	}

	internal static std.KeyTuple* InitKeyTupleD(std.KeyTuple* e, std.StringBlock* _This_arg)
	{
		*(int*)(e) = (int)_This_arg;
		return e;
	}

	internal static std.piecewise_construct_t* ForwardPiecewise(std.piecewise_construct_t* _Arg)
	{
		return _Arg;
	}

	internal static std.KeyTuple* ForwardKeyTuple(std.KeyTuple* _Arg)
	{
		return _Arg;
	}

	internal static std.NativeValue* ForwardNativeValue(std.NativeValue* _Arg)
	{
		return _Arg;
	}

	internal static std.MapEntryIterator* ForwardMapIterator(std.MapEntryIterator* _Arg)
	{
		return _Arg;
	}

	internal static bool* ForwardBool(bool* _Arg)
	{
		return _Arg;
	}

	internal static std.MapEntryIterator* ForwardMapIteratorD(std.MapEntryIterator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Moves the iterator in place through RetreatMapNodeIterator and returns it; RetreatMapEntry
	/// below does the same.
	/// </summary>
	internal static std.MapIterator* RetreatMapIterator(std.MapIterator* e)
	{
		RetreatMapNodeIterator((std.MapNodeIterator*)e);
		return e;
	}

	internal static std.MapIterator* InitMapIteratorD(std.MapIterator* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	internal static void FreeMapNodeD(std.MapStorage* e, std.MapNode* _Pnode)
	{
		FreeAligned(_Pnode, 1u, 44u);
	}

	internal static std.MapNodeIterator* InitMapNodeIterator(std.MapNodeIterator* e)
	{
		*(int*)(e) = 0;
		return e;
	}

	internal static std.NativeValue* InitNativeValueExact(std.NativeValue* e, std._Exact_args_t A_0)
	{
		return e;
	}

	/// <summary>
	/// Like InitKeyTuple, this keeps only the key's address.
	/// </summary>
	internal static std.KeyReference* InitKeyReference(std.KeyReference* e, std.StringBlock* _Arg)
	{
		*(int*)(e) = (int)_Arg;
		return e;
	}

	/// <summary>
	/// Forwards to ConstructMapPair with the allocator pointer reinterpreted as the other allocator
	/// type.
	/// </summary>
	internal static void ConstructMapValue(std.MapNodeAllocator* e, std.MapValue* _Ptr, std.piecewise_construct_t* h, std.KeyTuple* t, std.NativeValue* x)
	{
		ConstructMapPair((std.MapAllocator*)e, _Ptr, h, t, x);
	}

	internal static std.MapValue* ForwardMapValueE(std.MapValue* _Arg)
	{
		return _Arg;
	}

	internal static std.MapEntryIterator* RetreatMapEntry(std.MapEntryIterator* e)
	{
		RetreatMapNodeIterator((std.MapNodeIterator*)e);
		return e;
	}

	/// <summary>
	/// A fixed bound; the three node max-size helpers below return the same value.
	/// </summary>
	internal static uint GetMapMaxSize(std.NameTree* e)
	{
		return 97612893u;
	}

	internal static uint GetMapNodeMaxSize(std.MapNodeAllocator* e, std._Nil A_0)
	{
		return 97612893u;
	}

	internal static std.MapNodeAllocator* GetMapNodeAllocatorG(std.MapStorage* e)
	{
		return (std.MapNodeAllocator*)(e);
	}

	internal static std.MapNodeAllocator* GetMapNodeAllocatorH(std.MapStoragePair* e)
	{
		return (std.MapNodeAllocator*)(e);
	}

	internal static uint GetMapNodeMaxSizeD(std.MapAllocator* _Al)
	{
		return 97612893u;
	}

	internal static uint GetMapNodeMaxSizeE(std.MapAllocator* e)
	{
		return 97612893u;
	}

	internal static void ConstructMapValueD(std.MapAllocator* _Al, std.MapValue* _Ptr, std.piecewise_construct_t* e, std.KeyTuple* h, std.NativeValue* t)
	{
		ConstructMapPair(_Al, _Ptr, e, h, t);
	}

	/// <summary>
	/// Returns _Node; the value pointer is ignored.
	/// </summary>
	internal static std.MapNode* ReturnMapNode(std.NameTree* e, std.MapNode* _Node, std.MapValue* __unnamed001)
	{
		return _Node;
	}

	internal static std.KeyTuple* ForwardKeyTupleD(std.KeyTuple* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads back the key address stored by InitKeyTuple.
	/// </summary>
	internal static std.StringBlock* GetTupleKey(std.KeyTuple* _Tuple)
	{
		return (std.StringBlock*)(*(int*)(_Tuple));
	}

	internal static std.StringBlock* ForwardStringE(std.StringBlock* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Skips null, so the closer may run on an empty holder.
	/// </summary>
	internal static void CloseHandleD(WavFileFormat.handle_closer* e, void* h)
	{
		if (h != null)
		{
			CloseHandle(h);
		}
	}

	/// <summary>
	/// Walks the chunks from data: each chunk's 8-byte header (tag, size) is followed by size bytes,
	/// and the next chunk starts after them. The loop stops once fewer than 9 bytes remain, and it
	/// returns null when nothing matches or data is null.
	/// </summary>
	internal static WavFileFormat.RIFFChunk* FindRiffChunk(byte* data, uint sizeBytes, uint tag)
	{
		if (data == null)
		{
			return null;
		}
		byte* ptr = data;
		// end is one past the last byte; a header is read only while more than 8 bytes remain past
		// ptr.
		byte* end = (byte*)((nint)data + (int)sizeBytes);
		while ((nuint)(nint)end > (nuint)((nint)ptr + 8))
		{
			if (*(int*)ptr == (int)tag)
			{
				return (WavFileFormat.RIFFChunk*)ptr;
			}
			// Example: a chunk at offset 0 with size 10 puts the next header at 18.
			ptr = (byte*)((nint)ptr + 8 + (nint)(*(uint*)((nint)ptr + 4)));
		}
		return null;
	}

	/// <summary>
	/// Returns the loop start and length for wave data, or success with both zero when no loop is
	/// present. Null arguments and inputs under 12 bytes fail first; the outputs are cleared before
	/// any search, so each later early return leaves them zero. The chunk walks repeat
	/// FindRiffChunk's loop inline, each inner walk bounded by the outer chunk's declared size, and
	/// each found payload is checked against the real end of the buffer.
	/// </summary>
	internal static int FindWaveLoop(byte* wavData, uint wavDataSize, uint* pLoopStart, uint* pLoopLength)
	{
		if (wavData == null || pLoopStart == null || pLoopLength == null)
		{
			return -2147467261;
		}
		if (wavDataSize < 12u)
		{
			return -2147467259;
		}
		*(int*)pLoopStart = 0;
		*(int*)pLoopLength = 0;
		byte* wavEnd = (byte*)((nint)wavData + (int)wavDataSize);
		byte* riff = wavData;
		bool riffFound = false;
		while ((nuint)(nint)wavEnd > (nuint)((nint)riff + 8))
		{
			if (*(int*)riff == 1179011410)
			{
				riffFound = true;
				break;
			}
			riff = (byte*)((nint)riff + 8 + (nint)(*(uint*)((nint)riff + 4)));
		}
		if (!riffFound)
		{
			return -2147467259;
		}
		// The outer chunk must declare at least 4 bytes, enough for the form word read next.
		uint riffSize = *(uint*)((nint)riff + 4);
		if (riffSize < 4u)
		{
			return -2147467259;
		}
		uint form = *(uint*)((nint)riff + 8);
		// Of the two accepted form constants, this one ends at once with success and no loop; any
		// form other than the second fails.
		if (form == 1095587672u)
		{
			return 0;
		}
		if (form != 1163280727u)
		{
			return -2147467259;
		}
		byte* chunk = (byte*)((nint)riff + 12);
		// The body must leave room for one 8-byte header inside the buffer, or a failure code is
		// returned.
		if ((nuint)((nint)chunk + 8) > (nuint)(nint)wavEnd)
		{
			return -2147024858;
		}
		if (chunk == null)
		{
			return 0;
		}
		byte* searchEnd = (byte*)((nint)chunk + (int)riffSize);
		byte* wsmp = chunk;
		bool wsmpFound = false;
		while ((nuint)(nint)searchEnd > (nuint)((nint)wsmp + 8))
		{
			if (*(int*)wsmp == 1886221175)
			{
				wsmpFound = true;
				break;
			}
			wsmp = (byte*)((nint)wsmp + 8 + (nint)(*(uint*)((nint)wsmp + 4)));
		}
		if (wsmpFound)
		{
			// chunk now points at the payload of the first sub-chunk; the second search further
			// down starts from here if no loop is taken.
			chunk = (byte*)((nint)wsmp + 8);
			uint wsmpSize = *(uint*)((nint)wsmp + 4);
			if ((nuint)((nint)chunk + (int)wsmpSize) > (nuint)(nint)wavEnd)
			{
				return -2147024858;
			}
			// This sub-chunk's payload gives its header size in the first word and a loop count at
			// offset 16; its 16-byte records start at that header size, and the first of type 0 or
			// 1 supplies start at offset 8 and length at offset 12 directly. Example: header 20
			// with 1 loop needs 36 bytes.
			if (wsmpSize >= 20u)
			{
				uint loopCount = *(uint*)((nint)chunk + 16);
				uint cbSize = *(uint*)chunk;
				if (wsmpSize >= loopCount * 16u + cbSize)
				{
					byte* loops = (byte*)((nint)chunk + (int)cbSize);
					for (uint i = 0u; i < loopCount; i++)
					{
						byte* loop = (byte*)((nint)loops + (int)(i * 16u));
						uint loopType = *(uint*)((nint)loop + 4);
						if (loopType == 0u || loopType == 1u)
						{
							*(int*)pLoopStart = *(int*)((nint)loop + 8);
							*(int*)pLoopLength = *(int*)((nint)loop + 12);
							return 0;
						}
					}
				}
			}
		}
		// Reached when the first sub-chunk is absent or yields no loop; the search begins at
		// chunk, which is the body's start or the first sub-chunk's payload.
		if (chunk != null)
		{
			byte* smplEnd = (byte*)((nint)chunk + (int)riffSize);
			byte* smpl = chunk;
			bool smplFound = false;
			while ((nuint)(nint)smplEnd > (nuint)((nint)smpl + 8))
			{
				if (*(int*)smpl == 1819307379)
				{
					smplFound = true;
					break;
				}
				smpl = (byte*)((nint)smpl + 8 + (nint)(*(uint*)((nint)smpl + 4)));
			}
			if (smplFound)
			{
				chunk = (byte*)((nint)smpl + 8);
				uint smplSize = *(uint*)((nint)smpl + 4);
				if ((nuint)((nint)chunk + (int)smplSize) > (nuint)(nint)wavEnd)
				{
					return -2147024858;
				}
				// Records here are 24 bytes after a 36-byte header, with the count at offset 28;
				// example: 2 loops need 84 bytes. A record running from 100 to 199 gives start 100
				// and length 100.
				if (smplSize >= 36u)
				{
					uint loopCount = *(uint*)((nint)chunk + 28);
					if (smplSize >= loopCount * 24u + 36u)
					{
						byte* loops = (byte*)((nint)chunk + 36);
						for (uint i = 0u; i < loopCount; i++)
						{
							byte* loop = (byte*)((nint)loops + (int)(i * 24u));
							// Only loop type 0 is taken, and the first match wins. The record holds the
							// first and the last sample of the loop, both inside it.
							if (*(int*)((nint)loop + 4) == 0)
							{
								*(int*)pLoopStart = *(int*)((nint)loop + 8);
								*(int*)pLoopLength = *(int*)((nint)loop + 12) - *(int*)((nint)loop + 8) + 1;
								return 0;
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the first chunk with the given tag inside the RIFF body as an array of 32-bit words,
	/// or success with null and 0 when none is found. Null arguments and inputs under 12 bytes fail
	/// first, and the outputs are cleared before searching.
	/// </summary>
	internal static int FindWaveData(byte* wavData, uint wavDataSize, uint tag, uint** pData, uint* dataCount)
	{
		if (wavData == null || pData == null || dataCount == null)
		{
			return -2147467261;
		}
		if (wavDataSize < 12u)
		{
			return -2147467259;
		}
		*(int*)pData = 0;
		*(int*)dataCount = 0;
		byte* wavEnd = (byte*)((nint)wavData + (int)wavDataSize);
		byte* riff = wavData;
		bool riffFound = false;
		while ((nuint)(nint)wavEnd > (nuint)((nint)riff + 8))
		{
			if (*(int*)riff == 1179011410)
			{
				riffFound = true;
				break;
			}
			riff = (byte*)((nint)riff + 8 + (nint)(*(uint*)((nint)riff + 4)));
		}
		if (!riffFound)
		{
			return -2147467259;
		}
		uint riffSize = *(uint*)((nint)riff + 4);
		if (riffSize < 4u)
		{
			return -2147467259;
		}
		uint form = *(uint*)((nint)riff + 8);
		// Unlike FindWaveLoop, both form constants are accepted here and searched the same way.
		if (form != 1163280727u && form != 1095587672u)
		{
			return -2147467259;
		}
		byte* chunk = (byte*)((nint)riff + 12);
		if ((nuint)((nint)chunk + 8) > (nuint)(nint)wavEnd)
		{
			return -2147024858;
		}
		if (chunk != null)
		{
			byte* searchEnd = (byte*)((nint)chunk + (int)riffSize);
			byte* found = chunk;
			while ((nuint)(nint)searchEnd > (nuint)((nint)found + 8))
			{
				if (*(int*)found == (int)tag)
				{
					byte* payload = (byte*)((nint)found + 8);
					uint size = *(uint*)((nint)found + 4);
					if ((nuint)((nint)payload + (int)size) > (nuint)(nint)wavEnd)
					{
						return -2147024858;
					}
					// The payload must split into whole 4-byte words; example: 24 bytes give 6
					// words, while 26 bytes fail.
					if ((size & 3u) != 0u)
					{
						return -2147467259;
					}
					*(int*)pData = (int)payload;
					*(int*)dataCount = (int)(size >> 2);
					return 0;
				}
				found = (byte*)((nint)found + 8 + (nint)(*(uint*)((nint)found + 4)));
			}
		}
		return 0;
	}

	internal static WavFileFormat.handle_closer* GetHandleCloserE(std.ScopedHandlePointer* e)
	{
		return (WavFileFormat.handle_closer*)(e);
	}

	internal static WavFileFormat.handle_closer* GetHandleCloserF(std.ScopedHandlePair* e)
	{
		return (WavFileFormat.handle_closer*)(e);
	}

	/// <summary>
	/// Keeps both the original failure and the one raised while cleaning up after it.
	/// </summary>
	internal static void ThrowNestedLoadException(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	/// <summary>
	/// RegisterUnload passes OnAppDomainUnload here.
	/// </summary>
	internal static void RegisterUnloadHandler(EventHandler handler)
	{
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Reads the 16-byte native layout: one 4-byte field, two 2-byte fields and eight single bytes,
	/// in the order the Guid constructor takes them; multi-byte fields are read in the machine's
	/// byte order.
	/// </summary>
	[SecuritySafeCritical]
	internal static Guid ToGuid(_GUID* guid)
	{
		Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		return __scrt_native_dllmain_reason > 1u;
	}

	[SecuritySafeCritical]
	internal static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	/// <summary>
	/// True when a per-process start exists but has not run, or when a native start exists, has not
	/// run, and the native startup state is still uninitialized.
	/// </summary>
	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDefaultDomainStartDue()
	{
		return (HasPerProcessStart() && !IsPerProcessStarted) || (HasNativeStart() && !IsNativeStarted && __scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsShutdownInProgress()
	{
		return IsDefaultDomainExiting;
	}

	/// <summary>
	/// ResetExitCount and the other Reset helpers below each return one static to its starting
	/// value: zero, false or Progress.None.
	/// </summary>
	internal static void ResetExitCount()
	{
		ExitCount = 0;
	}

	internal static void ResetUnloadGuard()
	{
		UnloadGuard = 0;
	}

	internal static void ResetIsInitialized()
	{
		IsInitialized = false;
	}

	internal static void ResetShutdownProgress()
	{
		ShutdownProgress = Progress.None;
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = Progress.None;
	}

	internal static void ResetInitProgress()
	{
		InitProgress = Progress.None;
	}

	internal static void ResetExitProgress()
	{
		ExitProgress = Progress.None;
	}

	/// <summary>
	/// The handle's message is set before StartDefaultDomain, so a failure inside it is reported
	/// with this stage's text.
	/// </summary>
	[SecuritySafeCritical]
	internal static void InitializeDefaultDomain(LanguageSupport* e)
	{
		SetHandleTarget((MessageHandle*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		StartDefaultDomain();
	}

	/// <summary>
	/// The message is set before registration so a failure here reports this stage;
	/// OnAppDomainUnload becomes the unload handler.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void RegisterUnload(LanguageSupport* e)
	{
		SetHandleTarget((MessageHandle*)e, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUnloadHandler(new EventHandler(OnAppDomainUnload));
	}

	/// <summary>
	/// OnAppDomainUnload and UndoStartOnError both run the app exit callbacks through this before
	/// deciding on ExitDefaultDomain.
	/// </summary>
	[SecurityCritical]
	internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Exit callbacks run first. _cexit runs only when IsNativeStartBegun is set, after which the
	/// native startup state is reset. Each flag is cleared so a second pass does nothing.
	/// </summary>
	[SecurityCritical]
	internal static int OnProcessExit(void* cookie)
	{
		_exit_callback();
		IsPerProcessStarted = false;
		if (IsNativeStartBegun)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_uninitialized;
			IsNativeStartBegun = false;
		}
		IsNativeStarted = false;
		return 0;
	}

	/// <summary>
	/// Runs at most once. It is skipped when ExitCount is zero, and the Interlocked.Exchange on
	/// UnloadGuard lets only the first caller through. The shared counter DomainCount is
	/// decremented, and only the caller that brings it to zero runs ExitDefaultDomain.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void OnAppDomainUnload(object A_0, EventArgs A_1)
	{
		if (ExitCount == 0 || Interlocked.Exchange(ref UnloadGuard, 1) != 0)
		{
			return;
		}
		bool flag = Interlocked.Decrement(ref DomainCount) == 0;
		RunAppExitCallback();
		if (flag)
		{
			ExitDefaultDomain();
		}
	}

	/// <summary>
	/// Undoes one increment of DomainCount. An exception raised while doing so is wrapped together
	/// with the original one, rather than replacing it.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void UndoStartOnError(LanguageSupport* e, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref DomainCount) == 0;
			RunAppExitCallback();
			if (flag)
			{
				ExitDefaultDomain();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedLoadException(innerException, nestedException);
		}
		catch
		{
			ThrowNestedLoadException(innerException, null);
		}
	}

	/// <summary>
	/// Allocates the message handle; DestroyLanguageSupport frees it, and SetHandleTarget and
	/// GetHandleMessage may only be used in between.
	/// </summary>
	[SecurityCritical]
	internal static LanguageSupport* CreateLanguageSupport(LanguageSupport* e)
	{
		AllocateHandle((MessageHandle*)e);
		return e;
	}

	[SecurityCritical]
	internal static void DestroyLanguageSupport(LanguageSupport* e)
	{
		FreeHandle((MessageHandle*)e);
	}

	/// <summary>
	/// The message held by the handle is replaced before each stage, so a failure reports the stage
	/// that was running. The increment of DomainCount is done in an empty try's finally, inside a
	/// constrained region, so it cannot be cut off halfway. The flag lets the catch blocks undo it
	/// only if it happened.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void InitializeLanguageSupport(LanguageSupport* e)
	{
		bool done = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleTarget((MessageHandle*)e, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref DomainCount);
				done = true;
			}
			StartModule(e);
		}
		catch (Exception innerException)
		{
			if (done)
			{
				UndoStartOnError(e, innerException);
			}
			ThrowModuleLoadException(GetHandleMessage((MessageHandle*)e), innerException);
		}
		catch
		{
			if (done)
			{
				UndoStartOnError(e, null);
			}
			ThrowModuleLoadException(GetHandleMessage((MessageHandle*)e), null);
		}
	}

	/// <summary>
	/// Rebuilds the GCHandle from the int stored in e's first word and returns its target as a
	/// string; the handle must come from AllocateHandle and not yet be freed.
	/// </summary>
	[SecuritySafeCritical]
	internal static string GetHandleMessage(MessageHandle* e)
	{
		IntPtr ptr = new IntPtr(*(int*)(e));
		GCHandle handle = (GCHandle)ptr;
		return (string)handle.Target;
	}

	/// <summary>
	/// Replaces the handle's target in place; e's word is unchanged, so copies of the word still
	/// refer to the same handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static MessageHandle* SetHandleTarget(MessageHandle* e, string t)
	{
		IntPtr ptr = new IntPtr(*(int*)(e));
		GCHandle handle = (GCHandle)ptr;
		handle.Target = t;
		return e;
	}

	/// <summary>
	/// Frees the handle and zeroes the word so it is not used again.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void FreeHandle(MessageHandle* e)
	{
		IntPtr ptr = new IntPtr(*(int*)(e));
		GCHandle handle = (GCHandle)ptr;
		handle.Free();
		*(int*)(e) = 0;
	}

	/// <summary>
	/// Allocates a normal handle with a null target and stores its value in e's first word;
	/// SetHandleTarget fills the target later.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static MessageHandle* AllocateHandle(MessageHandle* e)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(int*)(e) = (int)intPtr.ToPointer();
		return e;
	}

	/// <summary>
	/// Facet nodes are 8 bytes: next node at offset 0, facet at offset 4.
	/// </summary>
	internal static std._Fac_node* InitFacetNode(std._Fac_node* e, std._Fac_node* _Nextarg, std._Facet_base* _Facptrarg)
	{
		*(int*)(e) = (int)_Nextarg;
		*(int*)((nint)e + 4) = (int)_Facptrarg;
		return e;
	}

	/// <summary>
	/// Pops nodes from the head of FacetList until it is null. Each facet is torn down with
	/// DeleteFacet before its 8-byte node is freed. An empty list is a no-op.
	/// </summary>
	internal static void TidyFacets(std._Fac_tidy_reg_t* e)
	{
		if (FacetList != null)
		{
			do
			{
				std._Fac_node* node = FacetList;
				FacetList = (std._Fac_node*)(*(int*)FacetList);
				DeleteFacet(node);
				delete(node, 8u);
			}
			while (FacetList != null);
		}
	}

	/// <summary>
	/// Always tears down the facet; the 8-byte node is freed only when bit 0 of A_0 is set.
	/// </summary>
	internal static void* DestroyFacetNode(std._Fac_node* e, uint A_0)
	{
		DeleteFacet(e);
		if ((A_0 & 1u) != 0)
		{
			delete(e, 8u);
		}
		return e;
	}

	/// <summary>
	/// Adds TidyFacetsAtExit to the exit callbacks through _atexit_m.
	/// </summary>
	internal static void RegisterAtexitFacets()
	{
		_atexit_m(&TidyFacetsAtExit);
	}

	/// <summary>
	/// Pushes an 8-byte node holding {previous head, facet} onto the front of list FacetList.
	/// TidyFacets therefore releases facets in reverse order of registration. The node is deleted
	/// here only if filling it throws.
	/// </summary>
	internal static void RegisterFacet(std._Facet_base* _This)
	{
		std._Fac_node* ptr = (std._Fac_node*)@new(8u);
		bool done = false;
		std._Fac_node* result;
		try
		{
			if (ptr != null)
			{
				*(int*)ptr = (int)FacetList;
				*(int*)((nint)ptr + 4) = (int)_This;
				result = ptr;
				done = true;
			}
			else
			{
				result = null;
				done = true;
			}
		}
		finally
		{
			if (!done)
			{
				delete(ptr, 8u);
			}
		}
		FacetList = result;
	}

	/// <summary>
	/// Converts count to uint and forwards to the uint overload.
	/// </summary>
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
	{
		__ehvec_dtor(ptr, size, (uint)count, destructor);
	}

	/// <summary>
	/// Rebuilds a GCHandle from StateHandle and returns it boxed, or null when no handle is stored.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static ValueType GetStateObject()
	{
		if (StateHandle != null)
		{
			IntPtr intPtr = new IntPtr(StateHandle);
			return (ValueType)GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	/// <summary>
	/// StateHandle is cleared before the new object is handed to AllocateStateObject.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void SetStateObject(object value)
	{
		StateHandle = null;
		AllocateStateObject(value);
	}

	/// <summary>
	/// True when GetStateObjectTarget yields an object.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasStateObject()
	{
		return GetStateObjectTarget() != null;
	}

	/// <summary>
	/// Startup scopes nest. The first entry creates the state object and resets the depth, and
	/// ExitStartupScope calls FreeStateObject only when the depth returns to zero. Every enter must
	/// be paired with one exit.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void EnterStartupScope()
	{
		if (!HasStateObject())
		{
			SetStateObject(new object());
			StartupDepth = 0;
		}
		StartupDepth++;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitStartupScope()
	{
		StartupDepth--;
		if (StartupDepth == 0)
		{
			FreeStateObject();
		}
	}

	/// <summary>
	/// Enters the state object's monitor; it must be left by UnlockState on the same thread, since
	/// Monitor.Exit throws when the caller does not hold the lock.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void LockState()
	{
		Monitor.Enter(GetStateObjectTarget());
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void UnlockState()
	{
		Monitor.Exit(GetStateObjectTarget());
	}

	/// <summary>
	/// Locks only when a state object exists and reports whether it did; _atexit_helper touches its
	/// lists only after true, and unlocks in its finally.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryLockState()
	{
		bool result = false;
		if (HasStateObject())
		{
			LockState();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Unlocks only when a state object exists.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryUnlockState()
	{
		bool result = false;
		if (HasStateObject())
		{
			UnlockState();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Enters a startup scope and reports whether a state object now exists; the depth is raised
	/// even when false comes back.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterStartupScope()
	{
		EnterStartupScope();
		return HasStateObject();
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ExitStartupScopeChecked()
	{
		ExitStartupScope();
	}

	/// <summary>
	/// Appends func to an exit list whose begin and end pointers are stored encoded. Both must be
	/// decoded before use and re-encoded after. The list is only touched while the state object is
	/// locked. It returns -1 for a null func, a missing state object or failed growth. The lists
	/// are held as void*, since Mono cannot load a type that points to a function pointer; each
	/// entry is a delegate*<void>.
	/// </summary>
	[SecurityCritical]
	internal static int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, void** __ponexitend_e, void** __ponexitbegin_e)
	{
		if (func == null)
		{
			return -1;
		}
		bool flag = false;
		if (TryLockState())
		{
			try
			{
				try
				{
					void* begin = DecodePointer(*__ponexitbegin_e);
					void* end = DecodePointer(*__ponexitend_e);
					int used = (int)((nint)end - (nint)begin);
					// The list is full when capacity minus 1 is below the entries used. Example
					// with 8-byte entries: capacity 32 and 256 bytes used gives 31 < 32, so it
					// grows before the 33rd entry; at 248 bytes the 32nd is written without
					// growth.
					if (*__pexit_list_size - 1u < (uint)used / (uint)sizeof(delegate*<void>))
					{
						try
						{
							// Growth adds min(capacity, 512) entries of one pointer each. Example
							// on 64-bit: 32 entries grow to 64 (512 bytes), and 1024 grow to 1536
							// (12288 bytes).
							uint bytes = *__pexit_list_size * (uint)sizeof(delegate*<void>);
							uint growth = (bytes < 512u * (uint)sizeof(delegate*<void>)) ? bytes : 512u * (uint)sizeof(delegate*<void>);
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)(bytes + growth)));
							// end keeps the same byte distance from the start, because the
							// reallocated block may have moved.
							end = (void*)((nint)grown.ToPointer() + used);
							begin = grown.ToPointer();
							uint size = *__pexit_list_size;
							uint added = (512u < size) ? 512u : size;
							*__pexit_list_size = size + added;
						}
						catch (OutOfMemoryException)
						{
							// If the larger block cannot be had, a second attempt grows by 4
							// entries. The end pointer is rebased onto the moved block.
							IntPtr grown = Marshal.ReAllocHGlobal(new IntPtr(begin), new IntPtr((int)((*__pexit_list_size + 4u) * (uint)sizeof(delegate*<void>))));
							end = (void*)((nint)grown.ToPointer() - (nint)begin + (nint)end);
							begin = grown.ToPointer();
							*__pexit_list_size = *__pexit_list_size + 4u;
						}
					}
					*(delegate*<void>*)end = func;
					end = (void*)((nint)end + sizeof(delegate*<void>));
					flag = true;
					*__ponexitbegin_e = EncodePointer(begin);
					*__ponexitend_e = EncodePointer(end);
				}
				catch (OutOfMemoryException)
				{
				}
			}
			finally
			{
				// The lock is released even when growth threw, so no later caller is left waiting
				// on it.
				TryUnlockState();
			}
		}
		int result;
		if (flag)
		{
			result = 0;
		}
		else
		{
			result = -1;
		}
		return result;
	}

	/// <summary>
	/// Returns 1 only when the startup scope yields a state object; otherwise the process-wide list
	/// is left untouched and 0 is returned.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static int _initatexit_m()
	{
		int num = 0;
		if (TryEnterStartupScope())
		{
			// The block holds 32 entries of one pointer each. Begin and end start equal, meaning
			// the list is empty.
			IntPtr intPtr = Marshal.AllocHGlobal(32 * sizeof(delegate*<void>));
			__onexitbegin_m = EncodePointer(intPtr.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32u;
			num = 1;
		}
		return num;
	}

	/// <summary>
	/// Same set-up for the app-domain list, but 1 is returned even when no state object exists, in
	/// which case its list fields stay as they were.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static int _initatexit_app_domain()
	{
		if (TryEnterStartupScope())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(32 * sizeof(delegate*<void>));
			__onexitbegin_app_domain = EncodePointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	/// <summary>
	/// The handle of the module that defines ThisModule; GetMethodPointer resolves tokens against
	/// it.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata method token of this module, resolves it to a method
	/// handle and returns that method's native entry point; ResolveMethodHandle throws for a token
	/// outside the module.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static delegate*<void*> GetMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)(functionPointer.ToPointer());
	}
}
