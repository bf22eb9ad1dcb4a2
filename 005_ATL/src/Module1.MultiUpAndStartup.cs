/*
 * Bridges native code and managed objects. Handle slots for FileInfo, Version, the dispatcher and
 * string store a GCHandle in the first word of native memory, and each follows an Init, then Set
 * or Get, then Free order, so Init must come first and Free last. The CVersion helpers manage a
 * heap wrapper that is reached through the first pointer of the value. The MultiUp helpers forward
 * settings and totals to the static MultiUp.Engine. Module startup goes through Initialize, which
 * counts the domain and keeps a failure message in the LanguageSupport string slot; DomainUnload
 * or Cleanup undo the count and tear down the default domain for the last domain.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using ATL;
using System.Security;
using System.IO;
using h;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

internal partial class Module1
{
  /// <summary>
  /// Copies b into a through CFileInfoOperatorAssign and returns a, so assignments can be chained.
  /// </summary>
  internal static unsafe CFileInfo* CFileInfoAssign(CFileInfo* a, CFileInfo* b)
  {
    CFileInfoOperatorAssign(a, b);
    return a;
  }

  /// <summary>
  /// The first pointer-sized field of a CFileInfo is read as its wrapper pointer; nothing is
  /// allocated or checked, so a null field gives null.
  /// </summary>
  internal static unsafe CFileInfo_wrapper* CFileInfoGetWrapper(CFileInfo* a)
  {
    return *(CFileInfo_wrapper**)a;
  }

  /// <summary>
  /// Frees the handle, then writes zero into the slot so the freed handle value is not left behind;
  /// the slot must have been set up by FileInfoRootInit.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FileInfoRootFree(gcroot_FileInfo* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
  }

  /// <summary>
  /// Returns the handle's current target cast to FileInfo; a slot whose target is still null, as
  /// FileInfoRootInit leaves it, yields null.
  /// </summary>
  internal static unsafe FileInfo FileInfoRootGet(gcroot_FileInfo* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (FileInfo)gCHandle.Target;
  }

  /// <summary>
  /// CStringCompare returns zero when the strings match.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool StringEquals(CStringT* str1, char* psz2)
  {
    return CStringCompare(str1, psz2) == 0;
  }

  [DebuggerStepThrough]
  internal static unsafe gcroot_FileInfo* FileInfoRootInit(gcroot_FileInfo* a)
  {
    // Allocates a normal handle with a null target, so the slot is valid for FileInfoRootSet and
    // FileInfoRootGet before any object is stored.
    IntPtr value = (IntPtr)GCHandle.Alloc(null);
    *(void**)a = value.ToPointer();
    return a;
  }

  /// <summary>
  /// Copy form: a gets a new handle that points at r's current target, so the two slots own
  /// separate handles and freeing one leaves the other usable.
  /// </summary>
  [SpecialName]
  internal static unsafe gcroot_FileInfo* FileInfoRootInit(gcroot_FileInfo* a, gcroot_FileInfo* r)
  {
    IntPtr intPtr = new IntPtr(*(int*)r);
    IntPtr value;
    GCHandle gCHandle = (GCHandle)intPtr;
    value = (IntPtr)GCHandle.Alloc(gCHandle.Target);
    *(void**)a = value.ToPointer();
    return a;
  }

  /// <summary>
  /// Replaces the target inside the existing handle rather than allocating a new one, so the slot's
  /// handle value stays the same and no extra handle is created.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe gcroot_FileInfo* FileInfoRootSet(gcroot_FileInfo* a, FileInfo t)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
  }

  /// <summary>
  /// If CVersionWrapperConstruct throws, flag stays false and finally frees the raw 4-byte block.
  /// On success a owns the wrapper. If the allocation returns null, a gets null.
  /// </summary>
  internal static unsafe CVersion* CVersionCreate(CVersion* a)
  {
    CVersion_wrapper* ptr = (CVersion_wrapper*)@new(4u);
    bool flag = false;
    CVersion_wrapper* ptr2;
    try
    {
      if (ptr != null)
      {
        ptr2 = CVersionWrapperConstruct(ptr);
      }
      else
      {
        ptr2 = null;
      }
      flag = true;
    }
    finally
    {
      if (!flag)
      {
        delete(ptr);
      }
    }
    *(CVersion_wrapper**)a = ptr2;
    return a;
  }

  /// <summary>
  /// Clears the wrapper pointer before CVersionOperatorAssign runs, so the slot holds no leftover
  /// memory.
  /// </summary>
  [SpecialName]
  internal static unsafe CVersion* CVersionCreate(CVersion* a, CVersion* b)
  {
    *(int*)a = 0;
    CVersionOperatorAssign(a, b);
    return a;
  }

  /// <summary>
  /// Builds a new wrapper from four parts after clamping each negative part to zero, using the same
  /// allocate, construct and free-on-failure pattern as the parameterless overload.
  /// </summary>
  internal static unsafe CVersion* CVersionCreate(CVersion* a, int major, int minor, int build, int revision)
  {
    // Worked example: major=3, minor=-1, build=7, revision=-5 reaches CVersionWrapperConstruct as
    // 3, 0, 7, 0.
    if (major < 0)
    {
      major = 0;
    }
    if (minor < 0)
    {
      minor = 0;
    }
    if (build < 0)
    {
      build = 0;
    }
    if (revision < 0)
    {
      revision = 0;
    }
    CVersion_wrapper* ptr = (CVersion_wrapper*)@new(4u);
    bool flag = false;
    CVersion_wrapper* ptr2;
    try
    {
      if (ptr != null)
      {
        ptr2 = CVersionWrapperConstruct(ptr, major, minor, build, revision);
      }
      else
      {
        ptr2 = null;
      }
      flag = true;
    }
    finally
    {
      if (!flag)
      {
        delete(ptr);
      }
    }
    *(CVersion_wrapper**)a = ptr2;
    return a;
  }

  /// <summary>
  /// An empty slot is allowed. CVersionWrapperDestroy runs before the memory is freed.
  /// </summary>
  internal static unsafe void CVersionDestroy(CVersion* a)
  {
    CVersion_wrapper* ptr = *(CVersion_wrapper**)a;
    if (ptr != null)
    {
      CVersionWrapperDestroy(ptr);
      delete(ptr);
    }
  }

  /// <summary>
  /// Bit 0 of b decides whether the memory is freed after CVersionWrapperDestroy. a is returned
  /// either way.
  /// </summary>
  internal static unsafe void* CVersionWrapperDelete(CVersion_wrapper* a, uint b)
  {
    CVersionWrapperDestroy(a);
    if ((b & 1) != 0)
    {
      delete(a);
    }
    return a;
  }

  /// <summary>
  /// Inverse of CVersionEquals, so for the same pair its result is exactly the opposite.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CVersionNotEquals(CVersion* a, CVersion* b)
  {
    return !CVersionEquals(a, b);
  }

  internal static unsafe CVersion* CVersionAssign(CVersion* a, CVersion* b)
  {
    CVersionOperatorAssign(a, b);
    return a;
  }

  internal static unsafe CVersion_wrapper* CVersionGetWrapper(CVersion* a)
  {
    return *(CVersion_wrapper**)a;
  }

  /// <summary>
  /// Counts parts up to the first negative one. A non-positive CVersionGetMajor gives 0. For
  /// example, CVersionGetMajor=2, CVersionGetMinor=1, CVersionGetBuild=-1 gives 2.
  /// </summary>
  internal static unsafe int CVersionFieldCount(CVersion* a)
  {
    if (CVersionGetMajor(a) <= 0)
    {
      return 0;
    }
    if (CVersionGetMinor(a) < 0)
    {
      return 1;
    }
    if (CVersionGetBuild(a) < 0)
    {
      return 2;
    }
    int result;
    // Once major is positive and minor and build are non-negative, only the sign of revision picks
    // between 4 and 3; for example 1, 0, 0, -1 gives 3.
    if (CVersionGetRevision(a) >= 0)
    {
      result = 4;
    }
    else
    {
      result = 3;
    }
    return result;
  }

  /// <summary>
  /// The result depends only on CVersionGetMajor being positive. The calls to CVersionGetMinor,
  /// CVersionGetBuild and CVersionGetRevision never change it.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool CVersionIsValid(CVersion* a)
  {
    int result;
    if (CVersionGetMajor(a) > 0)
    {
      if (CVersionGetMinor(a) >= 0 && CVersionGetBuild(a) >= 0)
      {
        CVersionGetRevision(a);
      }
      result = 1;
    }
    else
    {
      result = 0;
    }
    return (byte)result != 0;
  }

  /// <summary>
  /// Uses the same handle-slot pattern as the FileInfo helpers, typed for Version: Init allocates,
  /// Set replaces the target, Get casts it, and Free releases the handle and zeroes the slot.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void VersionRootFree(gcroot_Version* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
  }

  internal static unsafe Version VersionRootGet(gcroot_Version* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (Version)gCHandle.Target;
  }

  [DebuggerStepThrough]
  internal static unsafe gcroot_Version* VersionRootInit(gcroot_Version* a)
  {
    IntPtr value = (IntPtr)GCHandle.Alloc(null);
    *(void**)a = value.ToPointer();
    return a;
  }

  [SpecialName]
  internal static unsafe gcroot_Version* VersionRootInit(gcroot_Version* a, gcroot_Version* r)
  {
    IntPtr intPtr = new IntPtr(*(int*)r);
    IntPtr value;
    GCHandle gCHandle = (GCHandle)intPtr;
    value = (IntPtr)GCHandle.Alloc(gCHandle.Target);
    *(void**)a = value.ToPointer();
    return a;
  }

  [DebuggerStepThrough]
  internal static unsafe gcroot_Version* VersionRootSet(gcroot_Version* a, Version t)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
  }

  /// <summary>
  /// These three assignment helpers return a unchanged and never read b.
  /// </summary>
  internal static unsafe CXmlTools* CXmlToolsAssign(CXmlTools* a, CXmlTools* b)
  {
    return a;
  }

  internal static unsafe ILibraryMultiUpCallbackHandler* CallbackHandlerAssign(ILibraryMultiUpCallbackHandler* a, ILibraryMultiUpCallbackHandler* b)
  {
    return a;
  }

  internal static unsafe CLibraryMultiUp* CLibraryMultiUpAssign(CLibraryMultiUp* a, CLibraryMultiUp* b)
  {
    return a;
  }

  /// <summary>
  /// Each setter forwards one value to a static member of MultiUp.Engine; nothing is kept in
  /// Module1.
  /// </summary>
  internal static void SetReverseX([MarshalAs(UnmanagedType.U1)] bool value)
  {
    MultiUp.Engine.ReverseX = value;
  }

  internal static void SetReverseY([MarshalAs(UnmanagedType.U1)] bool value)
  {
    MultiUp.Engine.ReverseY = value;
  }

  internal static void SetReverseZ([MarshalAs(UnmanagedType.U1)] bool value)
  {
    MultiUp.Engine.ReverseZ = value;
  }

  internal static void SetAddPadding([MarshalAs(UnmanagedType.U1)] bool value)
  {
    MultiUp.Engine.AddPadding = value;
  }

  internal static void SetCompressStack([MarshalAs(UnmanagedType.U1)] bool value)
  {
    MultiUp.Engine.CompressStack = value;
  }

  /// <summary>
  /// new string(char*) copies characters up to the first null character, so the native buffer is
  /// not referenced after this returns.
  /// </summary>
  internal static unsafe void SetPriorities(char* value)
  {
    MultiUp.Engine.Priorities = new string(value);
  }

  /// <summary>
  /// The int is cast to the enum without any range check, so a value with no named member is stored
  /// as it is.
  /// </summary>
  internal static void SetMirroringMode(int value)
  {
    MultiUp.Engine.MirroringMode = (MultiUp.DuplexMirroring)value;
  }

  /// <summary>
  /// hor and ver are passed through unchanged; any limits on them are left to
  /// MultiUp.Engine.SetRepetition.
  /// </summary>
  internal static void SetRepetition(int hor, int ver)
  {
    MultiUp.Engine.SetRepetition(hor, ver);
  }

  /// <summary>
  /// These getters read their totals from MultiUp.Engine on each call; nothing is cached here.
  /// </summary>
  internal static int GetTotalPages()
  {
    return MultiUp.Engine.TotalPages;
  }

  internal static int GetTotalSheets()
  {
    return MultiUp.Engine.TotalSheets;
  }

  internal static int GetTotalPrintedLayouts()
  {
    return MultiUp.Engine.TotalPrintedLayouts;
  }

  internal static int GetTotalPaddedBlanks()
  {
    return MultiUp.Engine.TotalPaddedBlanks;
  }

  internal static int GetNumLayoutsPerRecord(int recNo)
  {
    return MultiUp.Engine.GetNumLayoutsPerRecord(recNo);
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsLastPageOfJob(int pageNumber)
  {
    return MultiUp.Engine.LastPageOfJob(pageNumber);
  }

  internal static int GetTotalBlanks()
  {
    return MultiUp.Engine.TotalBlanks;
  }

  internal static int GetTotalSkips()
  {
    return MultiUp.Engine.TotalSkips;
  }

  /// <summary>
  /// The dispatcher slot helpers follow the same Init, Set, Get, Free order as the other handle
  /// slots.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe gcroot_EventDispatcher_LibraryMultiUp* DispatcherRootInit(gcroot_EventDispatcher_LibraryMultiUp* a)
  {
    IntPtr value = (IntPtr)GCHandle.Alloc(null);
    *(void**)a = value.ToPointer();
    return a;
  }

  [DebuggerStepThrough]
  internal static unsafe void DispatcherRootFree(gcroot_EventDispatcher_LibraryMultiUp* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
  }

  [DebuggerStepThrough]
  internal static unsafe gcroot_EventDispatcher_LibraryMultiUp* DispatcherRootSet(gcroot_EventDispatcher_LibraryMultiUp* a, EventDispatcher_LibraryMultiUp t)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
  }

  internal static unsafe EventDispatcher_LibraryMultiUp DispatcherRootGet(gcroot_EventDispatcher_LibraryMultiUp* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_LibraryMultiUp)gCHandle.Target;
  }

  /// <summary>
  /// Behaves the same as DispatcherRootGet: it reads the handle in the slot and casts its target.
  /// </summary>
  internal static unsafe EventDispatcher_LibraryMultiUp DispatcherRootDereference(gcroot_EventDispatcher_LibraryMultiUp* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (EventDispatcher_LibraryMultiUp)gCHandle.Target;
  }

  /// <summary>
  /// uint.MaxValue in __native_dllmain_reason marks "not inside DllMain"; any other value,
  /// including 0, counts as inside.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInDllMain()
  {
    int result;
    if (__native_dllmain_reason == uint.MaxValue)
    {
      result = 0;
    }
    else
    {
      result = 1;
    }
    return (byte)result != 0;
  }

  /// <summary>
  /// The reason codes follow the Win32 DllMain values, where 1 is process attach and 0 is process
  /// detach.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInProcessAttach()
  {
    return __native_dllmain_reason == 1u;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInProcessDetach()
  {
    return __native_dllmain_reason == 0u;
  }

  /// <summary>
  /// Applies the same sentinel test as IsInDllMain, but to __native_vcclrit_reason.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsInVcclrit()
  {
    int result;
    if (__native_vcclrit_reason == uint.MaxValue)
    {
      result = 0;
    }
    else
    {
      result = 1;
    }
    return (byte)result != 0;
  }

  /// <summary>
  /// Returns true when the code is not inside DllMain or when __native_vcclrit_reason is set;
  /// otherwise only a reason other than attach and detach passes.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsSafeForManagedCode()
  {
    int num;
    if (__native_dllmain_reason == uint.MaxValue)
    {
      num = 0;
    }
    else
    {
      num = 1;
    }
    if (unchecked((byte)num) == 0)
    {
      return true;
    }
    int num2;
    if (__native_vcclrit_reason == uint.MaxValue)
    {
      num2 = 0;
    }
    else
    {
      num2 = 1;
    }
    if (unchecked((byte)num2) != 0)
    {
      return true;
    }
    int result;
    // Worked example: with vcclrit at uint.MaxValue, a dllmain reason of 2 gives true, while 1 or
    // 0 gives false.
    if ((__native_dllmain_reason != 1u) && (__native_dllmain_reason != 0u))
    {
      result = 1;
    }
    else
    {
      result = 0;
    }
    return (byte)result != 0;
  }

  /// <summary>
  /// Ignores cookie and always returns 0.
  /// </summary>
  internal static unsafe int EmptyCallback(void* cookie)
  {
    GC.KeepAlive(int.MaxValue);
    return 0;
  }

  /// <summary>
  /// Worked example: if DefaultDomainHasPerProcess is false, DefaultDomainHasNative is true,
  /// defaultDomainInitializedNative is false and __native_startup_state is not default, both halves
  /// fail and the result is false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsInitialization()
  {
    int result;
    // && binds tighter than ||, so this reads (DefaultDomainHasPerProcess &&
    // !defaultDomainInitializedPerProcess) || (DefaultDomainHasNative &&
    // !defaultDomainInitializedNative && startup state is default).
    if (DefaultDomainHasPerProcess() && !defaultDomainInitializedPerProcess || DefaultDomainHasNative() && !defaultDomainInitializedNative && __native_startup_state == default(__enative_startup_state))
    {
      result = 1;
    }
    else
    {
      result = 0;
    }
    return (byte)result != 0;
  }

  /// <summary>
  /// The result depends only on defaultDomainEntered.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsUninitialization()
  {
    return defaultDomainEntered;
  }

  /// <summary>
  /// Each of these helpers puts one per-domain flag or progress state back to its zero or default
  /// value and touches nothing else.
  /// </summary>
  internal static void ClearInitialized()
  {
    currentDomainInitialized = 0;
  }

  internal static void ClearUninitialized()
  {
    currentDomainUninitialized = 0;
  }

  internal static void ClearModuleFlag()
  {
    currentDomainIsDefaultDomain = false;
  }

  internal static void ResetFirstState()
  {
    currentDomainFirstState = default(Progress.State);
  }

  internal static void ResetSecondState()
  {
    currentDomainSecondState = default(Progress.State);
  }

  internal static void ResetThirdState()
  {
    currentDomainThirdState = default(Progress.State);
  }

  internal static void ResetFourthState()
  {
    currentDomainFourthState = default(Progress.State);
  }

  internal static unsafe void InitializeDefaultAppDomain(LanguageSupport* a)
  {
    // Stores this message before DefaultDomainInitialize, so the string slot names this step if it
    // fails.
    StringRootSet((gcroot_String*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    DefaultDomainInitialize();
  }

  /// <summary>
  /// Like InitializeDefaultAppDomain, it sets the failure message first and then hands DomainUnload
  /// to RegisterModuleUninitializer.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void InitializeUnloadEvents(LanguageSupport* a)
  {
    StringRootSet((gcroot_String*)a, "The C++ module failed to load during registration for the unload events.\n");
    RegisterModuleUninitializer(new EventHandler(DomainUnload));
  }

  /// <summary>
  /// Calls _app_exit_callback directly; Cleanup uses it where DomainUnload calls _app_exit_callback
  /// itself.
  /// </summary>
  internal static void AppDomainExit()
  {
    _app_exit_callback();
  }

  /// <summary>
  /// _cexit runs only while defaultDomainInitializedNativeFromCctor is set.
  /// defaultDomainInitializedNativeFromCctor is then cleared, so a second call skips it.
  /// </summary>
  internal static unsafe int UninitializeDefaultDomain(void* cookie)
  {
    // _exit_callback runs before any flag is cleared, so it runs while
    // defaultDomainInitializedPerProcess is still true.
    _exit_callback();
    defaultDomainInitializedPerProcess = false;
    if (defaultDomainInitializedNativeFromCctor)
    {
      _cexit();
      __native_startup_state = default(__enative_startup_state);
      defaultDomainInitializedNativeFromCctor = false;
    }
    // Cleared on every call, unlike defaultDomainInitializedNativeFromCctor; the return value is
    // always 0.
    defaultDomainInitializedNative = false;
    return 0;
  }

  [PrePrepareMethod]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static void DomainUnload(object source, EventArgs arguments)
  {
    // The Exchange lets only the first unload pass, and only after initialization. The counter
    // result is taken before _app_exit_callback, and LanguageSupportUninitializeDefaultDomain runs
    // only for the last user.
    if (currentDomainInitialized != 0 && Interlocked.Exchange(ref currentDomainUninitialized, 1) == 0)
    {
      bool flag = Interlocked.Decrement(ref allDomainsCount) == 0;
      _app_exit_callback();
      if (flag)
      {
        LanguageSupportUninitializeDefaultDomain();
      }
    }
  }

  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  internal static unsafe void Cleanup(LanguageSupport* a, Exception innerException)
  {
    try
    {
      // Mirrors DomainUnload. Any exception from teardown is passed to
      // ThrowNestedModuleLoadException together with the original one.
      bool flag = Interlocked.Decrement(ref allDomainsCount) == 0;
      AppDomainExit();
      if (flag)
      {
        LanguageSupportUninitializeDefaultDomain();
      }
    }
    catch (Exception ex)
    {
      ThrowNestedModuleLoadException(innerException, ex);
    }
    catch
    {
      ThrowNestedModuleLoadException(innerException, null);
    }
  }

  /// <summary>
  /// LanguageSupportInit must have run on a first, because messages are written through the string
  /// slot at the start of a; failures are reported through ThrowModuleLoadException instead of a
  /// return value.
  /// </summary>
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  [DebuggerStepThrough]
  internal static unsafe void Initialize(LanguageSupport* a)
  {
    bool flag = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      StringRootSet((gcroot_String*)a, "The C++ module failed to load.\n");
      // The empty try with the increment in its finally keeps the increment and flag = true
      // together in a constrained region, so flag is true exactly when allDomainsCount was raised.
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref allDomainsCount);
        flag = true;
      }
      // Steps that store their own message in the slot, such as InitializeDefaultAppDomain,
      // replace this text, so the error reports whatever message is in the slot when the exception
      // arrives.
      LanguageSupportInitialize(a);
    }
    catch (Exception ex)
    {
      if (flag)
      {
        Cleanup(a, ex);
      }
      // Cleanup runs only if the count was raised; after that, the message currently in the slot
      // is passed along with the original exception.
      ThrowModuleLoadException(StringRootGet((gcroot_String*)a), ex);
    }
    catch
    {
      if (flag)
      {
        Cleanup(a, null);
      }
      ThrowModuleLoadException(StringRootGet((gcroot_String*)a), (Exception)null);
    }
  }

  /// <summary>
  /// Allocates the handle in the first word of a, which Initialize and the Initialize helpers write
  /// their messages into; LanguageSupportFree releases it.
  /// </summary>
  internal static unsafe LanguageSupport* LanguageSupportInit(LanguageSupport* a)
  {
    StringRootInit((gcroot_String*)a);
    return a;
  }

  internal static unsafe void LanguageSupportFree(LanguageSupport* a)
  {
    StringRootFree((gcroot_String*)a);
  }

  /// <summary>
  /// The string slot helpers use the same Init, Set, Get, Free pattern as the other handle slots,
  /// typed for string.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe gcroot_String* StringRootInit(gcroot_String* a)
  {
    IntPtr value = (IntPtr)GCHandle.Alloc(null);
    *(void**)a = value.ToPointer();
    return a;
  }

  [DebuggerStepThrough]
  internal static unsafe void StringRootFree(gcroot_String* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Free();
    *(int*)a = 0;
  }

  [DebuggerStepThrough]
  internal static unsafe gcroot_String* StringRootSet(gcroot_String* a, string t)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    gCHandle.Target = t;
    return a;
  }

  internal static unsafe string StringRootGet(gcroot_String* a)
  {
    IntPtr intPtr = new IntPtr(*(int*)a);
    GCHandle gCHandle = (GCHandle)intPtr;
    return (string)gCHandle.Target;
  }

  /// <summary>
  /// Passes the address of AppDomainExitCallback to _atexit_m_appdomain.
  /// </summary>
  internal static unsafe void RegisterAppDomainExitCallback()
  {
    _atexit_m_appdomain(&AppDomainExitCallback);
  }

  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool EnsureInitialized()
  {
    // InitializeAtExitLock runs only when IsAtExitLockInitialized reports false. The result is
    // checked again afterwards.
    if (!IsAtExitLockInitialized())
    {
      InitializeAtExitLock();
    }
    return IsAtExitLockInitialized();
  }

  /// <summary>
  /// Returns 1 after setting up an empty process exit list, or returns 0 without allocating
  /// anything when the at-exit lock cannot be initialized.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe int _initatexit_m()
  {
    bool flag = true;
    int num = 0;
    if (EnsureInitialized() == flag)
    {
      // The 128 bytes hold 32 four-byte entries, which matches __exit_list_size = 32.
      IntPtr value = Marshal.AllocHGlobal(128);
      __onexitbegin_m = (delegate*<void>*)_encode_pointer(value.ToPointer());
      // Begin and end start out equal, which marks the list as empty; the pointers are kept in the
      // form returned by _encode_pointer.
      __onexitend_m = __onexitbegin_m;
      __exit_list_size = 32u;
      num = 1;
    }
    return num;
  }

  /// <summary>
  /// Does the same setup for the per-domain exit list, except that it returns 1 even when
  /// EnsureInitialized fails and nothing is allocated.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe int _initatexit_app_domain()
  {
    bool flag = true;
    if (EnsureInitialized() == flag)
    {
      IntPtr value = Marshal.AllocHGlobal(128);
      __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(value.ToPointer());
      __onexitend_app_domain = __onexitbegin_app_domain;
      __exit_list_size_app_domain = 32u;
    }
    return 1;
  }

  /// <summary>
  /// Zeroes the slot before HandleObjectSet, so the set starts from an empty slot rather than
  /// whatever the memory held.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void BoxedRootInit(Handle_Object* a, object value)
  {
    *(int*)a = 0;
    HandleObjectSet(a, value);
  }

  [DebuggerStepThrough]
  internal static unsafe ValueType BoxedRootGet(Handle_Object* a)
  {
    // A zero slot means there is no handle and returns null; otherwise the handle's target is cast
    // to ValueType.
    uint num = (uint)(*(int*)a);
    if (num != 0)
    {
      IntPtr ptr = new IntPtr((int)num);
      return (ValueType)GCHandle.FromIntPtr(ptr).Target;
    }
    return null;
  }

  /// <summary>
  /// Uses ThisModule's type to find the module that this code lives in.
  /// </summary>
  [DebuggerStepThrough]
  internal static ModuleHandle GetThisModuleHandle()
  {
    Type typeFromHandle = typeof(ThisModule);
    return typeFromHandle.Module.ModuleHandle;
  }

  /// <summary>
  /// Treats the value passed in as a metadata method token, resolves it in this module and returns
  /// the method's native entry point.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
  {
    ModuleHandle moduleHandle = default(ModuleHandle);
    RuntimeMethodHandle methodHandle = default(RuntimeMethodHandle);
    IntPtr functionPointer = default(IntPtr);
    moduleHandle = GetThisModuleHandle();
    // The pointer value is cut to 32 bits, which is the size of a metadata token.
    methodHandle = moduleHandle.ResolveMethodHandle((int)(uint)methodToken);
    functionPointer = methodHandle.GetFunctionPointer();
    return (delegate*<void*>)functionPointer.ToPointer();
  }
}
