/*
 * Attaches a NativeWindow to the MdiClient of the main MDI form, so messages sent to that client
 * window pass through this object. Hook attaches at most once until Unhook releases the handle and
 * forgets the client. After that, Hook can attach again.
 */
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using static draderex.Menu.Core.Foundation.PlugIn;

namespace DalreRel.Win.MenuApp
{
    class MdiClientSubClasser : NativeWindow
    {
		#region Fields

        private bool _hooked;
        private MdiClient _mdiClient;

		#endregion

        public MdiClientSubClasser()
        {
            _hooked = false;
        }

		#region Methods

        public void Hook()
        {
            if (!_hooked)
            {
                //hook mdi client window
                _mdiClient = MdiParentForm.Form.Controls.OfType<MdiClient>().FirstOrDefault();
                // When the form has no MdiClient yet, nothing is attached and _hooked stays false,
                // so a later Hook call tries again.
                if (_mdiClient != null)
                {
                    this.AssignHandle(_mdiClient.Handle);
                    _hooked = true;
                }
            }
        }

        public void Unhook()
        {
            if (_hooked)
            {
                this.ReleaseHandle();
                _hooked = false;
                _mdiClient = null;
            }
        }

        #endregion

        #region Properties

        public MdiClient MdiClient
        {
            get
            {
                return _mdiClient;
            }
        }

        #endregion
    }
}
