using System;
using System.Runtime.InteropServices;
using ModuleLifecycle;

namespace ModuleLifecycle
{
	internal enum Progress { None }

	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LanguageSupport { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct lk { }

	internal class ThisModule { }

	internal class ModuleLoadException : Exception
	{
		internal ModuleLoadException(string message) : base(message) { }
		internal ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
	}

	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		internal Exception NestedException { get; }

		internal ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}
	}

	internal class ModuleUninitializer
	{
		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		internal void AddHandler(EventHandler handler) => throw new NotImplementedException();
	}
}

internal unsafe partial class Module1
{
	internal static bool rq;
	internal static bool rx;
	internal static bool ru;
	internal static bool ro;
	internal static int rr;
	internal static std._Fac_node* sj;
	internal static delegate*<void>* sk;
	internal static delegate*<void>* so;
	internal static uint sl;
	internal static uint __scrt_native_dllmain_reason;
	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	internal static void aoq(LanguageSupport* e) => throw new NotImplementedException();
	internal static void aoc() => throw new NotImplementedException();
	internal static void aot() => throw new NotImplementedException();
	internal static bool any() => throw new NotImplementedException();
	internal static bool anz() => throw new NotImplementedException();
	internal static void api() => throw new NotImplementedException();
	internal static void ape(std._Fac_node* e) => throw new NotImplementedException();
	internal static void apn(object value) => throw new NotImplementedException();
	internal static object apo() => throw new NotImplementedException();
	internal static void app() => throw new NotImplementedException();
	internal static int _atexit_m(delegate*<void> func) => throw new NotImplementedException();
	internal static void _exit_callback() => throw new NotImplementedException();
	internal static void _app_exit_callback() => throw new NotImplementedException();
}
