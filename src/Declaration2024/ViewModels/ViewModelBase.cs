using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Declaration2024.ViewModels;

/// <summary>
/// Minimal change-notification base class that other view models can use instead of ReactiveObject.
/// </summary>
public class ViewModelBase : INotifyPropertyChanged
{
    /// <summary>
    /// PropertyChanged event handler declaration.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Sets a field to a value and raises property changed event if they are not equal.
    /// </summary>
    /// <typeparam name="T">The property type.</typeparam>
    /// <param name="field">The field to assign to.</param>
    /// <param name="value">The value to assign to the field.</param>
    /// <param name="propName">The name of the property.</param>
    /// <returns>True if the value was changed; otherwise, false.</returns>
    protected bool Set<T>(ref T field, T value, string propName)
    {
        // Equality uses the default comparer for T, so reference types without an Equals override
        // are compared by reference. An unchanged value raises no event.
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;

        field = value;
        OnPropertyChanged(propName);
        return true;
    }

    /// <summary>
    /// Raises the property changed event.
    /// </summary>
    /// <param name="propName">The name of the property.</param>
    private void OnPropertyChanged(string propName)
    {
        // With no subscribers this does nothing.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
    }
}
