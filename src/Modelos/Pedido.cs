/*
 * Models a sales order stored in the Pedidos table, with header data, a list of PedidoItem lines
 * and running totals built from those lines. AdicionaItem and RemoveItem add or subtract one
 * line's figures, while RecalculaTotais rebuilds every total from scratch and reapplies the saved
 * order-level discount. The Adiciona methods attach a related record only after its Valida method
 * accepts it, and they copy that record's code into a parallel ...Codigo field. The Consiste
 * methods fill a missing delivery date, carrier, freight type, status or payment condition with
 * defaults. Valido clears earlier errors, recomputes the totals and stops at the first check that
 * fails.
 */
using SQLite;
using DalriFen.Modelos.@base;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Modelos.Notificacao;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using DalriFen.Utilitarios;
using Util = global::Utilitarios.Util;

namespace DalriFen.Modelos;

[Table("Pedidos")]
public class Pedido : Modelos.Notificacao.Notificacao
{
    public int                     Id                          { get; set; } 
    public string?                 NumeroInterno               { get; set; }
    public string?                 IndicadorPresencial         { get; set; }
    public string?                 Responsavel                 { get; set; } // Para multi-usuários.
    /// <summary>
    /// Each related object below is paired with a code string; the Adiciona methods set both
    /// together, so keep them in step when assigning directly.
    /// </summary>
    public string?                 EmissorCNPJCPF              { get; set; }
    public Empresa?                Emissor                     { get; set; } = null!;
    public string?                 DestinatarioCNPJCPF         { get; set; }
    public Cliente? Destinatario { get; set; }
    public string?                 VendedorCodigo              { get; set; }
    public CodigoNomeDescricao?   Vendedor                    { get; set; } = null!;
    public string?                 StatusCodigo                { get; set; }
    public CodigoNomeDescricao?   Status                      { get; set; } = null!;
    public string?                 PagamentoCodigo             { get; set; }
    public CondicaoPagamento?       Pagamento                   { get; set; } = null!;
    public string?                 TransportadoraCodigo        { get; set; }
    public Transportadora?       Transportadora              { get; set; } = null!;
    public string?                 CIFFOBCodigo                { get; set; }
    public CodigoNomeDescricao?   CIFFOB                      { get; set; } = null!;
    public bool                    RetiradaNoLocal             { get; set; } = false;
    public string?                 EnderecoEntregaCodigo       { get; set; }
    public Endereco? EnderecoEntrega { get; set; }
    public decimal                 ValorFrete                  { get; set; } = 0.00m;
    public decimal                 PesoLiquido                 { get; set; } = 0.00m;
    public decimal                 PesoBruto                   { get; set; } = 0.00m;
    public decimal                 Volume                      { get; set; } = 0.00m;
    /// <summary>
    /// Sum of the items' QPedida quantities, not the number of lines; e.g. lines of 3 and 2 units
    /// give 5.
    /// </summary>
    public decimal                 ItensTotal                  { get; set; } = 0.00m;
    public string? Origem { get; set; } = "";
    public DateTime                Data                        { get; set; } = DateTime.Now;
    public DateTime                LiberacaoData               { get; set; } = DateTime.MinValue;
    public DateTime                DataPrevEntrega             { get; set; } = DateTime.MinValue;	
    public string?                 HorarioEntrega              { get; set; }
    /// <summary>
    /// Sum of item Valor values minus DescontoValorTotal; ValorMercadoria holds the same sum
    /// without that discount.
    /// </summary>
    public decimal                 Valor                       { get; set; } = 0.00m;
    public decimal                 ValorMercadoria             { get; set; } = 0.00m;
    /// <summary>
    /// The item methods only ever add zero here, so after RecalculaTotais this is always 0.
    /// </summary>
    public decimal                 ValorServico                { get; set; } = 0.00m;
    public decimal                 DescontosProdutos           { get; set; } = 0.00m; // Passível de alteração
    public decimal                 DescontoValorTotal          { get; set; } = 0.00m; // Desconto total em valor do pedido, utilizado para zerar as diferenças de arredondamento
    public decimal                 PorcentagemDescontoValorTotal {get;set;} = 0.00m; // Desconto total em porcentagem, se houver. Utilizado apenas para recalcular o pedido.
    public List<PedidoItem>?        Itens                       { get; set; } = null!;


    #region ENVIO
    public DateTime                EnviadoData                 { get; set; } = DateTime.MinValue;
    public string?                 Enviado { get; set; } = "N";
    
    /// <summary>
    /// Only an exact "S" reads as true; null, "N", a lowercase "s" and anything else read as false.
    /// The setter writes only "S" or "N".
    /// </summary>
    public bool                    EnviadoBool                 { get {return this.Enviado == "S"? true: false;} set{ this.Enviado = value? "S":"N";} }
    public string?                 PedidoObservacoes           { get; set; }
    public string?                 EntregaObservacoes          { get; set; }
    #endregion

    /// <summary>
    /// EnderecoEntregaCodigo, DescontoValorTotal and PorcentagemDescontoValorTotal are not reset
    /// here and keep their initial null and zero values.
    /// </summary>
    public Pedido()
    {
        Id                      = 0;
        NumeroInterno           = "";
        IndicadorPresencial     = "9";
        Responsavel             = ""; // Para multi-usuários.
        EmissorCNPJCPF          = "";
        Emissor                 = null;
        DestinatarioCNPJCPF     = "";
        Destinatario            = null;
        VendedorCodigo          = "";
        Vendedor                = null;
        StatusCodigo            = "";
        Status                  = null;
        PagamentoCodigo         = "";
        Pagamento               = null;
        TransportadoraCodigo    = "";
        Transportadora          = null;
        CIFFOBCodigo            = "";
        CIFFOB                  = null;
        RetiradaNoLocal         = false;
        EnderecoEntrega         = null;
        ValorFrete              = 0.00m;
        PesoLiquido             = 0.00m;
        PesoBruto               = 0.00m;
        Volume                  = 0.00m;
        ItensTotal              = 0.00m;
        Origem                  = "";
        Data                    = DateTime.Now;
        LiberacaoData           = DateTime.MinValue;
        DataPrevEntrega         = DateTime.MinValue;	
        HorarioEntrega          = "";
        Valor                   = 0.00m;
        ValorMercadoria         = 0.00m;
        ValorServico            = 0.00m;
        DescontosProdutos       = 0.00m;
        EntregaObservacoes      = "";
        PedidoObservacoes       = "";
        Itens                   = null;

        #region Envio
        EnviadoData             = DateTime.MinValue;
        Enviado                 = "N";
        #endregion
    }

    /// <summary>
    /// Returns true only when the totals recompute with no invalid item, every header check passes,
    /// and no stored total differs from its recomputed value. The short-circuit || stops at the
    /// first failing check, so later checks record no errors.
    /// </summary>
    public bool Valido()
    {
        const string nomeMetodo = nameof(Valido);
        // Clears errors left by earlier calls, such as those from the Consiste methods, so the
        // result reflects only this run.
        LimpaErros();

        // Snapshots of the stored totals, taken before RecalculaTotais overwrites them; each
        // snapshot is then passed to ValoresDiferentes with its recomputed value.
        var valorCalculado              = Valor;
        var valorMercadoriaCalculado    = ValorMercadoria;
        // Compared with zero rather than the stored value, since recomputation always leaves
        // ValorServico at zero.
        var valorServicoCalculado       = 0.00m;
        var descontosProdutosCalculado  = DescontosProdutos;
        var pesoBruto                   = PesoBruto;
        var pesoLiquido                 = PesoLiquido;
        var itensTotal                  = ItensTotal;
        var volume                      = Volume;
    
        // Fails when any line is invalid. With no items it succeeds without touching the totals,
        // and SemItens below then rejects the order.
        if (!RecalculaTotais())
        {
            return false;
        }
        if (   !ValidaCliente(Destinatario)
            || !ValidaEmissor(Emissor)
            || !ValidaCondicaoPagamento(Pagamento)
            || !ValidaEntrega(EnderecoEntrega)
            || !ValidaDataEntrega(DataPrevEntrega)
            || !ValidaTransportadora(Transportadora)
            || !ValidaVendedor(Vendedor)
            || SemItens()
            || ValoresDiferentes(valorCalculado,               Valor,                  nameof(Valor),               nomeMetodo) 
            || ValoresDiferentes(valorMercadoriaCalculado,     ValorMercadoria,        nameof(ValorMercadoria),     nomeMetodo) 
            || ValoresDiferentes(valorServicoCalculado,        ValorServico,           nameof(ValorServico),        nomeMetodo) 
            || ValoresDiferentes(descontosProdutosCalculado,   DescontosProdutos,      nameof(DescontosProdutos),   nomeMetodo) 
            || ValoresDiferentes(pesoBruto,                    PesoBruto,              nameof(PesoBruto),           nomeMetodo) 
            || ValoresDiferentes(pesoLiquido,                  PesoLiquido,            nameof(PesoLiquido),         nomeMetodo) 
            || ValoresDiferentes(itensTotal,                   ItensTotal,             nameof(ItensTotal),          nomeMetodo) 
            || ValoresDiferentes(volume,                       Volume,                 nameof(Volume),              nomeMetodo)
            )
        {
                return false;
        }
            
        return true;
    }

    /// <summary>
    /// A true result means failure: the list is null or empty, and an error is recorded.
    /// </summary>
    public bool SemItens()
    {
        if (Itens == null || Itens.Count == 0)
        {
            AdicionaErro("Pedido sem ítens.", nameof(SemItens));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creates the list on first use and updates the totals before appending. An item rejected by
    /// ValidaItem is still appended but adds nothing to the totals.
    /// </summary>
    public void AdicionaItem(PedidoItem item)
    {
        Itens ??= new List<PedidoItem>();
        SomaItemAosTotais(item);
        Itens.Add(item);
    }

    /// <summary>
    /// Skips lines that fail ValidaItem. E.g. an item with Valor 50, Desconto 5, QPedida 2 and
    /// Volumes 1 raises Valor and ValorMercadoria by 50, DescontosProdutos by 5, ItensTotal by 2
    /// and Volume by 1; DescontoValorTotal is untouched.
    /// </summary>
    public void SomaItemAosTotais(PedidoItem item)
    {
        if (!ValidaItem(item))
        {
            return;
        }
        
        Valor               += item.Valor;
        ValorMercadoria     += item.Valor;
        ValorServico        += 0.00m;
        DescontosProdutos   += item.Desconto;
        PesoBruto           += item.PesoBrutoTotal;
        PesoLiquido         += item.PesoLiquidoTotal;
        ItensTotal          += item.QPedida;
        Volume              += item.Volumes;
    }

    /// <summary>
    /// Inverse of SomaItemAosTotais with the same guard, so a line skipped when added is also
    /// skipped here, provided its values have not changed since.
    /// </summary>
    public void SubtraiItemAosTotais(PedidoItem item)
    {
        if (!ValidaItem(item))
        {
            return;
        }
        
        Valor               -= item.Valor;
        ValorMercadoria     -= item.Valor;
        ValorServico        -= 0.00m;
        DescontosProdutos   -= item.Desconto;
        PesoBruto           -= item.PesoBrutoTotal;
        PesoLiquido         -= item.PesoLiquidoTotal;
        ItensTotal          -= item.QPedida;
        Volume              -= item.Volumes;
    }
        
    /// <summary>
    /// Removes the first line whose Codigo matches, so another instance with the same code works
    /// and duplicates go one per call. A null list just becomes empty. Ordem is not renumbered
    /// until RecalculaTotais runs.
    /// </summary>
    public void RemoveItem(PedidoItem item)
    {
        if (Itens == null)
        {
            Itens = new List<PedidoItem>();
            return;
        }

        var verificar = Itens.FirstOrDefault(x => x.Codigo == item.Codigo);
        if (verificar == null)
        {
            return;
        }

        // Uses the stored instance's figures, not the argument's, so the totals lose exactly what
        // was added.
        SubtraiItemAosTotais(verificar);
        Itens.Remove(verificar);
    }

    /// <summary>
    /// Invalid items stay in the list but are left out of the totals, and the method then returns
    /// false.
    /// </summary>
    public bool RecalculaTotais()
    {
        // With no items the existing totals, including any discount, are kept as they are.
        if(Itens == null || Itens.Count == 0)
        {
            return true;
        }
        var itemInvalido = false;
        // InicializaTotais zeroes both discount fields, so they are saved here and restored after
        // the loop.
        var descontoValorTotal = DescontoValorTotal;
        var porcentagemDescontoValorTotal = PorcentagemDescontoValorTotal;
        
        InicializaTotais();

        for (int i = 0; i < Itens.Count; i++)
        {
            var item = Itens[i];
            item.Ordem = (i + 1);
            // ValidaItem is evaluated first so it still runs, and records errors, for every item
            // after an earlier one has failed.
            itemInvalido = !ValidaItem(item) || itemInvalido;
            SomaItemAosTotais(item);
        }
        
        // Reapplies the saved discount as a fixed amount, not from the percentage; e.g. items
        // worth 200 with DescontoValorTotal 10 give Valor 190, while ValorMercadoria stays 200.
        Valor -= descontoValorTotal;
        DescontoValorTotal = descontoValorTotal;
        PorcentagemDescontoValorTotal = porcentagemDescontoValorTotal;

        if(itemInvalido)
        {
            return false;
        }
        
        return true;
    }

    public void InicializaTotais()
    {
        Valor               = 0.00m;
        ValorMercadoria     = 0.00m;
        ValorServico        = 0.00m;
        DescontosProdutos   = 0.00m;
        DescontoValorTotal  = 0.00m;
        PorcentagemDescontoValorTotal = 0.00m;
        PesoBruto           = 0.00m;
        PesoLiquido         = 0.00m;
        ItensTotal          = 0.00m;
        Volume              = 0.00m;
    }

    /// <summary>
    /// Replaces any earlier order-level discount with one computed from the given percentage; a
    /// negative percentage counts as zero.
    /// </summary>
    public void AdicionaDescontoValorTotal(decimal porcentagem)
    {
        porcentagem = porcentagem < 0.00m? 0.00m : porcentagem;
        // Both fields are cleared before RecalculaTotais so it does not subtract the old discount,
        // leaving Valor at the undiscounted item sum. With no items RecalculaTotais returns early,
        // and the current Valor is used as it stands.
        DescontoValorTotal = 0.00m;
        PorcentagemDescontoValorTotal = 0.00m;
        RecalculaTotais();
        // The amount is subtracted once and then stored, so later RecalculaTotais calls reapply
        // the same amount.
        var desconto = Util.CalculaDescontoRemovendoZeros(Valor, porcentagem);
        Valor               -= desconto;
        DescontoValorTotal  = desconto;
        PorcentagemDescontoValorTotal = porcentagem;
    }

    /// <summary>
    /// As in the other Adiciona methods, a failed check leaves the order unchanged, and the Valida
    /// call records the error.
    /// </summary>
    public void AdicionaCliente(Cliente cliente)
    {
        if (!ValidaCliente(cliente))
        {
            return;
        }
        
        Destinatario            = cliente;
        DestinatarioCNPJCPF     = cliente.CPFCNPJ;
    }

    

    public void AdicionaEmissor(Empresa empresa)
    {
        if (!ValidaEmissor(empresa))
        {
            return;
        }
        
        Emissor            = empresa;
        EmissorCNPJCPF     = empresa.CPFCNPJ;
    }

    public void AdicionaCondicaoPagamento(CondicaoPagamento condicaoPagamento)
    {
        if (!ValidaCondicaoPagamento(condicaoPagamento))
        {
            return;
        }
        
        Pagamento       = condicaoPagamento;
        PagamentoCodigo = condicaoPagamento.Codigo;
    }

    public void AdicionaEntrega(Endereco endereco)
    {
        if (!ValidaEntrega(endereco))
        {
            return;
        }
        
        EnderecoEntregaCodigo   = endereco.Codigo;
        EnderecoEntrega         = endereco;
        // True only when the address Tipo equals the name of EnumTipoEnderecoContato.RETIRADA; any
        // other type resets it to false.
        RetiradaNoLocal         = endereco.Tipo == EnumTipoEnderecoContato.RETIRADA.ToString();
    }

    /// <summary>
    /// Keeps only the code and name, wrapped in a CodigoNomeDescricao with no description; the
    /// overload below does the same for VendedorAdicional.
    /// </summary>
    public void AdicionaVendedor(Vendedor vendedor)
    {
        if (!ValidaVendedor(vendedor))
        {
            return;
        }
        
        Vendedor            = new CodigoNomeDescricao(vendedor.Codigo, vendedor.Nome, null);
        VendedorCodigo      = vendedor.Codigo;
    }

    public void AdicionaVendedor(VendedorAdicional vendedorAdicional)
    {
        if (!ValidaVendedor(vendedorAdicional))
        {
            return;
        }
        
        Vendedor            = new CodigoNomeDescricao(vendedorAdicional.Codigo, vendedorAdicional.Nome, null);
        VendedorCodigo      = vendedorAdicional.Codigo;
    }

    /// <summary>
    /// Blank input is ignored and no error is recorded. If the code parses as an EnumStatusPedido
    /// name, Nome and Descricao get its ExibeDescricao text; otherwise both hold the raw code, e.g.
    /// "XYZ" gives Nome "XYZ".
    /// </summary>
    public void AdicionaStatus(string status)
    {
        if (Util.StringVaziaNulaEmBranco(status))
        {
            return;
        }

        StatusCodigo                    = status;
        var converteEnumStatus          = Enum.TryParse(status, out EnumStatusPedido enumStatusPedido);
        var descricaoStatus             = converteEnumStatus ? enumStatusPedido.ExibeDescricao() : status;
        Status                          = new CodigoNomeDescricao
                                        {
                                            Codigo      = status,
                                            Nome        = descricaoStatus,
                                            Descricao   = descricaoStatus
                                        };
    }

        public void AdicionaTransportadora(Transportadora transportadora)
        {
            if (!ValidaTransportadora(transportadora))
            {
                return;
            }
        
            Transportadora          = transportadora;
            TransportadoraCodigo    = transportadora.Codigo;
        }

    public void AdicionaCIFFOB(CodigoNomeDescricao cifFob)
    {
        if (!ValidaCIFFOB(cifFob))
        {
            return;
        }
        
        CIFFOB              = cifFob;
        CIFFOBCodigo        = cifFob.Codigo;
    }
        
    /// <summary>
    /// All five steps run before the results are combined, so one failing step does not stop the
    /// others. Each step applies its default only where the current value is missing, and the
    /// result is false if any step returned false.
    /// </summary>
    public bool ConsisteValoresInserePadroes(int diasEntregaPadrao, Transportadora transportadoraPadrao, CodigoNomeDescricao cifFobPadrao, CondicaoPagamento condicaoPagamentoPadrao)
    {
        bool dataEntregaInserida       = ConsisteDataEntrega(diasEntregaPadrao);
        bool transportadoraInserida    = ConsisteTransportadora(transportadoraPadrao);
        bool cifFObInserido            = ConsisteCIFFOB(cifFobPadrao);
        bool statusInserido            = ConsisteStatusPedido();
        bool condicaoPagamentoInserida = ConsisteCondicaoPagamento(condicaoPagamentoPadrao);

        if (!(dataEntregaInserida 
            & transportadoraInserida 
            & cifFObInserido 
            & statusInserido
            & condicaoPagamentoInserida
            ))
        {
	        return false;
        }
		
        return true;
    }

    /// <summary>
    /// Returns false with no change when ObjetoInvalido rejects the default. Otherwise a missing
    /// Pagamento is replaced by the default, and true is returned even if AdicionaCondicaoPagamento
    /// rejects it. The failed check on the current value still leaves an error, which Valido later
    /// clears.
    /// </summary>
    public bool ConsisteCondicaoPagamento(CondicaoPagamento condicaoPagamentoPadrao)
    {
        if(ObjetoInvalido(condicaoPagamentoPadrao, nameof(condicaoPagamentoPadrao), nameof(ConsisteCondicaoPagamento)))
        {
            return false;
        }
        if (!ValidaCondicaoPagamento())
        {
            AdicionaCondicaoPagamento(condicaoPagamentoPadrao);
        }

        return true;
    }

    /// <summary>
    /// Always returns true. An unset date (DateTime.MinValue) becomes the current moment plus the
    /// given days, e.g. 3 gives three days from now at the same time of day; a date already set is
    /// kept.
    /// </summary>
    public bool ConsisteDataEntrega(int diasEntregaPadrao)
    {
        // Para o caso da data ainda não ter sido adicionada
        DataPrevEntrega = DateTime.MinValue == DataPrevEntrega ? DateTime.Now.AddDays(diasEntregaPadrao) : DataPrevEntrega;

        return true;
    }

    /// <summary>
    /// ValidaTransportadora accepts every value, so the default is never assigned here, and the
    /// result depends only on ObjetoInvalido for the default.
    /// </summary>
    public bool ConsisteTransportadora(Transportadora transportadoraPadrao)
    {
        if(ObjetoInvalido(transportadoraPadrao, nameof(transportadoraPadrao), nameof(ConsisteTransportadora)))
        {
            return false;
        }
        if(!ValidaTransportadora())
        {
            AdicionaTransportadora(transportadoraPadrao);
        }

        return true;
    }

    /// <summary>
    /// Same pattern as ConsisteCondicaoPagamento: the default replaces a missing CIFFOB only if
    /// ObjetoInvalido accepts it.
    /// </summary>
    public bool ConsisteCIFFOB(CodigoNomeDescricao cifFobPadrao)
    {
        if(ObjetoInvalido(cifFobPadrao, nameof(cifFobPadrao), nameof(ConsisteCIFFOB)))
        {
            return false;
        }
        if (!ValidaCIFFOB())
        {
            AdicionaCIFFOB(cifFobPadrao);
        }

        return true;
    }

    /// <summary>
    /// A missing status becomes the name of EnumStatusPedido.A; always returns true.
    /// </summary>
    public bool ConsisteStatusPedido()
    {
        if (!ValidaStatus())
        {
            AdicionaStatus(EnumStatusPedido.A.ToString());
        }

        return true;
    }
        
    #region Valida módulos

    /// <summary>
    /// Most Valida methods here record an error and return false for a null object or one whose key
    /// Util.StringVaziaNulaEmBranco flags; the parameterless forms check the order's own field.
    /// </summary>
    public bool ValidaStatus()
    {
        if (Status == null || Util.StringVaziaNulaEmBranco(Status.Codigo))
        {
            AdicionaErro("Status inválido ou nulo.", nameof(ValidaCliente));
            return false;
        }

        return true;
    }
    
    public bool ValidaCliente()
    {
        return ValidaCliente(Destinatario);
    }

    public bool ValidaCliente(Cliente cliente)
    {
        if (cliente == null || Util.StringVaziaNulaEmBranco(cliente.Codigo))
        {
            AdicionaErro("Cliente inválido ou nulo.", nameof(ValidaCliente));
            return false;
        }

        return true;
    }
    
    public bool ValidaEmissor()
    {
        return ValidaEmissor(Emissor);
    }

    /// <summary>
    /// Checks CPFCNPJ rather than a code, unlike the other entity checks.
    /// </summary>
    public bool ValidaEmissor(Empresa empresa)
    {
        if (empresa == null || Util.StringVaziaNulaEmBranco(empresa.CPFCNPJ))
        {
            AdicionaErro("Empresa inválida ou nulo.", nameof(ValidaEmissor));
            return false;
        }

        return true;
    }

    public bool ValidaCondicaoPagamento()
    {
        return ValidaCondicaoPagamento(Pagamento);
    }

    public bool ValidaCondicaoPagamento(CondicaoPagamento condicaoPagamento)
    {
        if (condicaoPagamento == null || Util.StringVaziaNulaEmBranco(condicaoPagamento.Codigo))
        {
            AdicionaErro("CondicaoPagamento inválida ou nula.", nameof(ValidaCondicaoPagamento));
            return false;
        }

        return true;
    }
        
    public bool ValidaEntrega()
    {
        return ValidaEntrega(EnderecoEntrega);
    }

    public bool ValidaEntrega(Endereco endereco)
    {
        if (endereco == null || Util.StringVaziaNulaEmBranco(endereco.Codigo))
        {
            AdicionaErro("Endereco inválido ou nulo.", nameof(ValidaEntrega));
            return false;
        }

        return true;
    }

    public bool ValidaTransportadora()
    {
        return ValidaTransportadora(Transportadora);
    }

    /// <summary>
    /// Accepts every value, including null, and records no error.
    /// </summary>
    public bool ValidaTransportadora(Transportadora? transportadora)
    {
        // Pode ser por combo, onde não haverá objeto Transportadora
        return true;
    }

    public bool ValidaCIFFOB()
    {
        return ValidaCIFFOB(CIFFOB);
    }
    
    public bool ValidaCIFFOB(CodigoNomeDescricao? ciffob)
    {
        if (ciffob == null || Util.StringVaziaNulaEmBranco(ciffob.Codigo))
        {
            AdicionaErro("CIFFOB inválida ou nula.", nameof(ValidaCIFFOB));
            return false;
        }

        return true;
    }

    public bool ValidaDataEntrega()
    {
        return ValidaDataEntrega(DataPrevEntrega);
    }
    
    /// <summary>
    /// Accepts every date and leaves DataPrevEntrega unchanged; ConsisteDataEntrega fills in an
    /// unset date.
    /// </summary>
    public bool ValidaDataEntrega(DateTime dataEntrega)
    {
        dataEntrega = DateTime.MinValue == dataEntrega ? DateTime.Now : dataEntrega;
        return true;
    }

    public bool ValidaVendedor()
    {
        return ValidaVendedor(Vendedor);
    }

    public bool ValidaVendedor(Vendedor vendedor)
    {
        if (vendedor == null || Util.StringVaziaNulaEmBranco(vendedor.Codigo))
        {
            AdicionaErro("Vendedor inválida ou nula.", nameof(ValidaVendedor));
            return false;
        }

        return true;
    }
        
    public bool ValidaVendedor(VendedorAdicional vendedor)
    {
        if (vendedor == null || Util.StringVaziaNulaEmBranco(vendedor.Codigo))
        {
            AdicionaErro("Vendedor adicional inválido ou nula.", nameof(ValidaVendedor));
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// This is the overload used for the order's own Vendedor field, which holds a
    /// CodigoNomeDescricao.
    /// </summary>
    public bool ValidaVendedor(CodigoNomeDescricao vendedor)
    {
        if (vendedor == null || Util.StringVaziaNulaEmBranco(vendedor.Codigo))
        {
            AdicionaErro("Vendedor inválido ou nulo.", nameof(ValidaVendedor));
            return false;
        }

        return true;
    }

    /// <summary>
    /// A null item fails at once. Otherwise QPedida, VrUnit and VrUnitTabela are each checked, so
    /// every zero field gets its own error; only an exact zero is rejected, so negative values
    /// pass.
    /// </summary>
    public bool ValidaItem(PedidoItem item)
    {
        bool erro = false;
        if (item == null)
        {
            AdicionaErro("Item nulo ou inválido.", nameof(SomaItemAosTotais));
            return false;
        }
        if (item.QPedida == 0)
        {
            AdicionaErro("Quantidade não pode ser zero.", nameof(SomaItemAosTotais));
            erro = true;
        }

        if (item.VrUnit == 0)
        {
            AdicionaErro("VrUnit não pode ser zero.", nameof(SomaItemAosTotais));
            erro = true;
        }
        if (item.VrUnitTabela == 0)
        {
            AdicionaErro("VrUnitTabela não pode ser zero.", nameof(SomaItemAosTotais));
            erro = true;
        }

        
        return !erro;
    }
    #endregion 
}
