using NewClock.Data;
using Xamarin.Forms;

namespace Clock
{
    public class DetailViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Template2 { get; set; }

        /// <summary>
        /// Every item, which must be a CityDetail, gets Template2, so a null Template2 leaves items without a
        /// template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var details = (CityDetail)item;
           
            return Template2;

        }
    }
}
