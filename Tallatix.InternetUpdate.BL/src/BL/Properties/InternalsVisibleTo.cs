// The update program (027) reads the same settings (ResourcesEx) as this library, and the registration state of an update (OnlineRegistrationChecker).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("LxUpdateManager")]
