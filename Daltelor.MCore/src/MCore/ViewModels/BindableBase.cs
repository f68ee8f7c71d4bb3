/*
 * Implements INotifyPropertyChanged for view models: SetProperty stores a new value and raises
 * PropertyChanged only when it differs from the old one.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Daltelor.MCore.ViewModels
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool SetProperty<T>(
            ref T storage,
            T value,
            [CallerMemberName]string propertyName = null)
        {
            // Object.Equals accepts null on either side, and equal values return false without
            // raising any event.
            if (Object.Equals(storage, value))
                return false;
            
            storage = value;
            OnPropertyChanged(propertyName);
            
            return true;
        }
        /// <summary>
        /// CallerMemberName supplies the calling property's name when no name is passed.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
