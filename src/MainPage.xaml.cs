/*
 * Page code-behind that only loads its XAML layout through InitializeComponent.
 */
namespace DalriFen;

public partial class MainPage : ContentPage
{
    public MainPage()
    {
        InitializeComponent();
    }
}
