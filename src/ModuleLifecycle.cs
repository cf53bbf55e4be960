using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ModuleLifecycle;

namespace ModuleLifecycle
{
	/// <summary>
	/// The stage of the module start that InitProgress records, in the order StartModule runs them.
	/// </summary>
	internal enum Progress { None, DefaultDomain, Native, PerProcess, PerAppDomain, UnloadEvents, Complete }

	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct LanguageSupport { }
	[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct MessageHandle { }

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

	/// <summary>
	/// Keeps the module's unload handlers on a stack and runs them, last added first, when the
	/// domain unloads or the process exits. Both events may be raised; the handlers guard
	/// against running twice.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
		private static readonly object @lock = new object();

		internal static ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		private ModuleUninitializer()
		{
			EventHandler handler = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		internal void AddHandler(EventHandler handler)
		{
			lock (@lock)
			{
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
		}

		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			lock (@lock)
			{
				foreach (EventHandler handler in this)
				{
					handler(source, arguments);
				}
			}
		}
	}
}

internal unsafe partial class Module1
{
	/// <summary>
	/// The default domain's start: IsPerProcessStarted once the per-process start is done,
	/// IsNativeStartBegun once the native start has begun (so _cexit is due at exit),
	/// IsNativeStarted once it is done. IsDefaultDomainExiting tells that the default domain's exit
	/// has begun. DomainCount counts the domains started.
	/// </summary>
	internal static bool IsPerProcessStarted;
	internal static bool IsNativeStarted;
	internal static bool IsNativeStartBegun;
	internal static bool IsDefaultDomainExiting;
	internal static int DomainCount;

	/// <summary>
	/// The facet list's head (8-byte nodes), see RegisterFacet.
	/// </summary>
	internal static std._Fac_node* FacetList;

	/// <summary>
	/// The process exit list: begin __onexitbegin_m and end __onexitend_m, both encoded, and its
	/// capacity __exit_list_size in entries.
	/// </summary>
	internal static void* __onexitbegin_m;
	internal static void* __onexitend_m;
	internal static uint __exit_list_size;

	/// <summary>
	/// The reason of the DllMain call running now. No DllMain runs here, so it stays at its
	/// no-reason value, which __scrt_is_safe_for_managed_code accepts.
	/// </summary>
	internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
	internal static __scrt_native_startup_state __scrt_current_native_startup_state;

	/// <summary>
	/// The staged start. Each stage names itself through SetHandleTarget before it runs, so a
	/// failure reports the stage that was running, and InitProgress records the stage reached.
	/// The default domain, the native start and the process exit list are started once, while
	/// IsDefaultDomainStartDue says they are due; the app-domain exit list and the unload
	/// registration follow. ExitCount is set once the lists exist, so OnAppDomainUnload runs them.
	/// </summary>
	internal static void StartModule(LanguageSupport* e)
	{
		if (IsDefaultDomainStartDue())
		{
			InitProgress = Progress.DefaultDomain;
			InitializeDefaultDomain(e);
			InitProgress = Progress.Native;
			SetHandleTarget((MessageHandle*)e, "The C++ module failed to load during native initialization.\n");
			IsNativeStartBegun = true;
			if (!__scrt_is_safe_for_managed_code())
			{
				ThrowModuleLoadException(GetHandleMessage((MessageHandle*)e));
			}
			if (__scrt_current_native_startup_state == __scrt_native_startup_state.__scrt_uninitialized)
			{
				__scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_initialized;
				IsNativeStarted = true;
			}
			InitProgress = Progress.PerProcess;
			SetHandleTarget((MessageHandle*)e, "The C++ module failed to load during process initialization.\n");
			_initatexit_m();
			RegisterAtexitFacets();
			IsPerProcessStarted = true;
		}
		InitProgress = Progress.PerAppDomain;
		SetHandleTarget((MessageHandle*)e, "The C++ module failed to load during appdomain initialization.\n");
		_initatexit_app_domain();
		ExitCount = 1;
		InitProgress = Progress.UnloadEvents;
		RegisterUnload(e);
		InitProgress = Progress.Complete;
	}

	/// <summary>
	/// Starts the default domain by running KeepAliveCookie in it. The module runs in the
	/// default domain, so the call is made in place.
	/// </summary>
	internal static void StartDefaultDomain()
	{
		KeepAliveCookie(null);
	}

	/// <summary>
	/// The default domain's exit, run by the last domain to unload: OnProcessExit, when the
	/// per-process or native start was made.
	/// </summary>
	internal static void ExitDefaultDomain()
	{
		if (IsPerProcessStarted || IsNativeStartBegun)
		{
			IsDefaultDomainExiting = true;
			OnProcessExit(null);
		}
	}

	/// <summary>
	/// The module has per-process start work: the process exit list and the facet tidy-up that
	/// RegisterAtexitFacets puts on it.
	/// </summary>
	internal static bool HasPerProcessStart()
	{
		return true;
	}

	/// <summary>
	/// The module has native start work: the C runtime it is linked against, ended by _cexit.
	/// </summary>
	internal static bool HasNativeStart()
	{
		return true;
	}

	/// <summary>
	/// The facet tidy-up that RegisterAtexitFacets puts on the process exit list.
	/// </summary>
	internal static void TidyFacetsAtExit()
	{
		std._Fac_tidy_reg_t reg;
		TidyFacets(&reg);
	}

	/// <summary>
	/// A facet node owns its facet (+4), which is deleted with it. A null facet is a no-op.
	/// </summary>
	internal static void DeleteFacet(std._Fac_node* e)
	{
		delete((void*)(*(int*)((nint)e + 4)), 4u);
	}

	/// <summary>
	/// StateHandle gets a new GCHandle to value.
	/// </summary>
	internal static void AllocateStateObject(object value)
	{
		StateHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static object GetStateObjectTarget()
	{
		ValueType handle = GetStateObject();
		if (handle == null)
		{
			return null;
		}
		return ((GCHandle)handle).Target;
	}

	/// <summary>
	/// Frees the state object's GCHandle and clears StateHandle. No state object is a no-op.
	/// </summary>
	internal static void FreeStateObject()
	{
		ValueType handle = GetStateObject();
		if (handle != null)
		{
			((GCHandle)handle).Free();
			StateHandle = null;
		}
	}

	/// <summary>
	/// Adds func to the process exit list. Returns 0, or -1 as _atexit_helper does.
	/// </summary>
	internal static int _atexit_m(delegate*<void> func)
	{
		fixed (uint* size = &__exit_list_size)
		fixed (void** end = &__onexitend_m)
		fixed (void** begin = &__onexitbegin_m)
		{
			return _atexit_helper(func, size, end, begin);
		}
	}

	internal static void _exit_callback()
	{
		fixed (uint* size = &__exit_list_size)
		fixed (void** end = &__onexitend_m)
		fixed (void** begin = &__onexitbegin_m)
		{
			_exit_list_callback(size, end, begin);
		}
	}

	internal static void _app_exit_callback()
	{
		fixed (uint* size = &__exit_list_size_app_domain)
		fixed (void** end = &__onexitend_app_domain)
		fixed (void** begin = &__onexitbegin_app_domain)
		{
			_exit_list_callback(size, end, begin);
		}
	}

	/// <summary>
	/// Runs an exit list from its last entry to its first. Each entry is taken off the list (the
	/// encoded end moved down) before it runs, so it runs once, and begin and end are decoded
	/// again after each call, since a call may add entries and move the list. The memory is then
	/// freed, the list left with capacity 0, and the startup scope that _initatexit_m or
	/// _initatexit_app_domain entered is left. A list of capacity 0 was never made or has run,
	/// and is skipped.
	/// </summary>
	internal static void _exit_list_callback(uint* __pexit_list_size, void** __ponexitend_e, void** __ponexitbegin_e)
	{
		if (*__pexit_list_size == 0u)
		{
			return;
		}
		void* ptr = DecodePointer(*__ponexitbegin_e);
		void* value = DecodePointer(*__ponexitend_e);
		while ((nuint)value > (nuint)ptr)
		{
			value = (void*)((nint)value - sizeof(delegate*<void>));
			delegate*<void> func = *(delegate*<void>*)value;
			*__ponexitend_e = EncodePointer(value);
			func();
			ptr = DecodePointer(*__ponexitbegin_e);
			value = DecodePointer(*__ponexitend_e);
		}
		Marshal.FreeHGlobal(new IntPtr(ptr));
		*__ponexitbegin_e = null;
		*__ponexitend_e = null;
		*__pexit_list_size = 0u;
		ExitStartupScope();
	}
}
