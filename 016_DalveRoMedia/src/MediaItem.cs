/*
 * Describes one play list entry read from JSON, plus a bindable selection flag. Initialize copies
 * the JSON current flag into IsSelected, whose setter raises change notifications. Name prefers
 * Keyref and falls back to the URL-decoded Href.
 */
using System.IO;
using System.Web;
using Newtonsoft.Json;

using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.Media
{
    sealed class MediaItem : BindableBase
    {
        // JsonProperties
        [JsonProperty("id")]
        public string Id
        { get; set; }

        [JsonProperty("keyref")]
        public string Keyref
        { get; set; }

        [JsonProperty("href")]
        public string Href
        { get; set; }

        [JsonProperty("path")]
        public string Path
        { get; set; }

        [JsonProperty("current")]
        public bool Current
        { get; set; }

        // Properties
        [JsonIgnore]
        public string Name
        { get { return Keyref ?? HttpUtility.UrlDecode(Href ?? string.Empty); } }

        /// <summary>
        /// True only when Path names an existing file; a null Path is checked as an empty string,
        /// which gives false.
        /// </summary>
        [JsonIgnore]
        public bool IsValid
        { get { return File.Exists(Path ?? string.Empty); } }

        [JsonIgnore]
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


        // Methods
        public void Initialize()
        {
            // Must run after deserialization, because JSON fills Current but never IsSelected.
            IsSelected = Current;
        }


        // Fields
        [JsonIgnore]
        private bool fIsSelected;
    }
}
