// The update program (027) reads the same settings (ResourcesEx) as this library.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LxUpdateManager")]
