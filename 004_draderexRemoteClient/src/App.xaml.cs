/*
 * Starts the client only when no other instance has already created the named system semaphore,
 * and otherwise shuts down at once. For the first instance it hands control to the Bootstrapper.
 * Any startup exception is shown in a message box before shutdown; a missing file whose name
 * starts with "Procad" gets a dedicated localized message. The semaphore stays in the field for
 * the process lifetime and is disposed on exit.
 */
using draderex.RemoteClient.Helpers;
using System;
using System.IO;
using System.Threading;
using System.Windows;

namespace draderex.RemoteClient
{
    public partial class App : Application
    {
        private Semaphore _instance;
        /// <summary>
        /// Fixed name shared by every process of this client; changing it would let old and new
        /// builds run side by side.
        /// </summary>
        private const string _instanceId = "{26CFBACE-A46D-4D61-BC14-323D61CDD552}";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            try
            {
                // False means another instance exists and shutdown was already requested, so the
                // bootstrapper is skipped.
                if (_EnsureSingleInstance())
                {
                    var boot = new Bootstrapper();
                    boot.Run();
                }
            }
            catch (FileNotFoundException ex)
            {
                // A missing file whose name begins with "Procad" gets the localized not-installed
                // text instead of the raw exception message.
                if (ex.FileName.StartsWith("Procad"))
                    MessageBox.Show(global::draderex.RemoteClient.Properties.Resources.ProFileNotInstalled, global::draderex.RemoteClient.Properties.Resources.FatalErrorCaption,
                        MessageBoxButton.OK);
                else
                    MessageBox.Show(ex.Message, global::draderex.RemoteClient.Properties.Resources.FatalErrorCaption, MessageBoxButton.OK);
                Current.Shutdown();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, global::draderex.RemoteClient.Properties.Resources.FatalErrorCaption, MessageBoxButton.OK);
                Current.Shutdown();
            }
        }
        protected override void OnExit(ExitEventArgs e)
        {
            _instance.Dispose();
            base.OnExit(e);
        }

        /// <summary>
        /// Ensures if there is only one instance of this client by a global system semaphore if running. Returns success of this semaphore request.
        /// </summary>
        private bool _EnsureSingleInstance()
        {
            bool createdNew;
            // Initial count 0, maximum 1; createdNew is true only if this call created the named
            // semaphore, false if another process already had it.
            _instance = new Semaphore(0, 1, _instanceId, out createdNew);

            if (!createdNew)
            {
                Current.Shutdown();
                return false;
            }
            return true;
        }
    }
}
