using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace draderex.Menu.Core.Interfaces
{
    /// <summary>
    /// Settings support interface
    /// </summary>
    public interface ISettingsSupported : IPlugIn
    {
        /// <summary>
        /// When false, the host should not call Load or Save on this plug-in.
        /// </summary>
        bool PersistSettingsSupported { get; }
        /// <summary>
        /// Loads the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        void Load(Dictionary<string, string> settings);

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, string> Save();

        #region UI
        /// <summary>
        /// Gets a value indicating whether UI support is provided
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance [UI control supported]; otherwise, <c>false</c>.
        /// </value>
        bool UIControlSupported { get; }

        /// <summary>
        /// Gets the UI control.
        /// </summary>
        /// <value>The UI control.</value>
        Control UIControl { get; }

        /// <summary>
        /// Gets the caption of the UI setting
        /// </summary>
        /// <value>The UI control caption.</value>
        string UIControlCaption { get; }

        /// <summary>
        /// Gets the order which is used when multiple plugins offer
        /// UI settings support.
        /// </summary>
        /// <value>The UI control merge order.</value>
        int UIControlMergeOrder { get; }

        /// <summary>
        /// Gets the icon which represents this UI setting
        /// </summary>
        /// <value>The UI control icon.</value>
        Image UIControlIcon { get; }

        /// <summary>
        /// Applies pending UI changes.
        /// </summary>
        void ApplyUIChanges();

        /// <summary>
        /// Discards non-applied changes
        /// </summary>
        void DiscardUIChanges();

        #endregion
    }
}
