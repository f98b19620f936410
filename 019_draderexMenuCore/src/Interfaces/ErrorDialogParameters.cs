/*
 * Plain data holders that carry what an error dialog should show and which choices it offers, and
 * bring back the choice the user made.
 */
namespace draderex.Menu.Core.Interfaces
{
	public class ErrorDialogParameters : IErrorDialogParameters
	{
		public IErrorDialogParent Parent { get; set; }

		public ErrorDialogLevel Level { get; set; }

		public string Message { get; set; }

		public string Details { get; set; }

		public ErrorDialogUserChoice Choices { get; set; }

		public ErrorDialogUserChoice? DefaultChoice { get; set; }
	}

	public class ErrorDialogResult : IErrorDialogResult
	{
		public ErrorDialogUserChoice Choice { get; set; }

		public bool MailSent { get; set; }
	}
}
