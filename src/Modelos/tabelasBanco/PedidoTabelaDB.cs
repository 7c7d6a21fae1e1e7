/*
 * Maps orders to the "Pedidos" table and builds the two selects that read them: QuerySelectTodos
 * returns full rows from Pedidos alone, and QuerySelectListagem returns a shorter row for lists.
 * The listing adds the recipient's name and short name from Clientes through scalar subqueries,
 * left-joins Clientes and the order lines so the filter text from ParametrosPesquisaPedido can
 * refer to them, and uses distinct to undo the row growth those joins cause. Every column is
 * prefixed with "Pedidos." because the joined tables share names. The explicit conversion from
 * Pedido fills fixed defaults for several fields that may be null in the model.
 */
using DalriFen.Modelos.@base;
using DalriFen.Persistencia.Pesquisas;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("Pedidos")]
public class PedidoTabelaDB : TabelaDBBase
{
    /// <summary>
    /// Generated by SQLite on insert; PedidosItens.PedidoID and the listing's item join refer to
    /// this value.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }

    public string? NumeroInterno { get; set; }

    [NotNull]
    public string IndicadorPresencial { get; set; }

    [NotNull]
    public string Responsavel { get; set; }

    [NotNull]
    public string EmissorCNPJCPF { get; set; }

    [NotNull]
    public string DestinatarioCNPJCPF { get; set; }

    [NotNull]
    public string VendedorCodigo { get; set; }

    [NotNull]
    public string StatusCodigo { get; set; }

    [NotNull]
    public string PagamentoCodigo { get; set; }

    [NotNull]
    public string TransportadoraCodigo { get; set; }

    [NotNull]
    public string CIFFOBCodigo { get; set; }

    [NotNull]
    public string EnderecoEntregaCodigo { get; set; }

    /// <summary>
    /// Stored as text: the conversion writes "S" for true and "N" for false.
    /// </summary>
    [NotNull]
    public string RetiradaNoLocal { get; set; }

    [NotNull]
    public decimal ValorFrete { get; set; }

    [NotNull]
    public decimal PesoLiquido { get; set; }

    [NotNull]
    public decimal PesoBruto { get; set; }

    [NotNull]
    public decimal Volume { get; set; }

    [NotNull]
    public string Origem { get; set; }

    /// <summary>
    /// NotNull on a DateTime only affects the column; an unset value is stored as DateTime's
    /// default, not as NULL.
    /// </summary>
    [NotNull]
    public DateTime Data { get; set; }

    [NotNull]
    public DateTime LiberacaoData { get; set; }

    [NotNull]
    public DateTime DataPrevEntrega { get; set; }

    [NotNull]
    public string HorarioEntrega { get; set; }

    [NotNull]
    public decimal Valor { get; set; }

    [NotNull]
    public decimal ValorMercadoria { get; set; }

    [NotNull]
    public decimal ValorServico { get; set; }

    [NotNull]
    public decimal DescontosProdutos { get; set; }

    public decimal DescontoValorTotal { get; set; }

    public decimal PorcentagemDescontoValorTotal { get; set; }

    /// <summary>
    /// Nullable in the row class, but the conversion writes "N" whenever the model value is null.
    /// </summary>
    public string? Enviado { get; set; }

    public DateTime EnviadoData { get; set; }

    public string? PedidoObservacoes { get; set; }

    public string? EntregaObservacoes { get; set; }

    public static string TabelaNome()
    {
        return "Pedidos";
    }

    /// <summary>
    /// Each entry is qualified, such as "Pedidos.Id"; the select columns follow this order, which
    /// differs from the declarations (RetiradaNoLocal comes before EnderecoEntregaCodigo and
    /// EnviadoData before Enviado).
    /// </summary>
    public static List<string> ListaCampos()
    {
        string tabela = TabelaNome();

        return new List<string>
        {
            tabela + "." + nameof(Id),
            tabela + "." + nameof(NumeroInterno),
            tabela + "." + nameof(IndicadorPresencial),
            tabela + "." + nameof(Responsavel),
            tabela + "." + nameof(EmissorCNPJCPF),
            tabela + "." + nameof(DestinatarioCNPJCPF),
            tabela + "." + nameof(VendedorCodigo),
            tabela + "." + nameof(StatusCodigo),
            tabela + "." + nameof(PagamentoCodigo),
            tabela + "." + nameof(TransportadoraCodigo),
            tabela + "." + nameof(CIFFOBCodigo),
            tabela + "." + nameof(RetiradaNoLocal),
            tabela + "." + nameof(EnderecoEntregaCodigo),
            tabela + "." + nameof(ValorFrete),
            tabela + "." + nameof(PesoLiquido),
            tabela + "." + nameof(PesoBruto),
            tabela + "." + nameof(Volume),
            tabela + "." + nameof(Origem),
            tabela + "." + nameof(Data),
            tabela + "." + nameof(LiberacaoData),
            tabela + "." + nameof(DataPrevEntrega),
            tabela + "." + nameof(HorarioEntrega),
            tabela + "." + nameof(Valor),
            tabela + "." + nameof(ValorMercadoria),
            tabela + "." + nameof(ValorServico),
            tabela + "." + nameof(DescontosProdutos),
            tabela + "." + nameof(DescontoValorTotal),
            tabela + "." + nameof(PorcentagemDescontoValorTotal),
            tabela + "." + nameof(PedidoObservacoes),
            tabela + "." + nameof(EntregaObservacoes),
            tabela + "." + nameof(EnviadoData),
            tabela + "." + nameof(Enviado),
        };
    }

    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    /// <summary>
    /// There is no join here, so anything the generated where or ordering text names must be a
    /// column of Pedidos.
    /// </summary>
    public static string QuerySelectTodos(ParametrosPesquisaPedido? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaPedido(false)
            : filtros;

        return "select " + System.Environment.NewLine +
               "    " + Campos() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + TabelaNome() + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// Each subquery finds the customer whose CPFCNPJ equals the order's DestinatarioCNPJCPF and
    /// returns one value under the alias DestinatarioNome or DestinatarioNomeReduzido; when no
    /// customer matches it yields NULL, and when several match SQLite takes the first row it finds.
    /// </summary>
    public static List<string> ListaCamposListagem()
    {
        string tabela = TabelaNome();
        string tabelaClientes = ClienteTabelaDB.TabelaNome();

        string campoDestinatarioNome =
                        "(select " +
                            tabelaClientes + "." + nameof(ClienteTabelaDB.Nome) +
                        "  from " +
                            tabelaClientes +
                        "  where " +
                            tabelaClientes + "." + nameof(ClienteTabelaDB.CPFCNPJ) + " = " + tabela + "." + nameof(DestinatarioCNPJCPF) + " ) " +
                    "  as " + "DestinatarioNome";

        string campoDestinatarioNomeReduzido =
                        "(select " +
                            tabelaClientes + "." + nameof(ClienteTabelaDB.NomeReduzido) +
                        "  from " +
                            tabelaClientes +
                        "  where " +
                            tabelaClientes + "." + nameof(ClienteTabelaDB.CPFCNPJ) + " = " + tabela + "." + nameof(DestinatarioCNPJCPF) + " ) " +
                    "  as " + "DestinatarioNomeReduzido";

        // Appending "" leaves the two subquery strings unchanged.
        return new List<string>
        {
            tabela + "." + nameof(Id),
            tabela + "." + nameof(Responsavel),
            tabela + "." + nameof(DestinatarioCNPJCPF),
            campoDestinatarioNome + "",
            campoDestinatarioNomeReduzido + "",
            tabela + "." + nameof(StatusCodigo),
            tabela + "." + nameof(PagamentoCodigo),
            tabela + "." + nameof(Data),
            tabela + "." + nameof(LiberacaoData),
            tabela + "." + nameof(Valor),
            tabela + "." + nameof(DescontosProdutos),
            tabela + "." + nameof(DescontoValorTotal),
            tabela + "." + nameof(EnviadoData),
            tabela + "." + nameof(Enviado),
        };
    }

    public static string CamposListagem()
    {
        return string.Join("," + System.Environment.NewLine, ListaCamposListagem());
    }

    /// <summary>
    /// Two left joins can repeat an order: one with three lines gives three rows, and a CPFCNPJ
    /// shared by two customers doubles them again. Because every listed column comes from Pedidos
    /// or a scalar subquery, those rows are identical and distinct collapses them to one.
    /// </summary>
    public static string QuerySelectListagem(ParametrosPesquisaPedido? filtros = null)
    {
        filtros =
            filtros is null
            ? new ParametrosPesquisaPedido(false)
            : filtros;

        string tabela = TabelaNome();
        string tabelaClientes = ClienteTabelaDB.TabelaNome();

        return "select distinct " + System.Environment.NewLine +
               "    " + CamposListagem() + System.Environment.NewLine +
               "from" + System.Environment.NewLine +
               "    " + tabela + System.Environment.NewLine +
               "left join " + tabelaClientes +
               " on " + tabelaClientes + "." + nameof(ClienteTabelaDB.CPFCNPJ) + " = " + tabela + "." + nameof(DestinatarioCNPJCPF) + System.Environment.NewLine +
               "left join (select PedidoID, Codigo, Nome from " + PedidoItemTabelaDB.TabelaNome() + ") as " + ProdutoTabelaDB.TabelaNome() +
               " on " + ProdutoTabelaDB.TabelaNome() + ".PedidoID = " + tabela + "." + nameof(Id) + System.Environment.NewLine +
                filtros.GerarWhereOrdenacaPaginacao(true);
    }

    /// <summary>
    /// There is no null check on the source. Fixed defaults replace nulls: IndicadorPresencial "9",
    /// StatusCodigo "A", Enviado "N", and "" for Responsavel, TransportadoraCodigo and
    /// EnderecoEntregaCodigo. Other strings are copied as they are, so a null EmissorCNPJCPF or
    /// Origem reaches the NOT NULL constraint on write. Id is copied, so an existing order keeps
    /// its key.
    /// </summary>
    public static explicit operator PedidoTabelaDB(Pedido v)
    {
        return new PedidoTabelaDB
        {
            Id = v.Id,
            NumeroInterno = v.NumeroInterno,
            IndicadorPresencial = v.IndicadorPresencial ?? "9",
            Responsavel = v.Responsavel ?? "",
            EmissorCNPJCPF = v.EmissorCNPJCPF,
            DestinatarioCNPJCPF = v.DestinatarioCNPJCPF,
            VendedorCodigo = v.VendedorCodigo,
            StatusCodigo = v.StatusCodigo ?? "A",
            PagamentoCodigo = v.PagamentoCodigo,
            TransportadoraCodigo = v.TransportadoraCodigo ?? "",
            CIFFOBCodigo = v.CIFFOBCodigo,
            RetiradaNoLocal = v.RetiradaNoLocal ? "S" : "N",
            EnderecoEntregaCodigo = v.EnderecoEntregaCodigo ?? "",
            ValorFrete = v.ValorFrete,
            PesoLiquido = v.PesoLiquido,
            PesoBruto = v.PesoBruto,
            Volume = v.Volume,
            Origem = v.Origem,
            Data = v.Data,
            LiberacaoData = v.LiberacaoData,
            DataPrevEntrega = v.DataPrevEntrega,
            HorarioEntrega = v.HorarioEntrega,
            Valor = v.Valor,
            ValorMercadoria = v.ValorMercadoria,
            ValorServico = v.ValorServico,
            DescontosProdutos = v.DescontosProdutos,
            DescontoValorTotal = v.DescontoValorTotal,
            PorcentagemDescontoValorTotal = v.PorcentagemDescontoValorTotal,
            PedidoObservacoes = v.PedidoObservacoes,
            EntregaObservacoes = v.EntregaObservacoes,
            EnviadoData = v.EnviadoData,
            Enviado = v.Enviado ?? "N",
        };
    }
}
