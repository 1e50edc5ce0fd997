/*
 * Base for models whose setters pass the old value: reflection reads the property's new value and
 * PropertyChanged fires only when the two differ by Object.Equals.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Reflection;

namespace Doklad.PCL.DAL
{
    public class NotifyBase : INotifyPropertyChanged
    {
        #region Public Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events


        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "", object value = null)
        {
            bool baseChanged = true;
            // If no public property has that name, there is nothing to compare, so the event
            // always fires.
            PropertyInfo pi = GetType().GetProperty(propertyName);
            if (pi != null)
                baseChanged = !Object.Equals(value, pi.GetValue(this, null));

            if (baseChanged)
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
