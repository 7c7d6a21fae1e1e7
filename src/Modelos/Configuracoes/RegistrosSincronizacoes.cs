/*
 * Keeps one long counter per data kind in the RegistrosSincronizacoes table, covering stock,
 * prices, products, clients, orders, finance, credit, payment conditions, price tables and images.
 */
using SQLite;

namespace DalriFen.Modelos.Configuracoes
{
    [Table("RegistrosSincronizacoes")]
    public class RegistrosSincronizacoes
    {
        public long Estoque { get; set; }
        public long Precos { get; set; }
        public long Produto { get; set; }
        public long ProdutoCategoria { get; set; }
        public long ProdutoMarca { get; set; }
        public long Cliente { get; set; }
        public long Pedido { get; set; }
        public long Financeiro { get; set; }
        public long Configuracoes { get; set; }
        public long RegrasCredito { get; set; }
        public long CategoriasCredito { get; set; }
        public long CondicoesPagamento { get; set; }
        public long TabelasPrecos { get; set; }
        public long Imagens { get; set; }


        /// <summary>
        /// Setting each of the fourteen counters to 0 matches the default for long, so a new
        /// instance starts with every kind at zero. A property added above needs its own line here
        /// only if it must start at a nonzero value.
        /// </summary>
        public RegistrosSincronizacoes()
        {
            Estoque = 0;
            Precos = 0;
            Produto = 0;
            ProdutoCategoria = 0;
            ProdutoMarca = 0;
            Cliente = 0;
            Pedido = 0;
            Financeiro = 0;
            Configuracoes = 0;
            RegrasCredito = 0;
            CategoriasCredito = 0;
            CondicoesPagamento = 0;
            TabelasPrecos = 0;
            Imagens = 0;
        }
    }
}
