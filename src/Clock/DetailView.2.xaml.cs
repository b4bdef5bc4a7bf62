using NewClock.Data;
using Xamarin.Forms;

namespace Clock
{
    public class DetailViewTemplateSelector : DataTemplateSelector
    {
       
        public DataTemplate Template2 { get; set; } 

        /// <summary>
        /// Every item gets Template2.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var details = (CityDetail)item;
          
            return Template2;
        }
    }
}
