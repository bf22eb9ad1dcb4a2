// Stand-in of the C runtime's managed start-up and at-exit code that a mixed-mode assembly carries
// (<CrtImplementationDetails>, here namespace h): the appdomain state fields, the at-exit lists and
// the helpers that Module1's start-up code calls, and the module's type initializer that runs that
// start-up. Plain: the at-exit lists hold function pointers and are run in reverse order of
// registration.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using h;

namespace h
{
  internal enum __enative_startup_state
  {
    __uninitialized,
    __initializing,
    __initialized
  }

  internal class Progress
  {
    internal enum State
    {
      NotStarted,
      Started,
      Finished
    }
  }

  /// <summary>Names this module.</summary>
  internal class ThisModule
  {
  }

  /// <summary>LanguageSupport: gcroot&lt;String^&gt; ErrorMessage @0.</summary>
  [StructLayout(LayoutKind.Sequential, Size=8)]
  internal struct LanguageSupport
  {
  }

  /// <summary>The exception a module that failed to load throws.</summary>
  internal class ModuleLoadException : Exception
  {
    internal ModuleLoadException(string message, Exception inner)
      : base(message, inner)
    {
    }
  }
}

internal unsafe partial class Module1
{
  internal static uint __native_dllmain_reason = uint.MaxValue;
  internal static uint __native_vcclrit_reason = uint.MaxValue;
  internal static __enative_startup_state __native_startup_state;

  // CurrentDomain: Initialized, Uninitialized, IsDefaultDomain and the four progress states.
  internal static int currentDomainInitialized;
  internal static int currentDomainUninitialized;
  internal static bool currentDomainIsDefaultDomain;
  internal static Progress.State currentDomainFirstState;
  internal static Progress.State currentDomainSecondState;
  internal static Progress.State currentDomainThirdState;
  internal static Progress.State currentDomainFourthState;

  // DefaultDomain: InitializedPerProcess, InitializedNative, Entered, InitializedNativeFromCCTOR.
  internal static bool defaultDomainInitializedPerProcess;
  internal static bool defaultDomainInitializedNative;
  internal static bool defaultDomainEntered;
  internal static bool defaultDomainInitializedNativeFromCctor;

  // AllDomains: Count.
  internal static int allDomainsCount;

  // The process's at-exit list: begin, end and size (in four-byte entries). The entries are
  // function pointers; the fields are void* because Mono cannot load function-pointer-typed fields.
  internal static void* __onexitbegin_m;
  internal static void* __onexitend_m;
  internal static uint __exit_list_size;

  // The appdomain's at-exit list.
  internal static void* __onexitbegin_app_domain;
  internal static void* __onexitend_app_domain;
  internal static uint __exit_list_size_app_domain;

  static object atExitLock;
  static readonly List<EventHandler> uninitializers = new List<EventHandler>();

  /// <summary>DefaultDomain::HasPerProcess: whether there are per-process initialisers (none here).</summary>
  internal static bool DefaultDomainHasPerProcess()
  {
    return false;
  }

  /// <summary>DefaultDomain::HasNative: whether there is native code to initialise (none here).</summary>
  internal static bool DefaultDomainHasNative()
  {
    return false;
  }

  /// <summary>DefaultDomain::Initialize: the default domain is this one.</summary>
  internal static void DefaultDomainInitialize()
  {
    defaultDomainEntered = true;
  }

  /// <summary>LanguageSupport::_Initialize: marks the domain initialised and registers its unload.</summary>
  internal static void LanguageSupportInitialize(LanguageSupport* a)
  {
    currentDomainIsDefaultDomain = AppDomain.CurrentDomain.IsDefaultAppDomain();
    if (currentDomainIsDefaultDomain)
      InitializeDefaultAppDomain(a);
    _initatexit_app_domain();
    InitializeUnloadEvents(a);
    currentDomainInitialized = 1;
  }

  /// <summary>LanguageSupport::UninitializeDefaultDomain.</summary>
  internal static void LanguageSupportUninitializeDefaultDomain()
  {
    UninitializeDefaultDomain(null);
  }

  internal static void InitializeAtExitLock()
  {
    atExitLock = new object();
  }

  internal static bool IsAtExitLockInitialized()
  {
    return atExitLock != null;
  }

  /// <summary>Handle&lt;Object^&gt;::Set: a handle to the value in word 0 (freed first if set).</summary>
  internal static void HandleObjectSet(Handle_Object* a, object value)
  {
    if (*(int*)a != 0)
      GCHandle.FromIntPtr(new IntPtr(*(int*)a)).Free();
    *(int*)a = value == null ? 0 : (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
  }

  internal static void ThrowModuleLoadException(string message, Exception inner)
  {
    throw new ModuleLoadException(message, inner);
  }

  internal static void ThrowNestedModuleLoadException(Exception inner, Exception nested)
  {
    throw new ModuleLoadException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", nested ?? inner);
  }

  /// <summary>RegisterModuleUninitializer: the handler runs when the domain unloads or the process exits.</summary>
  internal static void RegisterModuleUninitializer(EventHandler handler)
  {
    lock (uninitializers)
      uninitializers.Add(handler);
    AppDomain.CurrentDomain.DomainUnload += handler;
    AppDomain.CurrentDomain.ProcessExit += handler;
  }

  /// <summary>The appdomain exit callback that RegisterAppDomainExitCallback registers.</summary>
  internal static void AppDomainExitCallback()
  {
  }

  /// <summary>
  /// The module's type initializer: the start-up that the loader runs once, before the module's
  /// first use (language support init, Initialize, free).
  /// </summary>
  static Module1()
  {
    LanguageSupport languageSupport;
    LanguageSupportInit(&languageSupport);
    try
    {
      Initialize(&languageSupport);
    }
    finally
    {
      LanguageSupportFree(&languageSupport);
    }
  }

  static void RunAtExit(ref void* begin, ref void* end)
  {
    if (begin == null)
      return;
    void** first = (void**)_decode_pointer(begin);
    void** last = (void**)_decode_pointer(end);
    while (--last >= first)
    {
      void* function = *last;
      if (function != null)
      {
        *last = null;
        ((delegate*<void>)function)();
      }
    }
    end = begin;
  }

  internal static void _app_exit_callback()
  {
    RunAtExit(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
  }

  internal static void _exit_callback()
  {
    RunAtExit(ref __onexitbegin_m, ref __onexitend_m);
  }

  internal static void _cexit()
  {
    _exit_callback();
  }

  /// <summary>Pointer encoding: the stand-in stores pointers as they are.</summary>
  internal static void* _encode_pointer(void* pointer)
  {
    return pointer;
  }

  internal static void* _decode_pointer(void* pointer)
  {
    return pointer;
  }

  /// <summary>Adds a function to the appdomain's at-exit list; 0 when it is full or missing.</summary>
  internal static int _atexit_m_appdomain(delegate*<void> function)
  {
    if (__onexitbegin_app_domain == null)
      return 0;
    void** end = (void**)_decode_pointer(__onexitend_app_domain);
    void** begin = (void**)_decode_pointer(__onexitbegin_app_domain);
    // The list's bytes were sized for four-byte entries, so a 64-bit pointer takes two of them.
    if ((byte*)(end + 1) - (byte*)begin > __exit_list_size_app_domain * 4)
      return 0;
    *end = function;
    __onexitend_app_domain = _encode_pointer(end + 1);
    return 1;
  }
}
