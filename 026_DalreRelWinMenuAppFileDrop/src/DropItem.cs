/*
 * Abstract base for the drop item kinds passed to the owner after a drop.
 */
namespace DalreRel.Win.MenuApp.FileDrop
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	[ SuppressMessage( "Design", "CA1020:Avoid namespaces with few types", Justification = "The types are related." ) ]
	public abstract class DropItem
	{
		protected DropItem()
		{
		}
	}
}
