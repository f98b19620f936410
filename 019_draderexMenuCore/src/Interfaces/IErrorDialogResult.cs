namespace draderex.Menu.Core.Interfaces
{
	/// <summary>	
	/// Result information of a errordialog session sequence.
	/// </summary>

	public interface IErrorDialogResult
	{
		/// <summary>
		/// Gets or sets the choice by the end user.
		/// </summary>
		ErrorDialogUserChoice Choice { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the error report was sent.
		/// </summary>
		bool MailSent { get; set; }

	}
}
