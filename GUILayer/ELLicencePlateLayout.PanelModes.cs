using Android.Widget;

namespace GUILayer
{
    /// <summary>
    /// The three panel modes of the licence plate input: the country list (string array
    /// "spinner_array", as in the trailer change), a plate field, or a free manual entry.
    /// </summary>
    public partial class ELLicencePlateLayout
    {
        private void AddCountryLayout()
        {
            Spinner spinner = new Spinner(Context);
            ArrayAdapter adapter = ArrayAdapter.CreateFromResource(Context, PIResourceExternal.GetIdForStringArray("spinner_array"), Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;
            AddView(spinner);
        }

        private void AppPlateLayout()
        {
            AddView(new EditText(Context) { TextSize = 22 });
        }

        private void AddManuellLayout()
        {
            AddView(new EditText(Context) { Id = PIResourceExternal.GetId("txtManuellPlate") });
        }
    }
}
