/*
 * Declares the callbacks a control implements to receive files dragged and dropped onto it.
 */
using System.Windows.Forms;

namespace DalreRel.Win.MenuApp.FileDrop
{
   public interface IDropTargetControl
   {
      void Activate();
      bool IsDropApplicable { get; }
      bool DragEnter(string fileName);
      void DragLeave();
      bool DragOver();
      void DragDrop(DropItem[] dropItems);
   }
}
