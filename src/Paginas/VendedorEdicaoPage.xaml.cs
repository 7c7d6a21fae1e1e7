/*
 * Code-behind for a XAML page that only builds its declared controls.
 */
namespace DalriFen.Paginas;

public partial class VendedorEdicaoPage : ContentPage
{
	public VendedorEdicaoPage()
	{
		// Loads the controls from the matching XAML markup.
		InitializeComponent();
	}
}
