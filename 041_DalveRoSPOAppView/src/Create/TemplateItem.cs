using System.Windows.Media.Imaging;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Template;

namespace DalveRo.SPO.App.View.Create
{
    /// <summary>
    /// A template in the template lists: its icon (and the cloud mark of a server template), the
    /// selection and cut marks. Two items are equal when their templates match (server templates by
    /// id, local ones by path).
    /// </summary>
    internal sealed class TemplateItem : BindableBase
    {
        private bool fIsSelected;
        private bool fIsCut;
        private BitmapImage fServerIcon;

        public TemplateItem(ITemplate template, BitmapImage icon)
        {
            Template = template;
            Icon = icon;
        }

        public ITemplate Template { get; }
        public BitmapImage Icon { get; }
        public string Id => Template.UniqueId;
        public string Name => Template.Name;
        public string Location => Template.Location;

        public string Group
        {
            get => Template.Group;
            set => Template.Group = value;
        }

        public BitmapImage ServerIcon
        {
            get => fServerIcon;
            set => SetProperty(ref fServerIcon, value);
        }

        public bool IsSelected
        {
            get => fIsSelected;
            set => SetProperty(ref fIsSelected, value);
        }

        public bool IsCut
        {
            get => fIsCut;
            set => SetProperty(ref fIsCut, value);
        }

        public bool HasLocation(string path) => Location.MatchPath(path);

        public TemplateItem Clone() => new TemplateItem(Template.Clone(), Icon) { ServerIcon = ServerIcon };

        public override bool Equals(object obj) => obj is TemplateItem other && Template.Match(other.Template);

        public override int GetHashCode() => Template.FromServer ? 1 : 0;
    }
}
