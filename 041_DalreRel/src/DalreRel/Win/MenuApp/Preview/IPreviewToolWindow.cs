/*
 * Plug-in contract for a preview tool window that shows, hides and resets preview data and reports
 * index changes.
 */
namespace DalreRel.Win.MenuApp.Preview
{
	using System;
	using draderex.Menu.Core.Interfaces;

	public interface IPreviewToolWindow : IPlugIn
	{
		event EventHandler<PreviewIndexChangedArgs> PreviewIndexChanged;

		void ShowPreview(PreviewData previewData);

		void InvisiblePreview();

		void Reset();
	}
}
