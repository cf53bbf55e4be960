/*
 * Exercises the module's exit-callback lists, the nested startup scopes that own a shared state
 * object, the app-domain unload path and failure reporting while language support starts. All of
 * this runs against static state in Module1, so tests restore counters and flags in finally
 * blocks. Each callback adds its number to the shared calls list, which lets the tests check both
 * run order and run count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ModuleLifecycle;
using Xunit;

public unsafe class ModuleLifecycleTests
{
	/// <summary>
	/// Shared by the whole class; tests that read it clear it first.
	/// </summary>
	static readonly List<int> calls = new List<int>();
	static void F0() => calls.Add(0);
	static void F1() => calls.Add(1);
	static void F2() => calls.Add(2);
	static void F3() => calls.Add(3);

	[Fact]
	public void ExitListGrowsAndRunsEachOnceLastAddedFirst()
	{
		calls.Clear();
		Assert.Equal(1, Module1._initatexit_m());
		for (int i = 0; i < 40; i++)
		{
			delegate*<void> func = (i % 4) switch { 0 => &F0, 1 => &F1, 2 => &F2, _ => &F3 };
			Assert.Equal(0, Module1._atexit_m(func));
		}
		// Forty additions leave room for 64 entries.
		Assert.Equal(64u, Module1.__exit_list_size);
		Module1._exit_callback();
		// Callbacks run last added first: indices 39 down to 0, each taken mod 4.
		Assert.Equal(Enumerable.Range(0, 40).Reverse().Select(i => i % 4), calls);
		// The list is freed and its scope left: a second run does nothing, and adding is refused.
		Module1._exit_callback();
		Assert.Equal(40, calls.Count);
		Assert.False(Module1.HasStateObject());
		Assert.Equal(-1, Module1._atexit_m(&F0));
	}

	[Fact]
	public void FullExitListGrowsByFourEntriesWhenTheLargerBlockIsRefused()
	{
		// A full list of 0x0FFFFFF0 eight-byte entries: adding 512 more asks for over 2 GB, which
		// is refused, so the list grows by 4 entries and the new one lands inside the block.
		uint size = 0x0FFFFFF0u;
		void* block = Marshal.AllocHGlobal(64).ToPointer();
		void* begin = Module1.EncodePointer(block);
		// The helper takes and returns encoded pointers, so both ends are decoded afterwards.
		void* end = Module1.EncodePointer((byte*)block + size * 8L);
		// The scope creates the shared state object around the call and is left in finally even if
		// the assertion fails.
		Module1.EnterStartupScope();
		try
		{
			Assert.Equal(0, Module1._atexit_helper(&F0, &size, &end, &begin));
		}
		finally
		{
			Module1.ExitStartupScope();
		}
		Assert.Equal(0x0FFFFFF4u, size);
		byte* first = (byte*)Module1.DecodePointer(begin);
		// Capacity rises to 0x0FFFFFF4, while the end moves only one entry past the old end.
		Assert.Equal(0x0FFFFFF1L * 8, (byte*)Module1.DecodePointer(end) - first);
		Marshal.FreeHGlobal(new IntPtr(first));
	}

	[Fact]
	public void StartupScopesNestAndFreeTheStateAtDepthZero()
	{
		Module1.EnterStartupScope();
		object state = Module1.GetStateObjectTarget();
		Assert.NotNull(state);
		Module1.EnterStartupScope();
		Assert.Same(state, Module1.GetStateObjectTarget());
		Module1.ExitStartupScope();
		Assert.Same(state, Module1.GetStateObjectTarget());
		// Locking works while the state object exists and fails once depth zero has freed it.
		Assert.True(Module1.TryLockState());
		Assert.True(Module1.TryUnlockState());
		Module1.ExitStartupScope();
		Assert.Null(Module1.GetStateObjectTarget());
		Assert.True(Module1.StateHandle == null);
		Assert.False(Module1.TryLockState());
	}

	[Fact]
	public void AppDomainUnloadRunsBothListsOnce()
	{
		calls.Clear();
		Module1._initatexit_app_domain();
		Module1._initatexit_m();
		// The app-domain list is filled through the helper, using pinned addresses of its statics.
		fixed (uint* size = &Module1.__exit_list_size_app_domain)
		fixed (void** end = &Module1.__onexitend_app_domain)
		fixed (void** begin = &Module1.__onexitbegin_app_domain)
		{
			Assert.Equal(0, Module1._atexit_helper(&F1, size, end, begin));
		}
		Assert.Equal(0, Module1._atexit_m(&F0));
		try
		{
			// Before the start has finished, an unload does nothing.
			Module1.OnAppDomainUnload(null, EventArgs.Empty);
			Assert.Empty(calls);
			// These counters and the started flag let the unload path see a finished start with
			// one domain.
			Module1.ExitCount = 1;
			Module1.DomainCount = 1;
			Module1.IsPerProcessStarted = true;
			// Three unloads still run each list only once.
			for (int i = 0; i < 3; i++)
			{
				Module1.OnAppDomainUnload(null, EventArgs.Empty);
			}
			// The app-domain list, then (the last domain) the process list through OnProcessExit.
			Assert.Equal(new[] { 1, 0 }, calls);
			Assert.Equal(0, Module1.DomainCount);
			Assert.False(Module1.IsPerProcessStarted);
			Assert.False(Module1.HasStateObject());
		}
		finally
		{
			// Cleared so that later tests start with no exit count, no unload guard and no exiting
			// default domain.
			Module1.ResetExitCount();
			Module1.ResetUnloadGuard();
			Module1.IsDefaultDomainExiting = false;
		}
	}

	[Fact]
	public void FailedStageReportsItselfAndUndoesTheStart()
	{
		LanguageSupport support;
		LanguageSupport* e = Module1.CreateLanguageSupport(&support);
		// Inside DllMain's process attach managed code must not start.
		Module1.__scrt_native_dllmain_reason = 1u;
		try
		{
			// With reason 1 set, the start fails at the native stage, and every counter stays at
			// its starting value.
			ModuleLoadException ex = Assert.Throws<ModuleLoadException>(() => Module1.InitializeLanguageSupport(e));
			Assert.Equal("The C++ module failed to load during native initialization.\n", ex.Message);
			Assert.Equal(Progress.Native, Module1.InitProgress);
			Assert.Equal(0, Module1.DomainCount);
			Assert.False(Module1.IsNativeStartBegun);
			Assert.Equal(__scrt_native_startup_state.__scrt_uninitialized, Module1.__scrt_current_native_startup_state);
		}
		finally
		{
			// Restored so that later tests do not start under the attach reason.
			Module1.__scrt_native_dllmain_reason = uint.MaxValue;
			Module1.ResetInitProgress();
			Module1.IsDefaultDomainExiting = false;
			Module1.DestroyLanguageSupport(e);
		}
	}
}
