/*
 * Read-only favorites data for a navigation container: two flags for whether favorites can be
 * saved, a caption, and two address strings.
 */
namespace draderex.Menu.Core.Interfaces
{
    public interface INavigationContainerFavorites
    {
        #region Favorites Properties

        bool CanSaveFavorites { get; }

        bool CanSaveFavoritesSystemIndependent { get; }

        string FavoritesCaption { get; }

        string FavoritesAddress { get; }

        string SystemIndependentAddress { get; }
        #endregion
    }
}
