/*
 * The shared contract for view models that own a WPF element and must be disposed.
 */
using System;
using System.Windows;

namespace TorvaRia.UI
{
    public interface IViewModel : IDisposable
    {
        FrameworkElement View { get; }
    }
}
