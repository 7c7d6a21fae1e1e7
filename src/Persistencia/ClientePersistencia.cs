using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Persistencia.@base;
using DalriFen.Persistencia.Pesquisas;
using DalriFen.Servicos;
using Utilitarios;
using DalriFen.Persistencia.Base.Utilitarios;

namespace DalriFen.Persistencia
{
    /// <summary>
    /// Define a persistência de clientes na base de dados local
    /// </summary>
    public class ClientePersistencia : PersistenciaBase<Cliente>, IClientePersistencia
    {
        #region Construtador

        /// <summary>
        /// Inicializa o objeto definindo as chaves para acesso aos métodos do banco de dados
        /// </summary>
        public ClientePersistencia(IDBConexao configuracao)
            : base(configuracao)
        { }
        #endregion

        #region Métodos



        /// <summary>
        /// Consulta o cliente enviado por parâmetro
        /// </summary>
        /// <param name="cnpj">CNPJ do cliente a ser consultado</param>
        /// <returns>Retorna o cliente encontrado, caso nenhum cliente seja encontrado, retorna null</returns>
        public async Task<Cliente> LerAsync(string cnpj)
        {
            string idErro = $"{nameof(LerAsync)}-{cnpj}";
            // When InicializaMetodos refuses, the method returns null, the same value as for a
            // client that is not found.
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                ParametrosPesquisaCliente filtros = new(true);
                // Exact match on CPFCNPJ.
                filtros.CPFCNPJ.AdicionaValor(cnpj, EnumSQLClausulaOperador.Equals);

                List<Cliente> listaClientes = await ListarAsync(filtros);
                // Only the first row is used. A row with a blank Codigo counts as not found, and
                // so does a failed listing that returns null.
                if (listaClientes == null || listaClientes.Count == 0 || listaClientes[0].Codigo.StringVaziaNulaEmBranco()) return null;

                Cliente cliente = listaClientes[0];

                //Consultar endereço e contato
                cliente.Enderecos = await ListarEnderecosAsync(cliente.Codigo);
                // Addresses and contacts are looked up by Codigo, not by the CPFCNPJ used above.
                // Either list can be null if its read fails.
                cliente.Contatos = await ListarContatosAsync(cliente.Codigo);

                return cliente;

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Consulta clientes da base de dado por filtros
        /// </summary>
        /// <param name="filtros">Filtros a serem aplicados</param>
        /// <returns>Retorna a lista de cliente</returns>
        public async Task<List<Cliente>> ListarAsync(ParametrosPesquisaCliente filtros = null)
        {
            string idErro = $"{nameof(ListarAsync)}-{filtros}";
            if (!InicializaMetodos(idErro)) return null;

            //Inicializar o filtro vazio
            if (filtros == null) filtros = new ParametrosPesquisaCliente();

            //Montar a query e os valores com base nos filtros
            string query = ClienteTabelaDB.QuerySelectTodos(filtros);
            // The values come from the same filters object that built the query, so their order
            // matches its placeholders.
            object[] valores = filtros.ListarValores();

            try
            {
                // A null result becomes an empty list, so null from this method means an error or
                // a refused start.
                return await Db.QueryAsync<Cliente>(query, valores) ?? new List<Cliente>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lista clientes com os campos resumidos por filtros
        /// </summary>
        /// <param name="filtros">Filtros </param>
        /// <returns>Retorna a lista de cliente resumido</returns>
        public async Task<List<ClienteResumido>> ListarResumidoAsync(ParametrosPesquisaCliente filtros = null)
        {
            string idErro = $"{nameof(ListarResumidoAsync)}-{filtros}";
            if (!InicializaMetodos(idErro)) return null;

            //Inicializar o filtro vazio
            if (filtros == null) filtros = new ParametrosPesquisaCliente();

            //Montar a query e os valores com base nos filtros
            string query = ClienteTabelaDB.QuerySelectListagem(filtros);
            object[] valores = filtros.ListarValores();

            try
            {
                // Unlike ListarAsync, there is no empty-list fallback here.
                return await Db.QueryAsync<ClienteResumido>(query, valores);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava o cliente com seus endereços e contatos
        /// </summary>
        /// <param name="item">Cliente a ser gravado</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public override async Task<bool> GravarAsync(Cliente item)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarAsync)}-{item.Codigo}";
            // item must not be null. item.Codigo is read before the try, so a null item throws to
            // the caller instead of being logged.
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                return await ExecutaGravacaoCliente(item);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Grava a lista de clientes
        /// </summary>
        /// <param name="lista">Lista de clientes a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarAsync(List<Cliente> lista)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarAsync)}-Lista";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                //Percorrer lista e realizar a gravação
                int alteracoes = 0;
                // Each client is saved in its own transaction, so a later failure leaves the
                // earlier clients written. The result is true if at least one client was saved; an
                // empty list gives false.
                for (int i = 0; i < lista.Count; i++)
                    alteracoes += await ExecutaGravacaoCliente(lista[i]) ? 1 : 0;

                return alteracoes > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Roda a gravação do objeto de cliente
        /// </summary>
        /// <param name="item">Cliente a ser gravado</param>
        /// <returns>true, caso consiga gravar</returns>
        private async Task<bool> ExecutaGravacaoCliente(Cliente item)
        {
            // There is no InicializaMetodos call here; both public callers run it first.
            string idErro = $"{nameof(ExecutaGravacaoCliente)}-{item.Codigo}";

            try
            {
                // The lambda runs synchronously inside the transaction, which is why alteracoes
                // can be summed from it. Errors on addresses and contacts are caught per row and
                // logged, so the transaction still commits the rest. Only a failure writing the
                // client row itself rolls everything back and reaches the catch below.
                int alteracoes = 0;

                //Realizar gravação em transação
                await Db.RunInTransactionAsync(tran =>
            {
                //Atualizar o cliente
                alteracoes += tran.InsertOrReplace((ClienteTabelaDB)item);

                //Atualizar endereços do cliente
                if (item.Enderecos != null && item.Enderecos.Count > 0)
                {
                    for (int i = 0; i < item.Enderecos.Count; i++)
                    {
                        try
                        {
                            Endereco endGravar = item.Enderecos[i];

                            //Definir o código do cliente
                            endGravar.ClienteCodigo ??= item.Codigo;

                            // ClienteCodigo was filled only if it was null, so an address that
                            // already holds another client's code keeps it.
                            alteracoes += tran.InsertOrReplace(item.Enderecos[i]);
                        }
                        catch (Exception ex)
                        {
                            AdicionaErro($"Erro ao gravar endereço {item.Enderecos[i].Codigo}.{Environment.NewLine}{ex.ToString()}", idErro);
                        }
                    }
                }

                //Atualizar contatos do cliente
                if (item.Contatos != null && item.Contatos.Count > 0)
                {
                    for (int i = 0; i < item.Contatos.Count; i++)
                    {
                        try
                        {
                            //Definir o código do cliente
                            Contato contGravar = item.Contatos[i];
                            // Same rule as for addresses: an existing ClienteCodigo is never
                            // overwritten.
                            contGravar.ClienteCodigo ??= item.Codigo;

                            alteracoes += tran.InsertOrReplace(item.Contatos[i]);
                        }
                        catch (Exception ex)
                        {
                            AdicionaErro($"Erro ao gravar contato {item.Contatos[i].Codigo}.{Environment.NewLine}{ex.ToString()}", idErro);
                        }
                    }
                }
            });

                // This counts rows from all three tables, so true only means something was
                // written, not that every address and contact was.
                return alteracoes > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Consulta a tabela de clientes e remove os registros
        /// </summary>
        /// <returns>true, caso consiga remover os registros</returns>
        public async Task<bool> RemoverClientesAsync()
        {
            string idErro = $"{nameof(RemoverClientesAsync)}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                //montar as querys
                string queryClientes = $"delete from {ClienteTabelaDB.TabelaNome()}";
                // Payment conditions and clients are wiped completely. Addresses and contacts
                // survive only when their ClienteCodigo equals the company CPFCNPJ or the seller
                // code.
                string queryCondicaoPagamento = $"delete from {CondicaoPagamentoTabelaDB.TabelaNome()}";
                string queryContatos = $@"delete from {ContatoTabelaDB.TabelaNome()}
where ClienteCodigo <> ? 
    and ClienteCodigo <> ? ";
                string queryEnderecos = $@"delete from {EnderecoTabelaDB.TabelaNome()}
where ClienteCodigo <> ? 
    and ClienteCodigo <> ? ";

                //Executar os queries e realizar a consiliação da mesma
                bool sucesso = false;
                int alteracoes = 0;
                // All four deletes share one transaction, dependent tables first. If any statement
                // throws, nothing is deleted and false is returned. App.Empresa and App.Vendedor
                // must be set, because a null object here also rolls the transaction back. A null
                // CPFCNPJ or seller code makes "<> ?" null for every row, so no address or contact
                // is deleted.
                await Db.RunInTransactionAsync(tran =>
                {
                    //Montar os queires para limpar tabelas que tem como referencia a tabela de cliente
                    string cnpjEmpresa = App.Empresa.CPFCNPJ;
                    string codVendedor = App.Vendedor.Codigo;

                    alteracoes += tran.Execute(queryEnderecos, cnpjEmpresa, codVendedor);
                    alteracoes += tran.Execute(queryContatos, cnpjEmpresa, codVendedor);
                    alteracoes += tran.Execute(queryCondicaoPagamento);
                    alteracoes += tran.Execute(queryClientes);

                    // sucesso does not depend on alteracoes, so empty tables still give true.
                    sucesso = true;
                });

                return sucesso;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lista os enderecos cadastrados para um cliente no sqlite
        /// </summary>
        /// <param name="codigoCliente">codigo do cliente a ser pesquisado</param>
        /// <returns>Retorna a lista de endereços</returns>
        public async Task<List<Endereco>> ListarEnderecosAsync(string codigoCliente = null)
        {
            string idErro = $"{nameof(ListarEnderecosAsync)}-{codigoCliente}";
            if (!InicializaMetodos(idErro)) return null;

            // Only null lists everything; an empty string selects rows whose ClienteCodigo is
            // empty.
            try
            {
                //Pesquisar registros para o cliente
                if (codigoCliente == null)
                    return await Db.Table<Endereco>().ToListAsync();
                else
                    return await Db.Table<Endereco>().Where(x => x.ClienteCodigo == codigoCliente).ToListAsync();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava o endereço informado
        /// </summary>
        /// <param name="endereco">Endereço a ser gravado</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarEnderecoAsync(Endereco endereco)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarEnderecoAsync)}-{endereco.Codigo}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                // The row is written through EnderecoTabelaDB, not as the Endereco itself.
                return await Db.InsertOrReplaceAsync((EnderecoTabelaDB)endereco) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lista os contatos cadastrados para um cliente no sqlite
        /// </summary>
        /// <param name="codigoCliente">codigo do cliente a ser pesquisado</param>
        /// <returns>Retorna a lista de contatos</returns>
        public async Task<List<Contato>> ListarContatosAsync(string codigoCliente = null)
        {
            string idErro = $"{nameof(ListarContatosAsync)}-{codigoCliente}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                //Pesquisar registros para o cliente
                if (codigoCliente == null)
                    return await Db.Table<Contato>().ToListAsync();
                else
                    return await Db.Table<Contato>().Where(x => x.ClienteCodigo == codigoCliente).ToListAsync();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava o contato informado
        /// </summary>
        /// <param name="contato">Contato a ser gravado</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarContatoAsync(Contato contato)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarContatoAsync)}-{contato.Codigo}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                return await Db.InsertOrReplaceAsync(contato) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Consulta a condição de pagamento indicada por parâmetro
        /// </summary>
        /// <param name="codigoCondicao">Código da condição de pagamento</param>
        /// <returns>Retorna a condição de pagamento encontrada</returns>
        public async Task<CondicaoPagamento> LerCondicaoPagamentoAsync(string codigoCondicao)
        {
            string idErro = $"LerCondicaoPagamentoAsync-{codigoCondicao}";
            if (!InicializaMetodos(idErro)) return null;

            // Only Nome and Codigo are filled on the returned object; its other properties keep
            // their defaults.
            try
            {
                //Consultar a condição de pagamento utilizando a query
                List<CondicaoPagamento> lista = await Db.QueryAsync<CondicaoPagamento>(
                    $@"select DISTINCT" +
                        $@" Nome, " +
                        $@" Codigo " +
                    $@" from {CondicaoPagamentoTabelaDB.TabelaNome()} " +
                        $@" where Codigo = ? " +
                        $@" ", codigoCondicao);

                //Verificar se foi encontrado algum registro e retornar o primeiro
                if (lista == null || lista.Count == 0) return null;
                else return lista[0];

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Consulta a primeira condição de pagamento
        /// </summary>
        /// <returns>Retorna a primeira condição de pagamento encontrada</returns>
        public async Task<CondicaoPagamento> LerCondicaoPagamentoPadraoAsync()
        {
            string idErro = $"{nameof(LerCondicaoPagamentoPadraoAsync)}";
            if (!InicializaMetodos(idErro)) return null;

            // There is no order by, so this query does not fix which row counts as the default.
            try
            {
                //Consultar a condição de pagamento utilizando a query
                List<CondicaoPagamento> lista = await Db.QueryAsync<CondicaoPagamento>(
                    $@"select " +
                        $@" Nome, " +
                        $@" Codigo " +
                    $@" from {CondicaoPagamentoTabelaDB.TabelaNome()} " +
                        $@" limit 1 ");

                //Verificar se foi encontrado algum registro e retornar o primeiro
                if (lista == null || lista.Count == 0) return null;
                else return lista[0];

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lista as condições de pagamento
        /// </summary>
        /// <returns>Retorna a lista das condições de pagamento encontradas</returns>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoAsync()
        {
            string idErro = $"{nameof(ListarCondicoesPagamentoAsync)}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                //Retornar os objetos
                return await Db.Table<CondicaoPagamento>().ToListAsync();

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lista as condições de pagamento de um cliente passado por parâmetro, baseando-se nas regras de crédito do mesmo
        /// </summary>
        /// <param name="cliente">Cliente a ser pesquisado</param>
        /// <param name="valorPedido">Valor do pedido em questão</param>
        /// <returns>Retorna a lista das condições de pagamento do cliente</returns>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(Cliente cliente, decimal valorPedido)
        {
            string idErro = $"ListarRegrasCreditoAsync";
            // After this check, an invalid client or a negative order value yields an empty list
            // rather than null; null is kept for errors.
            if (!InicializaMetodos(idErro)) return null;

            //Retornar uma lista vazia
            if (this.ObjetoInvalido(cliente, nameof(Cliente), idErro) || ValorNegativo(valorPedido, nameof(valorPedido), idErro))
                return new List<CondicaoPagamento>();

            //Definir as variáveis para pesquisa
            string agente = cliente.Codigo;
            string categoria = cliente.CategoriaCredito;
            // Uses the first address in list order whose Tipo is PRINCIPAL or COBRANCA. With no
            // such address, or no address list, estado is null.
            string estado = cliente.Enderecos?.FirstOrDefault(x => x.Tipo == DalriFen.Modelos.@base.Enums.EnumTipoEnderecoContato.PRINCIPAL.ToString()
                                                              || x.Tipo == DalriFen.Modelos.@base.Enums.EnumTipoEnderecoContato.COBRANCA.ToString())?.Estado;
            string territorio = cliente.Territorio;

            //Query de consulta do código da regra de crédito a ser aplicada com base no cliente e no valor do pedido
            string sqlRegra = $@"select
    Codigo 
from RegrasCredito
where 
    Validade >= ?
    and (INSTR(AgenteLista, ?) > 0 or AgenteLista = '*')
    and (INSTR(CategoriaCreditoLista, ?) > 0 or CategoriaCreditoLista = '*')
    and (INSTR(EstadoDestinoLista, ?) > 0 or EstadoDestinoLista = '*')
    and (INSTR(TerritorioLista, ?) > 0 or TerritorioLista = '*')
    and (? between ValorInferior and ValorSuperior)
order by Ordem, Codigo
limit 1";

            // Each list column matches either by substring through INSTR or by the '*' wildcard.
            // Example: an AgenteLista of "123,456" matches agent "123" and also agent "23". INSTR
            // returns null when an argument is null, so a null estado, categoria or territorio
            // only matches '*'. between is inclusive: with bounds 0 and 1000, an order of 1000
            // passes. Among the matches, the lowest Ordem wins, with ties broken by Codigo.
            // Arguments follow the placeholder order: date, agent, category, state, territory,
            // value. A found code goes to the string overload.
            try
            {
                //Consultar o código da regra
                string codigoRegra = await Db.ExecuteScalarAsync<string>(sqlRegra, DateTime.Now, agente, categoria, estado, territorio, valorPedido);

                //Caso não encontre a regra, retornar uma lista vazia
                if (codigoRegra.StringVaziaNulaEmBranco()) return new List<CondicaoPagamento>();

                //Caso encontre a regra, retornar as condições de pagamento com base na mesma
                else return await ListarCondicoesPagamentoRegraCreditoAsync(codigoRegra, valorPedido);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lista as condições de pagamento, com base na regra de crédito do cliente passado por parâmetro
        /// </summary>
        /// <param name="codigoRegra">Regra de crédito a ser pesquisada</param>
        /// <param name="valorPedido">Valor do pedido em questão</param>
        /// <returns>Retorna a lista das condições de pagamento, com base na regra de crédito definida</returns>
        public async Task<List<CondicaoPagamento>> ListarCondicoesPagamentoRegraCreditoAsync(string codigoRegra, decimal valorPedido = 0)
        {
            string idErro = $"{nameof(ListarCondicoesPagamentoRegraCreditoAsync)}-{codigoRegra}-{valorPedido}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                string TabCondicaoPagamento = CondicaoPagamentoTabelaDB.TabelaNome();
                // Nome is returned as code and name joined: code 10 and name X give "10 - X". Only
                // conditions with Status 'A' and a ValorMinimo not above the order value are kept.
                // With the default valorPedido of 0, only those with a ValorMinimo of 0 or less
                // remain.
                string TabRegraCreditoCondicaoPagamento = RegraCreditoCondicaoPagamentoTabelaDB.TabelaNome();

                //Query de pesquisa de condições de pagamento
                string queryCondicoesPagamento = $@"select distinct
    {TabCondicaoPagamento}.Codigo || ' - ' || {TabCondicaoPagamento}.Nome as Nome,
    {TabCondicaoPagamento}.Codigo
from {TabCondicaoPagamento}
inner join {TabRegraCreditoCondicaoPagamento} on {TabRegraCreditoCondicaoPagamento}.CodigoCondicaoPagamento = {TabCondicaoPagamento}.Codigo
where 
    {TabRegraCreditoCondicaoPagamento}.CodigoRegra = ?
    and {TabCondicaoPagamento}.Status = 'A'
    and ? >= {TabCondicaoPagamento}.ValorMinimo
order by  {TabCondicaoPagamento}.Nome";


                //Consultar as condições de pagamento
                return await Db.QueryAsync<CondicaoPagamento>(queryCondicoesPagamento, codigoRegra, valorPedido);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava a condição de pagamento informada
        /// </summary>
        /// <param name="condicaoPagamento">Condição de pagamento a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarCondicaoPagamentoAsync(CondicaoPagamento condicaoPagamento)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarCondicaoPagamentoAsync)}-{condicaoPagamento}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                return await Db.InsertOrReplaceAsync((CondicaoPagamentoTabelaDB)condicaoPagamento) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Grava a lista de condições de pagamento
        /// </summary>
        /// <param name="lista">Lista de condições de pagamento a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarCondicaoPagamentoAsync(List<CondicaoPagamento> lista)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarCondicaoPagamentoAsync)}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                //Percorrer lista e realizar a gravação
                int itensProcessados = 0;

                // Each failing condition is logged and skipped while the others still commit.
                await Db.RunInTransactionAsync(tran =>
                {
                    //Percorrer lista e realizar a gravação
                    for (int i = 0; i < lista.Count; i++)
                    {
                        CondicaoPagamento condPgto = lista[i];
                        try
                        {
                            //Acumular os itens gravados
                            itensProcessados += tran.InsertOrReplace((CondicaoPagamentoTabelaDB)condPgto);
                        }
                        catch (Exception ex)
                        {
                            AdicionaErro($"Erro ao gravar condição pagamento {condPgto.Codigo}.{Environment.NewLine}{ex.ToString()}", idErro);
                        }
                    }
                });

                // True only when every item wrote a row. An empty list gives true, since 0 equals
                // 0.
                return itensProcessados == lista.Count;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Consulta a categoria da crédito indicada por parâmetro
        /// </summary>
        /// <param name="codigoCategoria">Código da categoria de crédito</param>
        /// <returns>Retorna a categoria encontrada</returns>
        public async Task<CategoriaCredito> LerCategoriaCreditoAsync(string codigoCategoria)
        {
            string idErro = $"LerCategoriaCreditoAsync-{codigoCategoria}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                //Consultar a categoria de crédito utilizando a query
                List<CategoriaCredito> lista = await Db.QueryAsync<CategoriaCredito>(
                    $@"select DISTINCT" +
                        $@" {CategoriaCreditoTabelaDB.Campos()} " +
                    $@" from {CategoriaCreditoTabelaDB.TabelaNome()} " +
                        $@" where Codigo = ? " +
                        $@" ", codigoCategoria);

                //Verificar se foi encontrado algum registro e retornar o primeiro
                if (lista == null || lista.Count == 0) return null;
                else return lista[0];

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Lista as categorias de crédito
        /// </summary>
        /// <returns>Retorna a lista das categorias de crédito encontrados</returns>
        public async Task<List<CategoriaCredito>> ListarCategoriasCreditoAsync()
        {
            string idErro = $"{nameof(ListarCategoriasCreditoAsync)}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                //Retornar os objetos
                return await Db.Table<CategoriaCredito>().ToListAsync();

            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava a categoria de crédito informada
        /// </summary>
        /// <param name="categoria">Categoria de crédito a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarCategoriaCreditoAsync(CategoriaCredito categoria)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarCategoriaCreditoAsync)}-{categoria.Codigo}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                return await Db.InsertOrReplaceAsync((CategoriaCreditoTabelaDB)categoria) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }


        /// <summary>
        /// Grava a lista de categorias de crédito
        /// </summary>
        /// <param name="lista">Lista de categorias de crédito a ser gravada</param>
        /// <returns>true, caso consiga gravar as informações</returns>
        public async Task<bool> GravarCategoriaCreditoAsync(List<CategoriaCredito> lista)
        {
            //Definir se os valores enviados são válidos
            string idErro = $"{nameof(GravarCategoriaCreditoAsync)}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                //Percorrer lista e realizar a gravação
                int itensProcessados = 0;

                await Db.RunInTransactionAsync(tran =>
                {
                    //Percorrer lista e realizar a gravação
                    for (int i = 0; i < lista.Count; i++)
                    {
                        CategoriaCredito categoria = lista[i];
                        try
                        {
                            //Acumular os itens gravados
                            itensProcessados += tran.InsertOrReplace((CategoriaCreditoTabelaDB)categoria);
                        }
                        catch (Exception ex)
                        {
                            AdicionaErro($"Erro ao gravar categoria crédito {categoria.Codigo}.{Environment.NewLine}{ex.ToString()}", idErro);
                        }
                    }
                });

                // Same rule as for payment conditions: every row must be written, and an empty
                // list counts as success.
                return itensProcessados == lista.Count;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lista as regras de crédito
        /// </summary>
        /// <returns>Retorna a lista das regras de crédito encontrados</returns>
        public async Task<List<RegraCredito>> ListarRegrasCreditoAsync()
        {
            string idErro = $"ListarRegrasCreditoAsync";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                return await Db.Table<RegraCredito>().ToListAsync();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava uma regra de crédito por vez
        /// </summary>
        /// <returns>true, caso consiga gravar</returns>
        public async Task<bool> GravarRegraCreditoAsync(RegraCredito regra)
        {
            string idErro = $"GravarRegraCreditoAsync-{regra.Codigo}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                return await ExecutaGravacaoRegrasECondicoesPagamento(regra);
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Grava uma lista de regras de crédito
        /// </summary>
        /// <returns>true, caso consiga gravar todas as regras</returns>
        public async Task<bool> GravarRegraCreditoAsync(List<RegraCredito> lista)
        {
            string idErro = $"GravarRegraCreditoAsync";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                //Percorrer lista e realizar a gravação
                int itensProcessados = 0;
                // One transaction per rule, so a failing rule does not undo the ones before it.
                for (int i = 0; i < lista.Count; i++)
                    itensProcessados += await ExecutaGravacaoRegrasECondicoesPagamento(lista[i]) ? 1 : 0;

                return itensProcessados == lista.Count;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Roda a gravação da regra de crédito e suas condições de pagamento
        /// </summary>
        /// <param name="item">Regra de crédito a ser gravada</param>
        /// <returns>true, caso consiga gravar</returns>
        private async Task<bool> ExecutaGravacaoRegrasECondicoesPagamento(RegraCredito item)
        {
            string idErro = $"{nameof(ExecutaGravacaoRegrasECondicoesPagamento)}-{item.Codigo}";

            try
            {
                // The rule, its link rows and its conditions are written together. Condicoes must
                // not be null: its Count is read outside the inner try, so a null aborts the
                // transaction and returns false. Links already stored for the rule but absent from
                // Condicoes are not removed.
                int alteracoes = 0;

                //Realizar gravação em transação
                await Db.RunInTransactionAsync(tran =>
                {
                    //Atualizar regra de crédito
                    alteracoes += tran.InsertOrReplace((RegraCreditoTabelaDB)item);

                    //Atualizar condições de pagamento
                    for (int i = 0; i < item.Condicoes.Count; i++)
                    {
                        try
                        {
                            CondicaoPagamento condicao = item.Condicoes[i];

                            //Atualiza a ligação
                            alteracoes += tran.InsertOrReplace(new RegraCreditoCondicaoPagamentoTabelaDB()
                            {
                                CodigoCondicaoPagamento = condicao.Codigo,
                                CodigoRegra = item.Codigo
                            });

                            //Atualiza a condição de pagamento
                            alteracoes += tran.InsertOrReplace((CondicaoPagamentoTabelaDB)condicao);

                        }
                        catch (Exception ex)
                        {
                            AdicionaErro(ex, idErro);
                        }
                    }
                });

                // Errors on individual conditions are swallowed, so true only says that at least
                // the rule row was written.
                return alteracoes > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Lista as regras de crédito e condições de pagamento relacionadas a mesma
        /// </summary>
        /// <returns>Retorna a lista das regras de crédito e condições de pagamento encontrados</returns>
        public async Task<List<RegraCreditoCondicaoPagamento>> ListarRegrasCreditoCondicoesPagamentoAsync(string codigoRegra)
        {
            string idErro = $"{nameof(ListarRegrasCreditoCondicoesPagamentoAsync)}-{codigoRegra}";
            if (!InicializaMetodos(idErro)) return null;

            try
            {
                return await Db.Table<RegraCreditoCondicaoPagamento>().Where(x => x.CodigoRegra == codigoRegra).ToListAsync();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        /// <summary>
        /// Grava a ligação entre as condições de pagamento de uma regra de crédito
        /// </summary>
        /// <param name="listaCondicoesRegra">Lista com as ligações das regras de crédito e condições de pagamento</param>
        /// <returns>true, caso consiga gravar</returns>
        public async Task<bool> GravarCondicoesPagamentoRegraCreditoAsync(List<RegraCreditoCondicaoPagamento> listaCondicoesRegra)
        {
            string idErro = $"{nameof(GravarCondicoesPagamentoRegraCreditoAsync)}";
            if (!InicializaMetodos(idErro)) return false;

            try
            {
                // Every entry is taken to belong to the rule of the first one: that rule's links
                // are deleted and the whole list is inserted again. An empty list throws on index
                // 0 and returns false. Any failing Insert also rolls back the delete, leaving the
                // old links in place.
                await Db.RunInTransactionAsync(tran =>
                {
                    //Remover condições de pgto da regra
                    _ = tran.Query<RegraCreditoCondicaoPagamento>(
                        $@"DELETE FROM RegrasCreditoCondicoesPagamento " +
                        $@" where   CodigoRegra = ? ", listaCondicoesRegra[0].CodigoRegra);

                    //Percorrer as condições de pagamento e gravar as mesmas
                    for (int i = 0; i < listaCondicoesRegra.Count; i++)
                    {
                        RegraCreditoCondicaoPagamento condRegra = listaCondicoesRegra[i];
                        tran.Insert(condRegra);
                    }
                });

                // Returns true without checking how many rows were inserted.
                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }


        #endregion
    }
}
