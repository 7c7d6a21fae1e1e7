/*
 * SQLite row classes for API connection settings, app configuration, companies, sync counters and
 * sellers. Each class pairs sqlite-net attributes (Table, PrimaryKey, NotNull) with static
 * helpers: TabelaNome returns the table name, ListaCampos returns the column names built with
 * nameof, and Campos joins them for hand-written SQL such as QuerySelectTodos. Explicit conversion
 * operators copy a model object into its row form field by field, so adding a column means
 * changing the property, ListaCampos and the operator together. EmpresaTabelaDB and
 * VendedorTabelaDB put their own columns first and then append those returned by ListaCamposBase.
 */
using System.Collections.Generic;
using System.Linq;
using DalriFen.Modelos.@base;
using SQLite;
using System.Text.Json;
using System;
using System.Timers;
using System.Net.Http;
using DalriFen.Modelos.Configuracoes;

namespace DalriFen.Modelos.tabelasBanco.Configuracoes
{
    /// <summary>
    /// Row of API address and login data, keyed by Codigo, so the table holds at most one row per
    /// Codigo.
    /// </summary>
    [Table("ConfiguracoesAPI")]
    public class ConfiguracaoAPITabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }

        [NotNull]
        public string EnderecoBase { get; set; }

        [NotNull]
        public string UrlAPI { get; set; }

        [NotNull]
        public string UsuarioLogin { get; set; }

        [NotNull]
        public string SenhaLogin { get; set; }

        /// <summary>
        /// The three token fields have no NotNull attribute, unlike the address and login columns
        /// above, so they may be stored as null.
        /// </summary>
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        public DateTime? DataExpiracaoRefreshToken { get; set; }

        /// <summary>
        /// sqlite-net needs a parameterless constructor to build rows read from the table; this one
        /// leaves every property at its default (null).
        /// </summary>
        public ConfiguracaoAPITabelaDB() { }

        /// <summary>
        /// Seeds a row for the given code with empty strings so every NotNull column has a value on
        /// insert. The refresh-token expiry is set to DateTime.MinValue rather than null.
        /// </summary>
        public ConfiguracaoAPITabelaDB(string codigo)
        {
            Codigo = codigo;
            EnderecoBase = "";
            UrlAPI = "";
            UsuarioLogin = "";
            SenhaLogin = "";
            Token = "";
            RefreshToken = "";
            DataExpiracaoRefreshToken = DateTime.MinValue;
        }

        public static string TabelaNome()
        {
            return "ConfiguracoesAPI";
        }
        /// <summary>
        /// Names come from nameof, so renaming a property keeps this list in step. The order here
        /// is the order in which Campos emits the columns.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Codigo),
                nameof(EnderecoBase),
                nameof(UrlAPI),
                nameof(UsuarioLogin),
                nameof(SenhaLogin),
                nameof(Token),
                nameof(RefreshToken),
                nameof(DataExpiracaoRefreshToken),
            };
        }
        /// <summary>
        /// Puts a comma and a line break between names, leaving no comma after the last one. For
        /// example, "Codigo," and "EnderecoBase," each sit on their own line and the list ends with
        /// "DataExpiracaoRefreshToken", ready for a select list.
        /// </summary>
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies all eight fields as they are, with no defaults, so a null in the source model
        /// stays null here. A null v throws on the first member access.
        /// </summary>
        public static explicit operator ConfiguracaoAPITabelaDB(ConfiguracaoAPI v)
        {
            return new ConfiguracaoAPITabelaDB()
            {
                Codigo = v.Codigo,
                EnderecoBase = v.EnderecoBase,
                UrlAPI = v.UrlAPI,
                UsuarioLogin = v.UsuarioLogin,
                SenhaLogin = v.SenhaLogin,
                Token = v.Token,
                RefreshToken = v.RefreshToken,
                DataExpiracaoRefreshToken = v.DataExpiracaoRefreshToken,
            };
        }
    }

    /// <summary>
    /// Configuration row keyed by EmpresaCNPJ. Yes/no options are "S"/"N" strings, and the list
    /// sizes are ints.
    /// </summary>
    [Table("Configuracoes")]
    public class ConfiguracaoTabelaDB : TabelaDBBase
    {
        [PrimaryKey, Unique]
        public string EmpresaCNPJ { get; set; }

        [NotNull]
        public string Configurado { get; set; }

        [NotNull]
        public string SomenteAPI { get; set; }

        [NotNull]
        public string BloqueiaAlteracoesConfiguracoes { get; set; }

        [NotNull]
        public string BloqueiaClientes { get; set; }

        [NotNull]
        public string VendeSemEstoque { get; set; }

        [NotNull]
        public string OcultaPrecosCadastroProdutos { get; set; }

        [NotNull]
        public string ExibePrecosSomentePedido { get; set; }

        [NotNull]
        public string OcultaEstoque { get; set; }

        [NotNull]
        public string ProdutoPelaTabelaCliente { get; set; }

        [NotNull]
        public string Tema { get; set; }

        [NotNull]
        public string AgruparListaProduto { get; set; }

        [NotNull]
        public string AgruparListaCliente { get; set; }

        [NotNull]
        public int ItensListaProdutos { get; set; }

        [NotNull]
        public int ItensListaClientes { get; set; }

        [NotNull]
        public int ItensListaPedidos { get; set; }

        /// <summary>
        /// Unlike the options above, these last two columns carry no NotNull attribute.
        /// </summary>
        public string  PermiteDefinirVendedorNoPedido { get; set; }

        /// <summary>
        /// Read together with Configurado by QueryAppVerificaConfiguracoesTabela.
        /// </summary>
        public int Versao { get; set; }

        public ConfiguracaoTabelaDB() { }

        /// <summary>
        /// Builds the starting configuration: empty CNPJ, Configurado "N", clients blocked and
        /// product-screen prices hidden ("S"), theme "A", five items on each list and Versao 1.
        /// </summary>
        public ConfiguracaoTabelaDB(bool modoInicio)
        {
            EmpresaCNPJ = "";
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
            Versao = 1;
        }

        public static string TabelaNome()
        {
            return "Configuracoes";
        }
        /// <summary>
        /// Unlike the property declarations, this list puts AgruparListaCliente before
        /// AgruparListaProduto and moves Tema after them. That is the column order of
        /// QuerySelectTodos results.
        /// </summary>
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(EmpresaCNPJ),
                nameof(Configurado),
                nameof(SomenteAPI),
                nameof(BloqueiaAlteracoesConfiguracoes),
                nameof(BloqueiaClientes),
                nameof(VendeSemEstoque),
                nameof(OcultaPrecosCadastroProdutos),
                nameof(ExibePrecosSomentePedido),
                nameof(OcultaEstoque),
                nameof(ProdutoPelaTabelaCliente),
                nameof(AgruparListaCliente),
                nameof(AgruparListaProduto),
                nameof(Tema),
                nameof(ItensListaProdutos),
                nameof(ItensListaClientes),
                nameof(ItensListaPedidos),
                nameof(PermiteDefinirVendedorNoPedido),
                nameof(Versao),
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Interpolates Campos and TabelaNome into a select with no where clause, so every
        /// configuration row is returned, with its columns in ListaCampos order.
        /// </summary>
        public static string QuerySelectTodos()
        {
            return $@"
                    select 
                        {Campos()} 
                    from
                        {TabelaNome()} 
            ";
        }
        /// <summary>
        /// Reads only Configurado. With no where clause, a table holding several rows yields one
        /// value per row.
        /// </summary>
        public static string QueryAppConfigurado()
        {
            return $@"select
    {nameof(Configurado)} 
from
    {TabelaNome()} ";
        }
        /// <summary>
        /// Like QueryAppConfigurado, but it also returns Versao, so one query gives both the
        /// configured flag and the stored version.
        /// </summary>
        public static string QueryAppVerificaConfiguracoesTabela()
        {
            return $@"select
    {nameof(Configurado)}, 
    {nameof(Versao)} 
from
    {TabelaNome()}";
        }

        /// <summary>
        /// Copies all eighteen option fields unchanged from the Configuracao model. None of the
        /// constructor's "S"/"N" defaults are applied here.
        /// </summary>
        public static explicit operator ConfiguracaoTabelaDB(Configuracao v)
        {
            return new ConfiguracaoTabelaDB()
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
                AgruparListaProduto = v.AgruparListaProduto,
                AgruparListaCliente = v.AgruparListaCliente,
                ItensListaProdutos = v.ItensListaProdutos,
                ItensListaClientes = v.ItensListaClientes,
                ItensListaPedidos = v.ItensListaPedidos,
                PermiteDefinirVendedorNoPedido = v.PermiteDefinirVendedorNoPedido,
                Versao = v.Versao,
            };
        }
    }

    /// <summary>
    /// Company row keyed by CPFCNPJ; the remaining columns come from EntidadeBaseTabelaDB.
    /// </summary>
    [Table("Empresas")]
    public class EmpresaTabelaDB : EntidadeBaseTabelaDB
    {
        [PrimaryKey, Unique]
        public string CPFCNPJ { get; set; }

        public static string TabelaNome()
        {
            return "Empresas";
        }
        /// <summary>
        /// CPFCNPJ comes first, followed by whatever ListaCamposBase returns, in that order.
        /// </summary>
        public static List<string> ListaCampos()
        {
            var campos = new List<string>
            {
                nameof(CPFCNPJ),
            };
            var camposBase = ListaCamposBase();
            campos.AddRange(camposBase);
            return campos;
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies CPFCNPJ plus the nine shared fields from Nome to DadosAdicionais.
        /// </summary>
        public static explicit operator EmpresaTabelaDB(Empresa v)
        {
            return new EmpresaTabelaDB()
            {
                CPFCNPJ = v.CPFCNPJ,
                Nome = v.Nome,
                NomeReduzido = v.NomeReduzido,
                RGIE = v.RGIE,
                IM = v.IM,
                Ativo = v.Ativo,
                Tipo = v.Tipo,
                Sexo = v.Sexo,
                DataNascimento = v.DataNascimento,
                DadosAdicionais = v.DadosAdicionais,
            };
        }
    }

    /// <summary>
    /// One long value per synchronised area, from Estoque to Imagens. This class does not derive
    /// from TabelaDBBase, and none of its properties is marked as the primary key.
    /// </summary>
    [Table("RegistrosSincronizacoes")]
    public class RegistrosSincronizacoesTabelaDB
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

        public static string TabelaNome()
        {
            return "RegistrosSincronizacoes";
        }
        public static List<string> ListaCampos()
        {
            return new List<string>
            {
                nameof(Estoque),
                nameof(Precos),
                nameof(Produto),
                nameof(ProdutoCategoria),
                nameof(ProdutoMarca),
                nameof(Cliente),
                nameof(Pedido),
                nameof(Financeiro),
                nameof(Configuracoes),
                nameof(RegrasCredito),
                nameof(CategoriasCredito),
                nameof(CondicoesPagamento),
                nameof(TabelasPrecos),
                nameof(Imagens),
            };
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies all fourteen counters one to one.
        /// </summary>
        public static explicit operator RegistrosSincronizacoesTabelaDB(RegistrosSincronizacoes v)
        {
            return new RegistrosSincronizacoesTabelaDB()
            {
                Estoque = v.Estoque,
                Precos = v.Precos,
                Produto = v.Produto,
                ProdutoCategoria = v.ProdutoCategoria,
                ProdutoMarca = v.ProdutoMarca,
                Cliente = v.Cliente,
                Pedido = v.Pedido,
                Financeiro = v.Financeiro,
                Configuracoes = v.Configuracoes,
                RegrasCredito = v.RegrasCredito,
                CategoriasCredito = v.CategoriasCredito,
                CondicoesPagamento = v.CondicoesPagamento,
                TabelasPrecos = v.TabelasPrecos,
                Imagens = v.Imagens,
        };
        }
    }

    /// <summary>
    /// Seller row keyed by Codigo. It adds e-mail and two phone numbers to the shared fields.
    /// </summary>
    [Table("Vendedor")]
    public class VendedorTabelaDB : EntidadeBaseTabelaDB
    {
        [PrimaryKey, Unique]
        public string Codigo { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Telefone2 { get; set; }

        public static string TabelaNome()
        {
            return "Vendedor";
        }
        /// <summary>
        /// The four seller columns come first and the base columns from ListaCamposBase follow,
        /// mirroring EmpresaTabelaDB.
        /// </summary>
        public static List<string> ListaCampos()
        {
            var campos = new List<string>
            {
                nameof(Codigo),
                nameof(Email),
                nameof(Telefone),
                nameof(Telefone2),
            };
            var camposBase = ListaCamposBase();
            campos.AddRange(camposBase);
            return campos;
        }
        public static string Campos()
        {
            return string.Join("," + System.Environment.NewLine, ListaCampos());
        }

        /// <summary>
        /// Copies Codigo, the nine shared fields and the three contact fields.
        /// </summary>
        public static explicit operator VendedorTabelaDB(Vendedor v)
        {
            return new VendedorTabelaDB()
            {
                Codigo = v.Codigo,
                Nome = v.Nome,
                NomeReduzido = v.NomeReduzido,
                RGIE = v.RGIE,
                IM = v.IM,
                Ativo = v.Ativo,
                Tipo = v.Tipo,
                Sexo = v.Sexo,
                DataNascimento = v.DataNascimento,
                DadosAdicionais = v.DadosAdicionais,
                Email = v.Email,
                Telefone = v.Telefone,
                Telefone2 = v.Telefone2,
            };
        }
    }
}
