/*
 * Code-behind for a XAML content view; the constructor only loads its markup.
 */
namespace DalriFen.Controls
{
    public partial class FlyoutHeader : ContentView
    {
        public FlyoutHeader()
        {
            InitializeComponent();
        }
    }
}
