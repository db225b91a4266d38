namespace Lannetra.Common.Datev.ImExport
{
	/// <summary>
	/// Defines the type of a <see cref="DATEV"/> FIBU file.
	/// An instance of this can be used to specify if
	/// the data contained in a <see cref="DATEV"/> FIBU file 
	/// represents bookings (Buchungsstapel),
	/// personal accounts (Personenkonten), impersonal accounts 
	/// (Sachkontenbeschriftungen), texkeys (Textschluessel) or 
	/// terms of payment(Zahlungsbedingungen). <br/>
	/// This also effects character encoding and the file extensions only, not the file format. 
	/// In general a <see cref="DatevCategory.Bookings"/> should have a ".obe" file extension and 
	/// <see cref="DatevCategory.PersonalAccounts"/>, <see cref="DatevCategory.ImpersonalAccounts"/>
	/// <see cref="DatevCategory.Textkeys"/> or <see cref="DatevCategory.TermsOfPayment"/> should have a 
	/// ".kne" file extension.
	/// </summary>
	public enum DatevCategory
	{
		/// <summary>
		/// Specifies that the category could not be detected.
		/// </summary>
		None = 0,
		/// <summary>
		/// <see cref="DatevCategory.PersonalAccounts"/> specifies that the file is used for datev personal accounts data.
		/// Therefore the file must be a .kne file and the second header entry (Datenkategorie) needs to be equal to 16. 
		/// Additionally the file will be encoded with DOS-Standard character encoding.
		/// </summary>
		PersonalAccounts = 16,
		/// <summary>
		/// <see cref="DatevCategory.ImpersonalAccounts"/> specifies that the file is used for datev impersonal accounts data.
		/// Therefore the file must be a .kne file and the second header entry (Datenkategorie) needs to be equal to 20. 
		/// Additionally the file will be encoded with DOS-Standard character encoding.
		/// </summary>
		ImpersonalAccounts = 20,
		/// <summary>
		/// <see cref="DatevCategory.Bookings"/> specifies that the file is used for datev booking data.
		/// This results in a file type name of .obe and a second header value (Datenkategorie) of 21. 
		/// Additionally the file will be encoded with Windows-Standard character encoding.
		/// </summary>
		Bookings = 21,
		/// <summary>
		/// <see cref="DatevCategory.Textkeys"/> specifies that the file is used for datev textkeys data.
		/// Therefore the file must be a .kne file and the second header entry (Datenkategorie) needs to be equal to 44. 
		/// Additionally the file will be encoded with DOS-Standard character encoding.
		/// </summary>
		Textkeys = 44,
		/// <summary>
		/// <see cref="DatevCategory.TermsOfPayment"/> specifies that the file is used for datev terms of payments data.
		/// Therefore the file must be a .kne file and the second header entry (Datenkategorie) needs to be equal to 46. 
		/// Additionally the file will be encoded with DOS-Standard character encoding.
		/// </summary>
		TermsOfPayment = 46
	}
}
