using System;
using DirectX;

internal unsafe partial class Module1
{
	internal static void wj(std.StringBlock* e, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _Built, uint _Newsize) => throw new NotImplementedException();
	internal static std.StringBlock* wn(std.StringBlock* e, sbyte* _Ptr, uint _Count) => throw new NotImplementedException();
	internal static int agw(std.StringBlock* e, std.StringBlock* _Right) => throw new NotImplementedException();
	internal static std.hs* acy(std.hu* e, std.hs* _Next, std.hs* _Prev) => throw new NotImplementedException();
	internal static void aar(std.ho* e) => throw new NotImplementedException();
	internal static std.MapNode* ajp(std.jp* e) => throw new NotImplementedException();
	internal static void ajv(std.jl* e) => throw new NotImplementedException();
	internal static void amk(std.jl* e) => throw new NotImplementedException();
	internal static std.MapNode* akm(std.jg* e, std.StringBlock* _Keyval) => throw new NotImplementedException();
	internal static std.kc* akw(std.jc* e, std.kc* h, std.StringBlock* _Keyval) => throw new NotImplementedException();
	internal static std.MapNode* amb(std.jp* e, std.piecewise_construct_t* t, std.kf* x, std.NativeValue* @as) => throw new NotImplementedException();
	internal static std.je* amc(std.jg* e, std.je* h, std.MapIterator _Where, std.jf* _Val, std.MapNode* _Newnode) => throw new NotImplementedException();
	internal static void amy(std.kb* e, std.jf* _Ptr, std.piecewise_construct_t* h, std.kf* t, std.NativeValue* x) => throw new NotImplementedException();
	internal static void vk(std.bv* e) => throw new NotImplementedException();
	internal static void uv(std.bw* e) => throw new NotImplementedException();
	internal static void abf(std.hn* e) => throw new NotImplementedException();
	internal static std.CodeConverter* ys(std.locale* _Loc) => throw new NotImplementedException();
	internal static void wu(std.OutputStream* e, _iobuf* _File, std.OutputStream._Initfl _Which) => throw new NotImplementedException();
	internal static void yb(std.InputStream* e, sbyte* _Ptr, uint _Count, int _State) => throw new NotImplementedException();
	internal static void __ehvec_dtor(void* ptr, uint size, uint count, delegate*<void*, void> destructor) => throw new NotImplementedException();
}
