/*
 * Wraps one path for the selection list, with Name taken as its last segment by Path.GetFileName.
 * IsSelected starts checked and raises change notifications, so the check boxes and the view
 * model's Result stay in step.
 */
using System.IO;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Workbench
{
    class PathItem : BindableBase
    {
        public PathItem(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
            IsSelected = true;
        }

        public string Path { get; private set; }

        public string Name { get; private set; }

        public bool IsSelected
        {
            get { return fIsSelected; }
            set
            {
                if (SetProperty(ref fIsSelected, value))
                {
                    OnPropertyChanged(() => IsSelected);
                }
            }
        }
        private bool fIsSelected = true;

    }
}
