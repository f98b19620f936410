/*
 * Describes one ProFile document type by name and numeric id, with a flag telling whether it also
 * appears in draderex. Setting the flag raises PropertyChanged only when the value actually
 * changes. The name for the event comes from a lambda overload that turns the property reference
 * into its name.
 */
using System;
using System.ComponentModel;

namespace draderex.RemoteClient.Helpers
{
    public class ProFileDocumentTypes : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public int ID { get; set; }

        private bool _IsKnownInDraderex;
        /// <summary>
        /// Wenn der Dokumenttyp in DRADEREX vorhanden ist -> TRUE
        /// </summary>
        public bool IsKnownInDraderex
        {
            get { return _IsKnownInDraderex; }
            set
            {
                if (_IsKnownInDraderex != value)
                {
                    _IsKnownInDraderex = value;
                    OnPropertyChanged(() => IsKnownInDraderex);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Wandelt einen Lamda _ prop => prop.xxx, in einen String
        /// </summary>
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");

            // The lambda body must be a plain member access such as () => IsKnownInDraderex; any
            // other expression makes this cast throw.
            var expression = (System.Linq.Expressions.MemberExpression)propertyExpression.Body;
            OnPropertyChanged(expression.Member.Name);
        }

        protected void UnsubscribePropertyChanged()
        {
            // Drops every subscribed handler at once, including handlers added by other objects.
            this.PropertyChanged = null;
        }
    }
}
