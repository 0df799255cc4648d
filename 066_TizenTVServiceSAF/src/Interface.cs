/*
 * Declares contracts for binding updates from a view model, commands guarded by CanExecute,
 * property-change notification through the SAF delegate, and window focus callbacks.
 */
using System;
using System.Reflection;
using Tizen.Applications;
using Tizen.TV.Service.SAF;

namespace Tizen.TV.Service.SAF
{
    public interface IBinder
    {
        /// <summary>
        /// Takes an integer bind type, the reflected view-model property and the view model that
        /// owns it.
        /// </summary>
        void UpdateProperty(int bindType, PropertyInfo propertyInfo, ViewModelBase _viewModel);
    }

    public interface ICommand
    {
        event EventHandler CanExecuteChanged;
        bool CanExecute(object sender, CommandEventArgs args);
        void Execute(object sender, CommandEventArgs args);
    }

    public interface INotifyPropertyChanged
    {
        event PropertyChangedEventHandler PropertyChanged;
    }

    public interface IWindow
    {
        void OnWindowFocusIn();
        void OnWindowFocusOut();
    }
}
