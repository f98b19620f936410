/*
 * Wraps a Windows Forms form as an error dialog parent. The main-form variant is a singleton that
 * is created lazily and bound to the MDI parent form on first access.
 */
using System.Windows.Forms;

using draderex.Menu.Core.Foundation;

namespace draderex.Menu.Core.Interfaces
{
	public class ErrorDialogParentForm : IErrorDialogParent
	{
		public Form ParentForm { get; set; }
	}

	public class ErrorDialogParentMainForm : ErrorDialogParentForm, IErrorDialogParent
	{
		private static IErrorDialogParent _current;

		public static IErrorDialogParent Current
		{
			get
			{
				IErrorDialogParent current = _current;
				if (current == null) {
					current = new ErrorDialogParentMainForm();
					((ErrorDialogParentForm)current).ParentForm = PlugIn.MdiParentForm.Form;
					_current = current;
				}
				return current;
			}
		}

		/// <summary>
		/// Private, so Current is the only way to get an instance.
		/// </summary>
		private ErrorDialogParentMainForm()
		{
		}
	}
}
