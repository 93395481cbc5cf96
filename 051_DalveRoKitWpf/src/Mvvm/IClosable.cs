using System;

namespace DalveRo.Kit.Wpf.Mvvm
{
    /// <summary>
    /// A view model that asks its window to close through RequestClose.
    /// </summary>
    public interface IClosable
    {
        void Close();

        event EventHandler RequestClose;
    }
}
