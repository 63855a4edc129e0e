/*
 * Declares the Windows Script Host shortcut COM interface so managed code can set a shortcut's
 * description, icon and target and then persist it. Property changes reach the shortcut file only
 * when Save is called, so Save must come last.
 */
namespace IWshRuntimeLibrary {
  /// <summary>
  /// The GUID and TypeIdentifier let this local declaration match the COM type by its identity
  /// rather than by its assembly.
  /// </summary>
  [System.Runtime.InteropServices.Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
  [System.Runtime.InteropServices.ComImport]
  [System.Reflection.DefaultMember("FullName")]
  [System.Runtime.InteropServices.TypeIdentifier]
  public interface IWshShortcut {
    /// <summary>
    /// Getter and setter share dispatch id 1001, and strings cross as BSTRs.
    /// </summary>
    string Description { 
      [System.Runtime.InteropServices.DispId(1001)]
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      get; 
      [System.Runtime.InteropServices.DispId(1001)]
      [param: System.Runtime.InteropServices.In]
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      set; }
    
    string IconLocation { 
      [System.Runtime.InteropServices.DispId(1003)]
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      get; 
      [System.Runtime.InteropServices.DispId(1003)]
      [param: System.Runtime.InteropServices.In]
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      set; }
    
    string TargetPath { 
      [System.Runtime.InteropServices.DispId(1005)]
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      get; 
      [System.Runtime.InteropServices.DispId(1005)]
      [param: System.Runtime.InteropServices.In]
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
      set; }
    
    /// <summary>
    /// Writes the property values set so far to the shortcut file.
    /// </summary>
    [System.Runtime.InteropServices.DispId(2001)]
    void Save();
  }
}
