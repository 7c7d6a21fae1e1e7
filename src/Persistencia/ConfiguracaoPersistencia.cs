/*
 * Reads and writes the app's settings, the company with its contacts and addresses, the seller,
 * the sync-log record and the additional sellers list in the local SQLite database through the Db
 * connection. Most methods first call InicializaMetodos and stop with null or false when it fails.
 * Errors are not thrown to the caller: they are recorded with AdicionaErro under an id naming the
 * method, and the method returns null or false. A missing row instead gives a new empty object
 * plus a recorded error, so null means the read failed and an empty object means nothing was
 * stored. Models are converted to their table row types by explicit casts before writing. The
 * combined save methods reuse the single ones, and reading the settings also loads the additional
 * sellers when the settings allow it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using SQLite;
using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Modelos.tabelasBanco.Configuracoes;
using DalriFen.Persistencia.@base;
using Utilitarios;

namespace DalriFen.Persistencia
{
    public class ConfiguracaoPersistencia : PersistenciaBase<Configuracao>, IConfiguracaoPersistencia, INotificacao
    {
        public ConfiguracaoPersistencia(IDBConexao configuracao) : base(configuracao)
        { }

        /// <summary>
        /// Loads the settings row whose EmpresaCNPJ matches App.Empresa.CPFCNPJ, so App.Empresa
        /// must be set first. If no row matches, it returns an empty Configuracao and records an
        /// error; if the query throws, it returns null.
        /// </summary>
        public async Task<Configuracao> LerConfiguracaoAsync()
        {
            string idErro = nameof(LerConfiguracaoAsync);

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                ConfiguracaoTabelaDB configuracaoTabelaDB = await Db.Table<ConfiguracaoTabelaDB>().FirstOrDefaultAsync(x => x.EmpresaCNPJ == App.Empresa.CPFCNPJ);

                if (configuracaoTabelaDB == null)
                {
                    AdicionaErro("A consulta pela configuração do app retornou um resultado inesperado.", idErro);
                    return new Configuracao();
                }

                Configuracao configuracao = (Configuracao)configuracaoTabelaDB;

                // The additional sellers are loaded only when choosing a seller on the order is
                // allowed; otherwise the list stays as the cast produced it. If the listing fails,
                // it returns null, and that null is what lands in the list.
                if (configuracao.PermiteDefinirVendedorNoPedidoBool)
                    configuracao.ListaVendedoresAdicionais = await ListarVendedoresAdicionaisAsync();

                return configuracao;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> GravarConfiguracaoAsync(Configuracao configuracao)
        {
            string idErro = nameof(GravarConfiguracaoAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                // The save is refused only when neither the argument nor App.Configuracao has a
                // company CNPJ. Otherwise a blank CNPJ on the argument is filled from
                // App.Configuracao, e.g. argument "" with App value "123" saves as "123".
                if (Util.StringVaziaNulaEmBranco(configuracao.EmpresaCNPJ) &&
                    Util.StringVaziaNulaEmBranco(App.Configuracao?.EmpresaCNPJ))
                {
                    AdicionaErro("CNPJ Empresa nulo ou em branco", idErro);
                    return false;
                }

                configuracao.EmpresaCNPJ = Util.StringVaziaNulaEmBranco(configuracao.EmpresaCNPJ) ? App.Configuracao.EmpresaCNPJ : configuracao.EmpresaCNPJ;
                // InsertOrReplace replaces a row with the same primary key instead of adding a
                // second one, and a count of 1 means the row was written.
                return await Db.InsertOrReplaceAsync((ConfiguracaoTabelaDB)configuracao) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Saves settings, company and API settings in one transaction, then the additional sellers
        /// in a second one, so a failure on the sellers leaves the first three rows committed. Only
        /// the company row is written here, not its contacts or addresses.
        /// </summary>
        public async Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, ConfiguracaoAPI configuracaoAPI, Empresa empresa)
        {
            int alteracoes;
            string idErro = nameof(GravarConfiguracoesAsync);

            try
            {
                alteracoes = 0;
                await Db.RunInTransactionAsync(tran =>
                {
                    alteracoes += tran.InsertOrReplace((ConfiguracaoTabelaDB)configuracao);
                    alteracoes += tran.InsertOrReplace((EmpresaTabelaDB)empresa);
                    alteracoes += tran.InsertOrReplace((ConfiguracaoAPITabelaDB)configuracaoAPI);
                });

                bool vendedoresAdicionaisGravados = await GravarVendedoresAdicionaisAsync(configuracao.ListaVendedoresAdicionais);

                // Each InsertOrReplace reports one row, so the three writes must add up to exactly
                // 3. A null seller list counts as saved.
                return alteracoes == 3 && vendedoresAdicionaisGravados;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Runs four separate saves in order, each with its own checks and transaction. Every save
        /// runs even after an earlier one fails, and the result is true only if all four succeed.
        /// Unlike the other overload, this one also writes the company's contacts and addresses
        /// through GravarEmpresaAsync.
        /// </summary>
        public async Task<bool> GravarConfiguracoesAsync(Configuracao configuracao, Empresa empresa, Vendedor vendedor)
        {
            string idErro = nameof(GravarConfiguracoesAsync);

            try
            {
                bool configuracaoGravada = await GravarConfiguracaoAsync(configuracao);
                bool empresaGravada = await GravarEmpresaAsync(empresa);
                bool vendedorGravado = await GravarVendedorAsync(vendedor);
                bool vendedoresAdicionaisGravados = await GravarVendedoresAdicionaisAsync(configuracao.ListaVendedoresAdicionais);

                return configuracaoGravada && empresaGravada && vendedorGravado && vendedoresAdicionaisGravados;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<Empresa> LerEmpresaAsync()
        {
            string idErro = nameof(LerEmpresaAsync);

            if (!InicializaMetodos(idErro)) { return null; }
            try
            {
                // Takes the first company row with no filter or ordering, and treats a row without
                // CPFCNPJ the same as no row.
                Empresa empresa = await Db.Table<Empresa>().FirstOrDefaultAsync();

                if (empresa == null || empresa.CPFCNPJ == null)
                {
                    AdicionaErro("Empresa não configurada ou com dados incompletos (CNPJ)", idErro);
                    return new Empresa();
                }

                // Contacts and addresses belong to the company through ClienteCodigo holding its
                // CPFCNPJ, the same link GravarEmpresaAsync stamps when saving.
                List<Contato> contatos = await Db.Table<Contato>().Where(x => x.ClienteCodigo == empresa.CPFCNPJ).ToListAsync();
                List<Endereco> enderecos = await Db.Table<Endereco>().Where(x => x.ClienteCodigo == empresa.CPFCNPJ).ToListAsync();

                empresa.Contatos = contatos;
                empresa.Enderecos = enderecos;

                return empresa;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> GravarEmpresaAsync(Empresa item)
        {
            int alteracoes;
            string idErro = nameof(GravarEmpresaAsync);

            if (!InicializaMetodos(idErro)) { return false; }
            try
            {
                alteracoes = 0;
                // The company, its addresses and its contacts go into one transaction. If any
                // write throws, including on a null Enderecos or Contatos list, the whole save
                // rolls back and false is returned.
                await Db.RunInTransactionAsync(tran =>
                {
                    alteracoes += tran.InsertOrReplace((EmpresaTabelaDB)item);

                    // Each address and contact is stamped with the company's CPFCNPJ before being
                    // written, which also changes the caller's objects. This is what lets
                    // LerEmpresaAsync find them again.
                    string clienteCodigo = item.CPFCNPJ;
                    for (int i = 0; i < item.Enderecos.Count; i++)
                    {
                        item.Enderecos[i].ClienteCodigo = clienteCodigo;
                        alteracoes += tran.InsertOrReplace(item.Enderecos[i]);
                    }

                    for (int i = 0; i < item.Contatos.Count; i++)
                    {
                        item.Contatos[i].ClienteCodigo = clienteCodigo;
                        alteracoes += tran.InsertOrReplace(item.Contatos[i]);
                    }
                });

                // Rows from all three kinds of writes are counted together, so true only shows
                // that at least one row was written, e.g. just the company row when there are no
                // addresses or contacts.
                return alteracoes > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<Vendedor> LerVendedorAsync()
        {
            string idErro = nameof(LerVendedorAsync);

            if (!InicializaMetodos(idErro)) { return null; }
            try
            {
                // Takes the first seller row with no filter. A missing row or a null Codigo gives
                // an empty Vendedor and a recorded error; null is returned only on failure.
                Vendedor vendedor = await Db.Table<Vendedor>().FirstOrDefaultAsync();

                if (vendedor == null || vendedor.Codigo == null)
                {
                    AdicionaErro("Vendedor não configurado ou com dados incompletos (codigo)", idErro);
                    return new Vendedor();
                }

                return vendedor;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> GravarVendedorAsync(Vendedor item)
        {
            int alteracoes;
            string idErro = nameof(GravarVendedorAsync);

            if (!InicializaMetodos(idErro)) { return false; }
            try
            {
                alteracoes = 0;
                await Db.RunInTransactionAsync(tran =>
                {
                    alteracoes += tran.InsertOrReplace((VendedorTabelaDB)item);
                });

                return alteracoes > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<RegistrosSincronizacoes> LerRegistrosSincronizacoesAsync()
        {
            string idErro = nameof(LerRegistrosSincronizacoesAsync);

            if (!InicializaMetodos(idErro)) { return null; }

            try
            {
                // A missing row yields an empty RegistrosSincronizacoes plus an error, so callers
                // can still read its fields; null means the read itself failed.
                RegistrosSincronizacoes registros = await Db.Table<RegistrosSincronizacoes>().FirstOrDefaultAsync();

                if (registros == null)
                {
                    AdicionaErro("A consulta pela configuração de registros de sincronizações retornou um resultado inesperado.", idErro);
                    return new RegistrosSincronizacoes();
                }

                return registros;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> GravarRegistrosSincronizacoesAsync(RegistrosSincronizacoes item)
        {
            string idErro = nameof(GravarRegistrosSincronizacoesAsync);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                return await Db.InsertOrReplaceAsync((RegistrosSincronizacoesTabelaDB)item) > 0;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> GravarAtualizarRegistroSincronizacao(string nomeCampo, long numeroLog)
        {
            // The field name and value are added to the error id so that a recorded error shows
            // which update failed.
            string idErro = nameof(GravarAtualizarRegistroSincronizacao) + $"-{nomeCampo}:{numeroLog}";
            if (!InicializaMetodos(idErro) ||
                StringInvalida(nomeCampo, nameof(nomeCampo), idErro))
            { return false; }

            try
            {
                // The column name is spliced into the SQL text because a column cannot be a ?
                // parameter, so it must be a plain identifier. For example, "campo_1" passes,
                // while any space, quote or semicolon rejects the name before any SQL runs.
                if (!Regex.IsMatch(nomeCampo, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    AdicionaErro("Nome de campo inválido", idErro);
                    return false;
                }

                // The update has no WHERE clause, so it sets the column on every row of the table,
                // with numeroLog bound as a parameter. An unknown column makes SQLite throw, which
                // ends in false; an empty table still gives true with nothing changed.
                string query =
                $@"
                                update {RegistrosSincronizacoesTabelaDB.TabelaNome()}
                                    set {nomeCampo} = ?";

                await Db.QueryAsync<RegistrosSincronizacoesTabelaDB>(query, numeroLog);
                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> GravarNovaVersaoBancoDados(int versaoNova)
        {
            string queryAtualizaVersao;
            string idErro = nameof(GravarNovaVersaoBancoDados);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                // Sets Versao on every row of the settings table, not only on the current
                // company's row.
                queryAtualizaVersao = $" update {ConfiguracaoTabelaDB.TabelaNome()} set {nameof(ConfiguracaoTabelaDB.Versao)} = ? ";

                await Db.RunInTransactionAsync(tran =>
                {
                    tran.Execute(queryAtualizaVersao, versaoNova);
                    tran.Commit();
                });

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        public async Task<bool> GravarAplicativoConfigurado()
        {
            string queryAtualizaConfigurado;
            string idErro = nameof(GravarAplicativoConfigurado);

            if (!InicializaMetodos(idErro)) { return false; }

            try
            {
                // Marks the app as configured by writing "S" to Configurado on every settings row.
                queryAtualizaConfigurado = $" update {ConfiguracaoTabelaDB.TabelaNome()} set {nameof(ConfiguracaoTabelaDB.Configurado)} = ? ";

                await Db.RunInTransactionAsync(tran =>
                {
                    tran.Execute(queryAtualizaConfigurado, "S");
                    tran.Commit();
                });

                return true;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty list when there are no rows, so null only signals that initialization
        /// or the query failed.
        /// </summary>
        public async Task<List<VendedorAdicional>> ListarVendedoresAdicionaisAsync()
        {
            string idErro = nameof(ListarVendedoresAdicionaisAsync);

            if (!InicializaMetodos(idErro)) { return null; }

            string query = VendedorAdicionalTabelaDB.QuerySelectTodos();

            try
            {
                return await Db.QueryAsync<VendedorAdicional>(query) ?? new List<VendedorAdicional>();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return null;
            }
        }

        public async Task<bool> GravarVendedoresAdicionaisAsync(List<VendedorAdicional> lista)
        {
            int alteracoes;
            string idErro = nameof(GravarVendedoresAdicionaisAsync) + "-Lista";

            if (!InicializaMetodos(idErro)) { return false; }

            // A null list means there is nothing to change, so it returns true without touching
            // the table, while an empty list clears the table. The check comes after
            // InicializaMetodos, so a failed initialization still returns false.
            if (lista == null) { return true; }

            try
            {
                alteracoes = 0;
                // The table is emptied and refilled in one transaction, so a failed insert also
                // undoes the delete.
                await Db.RunInTransactionAsync(tran =>
                {
                    tran.Execute("delete from " + VendedorAdicionalTabelaDB.TabelaNome() + ";");
                    for (int i = 0; i < lista.Count; i++)
                    {
                        VendedorAdicional vendedorAdicional = lista[i];
                        alteracoes += tran.InsertOrReplace((VendedorAdicionalTabelaDB)vendedorAdicional);
                    }
                });

                // Each insert should report one row: three sellers must add up to 3, and an empty
                // list gives 0 == 0, which is true.
                return alteracoes == lista.Count;
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
                return false;
            }
        }
    }
}
