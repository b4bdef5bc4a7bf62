using Xamarin.Forms;

namespace Clock
{
    public class DetailViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template2 { get; set; }

        /// <summary>
        /// Every item gets Template2, so a null Template2 leaves items without a template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return Template2;
        }
    }
}
