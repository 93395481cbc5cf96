/*
 * Edits a hyperlink property as two strings, an address and a description. _ResetCore splits
 * Property.DisplayValue into them, and _UpdateCore recombines them into a new UrlValue set as
 * InputValue.
 */
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class UrlPropertyItem : PropertyItem
    {
        public UrlPropertyItem(IProperty prop) : base(prop)
        {
            Reset();
            return;
        }

        public string UrlValue
        {
            get => fUrl;
            set
            {
                if (SetProperty(ref fUrl, value)) OnPropertyChanged(nameof(UrlValue));
            }
        }

        public string UrlDescValue
        {
            get => fUrlDesc;
            set
            {
                if (SetProperty(ref fUrlDesc, value)) OnPropertyChanged(nameof(UrlDescValue));
            }
        }

        private protected override void _UpdateCore()
        {
            Property.InputValue = new UrlValue(fUrl, fUrlDesc);
            return;
        }

        private protected override void _ResetCore()
        {
            // If DisplayValue is null or not a UrlValue, both fields become empty strings rather
            // than null.
            var url = Property.DisplayValue as UrlValue;
            UrlValue = url?.Url ?? string.Empty;
            UrlDescValue = url?.Description ?? string.Empty;
            return;
        }

        private string fUrl;
        private string fUrlDesc;
    }
}
