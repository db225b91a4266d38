/*
 * Shows the Windows credential dialog, CredUIPromptForCredentialsW, to ask for a proxy user name
 * and password, and copies the typed password into a SecureString supplied by the caller. The
 * credentials are generic and are not stored by the dialog. The method returns true when the user
 * confirms and false when the user cancels, and any other result code throws.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;

namespace Tallatix.InternetUpdate.BL.ProxyHandling
{
	public class AquireProxyCredentials
	{
		public static bool GetCredentials(
			string caption, 
			string message,
			string targetName,
			out StringBuilder userName,
			bool allowUserNameEditing,
			SecureString password)
		{
			// password must already exist because it is filled in place; userName is always
			// created anew.
			if (password == null)
			{
				throw new System.ArgumentNullException("password");
			}

			// The buffer capacities match the maximum lengths passed to the API, 100 characters
			// each.
			userName = new StringBuilder(CREDUI.MAX_USERNAME_LENGTH);
			StringBuilder stringBuilder = new StringBuilder(CREDUI.MAX_PASSWORD_LENGTH);

			bool save = false;
			CREDUI.INFO credui = new CREDUI.INFO();
			// GetMainwindowHwnd always returns IntPtr.Zero, so the dialog has no owner window.
			credui.hwndParent = GetMainwindowHwnd();
			credui.pszCaptionText = caption;
			credui.pszMessageText = message;
			// cbSize holds the marshalled size of INFO, which the API requires.
			credui.cbSize = Marshal.SizeOf(credui);

			CREDUI.CREDUI_FLAGS flags = CREDUI.CREDUI_FLAGS.GENERIC_CREDENTIALS | CREDUI.CREDUI_FLAGS.DO_NOT_PERSIST;
			if (!allowUserNameEditing)
			{
				// KEEP_USERNAME is added only when the caller does not allow the user name to be
				// edited.
				flags = flags | CREDUI.CREDUI_FLAGS.KEEP_USERNAME;
			}

			CREDUI.ReturnCodes result =  CREDUI.PromptForCredentials(ref credui,
				targetName,
				IntPtr.Zero,
				0,
				userName,
				CREDUI.MAX_USERNAME_LENGTH,
				stringBuilder,
				CREDUI.MAX_PASSWORD_LENGTH,
				ref save,
				flags);

			switch (result)
			{
				case CREDUI.ReturnCodes.NO_ERROR:
				case CREDUI.ReturnCodes.ERROR_CANCELLED:					
					// Cleared first so that earlier content of the SecureString does not come
					// before the new password. On cancel, the buffer's content is copied as well.
					password.Clear();
					string stringValue = stringBuilder.ToString();
					foreach( char chrValue in stringValue){
						password.AppendChar(chrValue);
					}

					return result == CREDUI.ReturnCodes.NO_ERROR;
				default:
					// Every other result code is wrapped; the inner ArgumentException names the
					// code that was returned.
					throw new System.InvalidOperationException("Proxy-Authentifizierung notwendig - Dialog für User und Password kann nicht angezeigt werden", new System.ArgumentException(string.Format("CREDUI.PromptForCredentials returned an error: {0}", result)));
			}
		}

		static IntPtr GetMainwindowHwnd()
		{
			IntPtr hwnd = System.IntPtr.Zero;

			return hwnd;
		}


		private static class CREDUI
		{
			public const int MAX_MESSAGE_LENGTH = 100;
			public const int MAX_CAPTION_LENGTH = 100;
			public const int MAX_GENERIC_TARGET_LENGTH = 100;
			public const int MAX_DOMAIN_TARGET_LENGTH = 100;
			public const int MAX_USERNAME_LENGTH = 100;
			public const int MAX_PASSWORD_LENGTH = 100;

			/// <summary>
			/// The W entry point with CharSet.Unicode passes strings as UTF-16.
			/// </summary>
			[DllImport("credui", EntryPoint = "CredUIPromptForCredentialsW", CharSet = CharSet.Unicode)]
			public static extern ReturnCodes PromptForCredentials(
				ref INFO creditUR,
				string targetName,
				IntPtr reserved1,
				int iError,
				System.Text.StringBuilder userName,
				int maxUserName,
				System.Text.StringBuilder password,
				int maxPassword,
				[MarshalAs(UnmanagedType.Bool)] ref bool pfSave,
				CREDUI_FLAGS flags);

			/// <summary>
			/// Marshalled in declaration order, so the order of the fields must match the native
			/// structure.
			/// </summary>
			public struct INFO
			{
				public int cbSize;
				public IntPtr hwndParent;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string pszMessageText;
				[MarshalAs(UnmanagedType.LPWStr)]
				public string pszCaptionText;
				public IntPtr hbmBanner;
			}

			/// <summary>
			/// The values are Win32 error codes returned by the dialog function.
			/// </summary>
			public enum ReturnCodes
			{
				NO_ERROR = 0,
				ERROR_INVALID_PARAMETER = 87,
				ERROR_INSUFFICIENT_BUFFER = 122,
				ERROR_INVALID_FLAGS = 1004,
				ERROR_NOT_FOUND = 1168,
				ERROR_CANCELLED = 1223,
				ERROR_NO_SUCH_LOGON_SESSION = 1312,
				ERROR_INVALID_ACCOUNT_NAME = 1315,
			}

			/// <summary>
			/// Flags allows values to be combined with |, as done in GetCredentials.
			/// </summary>
			[Flags]
			public enum CREDUI_FLAGS
			{
				INCORRECT_PASSWORD = 0x1,
				DO_NOT_PERSIST = 0x2,
				REQUEST_ADMINISTRATOR = 0x4,
				EXCLUDE_CERTIFICATES = 0x8,
				REQUIRE_CERTIFICATE = 0x10,
				SHOW_SAVE_CHECK_BOX = 0x40,
				ALWAYS_SHOW_UI = 0x80,
				REQUIRE_SMARTCARD = 0x100,
				PASSWORD_ONLY_OK = 0x200,
				VALIDATE_USERNAME = 0x400,
				COMPLETE_USERNAME = 0x800,
				PERSIST = 0x1000,
				SERVER_CREDENTIAL = 0x4000,
				EXPECT_CONFIRMATION = 0x20000,
				GENERIC_CREDENTIALS = 0x40000,
				USERNAME_TARGET_CREDENTIALS = 0x80000,
				KEEP_USERNAME = 0x100000
			}
		}
	}
}
