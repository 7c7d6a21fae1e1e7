/*
 * Loads the full product behind a summarized product received through navigation and exposes its
 * images as a bindable list. The QueryProperty attribute fills ProdutoResumido from the navigation
 * parameter of the same name. CarregaProdutoCompletoAsync then reads the product by its Codigo
 * through the service taken from App.ProdutoServico.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using DalriFen.Modelos;
using DalriFen.Servicos;
using DalriFen.ViewModels.@base;

namespace DalriFen.ViewModels
{
    [QueryProperty(nameof(ProdutoResumido), nameof(ProdutoResumido))]
    public partial class ProdutoEdicaoViewmodel : VMBradatroBase
    {
        #region propriedades

        [ObservableProperty]
        private ProdutoResumido produtoResumido;
 
        [ObservableProperty]
        private Produto produto;

        [ObservableProperty]
        private ObservableCollection<Imagem> listaImagensProduto;

        private IProdutoServico servico = App.ProdutoServico;
        #endregion


        public ProdutoEdicaoViewmodel() { 
        }


        public async Task CarregaProdutoCompletoAsync()
        {
            string idErro = "CarregaProdutoCompletoAsync";
            
            // Without a summarized product there is no code to read, so nothing is changed.
            if(ProdutoResumido == null)
                return;

            try
            {
                // Emptied first, so images of a previously shown product disappear even when the
                // read fails or returns null.
                ListaImagensProduto = new ObservableCollection<Imagem>();

                Produto = await servico.LerAsync(ProdutoResumido.Codigo);

                if(Produto == null) return;
                
                var listaTemp = new List<Imagem>();
                for (int i = 0; i < Produto.Imagens.Count; i++)
                    listaTemp.Add(Produto.Imagens[i]);

                ListaImagensProduto = new ObservableCollection<Imagem>(listaTemp);
            }
            catch (Exception ex)
            {
                // Shows only the exception message after a fixed prefix, with idErro passed as the
                // second argument.
                await ExibeErroAsync("Erro ao carregar produto completo." + Environment.NewLine + ex.Message, idErro);
            }
        }

    }
}
