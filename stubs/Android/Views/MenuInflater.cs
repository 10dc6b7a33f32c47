// Stands in for Android.Views.MenuInflater: fills a menu from the app's Resources/menu/NAME.xml, NAME being the
// name of the Resource.Menu field whose value is the id; items inside groups and submenus are taken in order.
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Views
{
    public class MenuInflater : Java.Lang.Object
    {
        internal MenuInflater() { }

        public void Inflate(int menuRes, IMenu menu)
        {
            MenuBuilder builder = (MenuBuilder)menu;
            foreach (XElement element in AppResources.File("menu", AppResources.Name("Menu", menuRes)).Descendants("item"))
            {
                string id = (string)element.Attribute(AppResources.AndroidNs + "id");
                string title = (string)element.Attribute(AppResources.AndroidNs + "title");
                string visible = (string)element.Attribute(AppResources.AndroidNs + "visible");
                builder.Items.Add(new MenuBuilder.Item(id == null ? 0 : AppResources.Id(id), title == null ? "" : AppResources.Text(title), visible != "false"));
            }
        }
    }
}
