// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming

using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Hmg.Core.Diagnostics.Logging;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Properties;

namespace Tallatix.InternetUpdate.BL.SpecialServices {

	[SuppressMessage("Microsoft.Portability", "CA1903:UsePortableAssemblies")]
	public class SingleProgramInstance : IDisposable {
		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
		private const int SW_RESTORE = 9;
		private Mutex _processSync;
		
		[DllImport("user32.dll", SetLastError = false)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", SetLastError = false)]
		private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

	    [DllImport("user32.dll", SetLastError = false)]
	    private static extern bool IsIconic(IntPtr hWnd);

	    /// <summary>
	    /// Der alte Name vom Win32-Prozess, der auch LISA heisst.
	    /// </summary>
	    private readonly string _processName = ResourcesEx.MutexAssembly;

	    /// <summary>
	    /// Der Name des Mutex, oder Semaphoren von LISA.
	    /// </summary>
	    /// <remarks>Dieser Name wird gebraucht, um die laufende LISA-App
	    /// ans Vordergrund zu bringen (siehe <see cref="RaiseOtherProcess"/>.)</remarks>
	    public string MutexName { get { return "Global\\" + _processName + identifier; } }

	    /// <summary>
	    /// Der Bezeichner von Mutex. Siehe <see cref="ResourcesEx.MutexIdentifier"/>.
	    /// </summary>
	    private readonly string identifier = ResourcesEx.MutexIdentifier;

	    private bool _owned;
		
		public SingleProgramInstance()
		{
		}


		
		
		/// <summary>
		/// Abfragen vom Zustand der LISA.
		/// </summary>
		/// <returns>True, wenn eine andere LISA ausgeführt wird.</returns>
		public bool IsLisaRunning {
			get {
				try 
				{
			        bool isCreatedNew;
				    // Opening the mutex without taking ownership only probes; if it already
				    // existed, another process holds the name.
				    using (new Mutex(false, MutexName, out isCreatedNew))
                    {
                        return !isCreatedNew;
                    }
				}
				catch(ApplicationException)
				{	
					return true;
				}
				catch (UnauthorizedAccessException)
				{
					return true;
				}
			}
		}        
		
		public void CreateMutex()
		{
			// _owned is true only if this call created the mutex and so holds it; Release depends
			// on that flag.
			_processSync = new Mutex(true, MutexName, out _owned);
		}


		
		public bool IsSingleInstance { get { return _owned; } }
		
		/// <summary>
		/// Der andere Prozess wird ans Vordergrund gebracht.
		/// </summary>
		
		public void RaiseOtherProcess()
		{
			Process current = Process.GetCurrentProcess();
			// Only the first other process with a main window is raised; a missing window handle
			// stops the search.
			foreach (Process process in Process.GetProcessesByName(_processName)) {
				
				if (current.Id != process.Id) {
					IntPtr hWnd = process.MainWindowHandle;
					if (hWnd == IntPtr.Zero) {
					    _logger.Info(CultureInfo.InvariantCulture, "RaiseOtherProcess: MainWindowHandle not found.");
					    break;
					}

				    // A minimized window is restored first, since bringing it forward alone would
				    // leave it minimized.
				    if(IsIconic(hWnd)){
					    _logger.Info(CultureInfo.InvariantCulture, "RaiseOtherProcess: Call ShowWindowAsync");
						ShowWindowAsync(hWnd, SW_RESTORE);					
				    }
				    bool setForeGroundResult = SetForegroundWindow(hWnd);
				    _logger.Info(CultureInfo.InvariantCulture, "RaiseOtherProcess: SetForegroundWindow result={0}", setForeGroundResult);
					break;
				}
			}
		}

		private void Release()
		{
			// ReleaseMutex is called only when owned, since releasing an unowned mutex throws; the
			// flag is then cleared so a second Dispose does nothing.
			if (_owned && _processSync != null) {
				_processSync.ReleaseMutex();
				_owned = false;
			}
		}
		
		/// <summary>
		/// Mutex wird freigemacht.
		/// </summary>
		
		public void Dispose()
		{
			Release();
		}
	}
}
