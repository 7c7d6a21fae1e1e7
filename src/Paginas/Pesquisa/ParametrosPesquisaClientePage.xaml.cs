/*
 * Code-behind for the client search parameters page; it only loads the XAML layout.
 */
namespace DalriFen.Paginas.Pesquisa
{
    public partial class ParametrosPesquisaClientePage : ContentPage
    {
        public ParametrosPesquisaClientePage()
        {
            InitializeComponent();
        }
    }
}
