/*
 * Holds a vendor's ID, name and price as strings, each defaulting to empty, and treats the vendor
 * as valid when a name is present.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;


namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        public partial class Vendor
        {
            // Variables
            public string ID = "", Name = "", Price = "";

            // Constructors
            public Vendor(string ID = "", string Name = "", string Price = "")
            {
                this.ID = ID;
                this.Name = Name;
                this.Price = Price;
            }

            // Methods
            public bool IsValid()
            {
                // Only Name is checked, so a vendor with an empty ID or Price still counts as
                // valid, while a null or empty Name does not.
                if (!string.IsNullOrEmpty(Name)) { return true; }
                return false;
            }
        }
    }
}
