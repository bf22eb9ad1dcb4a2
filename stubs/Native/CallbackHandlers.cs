// Stand-in of the native host's callback-handler interfaces. The host implements them; here each
// is a plain native table of function pointers (void*) that the host (or a test) fills; the
// comment on each gives its signature. Every function gets the handler itself first, as a C++
// method gets `this`. Strings are UTF-16 and null-terminated; bool results are bytes (0 = false).
// A handler of a derived interface starts with its base's table.
using System.Runtime.InteropServices;

/// <summary>Answers the imposition engine's questions and hears its progress.</summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ILibraryMultiUpCallbackHandler
{
  /// <summary>delegate*&lt;ILibraryMultiUpCallbackHandler*, int, int, byte&gt;</summary>
  public void* OnFireProgress;
  /// <summary>delegate*&lt;ILibraryMultiUpCallbackHandler*, int, int, byte&gt;</summary>
  public void* OnLayoutIsSkipped;
  /// <summary>delegate*&lt;ILibraryMultiUpCallbackHandler*, int, int, byte&gt;</summary>
  public void* OnLayoutIsBlank;
  /// <summary>delegate*&lt;ILibraryMultiUpCallbackHandler*, int, int, int&gt;</summary>
  public void* OnGetNumberOfLayoutCopies;
}

/// <summary>
/// Answers the scripting API's requests: the value of a variable's expression for the current record
/// (a string that stays valid until the next call, or null), a variable's registration (register,
/// scope, name, expression, expected type, is text), a repaint of the current view, and whether an
/// expression parses.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ILibraryPSMailAPICallbackHandler
{
  /// <summary>delegate*&lt;ILibraryPSMailAPICallbackHandler*, char*, char*, char*, char*&gt;</summary>
  public void* OnRequestEvaluateVariable;
  /// <summary>delegate*&lt;ILibraryPSMailAPICallbackHandler*, byte, char*, char*, char*, int, byte, void&gt;</summary>
  public void* OnRequestRegisterVariable;
  /// <summary>delegate*&lt;ILibraryPSMailAPICallbackHandler*, void&gt;</summary>
  public void* OnRequestUpdateCurrentView;
  /// <summary>delegate*&lt;ILibraryPSMailAPICallbackHandler*, char*, byte&gt;</summary>
  public void* OnRequestParseExpression;
}

/// <summary>
/// Hears a property change (property name, old and new value as text): before it, where a 0 answer
/// vetoes it, and after it.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct IPropertiesBaseCallbackHandler
{
  /// <summary>delegate*&lt;IPropertiesBaseCallbackHandler*, char*, char*, char*, byte&gt;</summary>
  public void* OnPropertyValueChanging;
  /// <summary>delegate*&lt;IPropertiesBaseCallbackHandler*, char*, char*, char*, void&gt;</summary>
  public void* OnPropertyValueChanged;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IPluginPropertiesBaseCallbackHandler
{
  public IPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IDataFieldPropertiesCallbackHandler
{
  public IPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct ILayoutPropertiesCallbackHandler
{
  public IPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IRegionalSettingsPropertiesCallbackHandler
{
  public IPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IImageObjectPropertiesCallbackHandler
{
  public IPluginPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IPDFPagePropertiesCallbackHandler
{
  public IPluginPropertiesBaseCallbackHandler Base;
}

[StructLayout(LayoutKind.Sequential)]
internal struct IVariableTextPropertiesCallbackHandler
{
  public IPluginPropertiesBaseCallbackHandler Base;
}

/// <summary>The bridge calls nothing on these; it only stores them.</summary>
[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct IPswTemplateCallbackHandler
{
}

[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct IPsmPluginCallbackHandler
{
}

[StructLayout(LayoutKind.Sequential, Size=8)]
internal struct IPropertyGridExCallbackHandler
{
}
