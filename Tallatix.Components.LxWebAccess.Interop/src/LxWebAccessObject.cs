namespace Tallatix.Components.LxWebAccess.Interop
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Coclass interface of LxWebAccessObjectClass: "new LxWebAccessObject()" creates the COM object.
	/// </summary>
	[ComImport]
	[Guid("4C785741-F86F-448E-B37D-2C44BF941431")]
	[CoClass(typeof(LxWebAccessObjectClass))]
	internal interface LxWebAccessObject : ILxWebAccess
	{
	}
}
