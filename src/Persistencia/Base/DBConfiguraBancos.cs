/*
 * Opens the app's SQLite database lazily and creates or migrates its schema. IniciaAsync connects
 * and reads the Configuracoes row. An unconfigured or missing database gets every table created,
 * plus seed configuration and sync-log rows. Otherwise the stepwise migrations run from the stored
 * Versao up to versaoNovaBanco. Errors are collected in the inherited Notificacao list, and each
 * step checks TemErros so an error stops the steps after it. ConexaoBancoDados clears that list
 * every time it is called. When any schema work is done, the sequence ends by writing
 * versaoNovaBanco into Configuracoes.
 */
using SQLite;
using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.tabelasBanco;
using DalriFen.Modelos.tabelasBanco.Configuracoes;

namespace DalriFen.Persistencia.@base;

public class DBConfiguraBancos : Notificacao, IDBConfiguraBancos {
    /// <summary>
    /// Created once by ConexaoBancoDados and reused afterwards. It is internal so other persistence
    /// classes in the assembly can share the same connection.
    /// </summary>
    internal SQLiteAsyncConnection? Db;
    internal readonly IDBConexao ConfigsDb;

    /// <summary>
    /// Target schema version. VerificaAtualizaBanco runs every migration block whose threshold is
    /// at or above the stored version, and GravarNovaVersaoBancoDadosAsync then stores this number.
    /// Raising it requires a matching new block.
    /// </summary>
    int versaoNovaBanco = 18;

    //============================================================================================
    // CONTRUTORES
    //============================================================================================
    public DBConfiguraBancos(IDBConexao configuracao) {
        this.ConfigsDb = configuracao;
    }

    //============================================================================================
    // MÉTODOS
    //============================================================================================
    public async Task<bool> IniciaAsync() {
        string idErro = "IniciaAsync";
        if (TemErros) {
            return false;
        }
        try {
            // Connecting also calls LimpaErros, so the TemErros checks after this point only see
            // errors from this run.
            if (!ConexaoBancoDados())
                return false;

            ConfiguracaoTabelaDB? tabelaConfiguracoes = null;
            tabelaConfiguracoes = await VerificaConfiguracoesTabelaAsync();
            // A null result means the lookup recorded an error. The creation steps then return at
            // once because TemErros is set, and IniciaAsync returns false.
            if (tabelaConfiguracoes == null || tabelaConfiguracoes.Configurado != "S") {
                await CriaVerificaTabelasAPP();
                await InicializaTabelasAsync();
            } else {
                // An already configured database only migrates, starting from the version stored
                // in its configuration row.
                await VerificaAtualizaBanco(tabelaConfiguracoes.Versao);
            }
            return !TemErros;
        } catch (Exception e) {
            AdicionaErro(e, idErro);
            await App.TagUtil.ShowAlertAsync("Erro Verificação DB", e.Message ?? "", "OK");
            return false;
        }
    }

    /// <summary>
    /// Only TypeInitializationException is caught and logged under metodoExecucao; other exceptions
    /// reach the caller's catch. An existing connection is reused, but errors are cleared first in
    /// either case.
    /// </summary>
    public virtual bool ConexaoBancoDados(string metodoExecucao = "metodo n informado") {
        LimpaErros();
        if (Db != null)
            return true;

        try {
            // ConverteDataParaTick is passed as sqlite-net's storeDateTimeAsTicks flag, which
            // decides whether DateTime values are stored as ticks or as text.
            Db = new SQLiteAsyncConnection(this.ConfigsDb.CaminhoBancoDados,
                this.ConfigsDb.Definicoes, this.ConfigsDb.ConverteDataParaTick);
            return true;
        } catch (TypeInitializationException te) {
            AdicionaErro(te, metodoExecucao);
            return false;
        }
    }


    //============================================================================================
    // PRIVADOS
    //============================================================================================
    private async Task<bool> CriaVerificaTabelasAPP() {
        string idErro = "CriaVerificaTabelasAPP";
        if (TemErros) {
            return false;
        }
        try {
            // In sqlite-net, CreateTableAsync creates a missing table or adds missing columns to
            // an existing one, so repeating it for a type is harmless. A null Db yields a null
            // task whose await throws, and the catch logs it.
            await Db?.CreateTableAsync<ConfiguracaoAPITabelaDB>()!;
            await Db?.CreateTableAsync<ConfiguracaoTabelaDB>()!;
            await Db?.CreateTableAsync<EmpresaTabelaDB>()!;
            await Db?.CreateTableAsync<VendedorTabelaDB>()!;
            await Db?.CreateTableAsync<RegistrosSincronizacoesTabelaDB>()!;

            await Db?.CreateTableAsync<CategoriaTabelaDB>()!;
            await Db?.CreateTableAsync<ClienteTabelaDB>()!;
            await Db?.CreateTableAsync<CondicaoPagamentoTabelaDB>()!;
            await Db?.CreateTableAsync<ContatoTabelaDB>()!;
            await Db?.CreateTableAsync<EnderecoTabelaDB>()!;
            await Db?.CreateTableAsync<ImagemTabelaDB>()!;
            await Db?.CreateTableAsync<MarcaTabelaDB>()!;
            await Db?.CreateTableAsync<PedidoTabelaDB>()!;
            await Db?.CreateTableAsync<PedidoItemTabelaDB>()!;
            await Db?.CreateTableAsync<ProdutoTabelaDB>()!;
            await Db?.CreateTableAsync<ProdutoEstoqueTabelaDB>()!;
            await Db?.CreateTableAsync<ClienteTabelaDB>()!;
            await Db?.CreateTableAsync<RegraCreditoCondicaoPagamentoTabelaDB>()!;
            await Db?.CreateTableAsync<CategoriaCreditoTabelaDB>()!;
            await Db?.CreateTableAsync<CondicaoPagamentoTabelaDB>()!;
            await Db?.CreateTableAsync<RegraCreditoTabelaDB>()!;
            await Db?.CreateTableAsync<TabelaPrecoProdutoTabelaDB>()!;
            await Db?.CreateTableAsync<TransportadoraTabelaDB>()!;
            await Db?.CreateTableAsync<VendedorAdicionalTabelaDB>()!;
            return true;
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            await App.TagUtil.ShowAlertAsync("Erro", ex.Message ?? "", "OK");
            return false;
        }
    }

    private async Task<bool> VerificaAPPConfiguradoAsync() {
        string idErro = "VerificaAPPConfiguradoAsync";
        if (TemErros) {
            return false;
        }

        try {
            List<ConfiguracaoTabelaDB>? appConfigurado;
            appConfigurado = await Db!.QueryAsync<ConfiguracaoTabelaDB>
                    (ConfiguracaoTabelaDB.QueryAppConfigurado() ?? "");
            // True only when a first row exists and its Configurado flag is "S".
            return appConfigurado != null
                && appConfigurado.Count > 0
                && appConfigurado[0].Configurado == "S";
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    private async Task<ConfiguracaoTabelaDB?> VerificaConfiguracoesTabelaAsync() {
        string idErro = "VerificaConfiguracoesTabelaAsync";
        if (TemErros) {
            return null;
        }
        try {
            List<ConfiguracaoTabelaDB>? appConfigurado = await Db!.QueryAsync<ConfiguracaoTabelaDB>
                (ConfiguracaoTabelaDB.QueryAppVerificaConfiguracoesTabela() ?? "");
            // An empty Configuracoes table is treated as a fresh install by returning a default
            // object instead of null.
            if (appConfigurado.Count == 0)
                return new ConfiguracaoTabelaDB(true);

            return appConfigurado[0];

        } catch (Exception ex) {
            // Older databases lack the Versao column, so the row is read again with the query that
            // does not select it. An empty result here throws out of the catch into IniciaAsync's
            // catch.
            if ("no such column: Versao" == ex.Message) {
                List<ConfiguracaoTabelaDB>? appConfigurado;
                appConfigurado = await Db!.QueryAsync<ConfiguracaoTabelaDB>
                        (ConfiguracaoTabelaDB.QueryAppConfigurado() ?? "");
                return appConfigurado[0];
            }
            // A missing Configuracoes table means first run, so a default object leads IniciaAsync
            // into table creation.
            if ("no such table: Configuracoes" == ex.Message)
                return new ConfiguracaoTabelaDB(true);

            AdicionaErro(ex, idErro);
            return null;
        }
    }

    private async Task<bool> InicializaTabelasAsync() {
        string idErro = "InicializaTabelasAsync";
        if (TemErros) {
            return false;
        }
        try {
            ConfiguracaoTabelaDB configuracao = (ConfiguracaoTabelaDB)new Configuracao(true);
            RegistrosSincronizacoesTabelaDB registros = (RegistrosSincronizacoesTabelaDB)new RegistrosSincronizacoes();
            // Both seed rows go in one transaction, so neither is stored without the other.
            // InsertOrReplace lets a rerun overwrite rows already present.
            await Db!.RunInTransactionAsync(tran => {
                tran.InsertOrReplace(configuracao);
                tran.InsertOrReplace(registros);
            });
            // Storing the current version means a new install skips every migration block on the
            // next start.
            await GravarNovaVersaoBancoDadosAsync();
            await App.ConfiguracaoServico.GravarAplicativoConfiguradoAsync();
            return true;
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            await App.TagUtil.ShowAlertAsync("Erro", ex.Message ?? "", "OK");
            return false;
        }
    }

    /// <summary>
    /// The blocks are cumulative because each test uses &lt;=. For example, stored version 1 runs
    /// all six blocks in order, while stored version 13 runs only the 13 and 17 blocks.
    /// </summary>
    private async Task<bool> VerificaAtualizaBanco(int versaoAtual) {
        string idErro = "VerificaAtualizaBanco";
        try {
            // Reconnecting clears the error list, so this method runs even when earlier errors
            // were recorded.
            if (!ConexaoBancoDados())
                return false;

            if (versaoAtual < versaoNovaBanco) {
                if (versaoAtual <= 1) {
                    string queryAdicionaColunaPermiteDefinirVendedor = $"alter table {ConfiguracaoTabelaDB.TabelaNome()} " +
                        $"\r\n    add column {nameof(ConfiguracaoTabelaDB.PermiteDefinirVendedorNoPedido)} " +
                        $"char(1) not null default 'N';";
                    string queryAdicionaColunaVersao = $"alter table {ConfiguracaoTabelaDB.TabelaNome()} " +
                        $"\r\n    add column {nameof(ConfiguracaoTabelaDB.Versao)} integer";
                    // The oldest schemas lack this table, so it is created before the
                    // configuration table gains its new columns.
                    await Db!.CreateTableAsync<VendedorAdicionalTabelaDB>()!;
                    await Db.RunInTransactionAsync(tran => {
                        tran.Execute(queryAdicionaColunaPermiteDefinirVendedor);
                        tran.Execute(queryAdicionaColunaVersao);
                        tran.Commit();
                    });
                }
                if (versaoAtual <= 2) {
                    string queryteste = $"alter table {ConfiguracaoTabelaDB.TabelaNome()} " +
                        $"\r\n    add column teste " +
                        $"char(1) not null default 'N';";
                    await Db!.RunInTransactionAsync(tran => {
                        tran.Execute(queryteste);
                        tran.Commit();
                    });
                }
                if (versaoAtual <= 9) {
                    // Dropping and recreating the table discards all stored image rows, so the new
                    // table follows the current ImagemTabelaDB mapping.
                    await Db!.DropTableAsync<ImagemTabelaDB>()!;
                    await Db!.CreateTableAsync<ImagemTabelaDB>()!;
                }
                if (versaoAtual <= 12) {
                    string queryAdicionaColunaAgruparListaCliente = $"alter table {ConfiguracaoTabelaDB.TabelaNome()}" +
                        $"\r\n    add column {nameof(ConfiguracaoTabelaDB.AgruparListaCliente)} " +
                        $"char(1) not null default 'N';";
                    string queryAdicionaColunaAgruparListaProduto = $"alter table {ConfiguracaoTabelaDB.TabelaNome()}" +
                        $"\r\n    add column {nameof(ConfiguracaoTabelaDB.AgruparListaProduto)} " +
                        $"char(1) not null default 'N';";

                    // Each column gets its own transaction, and its exception is swallowed. A
                    // failure on one column, such as one that already exists, therefore neither
                    // blocks the other nor stops the migration.
                    await Db!.RunInTransactionAsync(tran => {
                        try {
                            tran.Execute(queryAdicionaColunaAgruparListaProduto);
                            tran.Commit();
                        } catch { }
                    });
                    await Db!.RunInTransactionAsync(tran => {
                        try {
                            tran.Execute(queryAdicionaColunaAgruparListaCliente);
                            tran.Commit();
                        } catch { }
                    });
                }
                if (versaoAtual <= 13) {
                    await Db!.DropTableAsync<RegraCreditoTabelaDB>()!;
                    await Db!.CreateTableAsync<RegraCreditoTabelaDB>()!;

                    await Db!.DropTableAsync<TabelaPrecoProdutoTabelaDB>()!;
                    await Db!.CreateTableAsync<TabelaPrecoProdutoTabelaDB>()!;

                    // After the two tables are rebuilt empty, their sync-log counters, along with
                    // those for credit categories and payment conditions, are reset to 0.
                    string queryResetarLogRegraCredito = $"update {RegistrosSincronizacoesTabelaDB.TabelaNome()}" +
                $"\r\n    set {nameof(RegistrosSincronizacoesTabelaDB.TabelasPrecos)} = 0,"+
                $"\r\n    {nameof(RegistrosSincronizacoesTabelaDB.RegrasCredito)} = 0,"+
                $"\r\n    {nameof(RegistrosSincronizacoesTabelaDB.CategoriasCredito)} = 0,"+
                $"\r\n    {nameof(RegistrosSincronizacoesTabelaDB.CondicoesPagamento)} = 0";

                    await Db!.RunInTransactionAsync(tran => {
                        try {
                            tran.Execute(queryResetarLogRegraCredito);
                            tran.Commit();
                        } catch { }
                    });
                }
                if (versaoAtual <= 17) {
                    // Each date column stored as .NET ticks becomes a SQLite datetime in four
                    // steps: add a temporary column, fill it, drop the old column, and rename the
                    // new one. Ticks divided by 10,000,000 give seconds since 0001-01-01, and
                    // subtracting 62135596800 moves them to the Unix epoch. For example,
                    // 621355968000000000 ticks → 62135596800 s → 0 → 1970-01-01 00:00:00. Integer
                    // division drops fractional seconds.
                    string query17 =
@"alter table Clientes
add column DataDataNascimento datetime;

update Clientes
set DataDataNascimento = datetime(DataNascimento/10000000 - 62135596800, 'unixepoch');

alter table Clientes
DROP column DataNascimento;

alter table Clientes
RENAME column 'DataDataNascimento' TO DataNascimento;



alter table ConfiguracoesAPI
add column DataDataExpiracaoRefreshToken datetime;

update ConfiguracoesAPI
set DataDataExpiracaoRefreshToken = datetime(DataExpiracaoRefreshToken/10000000 - 62135596800, 'unixepoch');

alter table ConfiguracoesAPI
DROP column DataExpiracaoRefreshToken;

alter table ConfiguracoesAPI
RENAME column DataDataExpiracaoRefreshToken TO DataExpiracaoRefreshToken;



alter table Empresas
add column DataDataNascimento datetime;

update Empresas
set DataDataNascimento = datetime(DataNascimento/10000000 - 62135596800, 'unixepoch');

alter table Empresas
DROP column DataNascimento;

alter table Empresas
RENAME column DataDataNascimento TO DataNascimento;



alter table Pedidos
add column DataData datetime;

update Pedidos
set DataData = datetime(Data/10000000 - 62135596800, 'unixepoch');

alter table Pedidos
DROP column Data;

alter table Pedidos
RENAME column DataData TO Data;


alter table Pedidos
add column DataLiberacaoData datetime;

update Pedidos
set DataLiberacaoData = datetime(LiberacaoData/10000000 - 62135596800, 'unixepoch');

alter table Pedidos
DROP column LiberacaoData;

alter table Pedidos
RENAME column DataLiberacaoData TO LiberacaoData;


alter table Pedidos
add column DataDataPrevEntrega datetime;

update Pedidos
set DataDataPrevEntrega = datetime(DataPrevEntrega/10000000 - 62135596800, 'unixepoch');

alter table Pedidos
DROP column DataPrevEntrega;

alter table Pedidos
RENAME column DataDataPrevEntrega TO DataPrevEntrega;


alter table Pedidos
add column DataEnviadoData datetime;

update Pedidos
set DataEnviadoData = datetime(EnviadoData/10000000 - 62135596800, 'unixepoch');

alter table Pedidos
DROP column EnviadoData;

alter table Pedidos
RENAME column DataEnviadoData TO EnviadoData;





alter table RegrasCredito
add column DataValidade datetime;

update RegrasCredito
set DataValidade = datetime(Validade/10000000 - 62135596800, 'unixepoch');

alter table RegrasCredito
DROP column Validade;

alter table RegrasCredito
RENAME column DataValidade TO Validade;




alter table TabelasPrecos
add column DataDataValidadeTabela datetime;

update TabelasPrecos
set DataDataValidadeTabela = datetime(DataValidadeTabela/10000000 - 62135596800, 'unixepoch');

alter table TabelasPrecos
DROP column DataValidadeTabela;

alter table TabelasPrecos
RENAME column DataDataValidadeTabela TO DataValidadeTabela;




alter table Vendedor
add column DataDataNascimento datetime;

update Vendedor
set DataDataNascimento = datetime(DataNascimento/10000000 - 62135596800, 'unixepoch');

alter table Vendedor
DROP column DataNascimento;

alter table Vendedor
RENAME column DataDataNascimento TO DataNascimento;";

                    await Db!.RunInTransactionAsync(tran => {
                        // The script is split on ';', and blank pieces are dropped, so each
                        // statement reaches Execute separately. All of them run in one
                        // transaction.
                        foreach (string comando in query17.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                            tran.Execute(comando);
                        tran.Commit();
                    });
                }


                // The version is written only when at least one migration block ran, so a database
                // already at versaoNovaBanco is left untouched.
                await GravarNovaVersaoBancoDadosAsync();
            }
            return true;

        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            return false;
        }
    }

    public async Task<bool> GravarNovaVersaoBancoDadosAsync() {
        string idErro = "GravarNovaVersaoBancoDadosAsync";
        try {
            if (!ConexaoBancoDados())
                return false;

            // The update has no WHERE clause, so every Configuracoes row receives versaoNovaBanco.
            string queryAtualizaVersao = $" update " +
                $"Configuracoes set " +
                $"Versao = {versaoNovaBanco} ";
            await Db!.RunInTransactionAsync(tran => {
                tran.Execute(queryAtualizaVersao);
                tran.Commit();
            });

            // The success alert appears after every version write, including on a fresh install.
            await App.TagUtil.ShowAlertAsync("Sucesso", $"Banco de dados atualizado com sucesso!", "OK");
            return true;
        } catch (Exception ex) {
            AdicionaErro(ex, idErro);
            return false;
        }
    }
}
