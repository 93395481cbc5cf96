/*
 * Shell view model exposing a start page and a main page.
 */
using DalveRo.SP.Module.Shell.Start;
using DalveRo.SP.Module.Shell.Main;

namespace DalveRo.SP.Module.Shell
{
    internal interface IShellViewModel
    {
        IStartViewModel StartPage { get; }
        IMainViewModel MainPage { get; }
    }
}
