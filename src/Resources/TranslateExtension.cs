// XAML markup extension {Resource:Translate key}: the AppResources string of that key in the chosen culture.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garsania.Resources
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <summary>
        /// The resource key, e.g. title_NActivity.
        /// </summary>
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }
            // A key missing from the resources shows as the key itself.
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }
    }
}
