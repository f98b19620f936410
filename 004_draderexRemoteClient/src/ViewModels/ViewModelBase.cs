/*
 * Base for the client's view models: it raises PropertyChanged for a given property name and
 * routes Dispose to an overridable OnDispose hook.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace draderex.RemoteClient.ViewModels
{
    public abstract class ViewModelBase: INotifyPropertyChanged, IDisposable
    {
        public virtual string DisplayName { get; protected set; }

        #region Debugging Aides
        /// <summary>
        /// Calls to this method are dropped unless DEBUG is defined. It throws only when
        /// ThrowOnInvalidPropertyName is true, which stays false unless a subclass overrides it.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;
                if (this.ThrowOnInvalidPropertyName)
                {
                    throw new System.Exception(msg);
                }
            }
        }

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        #endregion


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first keeps a concurrent unsubscribe from nulling it between the
            // check and the call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion  // INotifyPropertyChanged Members

        #region IDisposable Members

        public void Dispose()
        {
            this.OnDispose();
        }

        protected virtual void OnDispose()
        {
        }

        #endregion  // IDisposable Members
    }
}
