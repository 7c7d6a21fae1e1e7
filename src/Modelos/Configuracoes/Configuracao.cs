/*
 * Holds the app's settings row in the Configuracoes table. Each yes/no flag is stored as an
 * "S"/"N" string and paired with a bool property that reads and writes that string. The
 * parameterless constructor keeps the property initializers, and the bool-taking constructor
 * applies a fixed set of start-up values. The explicit conversion builds an instance from a
 * ConfiguracaoTabelaDB row. Display settings (theme, list grouping, items per list) and a version
 * number sit beside the flags.
 */
using SQLite;
using DalriFen.Modelos.tabelasBanco.Configuracoes;

namespace DalriFen.Modelos.Configuracoes
{
    [Table("Configuracoes")]
    public class Configuracao
    {
        public string EmpresaCNPJ { get; set; } = "";

        /// <summary>
        /// Only the exact uppercase "S" reads as true in the paired bool, so "s", "Y" or any other
        /// text reads as false. Writing the bool always stores "S" or "N".
        /// </summary>
        public string Configurado { get; set; } = "N"; // S/N 
        public bool ConfiguradoBool
        {
            get { return Configurado == "S"; }
            set { Configurado = value == true ? "S" : "N"; }
        }

        public string SomenteAPI { get; set; } = "N"; // S/N 
        public bool SomenteAPIBool
        {
            get { return SomenteAPI == "S"; }
            set { SomenteAPI = value == true ? "S" : "N"; }
        }

        public string BloqueiaAlteracoesConfiguracoes { get; set; } = "N"; // S/N 
        public bool BloqueiaAlteracoesConfiguracoesBool
        {
            get { return BloqueiaAlteracoesConfiguracoes == "S"; }
            set { BloqueiaAlteracoesConfiguracoes = value == true ? "S" : "N"; }
        }



        public string BloqueiaClientes { get; set; } = "N"; // S/N 
        public bool BloqueiaClientesBool
        {
            get { return BloqueiaClientes == "S"; }
            set { BloqueiaClientes = value == true ? "S" : "N"; }
        }

        public string VendeSemEstoque { get; set; } = "N"; // S/N 
        public bool VendeSemEstoqueBool
        {
            get { return VendeSemEstoque == "S"; }
            set { VendeSemEstoque = value == true ? "S" : "N"; }
        }

        public string OcultaPrecosCadastroProdutos { get; set; } = "N"; // S/N 
        public bool OcultaPrecosCadastroProdutosBool
        {
            get { return OcultaPrecosCadastroProdutos == "S"; }

            set { OcultaPrecosCadastroProdutos = value == true ? "S" : "N"; }
        }
        public string ExibePrecosSomentePedido { get; set; } = "N"; // S/N 
        public bool ExibePrecosSomentePedidoBool
        {
            get { return ExibePrecosSomentePedido == "S"; }

            set { ExibePrecosSomentePedido = value == true ? "S" : "N"; }
        }
        public string OcultaEstoque { get; set; } = "N"; // S/N 
        public bool OcultaEstoqueBool
        {
            get { return OcultaEstoque == "S"; }
            set { OcultaEstoque = value == true ? "S" : "N"; }
        }

        public string ProdutoPelaTabelaCliente { get; set; } = "N"; // S/N 
        public bool ProdutoPelaTabelaClienteBool
        {
            get { return ProdutoPelaTabelaCliente == "S"; }
            set { ProdutoPelaTabelaCliente = value == true ? "S" : "N"; }
        }

        /// <summary>
        /// Unlike the other flags this one has no initializer, so on a new instance it is null and
        /// its bool reads false until set; the bool setter then stores "S" or "N".
        /// </summary>
        public string? PermiteDefinirVendedorNoPedido { get; set; } // S/N 
        public bool PermiteDefinirVendedorNoPedidoBool
        {
            get { return PermiteDefinirVendedorNoPedido == "S"; }
            set { PermiteDefinirVendedorNoPedido = value == true ? "S" : "N"; }
        }


        public string AgruparListaProduto { get; set; } = "N"; // S/N 

        public string AgruparListaCliente { get; set; } = "N";

        public string Tema { get; set; } = "A";

        public int ItensListaProdutos { get; set; } = 5;

        public int ItensListaClientes { get; set; } = 5;

        public int ItensListaPedidos { get; set; } = 5;

        /// <summary>
        /// The conversion from ConfiguracaoTabelaDB does not fill this list, so converted instances
        /// leave it null; only the start-up constructor creates an empty list.
        /// </summary>
        public List<VendedorAdicional>? ListaVendedoresAdicionais { get; set; }
        public int Versao { get; set; }

        /// <summary>
        /// Keeps the initializers: every flag is "N" except PermiteDefinirVendedorNoPedido, which
        /// is null, and EmpresaCNPJ is empty.
        /// </summary>
        public Configuracao() { }

        /// <summary>
        /// The argument's value does not change the result. Either way it sets start-up values that
        /// differ from the initializers: EmpresaCNPJ "0"; BloqueiaClientes,
        /// OcultaPrecosCadastroProdutos, ExibePrecosSomentePedido and ProdutoPelaTabelaCliente "S";
        /// an empty vendor list; and version 0.
        /// </summary>
        public Configuracao(bool modoInicio)
        {
            EmpresaCNPJ = "0";
            Configurado = "N";
            SomenteAPI = "N";
            BloqueiaAlteracoesConfiguracoes = "N";
            BloqueiaClientes = "S";
            VendeSemEstoque = "N";
            OcultaPrecosCadastroProdutos = "S";
            ExibePrecosSomentePedido = "S";
            OcultaEstoque = "N";
            ProdutoPelaTabelaCliente = "S";
            Tema = "A";
            AgruparListaCliente = "N";
            AgruparListaProduto = "N";
            ItensListaProdutos = 5;
            ItensListaClientes = 5;
            ItensListaPedidos = 5;
            PermiteDefinirVendedorNoPedido = "N";
            ListaVendedoresAdicionais = new List<VendedorAdicional>();
            Versao = 0;
        }

        /// <summary>
        /// Copies each stored column by name, so a column added to both classes must be added here
        /// as well, or the converted instance keeps its initializer value. Strings are copied as
        /// they are, so a row holding "s" reads false through the bool properties.
        /// </summary>
        public static explicit operator Configuracao(ConfiguracaoTabelaDB v)
        {
            return new Configuracao()
            {
                EmpresaCNPJ = v.EmpresaCNPJ,
                Configurado = v.Configurado,
                SomenteAPI = v.SomenteAPI,
                BloqueiaAlteracoesConfiguracoes = v.BloqueiaAlteracoesConfiguracoes,
                BloqueiaClientes = v.BloqueiaClientes,
                VendeSemEstoque = v.VendeSemEstoque,
                OcultaPrecosCadastroProdutos = v.OcultaPrecosCadastroProdutos,
                ExibePrecosSomentePedido = v.ExibePrecosSomentePedido,
                OcultaEstoque = v.OcultaEstoque,
                ProdutoPelaTabelaCliente = v.ProdutoPelaTabelaCliente,
                Tema = v.Tema,
                AgruparListaCliente = v.AgruparListaCliente,
                AgruparListaProduto = v.AgruparListaProduto,
                ItensListaProdutos = v.ItensListaProdutos,
                ItensListaClientes = v.ItensListaClientes,
                ItensListaPedidos = v.ItensListaPedidos,
                PermiteDefinirVendedorNoPedido = v.PermiteDefinirVendedorNoPedido,
                Versao = v.Versao
            };
        }
    }
}
