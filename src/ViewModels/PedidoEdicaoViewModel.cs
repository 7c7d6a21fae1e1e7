using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using DalriFen.CentraisMensagens;
using DalriFen.Modelos;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Servicos;
using DalriFen.Servicos.GerarPDF;
using DalriFen.ViewModels.@base;
using Utilitarios;
using Endereco = DalriFen.Modelos.Endereco;


namespace DalriFen.ViewModels
{
    [QueryProperty(nameof(PedidoEditando), nameof(PedidoEditando))]
    [QueryProperty(nameof(PedidoResumido), nameof(PedidoResumido))]
    public partial class PedidoEdicaoViewModel : VMBradatroBase,
                                                 IRecipient<IncluirClientePedidoMessage>,
                                                 IRecipient<IncluirItemPedidoMessage>,
                                                 IRecipient<AlterarItemPedidoMessage>,
                                                 IRecipient<RemoverItemPedidoMessage>
    {
        #region Variaveis
        /// <summary>
        /// While this is false, the change handlers for PedidoResumido, EnderecoEntregaSelecionado
        /// and CondicaoPagamentoSelecionada do nothing. This lets bulk resets assign those
        /// properties without loading an order or writing into PedidoEditando.
        /// </summary>
        private bool carregado;
        private readonly IPedidoServico servico;
        private readonly IClienteServico clienteServico;

        // Passado pela navegação
        [ObservableProperty]
        private Pedido pedidoEditando = new();

        [ObservableProperty]
        private PedidoResumido pedidoResumido = new();
        #endregion Variaveis

        #region Propriedades
        [ObservableProperty]
        private string numeroPedido;

        [ObservableProperty]
        private decimal valorTotal;

        [ObservableProperty]
        private decimal descontoTotal;

        [ObservableProperty]
        private decimal descontoValorTotal;

        [ObservableProperty]
        private decimal descontoMercadorias;

        [ObservableProperty]
        private decimal itensTotal;

        [ObservableProperty]
        private decimal pesoTotal;

        [ObservableProperty]
        private Cliente clientePedido;

        [ObservableProperty]
        private ObservableCollection<PedidoItem> itensPedido;

        [ObservableProperty]
        private ObservableCollection<CondicaoPagamento> condicoesPagamentos;

        [ObservableProperty]
        private ObservableCollection<Endereco> enderecosEntrega;

        [ObservableProperty]
        private int indiceEnderecoEntregaSelecionado;

        [ObservableProperty]
        private int indiceCondicaoPagamentoSelecionado;

        [ObservableProperty]
        private Endereco enderecoEntregaSelecionado;

        [ObservableProperty]
        private CondicaoPagamento condicaoPagamentoSelecionada;

        [ObservableProperty]
        private PedidoItem itemPedidoSelecionado;

        [ObservableProperty]
        private bool exibeEnderecoEntrega;

        [ObservableProperty]
        private bool limparSelecoes;

        [ObservableProperty]
        private bool temErros;

        [ObservableProperty]
        private bool ocupado;

        [ObservableProperty]
        private bool permiteDefinirVendedorNoPedido;

        [ObservableProperty]
        private List<VendedorAdicional> vendedores = new();

        [ObservableProperty]
        private int indiceVendedorSelecionado;

        [ObservableProperty]
        private VendedorAdicional vendedorSelecionado;
        #endregion Propriedades

        #region Inicialização
        public PedidoEdicaoViewModel(IPedidoServico servico, IClienteServico clienteServico)
        {
            carregado = false;
            Ocupado = true;
            this.servico = servico;
            this.clienteServico = clienteServico;
            Inicializa();
            // WeakReferenceMessenger holds weak references, so registering does not keep this view
            // model alive.
            WeakReferenceMessenger.Default.Register<IncluirClientePedidoMessage>(this);
            WeakReferenceMessenger.Default.Register<IncluirItemPedidoMessage>(this);
            WeakReferenceMessenger.Default.Register<AlterarItemPedidoMessage>(this);
            WeakReferenceMessenger.Default.Register<RemoverItemPedidoMessage>(this);
            carregado = true;
            Ocupado = false;

            // Carrega dados da configuração...
            PermiteDefinirVendedorNoPedido = App.ConfiguracaoServico.Configuracao.PermiteDefinirVendedorNoPedidoBool;
            if (PermiteDefinirVendedorNoPedido)
            {
                // A missing vendor list in the configuration yields only the placeholder.
                Vendedores = (App.ConfiguracaoServico.Configuracao.ListaVendedoresAdicionais ?? new()).ToList();
                // The placeholder has an empty Codigo and sits at index 0, so index 0 means no
                // vendor has been chosen. ToList built a new list, so this Insert does not change
                // the configuration's list.
                Vendedores.Insert(0, new VendedorAdicional() { Codigo = "", Nome = "Escolha um vendedor" });
            }
        }
        #endregion Inicialização

        #region Eventos de propriedades
        /// <summary>
        /// PedidoResumido arrives from navigation through the QueryProperty attribute, and
        /// assigning it starts the load of the full order.
        /// </summary>
        async partial void OnPedidoResumidoChanged(PedidoResumido value)
        {
            if (!carregado)
                return;

            await CarregaPedidoAsync(value);
        }

        partial void OnIndiceEnderecoEntregaSelecionadoChanged(int value)
        {
            // Index 0 is the first entry loaded by InicializaEnderecosEntrega from the branch
            // pickup list, so only a later entry shows the delivery address block.
            ExibeEnderecoEntrega = value > 0;
        }

        async partial void OnEnderecoEntregaSelecionadoChanged(Endereco value)
        {
            if (!carregado)
                return;

            await AdicionaEntregaPedidoAsync(value);
        }

        async partial void OnCondicaoPagamentoSelecionadaChanged(CondicaoPagamento value)
        {
            if (!carregado)
                return;

            await AdicionaCondicaoPagamentoPedidoAsync(value);
        }
        #endregion Eventos de propriedades

        #region Eventos de messenger
        public async void Receive(IncluirClientePedidoMessage message)
        {
            string idErro = "Receive-IncluirClientePedidoMessage";
            try
            {
                // The flag stays false while the client is loaded, and the finally block restores
                // it on every path, including the early return when no client is found.
                carregado = false;
                // The result is null when the summary is invalid (the client is then reset to the
                // placeholder) or when the service reports errors.
                Cliente cliente = await CarregaClienteAsync(message.Value);
                if (cliente == null)
                    return;

                await ConfiguraPedidoBaseClienteAsync(cliente);
                carregado = true;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
            finally
            {
                carregado = true;
            }
        }

        public void Receive(IncluirItemPedidoMessage message)
        {
            AdicionaItemPedido(message.Value);
        }

        public async void Receive(AlterarItemPedidoMessage message)
        {
            await AlteraItemPedidoAsync(message.Value);
        }

        public async void Receive(RemoverItemPedidoMessage message)
        {
            await RemoveItemPedidoAsync(message.Value);
        }
        #endregion Eventos de messenger

        #region Eventos publicos
        /// <summary>
        /// Atualiza o pedido a ser editado e dispara eventos que monta pedido na tela de edição
        /// </summary>
        /// <param name="pedidoCarregar">Pedido resumido que será carregado (precisa do ID)</param>
        /// <returns></returns>
        public async Task CarregaPedidoAsync(PedidoResumido pedidoCarregar)
        {
            string idErro = "CarregaPedidoAsync";
            if (ObjetoInvalido(pedidoCarregar, nameof(pedidoCarregar), idErro))
                return;

            try
            {
                carregado = false;
                // Inicializa ends by setting carregado back to true, so the flag is already true
                // for every selection made below.
                Inicializa();
                Pedido pedidoCarregado = await servico.LerAsync(pedidoCarregar.Id);
                // An order with Id 0 is treated the same as not found, since 0 marks an order that
                // has never been saved.
                if (servico.TemErros || pedidoCarregado == null || pedidoCarregado.Id == 0)
                {
                    await ExibeErroAsync($"Erro ao carregar pedido {pedidoCarregar.Id}. {Environment.NewLine}{servico.ExibeErros()}");
                    return;
                }

                PedidoEditando = pedidoCarregado;
                NumeroPedido = $"{pedidoCarregado.Id} - {pedidoCarregado.Status.Nome}";
                string enderecoEntregaCodigo = pedidoCarregado.EnderecoEntregaCodigo;

                // Define o cliente (e o que vem na sequencia de forma assincrona)
                await ConfiguraPedidoBaseClienteAsync(pedidoCarregado.Destinatario, pedidoCarregado.Valor);

                // Seleciona a condição de pagamento
                for (int i = 0; i < CondicoesPagamentos.Count; i++)
                {
                    if (CondicoesPagamentos[i].Codigo == pedidoCarregado.PagamentoCodigo)
                    {
                        IndiceCondicaoPagamentoSelecionado = i;
                        break;
                    }
                }

                // Seleciona o endereço de entrega
                for (int i = 0; i < EnderecosEntrega.Count; i++)
                {
                    if (EnderecosEntrega[i].Codigo == enderecoEntregaCodigo)
                    {
                        EnderecoEntregaSelecionado = EnderecosEntrega[i];
                        IndiceEnderecoEntregaSelecionado = i;
                        break;
                    }
                }

                // Seleciona o vendedor
                for (int i = 0; i < Vendedores.Count; i++)
                {
                    // The vendor is added to the order only on a match. An order whose
                    // VendedorCodigo is empty matches the placeholder entry at index 0.
                    if (Vendedores[i].Codigo == pedidoCarregado.VendedorCodigo)
                    {
                        VendedorSelecionado = Vendedores[i];
                        IndiceVendedorSelecionado = i;
                        PedidoEditando.AdicionaVendedor(Vendedores[i]);
                        break;
                    }
                }

                // Carrega lista de itens
                ItensPedido = new ObservableCollection<PedidoItem>(PedidoEditando.Itens);

                // Atualiza totais
                PedidoEditando.RecalculaTotais();
                AtualizaTotais();
                carregado = true;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Configura pedido base do cliente (condições de pagamento e endereço entrega)
        /// </summary>
        /// <param name="cliente"></param>
        public async Task ConfiguraPedidoBaseClienteAsync(Cliente cliente, decimal valorPedido = 0)
        {
            string idErro = "ConfiguraPedidoBaseClienteAsync";
            try
            {
                if (cliente == null)
                    return;

                // The price-table check runs while ClientePedido still holds the previous client,
                // because it compares the incoming GrupoPreco against ClientePedido.GrupoPreco.
                // ClientePedido is only replaced further down, so moving that assignment above
                // this call would make the groups always match and no item would ever be repriced.
                await ConsisteAlteracaoTabelaPrecoClienteAsync(cliente.GrupoPreco);
                await CarregaCondicoesPagamentoClienteAsync(cliente, valorPedido);
                CarregaEnderecosEntregaClienteAsync(cliente.Enderecos);
                ClientePedido = cliente;
                PedidoEditando.AdicionaCliente(cliente);
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Em caso de mudança na tabela de preço do cliente (vindo do cliente)
        /// atualiza todos os itens do pedido com o novo preço
        /// </summary>
        public async Task ConsisteAlteracaoTabelaPrecoClienteAsync(string tabelaPrecoClienteNovo)
        {
            string idErro = "ConsisteAlteracaoTabelaPrecoClienteAsync";
            try
            {
                // Nothing is repriced when there is no client yet, when there are no items, or
                // when the price group is unchanged.
                if (ClientePedido == null || ItensPedido.Count == 0 || tabelaPrecoClienteNovo == ClientePedido.GrupoPreco)
                    return;

                // Garante que a lista é nova para gerar o refresh para o CollectionView
                List<PedidoItem> listaVerificar = ItensPedido.Select(x => x).ToList();
                // The service receives listaVerificar, and its result is read back from that same
                // list into both ItensPedido and PedidoEditando.Itens.
                await servico.RecalculaTotaisItensNovaTabelaPrecoAsync(listaVerificar, tabelaPrecoClienteNovo);
                ItensPedido = new ObservableCollection<PedidoItem>(listaVerificar);
                PedidoEditando.Itens = listaVerificar;
                await RecalculaTotaisPedidoAsync();
                if (servico.TemErros)
                {
                    await ExibeErroAsync(servico.ExibeErros(), "Erro");
                }
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }

        }

        /// <summary>
        /// Carrega o cliente de acordo com o CPNJ/CPF do clienteResumido.
        /// Caso erro na busca, ou cliente não valido, retorna um cliente nulo.
        /// </summary>
        /// <param name="cResumido"></param>
        /// <returns></returns>
        public async Task<Cliente> CarregaClienteAsync(ClienteResumido cResumido)
        {
            string idErro = "CarregaClienteAsync";
            try
            {
                if (ObjetoInvalido(cResumido))
                {
                    InicializaClientePedido();
                    return null;
                }

                Cliente cliente = await clienteServico.LerAsync(cResumido.CPFCNPJ);
                if (clienteServico.TemErros)
                {
                    await ExibeErroAsync("Erro ao carregar cliente." + Environment.NewLine +
                                         clienteServico.ExibeErros());
                    return null;
                }

                return cliente;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Carrega condições de pagamentos de acordo com o cliente.
        /// Caso erro na busca, ou cliente não valido, atualiza a lista com um array inicial.
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns></returns>
        public async Task CarregaCondicoesPagamentoClienteAsync(Cliente cliente, decimal valorPedido = 0)
        {
            string idErro = "CarregaCondicoesPagamentoClienteAsync";
            try
            {
                if (ObjetoInvalido(cliente))
                    return;

                // The list is reset first, so index 0 is always the "Cond. Pagamento" placeholder
                // with an empty Codigo, and the fetched conditions are appended after it.
                InicializaCondicoesPagamento();
                // valorPedido lets the service apply a minimum order value; it defaults to 0 when
                // no total is known.
                List<CondicaoPagamento> lista = await servico.ListarCondicoesPagametoClienteAsync(cliente, valorPedido);
                if (servico.TemErros)
                {
                    await ExibeErroAsync("Erro ao carregar lista de condições de pagamento." + Environment.NewLine +
                                         servico.ExibeErros());
                }

                for (int i = 0; i < lista.Count; i++)
                {
                    CondicoesPagamentos.Add(lista[i]);
                }
                // Every reload, including the one after an item is added, returns the selection to
                // the placeholder.
                IndiceCondicaoPagamentoSelecionado = 0;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Carrega condições de pagamentos de acordo com a regra de crédito.
        /// Caso erro na busca, ou regra de crédito não valido, atualiza a lista com um array inicial.
        /// </summary>
        /// <param name="regraCredito"></param>
        /// <returns></returns>
        public async Task CarregaCondicoesPagamentoClienteAsync(string regraCredito)
        {
            string idErro = "CarregaCondicoesPagamentoClienteAsync";
            try
            {
                if (StringInvalida(regraCredito))
                    return;

                InicializaCondicoesPagamento();
                // This overload filters by credit rule instead of by client and value; the reset
                // and placeholder work the same way.
                List<CondicaoPagamento> lista = await servico.ListarCondicoesPagametoClienteAsync(regraCredito);
                if (servico.TemErros)
                {
                    await ExibeErroAsync("Erro ao carregar lista de condições de pagamento." + Environment.NewLine +
                                         servico.ExibeErros());
                }

                for (int i = 0; i < lista.Count; i++)
                {
                    CondicoesPagamentos.Add(lista[i]);
                }
                IndiceCondicaoPagamentoSelecionado = 0;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Carrega os endereços de entrega, e o endereço de envio padrão (se existir) do cliente.
        /// Caso erro ou cliente não valido, atualiza com uma lista vazia.
        /// </summary>
        /// <param name="enderecosCliente"></param>
        public async void CarregaEnderecosEntregaClienteAsync(List<Endereco> enderecosCliente)
        {
            if (ObjetoInvalido(enderecosCliente))
                return;

            // Garante que lista está vazia
            InicializaEnderecosEntrega();

            // Acrescenta endereços novos na lista
            for (int i = 0; i < enderecosCliente.Count; i++)
            {
                // Titulo is rewritten on the client's own Endereco objects, so running this twice
                // on the same objects nests the prefix. For example, Titulo "Loja", Logradouro
                // "Rua A", Numero "10" and Bairro "Centro" become "[Envio Cliente] - Loja (Rua A,
                // 10. Centro)".
                enderecosCliente[i].Titulo = $"[Envio Cliente] - {enderecosCliente[i].Titulo} " +
                $"({enderecosCliente[i].Logradouro}, {enderecosCliente[i].Numero}. {enderecosCliente[i].Bairro})";
                EnderecosEntrega.Add(enderecosCliente[i]);
            }

            // Se possui lista automaticamente seleciona o segundo item (que pode ser o endereço de entrega)
            // Caso não exista o endereço o indice 1 vai refletir o único item que é o endereço de retirada. 
            if (enderecosCliente.Count > 0)
            {
                // This is the number of branch pickup entries, which is also the index of the
                // first client address. For example, 1 pickup entry and 2 client addresses give 3
                // - 2 = 1. With 2 pickup entries it would be 2.
                int indiceEnderecoCliente = EnderecosEntrega.Count - enderecosCliente.Count;
                EnderecoEntregaSelecionado = EnderecosEntrega[indiceEnderecoCliente];
                IndiceEnderecoEntregaSelecionado = indiceEnderecoCliente;
                // The address is written into PedidoEditando directly because the change handler
                // skips this while carregado is false, as it is during
                // IncluirClientePedidoMessage.
                await AdicionaEntregaPedidoAsync(EnderecosEntrega[indiceEnderecoCliente]);
            }
        }

        /// <summary>
        /// Adiciona item ao pedido
        /// </summary>
        /// <param name="item"></param>
        public async void AdicionaItemPedido(PedidoItem item)
        {
            if (ObjetoInvalido(item))
                return;

            // A repeated Codigo is resolved by the prompt in ConfirmaESomaItemJaInseridoAsync.
            // true means the existing line was summed or the new item was ignored.
            if (await ConfirmaESomaItemJaInseridoAsync(item))
                return;

            // "Simula" espera na adição do item para garantir que lista seja atualizada setando os propriedesAlterada
            await Task.Delay(50);
            // The item is appended at the end of both lists so that their positions stay aligned.
            ItensPedido.Add(item);
            PedidoEditando.AdicionaItem(item);
            AtualizaTotais();

            // Atualiza lista de condições de pagamento (verifica valor mínimo)
            await CarregaCondicoesPagamentoClienteAsync(ClientePedido, PedidoEditando.Valor);
        }

        /// <summary>
        /// Altera item no Pedido e atualiza o item na lista visivel de itens.
        /// </summary>
        /// <param name="item"></param>
        public async Task AlteraItemPedidoAsync(PedidoItem item)
        {
            string idErro = "AlteraItemPedidoAsync";
            try
            {
                if (ObjetoInvalido(item))
                    return;

                // The index comes from ItensPedido but is also used on PedidoEditando.Itens. Both
                // lists must therefore hold the same items in the same order, which adding,
                // replacing and removing at the same position preserves.
                int index = IndiceItemPedido(item);
                PedidoItem original = Util.DuplicaObjeto(PedidoEditando.Itens[index]);
                if (original == null)
                    return; // Impossivel recuperar instancia original não processa a alteração

                // The order matters: subtract the old values, replace the slot, then add the new
                // values, so the totals move only by the difference. For example, a total of 500
                // with an item going from 100 to 120 becomes 400 and then 520.
                PedidoEditando.SubtraiItemAosTotais(original);
                ItensPedido[index] = item;
                PedidoEditando.Itens[index] = item;
                PedidoEditando.SomaItemAosTotais(item);
                AtualizaTotais();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Remove item do pedido e atualiza item a lista de itens visivel
        /// </summary>
        /// <param name="item"></param>
        public async Task RemoveItemPedidoAsync(PedidoItem item)
        {
            string idErro = "RemoveItemPedidoAsync";
            try
            {
                if (ObjetoInvalido(item))
                    return;

                // Localoiza pela posição inserida
                int index = IndiceItemPedido(item);
                if (index == -1)
                {
                    await ExibeErroAsync($"Não foi possível localizar o indice do item {item.Codigo} para processar a remoção do item.");
                    return;
                }
                // Compara o item que veio da lista com o desprezado
                if (PedidoEditando.Itens[index].Codigo != item.Codigo)
                {
                    await ExibeErroAsync($"O item localizado para remoção {PedidoEditando.Itens[index].Codigo} é diferente do solicitado {item.Codigo}.{Environment.NewLine}A remoção não será realizada.");
                    return;
                }

                PedidoEditando.RemoveItem(item);
                ItensPedido.RemoveAt(index);
                AtualizaTotais();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Confirma se o item a ser inserido já existe na lista, e caso exista então lança a nova quantidade no item existente
        /// (mais simples apenas alterar esse item vai garnatir englobar alterações de preço - recalculo - e referencia de objeto )
        /// Retorna true caso item atual tenha sido alterado
        /// Retorna false se não encontrado na lista
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfirmaESomaItemJaInseridoAsync(PedidoItem item)
        {
            string idErro = "ConfirmaESomaItemJaInseridoAsync";
            try
            {
                if (ObjetoInvalido(item))
                    return false;

                int indexItemJaInserido = IndiceItemPedido(item);
                if (indexItemJaInserido > -1)
                {
                    // This warning appears only when the unit prices differ; the new price
                    // replaces the old one for the whole quantity.
                    string alerta = PedidoEditando.Itens[indexItemJaInserido].VrUnit != item.VrUnit ?
                        $" usando o preço unitario (atual) de R$ {item.VrUnit} " : "";
                    string descontoJaAplicado = PedidoEditando.Itens[indexItemJaInserido].Desconto > 0 ?
                        $" ({PedidoEditando.Itens[indexItemJaInserido].DescontoPerc}% desc.)" : "";

                    // Declining the prompt also returns true, so the new item is dropped and never
                    // added as a second line for the same Codigo.
                    if (!await ExibeConfirmacaoAsync(
                            $"{PedidoEditando.Itens[indexItemJaInserido].Nome} já está na lista.{Environment.NewLine}" +
                            $"({PedidoEditando.Itens[indexItemJaInserido].QPedida} {PedidoEditando.Itens[indexItemJaInserido].Unidade} X R$ {PedidoEditando.Itens[indexItemJaInserido].VrUnit}).{Environment.NewLine}" +
                            $"Deseja somar a nova quantidade ({item.QPedida} {item.Unidade}) {alerta}{descontoJaAplicado} ou ignorar essa inclusão?",
                            "Ignorar",
                            "Somar ao Item",
                            "Não"))
                        return true; // Item "tratado" (cancelado a inclusão)

                    // Soma itens novos ao item, e recalcula desconto
                    PedidoItem itemSomado = Util.DuplicaObjeto(ItensPedido[indexItemJaInserido]);
                    // Returning false here makes AdicionaItemPedido append the item as a new line.
                    if (itemSomado == null)
                        return false; // Impossivel recuperar instancia original nao processa a alteração
                    // Totals are subtracted using the copy while it still holds the old values,
                    // before the fields below change.
                    PedidoEditando.SubtraiItemAosTotais(itemSomado);   // Subtrai valores antigos aos totais

                    // Price, table price and discount percent are taken from the new item and
                    // applied to the whole summed quantity. Quantity, weights and volumes are
                    // accumulated instead.
                    itemSomado.VrUnitTabela = item.VrUnitTabela;
                    itemSomado.VrUnit = item.VrUnit;
                    itemSomado.DescontoPerc = item.DescontoPerc;
                    itemSomado.QPedida += item.QPedida;
                    itemSomado.PesoLiquidoTotal += item.PesoLiquidoTotal;
                    itemSomado.PesoBrutoTotal += item.PesoBrutoTotal;
                    itemSomado.Volumes += item.Volumes;

                    // When there is a discount the gross is based on the table price, otherwise on
                    // the unit price, and it is truncated by Util.Trunca. Valor plus Desconto
                    // always equals this truncated gross. For example, VrUnitTabela 10 with
                    // QPedida 3 + 2 gives a gross of 50.
                    decimal totalItemSomado = Util.Trunca((itemSomado.DescontoPerc > 0 ? itemSomado.VrUnitTabela : itemSomado.VrUnit) * itemSomado.QPedida);
                    decimal descontoCalculado = Util.CalculaDescontoRemovendoZeros(totalItemSomado, itemSomado.DescontoPerc);
                    itemSomado.Valor = totalItemSomado - descontoCalculado;
                    itemSomado.Desconto = descontoCalculado;

                    PedidoEditando.Itens[indexItemJaInserido] = itemSomado;
                    ItensPedido[indexItemJaInserido] = itemSomado;
                    PedidoEditando.SomaItemAosTotais(itemSomado);
                    AtualizaTotais();
                    return true; // Item encontrado na lista, cancela o novo item (faz alteração no atual)
                }
                return false;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Se pedido necessitar recalcular itens a nova tabela de preço itens (já feito)
        /// mas será necessário recalcular os totais
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RecalculaTotaisPedidoAsync()
        {
            string idErro = "RecalculaTotaisPedidoAsync";
            try
            {
                LimpaErros();

                InicializaTotaisPedido();
                bool recalculado = PedidoEditando.RecalculaTotais();
                AtualizaTotais();
                if (!recalculado)
                    await ExibeErroAsync(PedidoEditando.ExibeErros(false, false), "Erro");

                return recalculado;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Atualiza valores dos totais
        /// </summary>
        public void AtualizaTotais()
        {
            ValorTotal = PedidoEditando.Valor;
            ItensTotal = PedidoEditando.ItensTotal;
            PesoTotal = PedidoEditando.PesoBruto;
            DescontoValorTotal = PedidoEditando.DescontoValorTotal;
            DescontoMercadorias = PedidoEditando.DescontosProdutos;
            // The total discount is the sum of the item discounts and the order-level discount.
            // For example, 12 + 8 = 20.
            DescontoTotal = PedidoEditando.DescontosProdutos + PedidoEditando.DescontoValorTotal;
        }

        /// <summary>
        /// Retorna o indice do item pedido baseado no codigo
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndiceItemPedido(PedidoItem item)
        {
            int index = -1;
            for (int i = 0; i < ItensPedido.Count; i++)
            {
                // The loop does not break, so the last item with the same Codigo wins. It returns
                // -1 when nothing matches. Matching uses Codigo only, ignoring price and discount.
                if (ItensPedido[i].Codigo == item.Codigo)
                    index = i;
            }
            return index;
        }

        /// <summary>
        /// Adiciona valores da condição de pagamento do pedido
        /// </summary>
        /// <param name="condicaoPagamento"></param>
        /// <returns></returns>
        public async Task AdicionaCondicaoPagamentoPedidoAsync(CondicaoPagamento condicaoPagamento)
        {
            string idErro = "AdicionaCondicaoPagamentoPedidoAsync";
            if (condicaoPagamento == null)
                return;

            try
            {
                PedidoEditando.AdicionaCondicaoPagamento(condicaoPagamento);
            }
            catch (Exception ex)
            {
                await ExibeErroAsync(ex, idErro);
            }
        }

        /// <summary>
        /// Adiciona valores do endereço de entrega do pedido
        /// </summary>
        /// <param name="endereco"></param>
        /// <returns></returns>
        public async Task AdicionaEntregaPedidoAsync(Endereco endereco)
        {
            string idErro = "AdicionaEntregaPedidoAsync";
            if (endereco == null)
                return;

            try
            {
                PedidoEditando.AdicionaEntrega(endereco);
            }
            catch (Exception ex)
            {
                await ExibeErroAsync(ex, idErro);
            }
        }

        /// <summary>
        /// Retorna opções do menu de acao para editar o pedido
        /// </summary>
        public string[] OpcoesMenuPedido()
        {
            // These strings must match the cases in EvOpcoesBotaoPedido exactly.
            return new string[] { "Duplicar", "Cancelar", "Excluir", "Enviar (API)", "Compartilhar" };
        }

        /// <summary>
        /// Grava o pedido localmente e solicita o envio do pedido ao servidor
        /// Atualiza o número do pedido na página se o mesmo teve seu número de pedido gravado (TENTATIVA no cliente)
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GravarEEnviarPedidoAsync()
        {
            string idErro = "GravarEEnviarPedidoAsync";
            try
            {
                Ocupado = true;
                bool sucesso = false;
                // ValidaPedidoAsync sets the issuer and vendor before it validates.
                if (!await ValidaPedidoAsync())
                {
                    Ocupado = false;
                    await ExibeErroAsync(PedidoEditando.ExibeErros(false, false), "Erro");
                    return false;
                }

                sucesso = await servico.GravarEnviarAsync(PedidoEditando);
                // Either a false result or reported errors count as failure. Ocupado is cleared on
                // every exit path before a dialog is shown.
                if (servico.TemErros || sucesso == false)
                {
                    Ocupado = false;
                    await ExibeErroAsync(servico.ExibeErros(), "Erro");
                    return false;
                }

                // The number is rebuilt from PedidoEditando after the service call, so any Id or
                // status the service assigned shows on the page.
                NumeroPedido = $"{PedidoEditando?.Id} - {PedidoEditando.Status.Nome}";
                Ocupado = false;
                await ExibeSucessoAsync("Pedido gravado e enviado com sucesso!", "Sucesso!");
                return true;
            }
            catch (Exception ex)
            {
                Ocupado = false;
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Validação do pedido para gravação (completa)
        /// </summary>
        public async Task<bool> ValidaPedidoAsync()
        {
            // The issuer and vendor are attached just before validation, so the current selection
            // is what gets saved.
            PedidoEditando.AdicionaEmissor(App.Empresa);

            if (PermiteDefinirVendedorNoPedido)
            {
                PedidoEditando.AdicionaVendedor(VendedorSelecionado);
            }
            else
            {
                PedidoEditando.AdicionaVendedor(App.Vendedor);
            }
            if (!PedidoEditando.Valido())
            {
                await ExibeErroAsync(PedidoEditando.ExibeErros(false, false), "Erro");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Duplica o pedido atual
        /// Copia todo o pedido e gera novo número e muda data para a atual
        /// </summary>
        /// <returns></returns>
        public async Task DuplicarPedidoAsync()
        {
            string idErro = "DuplicarPedidoAsync";
            try
            {
                // Pedido atual não gravado, não será possvel duplicar
                if (PedidoEditando.Id == 0)
                {
                    await ExibeAlertaAsync("O pedido atual não foi gravado.");
                    return;
                }

                // Client, items and totals are kept; only the order's identity, date and status
                // are reset.
                InicializaPedidoDuplicado();
                await ExibeSucessoAsync("Pedido duplicado", "Sucesso!");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Cancela o pedido atual
        /// </summary>
        /// <returns></returns>
        public async Task CancelarPedidoAsync()
        {
            string idErro = "CancelarPedidoAsync";
            try
            {
                // Pedido atual não gravado, não será possvel cancelar
                if (PedidoEditando.Id == 0)
                {
                    await ExibeAlertaAsync("O pedido atual não foi gravado.");
                    return;
                }

                Ocupado = true;
                await servico.CancelarAsync(PedidoEditando.Id);
                Ocupado = false;
                if (servico.TemErros)
                {
                    await ExibeErroAsync(servico.ExibeErros(), "Erro");
                    return;
                }

                // The local status changes only after the service reports success.
                PedidoEditando.AdicionaStatus(EnumStatusPedido.C.ToString());
                NumeroPedido = $"{PedidoEditando.Id} - {PedidoEditando.Status.Nome}";
                await ExibeSucessoAsync("Pedido cancelado com sucesso!", "Sucesso!");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Exclui o pedido atual
        /// </summary>
        /// <returns></returns>
        public async Task ExcluirPedidoAsync()
        {
            string idErro = "ExcluirPedidoAsync";
            try
            {
                // Pedido atual não gravado, não será possvel excluir
                if (PedidoEditando.Id == 0)
                {
                    await ExibeAlertaAsync("O pedido atual não foi gravado.");
                    return;
                }
                // Pedido atual foi enviado, não será possvel excluir
                if (PedidoEditando.Enviado == "S")
                {
                    await ExibeAlertaAsync("O pedido atual já foi enviado. Você tem a opção de cancelá-lo.");
                    return;
                }

                if (await ExibeConfirmacaoAsync($"Deseja remover o pedido {PedidoEditando.Id} do cliente {PedidoEditando.Destinatario.NomeReduzido}?",
                    "Confirme", "Sim", "Não"))
                {
                    Ocupado = true;
                    await servico.RemoverAsync(PedidoEditando.Id);
                    Ocupado = false;

                    if (servico.TemErros)
                    {
                        await ExibeErroAsync(servico.ExibeErros(), "Erro");
                        return;
                    }

                    await ExibeSucessoAsync("Pedido removido com sucesso!", "Sucesso!");
                    await VoltaPagina();
                }
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Envia o pedido para o servidor web
        /// Caso pedido tenha gerado alteração no número do documento precisará gravar a informação
        /// </summary>
        /// <returns></returns>
        public async Task EnviarAsync()
        {
            string idErro = "EnviarAsync";
            try
            {
                Ocupado = true;
                bool sucesso = await servico.GravarAPIAsync(PedidoEditando);
                Ocupado = false;
                if (!sucesso || servico.TemErros)
                {
                    await ExibeErroAsync(servico.ExibeErros(), "Erro");
                    return;
                }

                await ExibeSucessoAsync("Pedido enviado com sucesso.", "Sucesso!");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Gera PDF a partir do pedido e solicita o compartilhamento do arquivo
        /// </summary>
        /// <returns></returns>
        public async Task CompartilharAsync()
        {
            string idErro = "CompartilharAsync";
            try
            {
                Ocupado = true;
                PedidoPdfServico servicoPdf = new();
                await servicoPdf.GeraPDF(PedidoEditando);
                if (servicoPdf.TemErros)
                {
                    await ExibeErroAsync($"Erro desconhecido ao gerar PDF.{Environment.NewLine}{servicoPdf.ExibeErros()}");
                }
                // Ocupado is cleared whether or not PDF generation reported errors.
                Ocupado = false;
            }
            catch (Exception ex)
            {
                Ocupado = false;
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }
        #endregion Eventos publicos

        #region Eventos privados
        /// <summary>
        /// Inicializa dados obrigatórios no pedido
        /// Limpa erros da página
        /// </summary>
        public void Inicializa()
        {
            // The flag is cleared so the property resets below skip the change handlers. It is set
            // back to true at the end, so a caller that cleared carregado before calling this
            // finds it true afterwards.
            carregado = false;
            InicializaPedido();
            ExibeEnderecoEntrega = false;
            TemErros = false;
            servico.LimpaErros();
            clienteServico.LimpaErros();
            carregado = true;
        }

        /// <summary>
        /// Inicializa o pedido (seja o "novo" ou o editado)
        /// </summary>
        public void InicializaPedido()
        {
            PedidoEditando = new Pedido();
            // Setting this to null does not trigger a load because carregado is false at this
            // point; CarregaPedidoAsync would also reject null.
            PedidoResumido = null;
            NumeroPedido = "NOVO";
            InicializaItensETotaisPedido();
            InicializaClientePedido();
        }

        /// <summary>
        /// Inicializa os dados de identificação do pedido.
        /// Utilizado na "duplicar pedido"
        /// </summary>
        public void InicializaPedidoDuplicado()
        {
            // The old Id is read before it is zeroed. Id 0 makes the next save create a new order,
            // and Enviado "N" re-enables the edit commands, which block on "S".
            NumeroPedido = $"DUPLI. ({PedidoEditando.Id})";
            PedidoEditando.Id = 0;
            PedidoEditando.Enviado = "N";
            PedidoEditando.Data = DateTime.Now;
            PedidoEditando.AdicionaStatus(EnumStatusPedido.A.ToString());
            PedidoEditando.NumeroInterno = null;
        }

        /// <summary>
        /// Inicializa os dados do cliente e de endereco e condição (escolhida no pedido)
        /// </summary>
        public void InicializaClientePedido()
        {
            // Inicializa cliente
            ClientePedido = new Cliente();
            // Codigo is left empty, which EvAcessarListaProdutos uses to require a real client
            // first.
            ClientePedido.Nome = "Toque em + para escolher o cliente.";

            // Enderecos de entrega
            InicializaEnderecosEntrega();

            // Condições pagamento
            InicializaCondicoesPagamento();
        }

        /// <summary>
        /// Inicializa os dados dos endereços de entrega (Endereço Envio e Entrega)
        /// </summary>
        public void InicializaEnderecosEntrega()
        {
            // Carrega a lista de entregas com o endereço de retirada da empresa
            // em Endereços de Entrega
            List<Endereco> lista = servico.ListarEnderecosRetiradaFilial();

            // Atualiza a lista e prepara o item selecionado
            EnderecosEntrega = new ObservableCollection<Endereco>(lista);
            // An empty pickup list still leaves a non-null selected address.
            EnderecoEntregaSelecionado = EnderecosEntrega.Count == 0 ? new() : EnderecosEntrega[0];
            IndiceEnderecoEntregaSelecionado = 0;
        }

        /// <summary>
        /// Inicializa os dados das Condições de Pagamento
        /// Exibindo um valor "Cond. Pagamenteo" quando vazio
        /// </summary>
        public void InicializaCondicoesPagamento()
        {
            CondicoesPagamentos = new ObservableCollection<CondicaoPagamento>()
            {
                new CondicaoPagamento(){ Codigo = "", Nome = "Cond. Pagamento" }
            };
            // The selection is a fresh object, not the placeholder entry in the list.
            CondicaoPagamentoSelecionada = new();
            IndiceCondicaoPagamentoSelecionado = 0;
        }

        /// <summary>
        /// Inicializa os dados dos itens do Pedido
        /// </summary>
        public void InicializaItensETotaisPedido()
        {
            ItensPedido = new ObservableCollection<PedidoItem>();
            ItemPedidoSelecionado = new();
            InicializaTotaisPedido();
        }

        /// <summary>
        /// Inicializa os totais de totalização do pedido
        /// </summary>
        public void InicializaTotaisPedido()
        {
            ValorTotal = 0;
            DescontoTotal = 0;
            DescontoMercadorias = 0;
            DescontoValorTotal = 0;
            ItensTotal = 0;
            PesoTotal = 0;
        }
        #endregion Eventos privados

        #region Eventos Commands
        [RelayCommand]
        private async Task EvAcessarListaClientes()
        {
            string idErro = "EvAcessarListaClientes";
            try
            {
                if (PedidoEditando == null)
                {
                    await ExibeErroAsync($"Pedido como null.", "Erro");
                    return;
                }
                if (PedidoEditando.Enviado == "S")
                {
                    await ExibeErroAsync("Não é possível alterar um pedido enviado.", "Erro");
                    return;
                }
                await AcessaPagina($"ClientesListaPage?ModoPedido=S");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        [RelayCommand]
        private async Task EvAcessarListaProdutos()
        {
            string idErro = "EvAcessarListaProdutos";
            try
            {
                if (PedidoEditando.Enviado == "S")
                {
                    await ExibeErroAsync("Não é possível alterar um pedido enviado.", "Erro");
                    return;
                }
                if (ClientePedido == null || Util.StringVaziaNulaEmBranco(ClientePedido.Codigo))
                {
                    await ExibeAlertaAsync("Antes de selecionar produtos, escolha um clinte.");
                    return;
                }
                // The client's GrupoPreco is passed as TabelaPreco so that products are priced
                // with the client's table.
                await AcessaPagina($"ProdutosListaPage?ModoPedido=S&TabelaPreco={ClientePedido.GrupoPreco}");
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }

        }

        /// <summary>
        /// Abre a janela de edição do item selecionado
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [RelayCommand]
        private async Task EvSelecaoItemPedido(object obj)
        {
            string idErro = "EvSelecaoItemPedido";
            try
            {
                // ultima checagem para garantir checagem valida
                if (!carregado || ItemPedidoSelecionado == null || StringInvalida(ItemPedidoSelecionado.Codigo))
                    return;

                // Envia objeto clonado e reseta a seleção no collectionView
                PedidoItem pedItem = Util.DuplicaObjeto(ItemPedidoSelecionado);
                await AcessaPagina("PedidoItemEdicaoPage?ModoAlterandoItem=S", "ItemPedido", pedItem);
                (obj as CollectionView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Exibe digitação de desconto de valor total
        /// Aplica ao pedido
        /// </summary>
        [RelayCommand]
        private async Task EvDescontoValorTotal()
        {
            string idErro = "EvDescontoValorTotal";
            try
            {
                string resposta = await ExibeQuestao("Desconto valor total (%)", $"{PedidoEditando.PorcentagemDescontoValorTotal}", Keyboard.Numeric, "Desconto Valor Total (%)");
                // Only a cancelled prompt returns null; an empty answer still goes through the
                // conversion.
                if (resposta == null)
                    return; // Cancelado: mantém o desconto atual
                // The answer is a percentage, and 0 is passed as the fallback for the conversion.
                // DescontoValorTotal holds it only until AtualizaTotais overwrites it with the
                // order's value.
                DescontoValorTotal = Util.ConverteParaDecimal(resposta, 0);
                PedidoEditando.AdicionaDescontoValorTotal(DescontoValorTotal);
                AtualizaTotais();
            }
            catch (Exception ex)
            {
                await ExibeErroAsync($"Erro desconhecido ao executar {idErro}.{Environment.NewLine}{ex.Message}");
            }
        }

        /// <summary>
        /// Exibe menu de opções do botão superior
        /// </summary>
        [RelayCommand]
        private async Task EvOpcoesBotaoPedido()
        {
            string acao = await ExibeMenuOpcoes("OPÇÕES", "Fechar", OpcoesMenuPedido());
            // "Fechar", or any text not listed here, does nothing.
            switch (acao)
            {
                case "Duplicar":
                    await DuplicarPedidoAsync();
                    break;
                case "Cancelar":
                    await CancelarPedidoAsync();
                    break;
                case "Excluir":
                    await ExcluirPedidoAsync();
                    break;
                case "Enviar (API)":
                    await EnviarAsync();
                    break;
                case "Compartilhar":
                    await CompartilharAsync();
                    break;
            }
        }

        /// <summary>
        /// Botão grava pedido localmente e solicita gravação API
        /// </summary>
        [RelayCommand]
        private async Task EvBotaoGravar()
        {
            // Caso esteja ok o envio do pedido inicializa página de pedido para criar novo pedido
            if (await GravarEEnviarPedidoAsync())
            {
                // The page resets for a new order only after a successful save and send.
                Inicializa();
            }
        }

        /// <summary>
        /// Botão para criação novo pedido, solicitando confirmação
        /// </summary>
        [RelayCommand]
        private async Task EvNovoPedido()
        {
            if (await ExibeConfirmacaoAsync("Iniciar um novo pedido?", "Confirme", "Sim", "Não"))
                Inicializa();
        }
        #endregion Eventos Commands
    }
}
