/*
 * Wraps the remote sales API used by the app. Each public call first runs InicializaMetodosAsync,
 * which does five things in order: checks the network, loads the stored API settings into
 * App.ConfiguracaoAPI, rebuilds the HttpClient with the bearer token, and logs in when the token
 * pair is missing or stale. The call then sends one request and deserializes the body with the
 * shared JSON options. On a 401 it asks ConsisteResponseErrorAutorizacao to refresh the token and
 * repeats itself. Public calls catch their exceptions and record them in the inherited error list,
 * returning null, false or empty lists. App.ConfiguracaoAPI, _httpCli and configuracoesTemErros
 * are shared by all calls, so Inicializa must run first.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Maui.Networking;
using DalriFen.Modelos;
using DalriFen.Persistencia;
using DalriFen.Servicos.Configuracoes;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.BradatroAPI;
using DalriFen.Modelos.Notificacao;
using DalriFen.Modelos.@base;
using Utilitarios;


namespace DalriFen.Servicos.BradatroAPI
{
    /// <summary>
    /// The base class supplies the error list written by AdicionaErro, LimpaErros and
    /// AdicionaNotificacoes. Here a failed API call leaves its explanation there and hands back
    /// only null, false, an empty list or a log number of 0.
    /// </summary>
    public class BradatroAPIServico : Modelos.Notificacao.Notificacao, IBradatroAPIServico
    {
        /// <summary>
        /// Replaced by a new client each time ConfiguraHttpCliente completes, so requests made
        /// after it carry the token then held in App.ConfiguracaoAPI. The header-less client from
        /// the constructor stays in use only while ConfiguraHttpCliente returns early.
        /// </summary>
        private HttpClient _httpCli;
        /// <summary>
        /// One options object serves both the request bodies built by ConverteObjetoStringContent
        /// and every response read here. Field naming therefore has to match in both directions.
        /// </summary>
        private readonly JsonSerializerOptions _jsonSerializeOptions;
        /// <summary>
        /// Null until Inicializa runs. CarregaDadosAcessoAsync and
        /// ConfiguraConexaoGravaTokenBancoAsync dereference it with the null-forgiving operator. An
        /// API call made before Inicializa therefore ends in a caught exception and a failed result
        /// rather than a request.
        /// </summary>
        private IConfiguracaoServico? _dbConfig;
        /// <summary>
        /// Set when loading settings fails, when the server refuses a login, or when a new token
        /// fails its test. InicializaMetodosAsync consumes it: the next call sees it, clears it and
        /// fails without touching the network. While the failure persists, only every other call
        /// actually retries.
        /// </summary>
        private bool configuracoesTemErros = false;
        /// <summary>
        /// True only while ConsisteResponseErrorAutorizacao is running a refresh. A 401 met by a
        /// nested call in that window is reported instead of starting a second refresh inside the
        /// first.
        /// </summary>
        private bool renovandoToken = false;

        /// <summary>
        /// Only prepares a client without headers and the JSON options. Settings, tokens and the
        /// configuration service are not touched until Inicializa and the first API call.
        /// </summary>
        public BradatroAPIServico(IConfiguracaoAPIPersistencia configAPIDB) 
        {
            _httpCli = new HttpClient();
             // Property names are written in camelCase and matched without regard to case. Numbers
             // may arrive as JSON strings, and enums travel as camelCase strings while integer
             // values are still accepted. Example: a response field "total": "12" fills an int
             // property Total with 12, and an enum value Ativo is written as "ativo".
             _jsonSerializeOptions = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                PropertyNameCaseInsensitive = true,
                NumberHandling = JsonNumberHandling.AllowReadingFromString,
                Converters = { new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true) }
            };
        }

        /// <summary>
        /// Binds the configuration service held by App and drops any pending failure flag. Run it
        /// before the first API call, because the settings loader depends on _dbConfig.
        /// </summary>
        public void Inicializa()
        {
            _dbConfig = App.ConfiguracaoServico;
            configuracoesTemErros = false;
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as online. ConstrainedInternet, Local, None and
        /// Unknown all give false. An exception from the platform connectivity API is recorded
        /// under this method's name and also gives false.
        /// </summary>
        public bool TestaConexaoInternet()
        {
            string idErro = nameof(TestaConexaoInternet);
            try
            {
                return Connectivity.Current.NetworkAccess == Microsoft.Maui.Networking.NetworkAccess.Internet;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// The gate at the head of every API call, including the nested calls made during login and
        /// refresh. The client is rebuilt before the token check, so a login request already goes
        /// out with the current settings. After a successful login,
        /// ConfiguraConexaoGravaTokenBancoAsync reenters this method through TestaConexaoAPIAsync.
        /// That rebuilds _httpCli again with the new bearer token, and the outer caller then sends
        /// its own request on that client.
        /// </summary>
        private async Task<bool> InicializaMetodosAsync(string metodoExecucao)
        {
            // A flag left by an earlier failure makes exactly this call fail, and clearing it lets
            // the following call try again. LimpaErros has not run yet at this point, so the
            // errors from the earlier failure remain readable after this short-circuit.
            if (configuracoesTemErros)
            {
                configuracoesTemErros = false;
                return false;
            }
            // Each entry empties the error list, and that includes nested entries from the login
            // and refresh paths. Errors recorded earlier in the same outer operation, before such
            // a nested call, are dropped here.
            LimpaErros();
            try
            {
                // The network check comes before any settings or token work, so an offline device
                // never reads storage or rebuilds the client. It records a message naming the
                // calling method.
                if (!TestaConexaoInternet())
                {
                    AdicionaErro($"Sem conexão com internet para executar o método {metodoExecucao}", metodoExecucao);
                    return false;
                }
                // Settings are read from storage only while App.ConfiguracaoAPI is null. Once
                // loaded, the in-memory copy is reused by every later call, along with tokens
                // written into it by ConfiguraConexaoGravaTokenBancoAsync.
                if (App.ConfiguracaoAPI == null)
                   await CarregaDadosAcessoAsync();

                // CarregaDadosAcessoAsync sets the flag when the record is missing or the login or
                // password is empty. The flag is left set here, so the following call is also
                // rejected by the check at the top.
                if (configuracoesTemErros)
                    return false;

                // The rebuild happens on every call, even with a valid token, so each request
                // picks up whatever token App.ConfiguracaoAPI holds at that moment.
                ConfiguraHttpCliente();
                // A missing token, a missing refresh token, or a refresh expiry already past
                // triggers a full login with user and password. The outcome of storing that pair
                // decides the whole call, because ConfiguraConexaoGravaTokenBancoAsync also tests
                // the new token before saving it.
                if (!ConsisteTokenRefreshToken())
                {
                    var tokenRefreshToken = await BuscaTokenAsync();
                    return await ConfiguraConexaoGravaTokenBancoAsync(tokenRefreshToken);
                }
                return true;
            }
            catch (Exception err)
            {
                AdicionaErro(err, metodoExecucao);
                return false;
            }
        }

        /// <summary>
        /// Returns the first UltimaNumeracaoLogg response header value passed through
        /// Util.ConverteParaInteiro, with "0" as the fallback for an empty value list.
        /// HttpHeaders.GetValues throws when the header is absent. The calling list method's catch
        /// then returns an empty list and 0 even though the body had already been read. The int
        /// result is widened to long in the returned tuples.
        /// </summary>
        private int ConsisteNumeracaoLoggHeader(System.Net.Http.Headers.HttpResponseHeaders headers)
        {
            return Util.ConverteParaInteiro(headers.GetValues("UltimaNumeracaoLogg").FirstOrDefault("0") ?? "");
        }

        /// <summary>
        /// Same reading for the TotalItens header, except that an empty value list hands the
        /// converter an empty string instead of "0".
        /// </summary>
        private int ConsisteTotalItensHeader(System.Net.Http.Headers.HttpResponseHeaders headers)
        {
            return Util.ConverteParaInteiro(headers.GetValues("TotalItens").FirstOrDefault() ?? "");
        }

        /// <summary>
        /// Asks the server whether the current token is accepted by putting the token itself into
        /// the path of login/conectado, which sits outside the UrlAPI prefix. Besides direct use,
        /// it runs inside ConfiguraConexaoGravaTokenBancoAsync to prove a new token pair before the
        /// pair is saved.
        /// </summary>
        public async Task<bool> TestaConexaoAPIAsync()
        {
            string idErro = nameof(TestaConexaoAPIAsync);
            if (!await InicializaMetodosAsync(idErro))
                return false;
            try
            {
                // The token is read after the gate, so a token obtained by the gate's own login is
                // the one being tested.
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/login/conectado/{App.ConfiguracaoAPI.Token}");
                if (response.IsSuccessStatusCode)
                    return true;

                // A 401 followed by a successful refresh repeats the whole test, gate included,
                // with the refreshed token. During a refresh renovandoToken is already set, so a
                // nested test that gets a 401 falls through to ConsisteResponseError.
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await TestaConexaoAPIAsync();

                await ConsisteResponseError(response, idErro);
                return false;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Loads the API settings through the configuration service and publishes them in the
        /// shared App.ConfiguracaoAPI. The record is published before the login and password check.
        /// A record with an empty user or password therefore stays in memory, and later gates skip
        /// reloading it. The flag set here makes the next call fail immediately. An exception is
        /// recorded but does not set the flag.
        /// </summary>
        private async Task<bool> CarregaDadosAcessoAsync()
        {
            string idErro = nameof(CarregaDadosAcessoAsync);
            try
            {
                var configuracaoAPI = await _dbConfig!.LerConfiguracaoAPIAPPAsync();
                // A null record and an error reported by the service are handled the same way. The
                // service's own error text, from ExibeErros(false), is appended to the message so
                // the storage problem is visible to the user.
                if ((configuracaoAPI == null) || _dbConfig.TemErros)
                {
                    AdicionaErro($"Não foi possível carregar configurações da API. {_dbConfig!.ExibeErros(false)}", idErro);
                    configuracoesTemErros = true;
                    return false;
                }
                App.ConfiguracaoAPI = configuracaoAPI;
                if (!ConsisteLoginESenha())
                {
                    AdicionaErro($"Por favor, verifique o usuário e senha da configuração da api.", idErro);
                    configuracoesTemErros = true;
                    return false;
                }
                configuracoesTemErros = false;
                return true;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the HTTP client for the current settings and token. Exceptions, for example
        /// when App.ConfiguracaoAPI is still null, are recorded here and do not stop the gate,
        /// which continues to the token check.
        /// </summary>
        private void ConfiguraHttpCliente()
        {
            string idErro = nameof(ConfiguraHttpCliente);
            try
            {
                // When the settings have no Codigo and the stored configuration is not marked as
                // configured, nothing is rebuilt. Requests then go out on whatever client already
                // exists, possibly the header-less one from the constructor.
                if ((App.ConfiguracaoAPI.Codigo == null) && !App.ConfiguracaoServico!.Configuracao.ConfiguradoBool)
                    return;
                _httpCli = new HttpClient();
                // A request running longer than five minutes is cancelled. The resulting exception
                // is caught by the calling method and recorded like any other failure.
                _httpCli.Timeout = TimeSpan.FromMinutes(5);

                // This is a substring test: any base address containing "https" switches the
                // process-wide ServicePointManager protocol setting to SystemDefault. Other
                // addresses leave that setting as it was.
                if (App.ConfiguracaoAPI.EnderecoBase.Contains("https"))
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;
               
                var contentType = new MediaTypeWithQualityHeaderValue("application/json");
                // Clearing before adding keeps exactly one JSON Accept entry on the new client.
                // Request bodies get their content type from the StringContent built by
                // ConverteObjetoStringContent.
                _httpCli.DefaultRequestHeaders.Accept.Clear();
                _httpCli.DefaultRequestHeaders.Accept.Add(contentType);
                _httpCli.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json; charset=utf-8");
                // With no token yet, as before the first login, the client is built without an
                // Authorization header. Once ConfiguraConexaoGravaTokenBancoAsync stores a token,
                // the next rebuild adds it.
                if (App.ConfiguracaoAPI != null && !String.IsNullOrEmpty(App.ConfiguracaoAPI.Token))
                    _httpCli.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", App.ConfiguracaoAPI.Token);

            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
            }
        }

        /// <summary>
        /// Turns a failed response into one recorded error. For 500 and 503 the body is read as
        /// ResponseErro500, and its Detail is appended to descricaoErro under the caller's
        /// identifier. Any other status records the raw body under this method's own name, with the
        /// caller's name inside the message. Example: a 404 from LerClienteAsync records "Erro
        /// desconhecido ao executar o método LerClienteAsync." followed by a new line and the body
        /// text, and its descricaoErro is not used at all.
        /// </summary>
        public async Task ConsisteResponseError(HttpResponseMessage response, string metodoExecucao, string descricaoErro = "")
        {
            string idErro = nameof(ConsisteResponseError);
            try
            {
                if ((response.StatusCode == System.Net.HttpStatusCode.InternalServerError) || (response.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable))
                {
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        // A body that is not the expected JSON, or the literal null, throws here
                        // or at the Detail access. The catch below then records the exception
                        // instead of the server's message.
                        ResponseErro500? responseErro = await JsonSerializer.DeserializeAsync<ResponseErro500>(responseStream, _jsonSerializeOptions);
                        AdicionaErro($"{descricaoErro}. {responseErro!.Detail}", metodoExecucao);
                        return;
                    }
                }
                var errResult = await response.Content.ReadAsStringAsync();
                AdicionaErro($"Erro desconhecido ao executar o método {metodoExecucao}.{Environment.NewLine}{errResult}", idErro);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
            }
        }

        /// <summary>
        /// Returns true only when three things hold: the status is 401, no refresh is already
        /// running, and AtualizaTokenRefreshTokenAsync succeeds. Callers take true as permission to
        /// repeat their own request. Every other status, 403 included, gives false and leaves the
        /// reporting to ConsisteResponseError.
        /// </summary>
        public async Task<bool> ConsisteResponseErrorAutorizacao(HttpResponseMessage response, string metodoExecucao)
        {
            string idErro = metodoExecucao;
            try
            {
                // Um 401 durante a própria renovação (token novo recusado) não renova de novo
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized && !renovandoToken)
                {
                    // The flag is set before the refresh and reset in the finally block. An
                    // exception thrown inside the refresh therefore cannot leave later 401s unable
                    // to start one.
                    renovandoToken = true;
                    try
                    {
                        return await AtualizaTokenRefreshTokenAsync();
                    }
                    finally
                    {
                        renovandoToken = false;
                    }
                }

                return false;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Posts the customer to cliente/gravar and returns the customer object the server sends
        /// back, or null. The gate runs before the argument check, so a call with an invalid
        /// customer can still cause a login. A true result from ObjetoInvalido ends the call
        /// without sending anything.
        /// </summary>
        public async Task<Cliente?> GravarClienteAsync(Cliente cliente)
        {
            string idErro = nameof(GravarClienteAsync);
            if (!await InicializaMetodosAsync(idErro) || ObjetoInvalido<Cliente>(cliente, "CLIENTE", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.PostAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/gravar", ConverteObjetoStringContent(cliente));
                if (response.IsSuccessStatusCode)
                {
                    // The returned object is newly deserialized from the response, not the
                    // instance passed in. Properties absent from the server's JSON keep their type
                    // defaults.
                    return await JsonSerializer.DeserializeAsync<Cliente>(await response.Content.ReadAsStreamAsync(), _jsonSerializeOptions);
                }

                // After a successful refresh the method calls itself with the same customer, so
                // the post is sent again from the gate onward with the new token.
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await GravarClienteAsync(cliente);

                await ConsisteResponseError(response, idErro, "Erro ao enviar cliente (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Reads one customer from cliente/ler/{cnpj}. The CNPJ goes into the path exactly as given
        /// once StringInvalida has accepted it. A 404 or other failure that is not 500 or 503 is
        /// recorded as an unknown error with the body text, and null is returned.
        /// </summary>
        public async Task<Cliente?> LerClienteAsync(string cnpj)
        {
            string idErro = nameof(LerClienteAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(cnpj, "CNPJ", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/ler/{cnpj}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Cliente>(responseStream, _jsonSerializeOptions);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerClienteAsync(cnpj);

                await ConsisteResponseError(response, idErro, $"Erro ao ler cliente {cnpj} na API.");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Downloads every customer and pairs the list with the UltimaNumeracaoLogg header value.
        /// All failure paths return an empty list with 0. An empty table and a failed call
        /// therefore look alike in the tuple, and only the recorded errors tell them apart.
        /// </summary>
        public async Task<(List<Cliente>, long)> ListarClientesAsync()
        {
            string idErro = nameof(ListarClientesAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Cliente>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listar");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var clientes = await JsonSerializer.DeserializeAsync<List<Cliente>>(responseStream, _jsonSerializeOptions);
                        // The header is read only after the body has been deserialized. A header
                        // problem thrown here discards the list already read, through the catch
                        // below.
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (clientes!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarClientesAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar clientes (API).");
                return (new List<Cliente>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Cliente>(), 0);
            }
        }

        /// <summary>
        /// A lighter customer list from cliente/listarResumidos. No log header is read, so the
        /// result is the list alone.
        /// </summary>
        public async Task<List<ClienteResumido>> ListarClientesResumidosAsync()
        {
            string idErro = nameof(ListarClientesResumidosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<ClienteResumido>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarResumidos");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<ClienteResumido>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarClientesResumidosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar clientes (API).");
                return new List<ClienteResumido>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<ClienteResumido>();
            }
        }

        /// <summary>
        /// Incremental customer download. numeroLog goes into the path of cliente/listarAPartir,
        /// and ValorNegativo rejects negative values before any request. Example: a call with 0
        /// requests cliente/listarAPartir/0 and returns the rows with the number from that
        /// response's UltimaNumeracaoLogg header.
        /// </summary>
        public async Task<(List<Cliente>, long)> ListarClientesAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarClientesAPartirAsync);
            if (!await InicializaMetodosAsync(idErro) || ValorNegativo(numeroLog, "NUMERO LOG", idErro))
                return (new List<Cliente>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var clientes = await JsonSerializer.DeserializeAsync<List<Cliente>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (clientes!, numeracaoLogg);
                    }
                }
                // The retry passes the same numeroLog, so the refreshed request asks for the same
                // range.
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarClientesAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar (sincronizado) cliente (API).");
                return (new List<Cliente>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Cliente>(), 0);
            }
        }

        /// <summary>
        /// Active customer codes as plain strings. An empty list means either none exist or the
        /// call failed; the error list tells which.
        /// </summary>
        public async Task<List<string>> ListarClientesCodigosAtivosAsync()
        {
            string idErro = nameof(ListarClientesCodigosAtivosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<string>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarCodigosAtivos");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<string>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarClientesCodigosAtivosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar codigos clientes (API).");
                return new List<string>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<string>();
            }
        }

        /// <summary>
        /// Addresses of one customer, with the CNPJ checked as in LerClienteAsync. The CNPJ-bearing
        /// description given to ConsisteResponseError appears only when the server answers 500 or
        /// 503.
        /// </summary>
        public async Task<List<Endereco>> ListarEnderecosClienteAsync(string cnpj)
        {
            string idErro = nameof(ListarEnderecosClienteAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(cnpj, "CNPJ", idErro))
                return new List<Endereco>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarEnderecos/{cnpj}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<Endereco>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarEnderecosClienteAsync(cnpj);

                await ConsisteResponseError(response, idErro, $"Erro ao listar endereços cliente {cnpj} (API).");
                return new List<Endereco>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<Endereco>();
            }
        }

        /// <summary>
        /// Contacts of one customer from cliente/listarContatos. Validation, retry and failure
        /// results match ListarEnderecosClienteAsync.
        /// </summary>
        public async Task<List<Contato>> ListarContatosClienteAsync(string cnpj)
        {
            string idErro = nameof(ListarContatosClienteAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(cnpj, "CNPJ", idErro))
                return new List<Contato>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarContatos/{cnpj}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<Contato>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarContatosClienteAsync(cnpj);

                await ConsisteResponseError(response, idErro, $"Erro ao listar contatos cliente {cnpj} (API).");
                return new List<Contato>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<Contato>();
            }
        }

        /// <summary>
        /// Routes come from the customer endpoint group, cliente/listarRotas, as code and name
        /// pairs. No log number is read.
        /// </summary>
        public async Task<List<CodigoNome>> ListarRotasAsync()
        {
            string idErro = nameof(ListarRotasAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<CodigoNome>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarRotas");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<CodigoNome>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarRotasAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar rotas (API).");
                return new List<CodigoNome>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<CodigoNome>();
            }
        }

        /// <summary>
        /// Price groups currently in use, also served under the cliente path, returned as plain
        /// strings. Failures give an empty list.
        /// </summary>
        public async Task<List<string>> ListarGruposPrecosEmUsoAsync()
        {
            string idErro = nameof(ListarGruposPrecosEmUsoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<string>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/cliente/listarGruposPrecosEmUso");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<string>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarGruposPrecosEmUsoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar grupos preços em uso (API).");
                return new List<string>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<string>();
            }
        }

        /// <summary>
        /// One product by code from produto/ler. StringInvalida must accept the code before the
        /// request, and null covers a missing product, a rejected code and any failure.
        /// </summary>
        public async Task<Produto?> LerProdutoAsync(string codigoProduto)
        {
            string idErro = nameof(LerProdutoAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(codigoProduto, "CODIGO PRODUTO", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/ler/{codigoProduto}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Produto>(responseStream, _jsonSerializeOptions);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerProdutoAsync(codigoProduto);

                await ConsisteResponseError(response, idErro, $"Erro ao ler produto {codigoProduto} (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Full product download with the log number from the UltimaNumeracaoLogg header. It
        /// follows the same empty-list-and-0 rule on failure as ListarClientesAsync.
        /// </summary>
        public async Task<(List<Produto>, long)> ListarProdutosAsync()
        {
            string idErro = nameof(ListarProdutosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Produto>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listar");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var produtos = await JsonSerializer.DeserializeAsync<List<Produto>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (produtos!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarProdutosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar produtos (API).");
                return (new List<Produto>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Produto>(), 0);
            }
        }

        /// <summary>
        /// Summary product list from produto/listarResumidos, without a log number.
        /// </summary>
        public async Task<List<ProdutoResumido>> ListarProdutosResumidosAsync()
        {
            string idErro = nameof(ListarProdutosResumidosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<ProdutoResumido>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarResumidos");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<ProdutoResumido>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarProdutosResumidosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar produtos resumidos (API).");
                return new List<ProdutoResumido>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<ProdutoResumido>();
            }
        }

        /// <summary>
        /// Incremental product download from produto/listarAPartir. Negative numbers are refused by
        /// ValorNegativo, and for 500 or 503 answers the recorded text includes the requested
        /// number.
        /// </summary>
        public async Task<(List<Produto>, long)> ListarProdutosAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarProdutosAPartirAsync);
            if (!await InicializaMetodosAsync(idErro) || ValorNegativo(numeroLog, "NUMERO LOG", idErro))
                return (new List<Produto>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var produtos = await JsonSerializer.DeserializeAsync<List<Produto>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (produtos!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarProdutosAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar produtos a partir {numeroLog} (API).");
                return (new List<Produto>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Produto>(), 0);
            }
        }

        /// <summary>
        /// Active product codes as strings. Empty on failure, so the error list has to be consulted
        /// to tell an empty catalogue from a failed call.
        /// </summary>
        public async Task<List<string>> ListarProdutosCodigosAtivosAsync()
        {
            string idErro = nameof(ListarProdutosCodigosAtivosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<string>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarCodigosAtivos");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<string>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarProdutosCodigosAtivosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar codigos produtos ativos (API).");
                return new List<string>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<string>();
            }
        }

        /// <summary>
        /// Categories of products in use, paired with the log number read from the response header.
        /// </summary>
        public async Task<(List<Categoria>, long)> ListarCategoriasProdutosEmUsoAsync()
        {
            string idErro = nameof(ListarCategoriasProdutosEmUsoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Categoria>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarCategoriasEmUso");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var categorias = await JsonSerializer.DeserializeAsync<List<Categoria>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (categorias!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCategoriasProdutosEmUsoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar categorias produtos em uso (API).");
                return (new List<Categoria>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Categoria>(), 0);
            }
        }

        /// <summary>
        /// Unlike the customer, product and stock APartir calls, this one does not pass numeroLog
        /// through ValorNegativo. Any value goes straight into the path of
        /// produto/listarCategoriasEmUsoAPartir.
        /// </summary>
        public async Task<(List<Categoria>, long)> ListarCategoriasProdutosEmUsoAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarCategoriasProdutosEmUsoAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Categoria>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarCategoriasEmUsoAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var categorias = await JsonSerializer.DeserializeAsync<List<Categoria>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (categorias!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCategoriasProdutosEmUsoAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar categorias produtos a partir {numeroLog} (API).");
                return (new List<Categoria>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Categoria>(), 0);
            }
        }

        /// <summary>
        /// Brands in use together with the log number from the response header. Failures give an
        /// empty list and 0.
        /// </summary>
        public async Task<(List<Marca>, long)> ListarMarcasEmUsoAsync()
        {
            string idErro = nameof(ListarMarcasEmUsoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Marca>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarMarcasEmUso");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var marcas = await JsonSerializer.DeserializeAsync<List<Marca>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (marcas!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarMarcasEmUsoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar marcas em uso (API).");
                return (new List<Marca>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Marca>(), 0);
            }
        }

        /// <summary>
        /// Incremental brand list. numeroLog is placed in the path without a ValorNegativo check,
        /// as in the category variant above.
        /// </summary>
        public async Task<(List<Marca>, long)> ListarMarcasEmUsoAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarMarcasEmUsoAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Marca>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarMarcasEmUsoAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var marcas = await JsonSerializer.DeserializeAsync<List<Marca>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (marcas!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarMarcasEmUsoAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar marcas em uso a partir {numeroLog} (API).");
                return (new List<Marca>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Marca>(), 0);
            }
        }

        /// <summary>
        /// Image records for all products from produto/listarImagensProdutos, with the log number
        /// from the header.
        /// </summary>
        public async Task<(List<ImagemAPI>, long)> ListarImagensAsync()
        {
            string idErro = nameof(ListarImagensAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<ImagemAPI>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarImagensProdutos");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var imagens = await JsonSerializer.DeserializeAsync<List<ImagemAPI>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (imagens!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarImagensAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar imagens produtos (API).");
                return (new List<ImagemAPI>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<ImagemAPI>(), 0);
            }
        }

        /// <summary>
        /// Incremental image list from produto/listarImagensProdutosAPartir. numeroLog goes into
        /// the path without a sign check, and the error text for 500 or 503 does not mention the
        /// number.
        /// </summary>
        public async Task<(List<ImagemAPI>, long)> ListarImagensAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarImagensAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<ImagemAPI>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarImagensProdutosAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var imagens = await JsonSerializer.DeserializeAsync<List<ImagemAPI>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (imagens!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarImagensAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar imagens produtos (API).");
                return (new List<ImagemAPI>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<ImagemAPI>(), 0);
            }
        }

        /// <summary>
        /// Uses the same listarImagensProdutos route as ListarImagensAsync, with the product code
        /// as an extra path segment. The code is not run through StringInvalida, and no log number
        /// is returned.
        /// </summary>
        public async Task<List<ImagemAPI>> ListarImagensProdutoAsync(string codigoProduto)
        {
            string idErro = nameof(ListarImagensProdutoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<ImagemAPI>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/listarImagensProdutos/{codigoProduto}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<ImagemAPI>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarImagensProdutoAsync(codigoProduto);

                await ConsisteResponseError(response, idErro, $"Erro ao listar imagens produto {codigoProduto} (API).");
                return new List<ImagemAPI>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<ImagemAPI>();
            }
        }

        /// <summary>
        /// Stock of one product from produto/estoque. The code must pass StringInvalida, and null
        /// covers both failure and a rejected code.
        /// </summary>
        public async Task<ProdutoEstoque?> LerEstoqueAsync(string codigoProduto)
        {
            string idErro = nameof(LerEstoqueAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(codigoProduto, "CODIGO PRODUTO", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/estoque/{codigoProduto}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<ProdutoEstoque>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerEstoqueAsync(codigoProduto);

                await ConsisteResponseError(response, idErro, $"Erro ao ler estoques produtos (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Incremental stock download. The route is spelled produto/estoqueApartir, with a
        /// lowercase "partir" unlike the other APartir routes, and negative numbers are refused
        /// before the request.
        /// </summary>
        public async Task<(List<ProdutoEstoque>, long)> ListarEstoquesAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarEstoquesAPartirAsync);
            if (!await InicializaMetodosAsync(idErro) || ValorNegativo(numeroLog, "NUMERO LOG", idErro))
                return (new List<ProdutoEstoque>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/produto/estoqueApartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var estoques = await JsonSerializer.DeserializeAsync<List<ProdutoEstoque>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (estoques!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarEstoquesAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao ler estoques produtos a partir {numeroLog} (API).");
                return (new List<ProdutoEstoque>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<ProdutoEstoque>(), 0);
            }
        }

        /// <summary>
        /// Credit rules from regraCredito/listar with the log number from the header. The Teste
        /// helper below calls this with no argument.
        /// </summary>
        public async Task<(List<RegraCredito>, long)> ListarRegrasCreditoAsync()
        {
            string idErro = nameof(ListarRegrasCreditoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<RegraCredito>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listar");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var regras = await JsonSerializer.DeserializeAsync<List<RegraCredito>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (regras!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarRegrasCreditoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar regras creditos (API).");
                return (new List<RegraCredito>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<RegraCredito>(), 0);
            }
        }

        /// <summary>
        /// Incremental credit rules. numeroLog goes into the path unchecked, and failures give an
        /// empty list and 0.
        /// </summary>
        public async Task<(List<RegraCredito>, long)> ListarRegrasCreditoAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarRegrasCreditoAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<RegraCredito>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var regras = await JsonSerializer.DeserializeAsync<List<RegraCredito>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (regras!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarRegrasCreditoAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar regras creditos a partir {numeroLog} (API).");
                return (new List<RegraCredito>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<RegraCredito>(), 0);
            }
        }

        /// <summary>
        /// Credit categories, also served under regraCredito, with the log number from the header.
        /// </summary>
        public async Task<(List<CategoriaCredito>, long)> ListarCategoriasCreditoAsync()
        {
            string idErro = nameof(ListarCategoriasCreditoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<CategoriaCredito>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarCategorias");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var categorias = await JsonSerializer.DeserializeAsync<List<CategoriaCredito>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (categorias!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCategoriasCreditoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar categorias creditos (API).");
                return (new List<CategoriaCredito>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<CategoriaCredito>(), 0);
            }
        }

        /// <summary>
        /// Incremental credit categories from regraCredito/listarCategoriasAPartir, without a sign
        /// check on numeroLog.
        /// </summary>
        public async Task<(List<CategoriaCredito>, long)> ListarCategoriasCreditoAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarCategoriasCreditoAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<CategoriaCredito>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarCategoriasAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var categorias = await JsonSerializer.DeserializeAsync<List<CategoriaCredito>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (categorias!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCategoriasCreditoAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar categorias creditos a partir {numeroLog} (API).");
                return (new List<CategoriaCredito>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<CategoriaCredito>(), 0);
            }
        }

        /// <summary>
        /// Payment conditions are served under the regraCredito group as well, paired with the
        /// header log number.
        /// </summary>
        public async Task<(List<CondicaoPagamento>, long)> ListarCondicoesPagamentoAsync()
        {
            string idErro = nameof(ListarCondicoesPagamentoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<CondicaoPagamento>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarCondicoesPagamento");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var condicoes = await JsonSerializer.DeserializeAsync<List<CondicaoPagamento>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (condicoes!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCondicoesPagamentoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar condições pagamento (API).");
                return (new List<CondicaoPagamento>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<CondicaoPagamento>(), 0);
            }
        }

        /// <summary>
        /// Incremental payment conditions. The recorded 500 or 503 text includes the requested
        /// number.
        /// </summary>
        public async Task<(List<CondicaoPagamento>, long)> ListarCondicoesPagamentoAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarCondicoesPagamentoAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<CondicaoPagamento>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarCondicoesPagamentoAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var condicoes = await JsonSerializer.DeserializeAsync<List<CondicaoPagamento>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (condicoes!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCondicoesPagamentoAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar condições pagamento a partir {numeroLog} (API).");
                return (new List<CondicaoPagamento>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<CondicaoPagamento>(), 0);
            }
        }

        /// <summary>
        /// Code and name pairs of credit rules. The identifier set just below is
        /// ListarRegrasCreditoAsync's name, so errors from this call, retry included, are recorded
        /// under that name.
        /// </summary>
        public async Task<List<CodigoNome>> ListarCodigoNomeRegrasCreditoAsync()
        {
            string idErro = nameof(ListarRegrasCreditoAsync);
            if (!await InicializaMetodosAsync(idErro))
                return new List<CodigoNome>();
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/regraCredito/listarCodigoNome");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<List<CodigoNome>>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarCodigoNomeRegrasCreditoAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar nomes regras creditos (API).");
                return new List<CodigoNome>();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return new List<CodigoNome>();
            }
        }

        /// <summary>
        /// Full price tables from tabelaprecos/listar, written all in lowercase, paired with the
        /// header log number.
        /// </summary>
        public async Task<(List<TabelaPrecoProduto>, long)> ListarTabelasPrecosAsync()
        {
            string idErro = nameof(ListarTabelasPrecosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<TabelaPrecoProduto>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/tabelaprecos/listar");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var tabelasPrecos = await JsonSerializer.DeserializeAsync<List<TabelaPrecoProduto>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (tabelasPrecos!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarTabelasPrecosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar tabelas preços (API).");
                return (new List<TabelaPrecoProduto>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<TabelaPrecoProduto>(), 0);
            }
        }

        /// <summary>
        /// Incremental price tables. numeroLog goes into the path unchecked, and the 500 or 503
        /// description does not include it.
        /// </summary>
        public async Task<(List<TabelaPrecoProduto>, long)> ListarTabelasPrecosAPartirAsync(long numeroLog)
        {
            string idErro = nameof(ListarTabelasPrecosAPartirAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<TabelaPrecoProduto>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/tabelaprecos/listarAPartir/{numeroLog}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var tabelasPrecos = await JsonSerializer.DeserializeAsync<List<TabelaPrecoProduto>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (tabelasPrecos!, numeracaoLogg);
                    }
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarTabelasPrecosAPartirAsync(numeroLog);

                await ConsisteResponseError(response, idErro, $"Erro ao listar tabelas preços a partir (API).");
                return (new List<TabelaPrecoProduto>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<TabelaPrecoProduto>(), 0);
            }
        }

        /// <summary>
        /// Posts an order to pedido/gravar and returns the internal id the server assigns. A
        /// success status alone is not enough: a response whose IdInterna fails the
        /// StringVaziaNulaEmBranco check is recorded as an error and gives null, just like a failed
        /// request.
        /// </summary>
        public async Task<string?> GravarPedidoAsync(Pedido pedido)
        {
            string idErro = nameof(GravarPedidoAsync);
            if (!await InicializaMetodosAsync(idErro) || ObjetoInvalido<Pedido>(pedido, "PEDIDO", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.PostAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/pedido/gravar", ConverteObjetoStringContent(pedido));
                if (response.IsSuccessStatusCode)
                {
                    ResponseCadastroPedido? respostaCadastro = await JsonSerializer.DeserializeAsync<ResponseCadastroPedido>(await response.Content.ReadAsStreamAsync(), _jsonSerializeOptions);
                    if (respostaCadastro!.IdInterna.StringVaziaNulaEmBranco())
                    {
                        AdicionaErro("Cadastro na API não retornou uma ID interna.", idErro);
                        return null;
                    }
                    return respostaCadastro.IdInterna;
                }
                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await GravarPedidoAsync(pedido);

                await ConsisteResponseError(response, idErro, "Erro ao enviar pedido (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// All orders from pedido/listar with the header log number. There is no incremental
        /// variant for orders here.
        /// </summary>
        public async Task<(List<Pedido>, long)> ListarPedidosAsync()
        {
            string idErro = nameof(ListarPedidosAsync);
            if (!await InicializaMetodosAsync(idErro))
                return (new List<Pedido>(), 0);
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/pedido/listar");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        var pedidos = await JsonSerializer.DeserializeAsync<List<Pedido>>(responseStream, _jsonSerializeOptions);
                        var numeracaoLogg = ConsisteNumeracaoLoggHeader(response.Headers);
                        return (pedidos!, numeracaoLogg);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ListarPedidosAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao listar pedidos (API).");
                return (new List<Pedido>(), 0);
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return (new List<Pedido>(), 0);
            }
        }

        /// <summary>
        /// Asks the order endpoint to check an item code and returns the Produto the server answers
        /// with. The code must pass StringInvalida first, and null covers both rejection and
        /// failure.
        /// </summary>
        public async Task<Produto?> ConsistirItemAsync(string codigoProduto)
        {
            string idErro = nameof(ConsistirItemAsync);
            if (!await InicializaMetodosAsync(idErro) || StringInvalida(codigoProduto, "CODIGO PRODUTO", idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/pedido/consistirItem/{codigoProduto}");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Produto>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await ConsistirItemAsync(codigoProduto);

                await ConsisteResponseError(response, idErro, $"Erro ao consistir item (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Takes no argument, so the request carries nothing but the Authorization token and the
        /// base settings to identify which seller is read.
        /// </summary>
        public async Task<Vendedor?> LerVendedorAsync()
        {
            string idErro = nameof(LerVendedorAsync);
            if (!await InicializaMetodosAsync(idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/configuracoes/lerVendedor");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Vendedor>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerVendedorAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao ler vendedor (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Reads the company record in the same way as LerVendedorAsync. Null on any failure.
        /// </summary>
        public async Task<Empresa?> LerEmpresaAsync()
        {
            string idErro = nameof(LerEmpresaAsync);
            if (!await InicializaMetodosAsync(idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/configuracoes/lerEmpresa");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Empresa>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerEmpresaAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao ler empresa (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Returns the server-side configuration object. This method neither stores it nor merges
        /// it into App.ConfiguracaoAPI.
        /// </summary>
        public async Task<Configuracao?> LerConfiguracoesAsync()
        {
            string idErro = nameof(LerConfiguracoesAsync);
            if (!await InicializaMetodosAsync(idErro))
                return null;
            try
            {
                HttpResponseMessage response = await _httpCli.GetAsync($"{App.ConfiguracaoAPI.EnderecoBase}/{App.ConfiguracaoAPI.UrlAPI}/configuracoes/lerConfiguracoes");
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<Configuracao>(responseStream, _jsonSerializeOptions);
                    }
                }

                if (await ConsisteResponseErrorAutorizacao(response, idErro))
                    return await LerConfiguracoesAsync();

                await ConsisteResponseError(response, idErro, $"Erro ao ler configurações (API).");
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }

        /// <summary>
        /// Both login and password must be non-empty. Whitespace counts as filled: a password of
        /// two spaces passes here and is only refused later by the server.
        /// </summary>
        private bool ConsisteLoginESenha()
        {
            if (!String.IsNullOrEmpty(App.ConfiguracaoAPI.UsuarioLogin) && !String.IsNullOrEmpty(App.ConfiguracaoAPI.SenhaLogin))
                return true;
            return false;
        }

        /// <summary>
        /// True while the refresh expiry has not passed and both tokens are present. The expiry is
        /// compared with the local clock. Example: one minute before DataExpiracaoRefreshToken the
        /// pair is kept, and one minute after it the gate logs in again with user and password,
        /// even if the server would still accept the token.
        /// </summary>
        private bool ConsisteTokenRefreshToken()
        {
            if (!(App.ConfiguracaoAPI.DataExpiracaoRefreshToken < DateTime.Now) && !String.IsNullOrEmpty(App.ConfiguracaoAPI.Token) && !String.IsNullOrEmpty(App.ConfiguracaoAPI.RefreshToken))
                return true;
            return false;
        }

        /// <summary>
        /// Serializes with the shared options into a UTF-8 body marked application/json. That sets
        /// the content type per request, independent of the client's default headers.
        /// </summary>
        private StringContent ConverteObjetoStringContent<T>(T objeto) where T : notnull
        {
            return new StringContent(JsonSerializer.Serialize(objeto, _jsonSerializeOptions), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Logs in with user and password against login, outside the UrlAPI prefix. A refused login
        /// records the server error and sets the flag, so the next call fails at once. An exception
        /// is only recorded. Either way the null result is then refused by
        /// ConfiguraConexaoGravaTokenBancoAsync.
        /// </summary>
        private async Task<TokenBradatroAPI?> BuscaTokenAsync()
        {
            string idErro = nameof(BuscaTokenAsync);
            try
            {
                // The anonymous object's names are already lowercase, so the body reads
                // {"username":…,"password":…}. Null credentials are sent as empty strings rather
                // than JSON null.
                HttpResponseMessage response = await _httpCli.PostAsync($"{App.ConfiguracaoAPI.EnderecoBase}/login", 
                            ConverteObjetoStringContent(new { username = App.ConfiguracaoAPI.UsuarioLogin ?? "", password = App.ConfiguracaoAPI.SenhaLogin ?? "" }));
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        return await JsonSerializer.DeserializeAsync<TokenBradatroAPI>(responseStream, _jsonSerializeOptions);
                    }
                }
                await ConsisteResponseError(response, idErro);
                configuracoesTemErros = true;
                return null;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return null;
            }
        }    

        /// <summary>
        /// Refreshes the token pair. It first runs the gate, which logs in by itself if the pair is
        /// missing or expired, then posts both current tokens to login/refreshtoken. In this class
        /// it is reached only through ConsisteResponseErrorAutorizacao, so renovandoToken stays set
        /// for the whole refresh.
        /// </summary>
        private async Task<bool> AtualizaTokenRefreshTokenAsync()
        {
            string idErro = nameof(AtualizaTokenRefreshTokenAsync);
            if (!await InicializaMetodosAsync(idErro))
                return false;
            try
            {
                // Both tokens are sent as they are in memory. Null values become empty strings, so
                // the server always receives both fields.
                HttpResponseMessage response = await _httpCli.PostAsync($"{App.ConfiguracaoAPI.EnderecoBase}/login/refreshtoken",
                            ConverteObjetoStringContent(new { token = App.ConfiguracaoAPI.Token ?? "", refreshToken = App.ConfiguracaoAPI.RefreshToken ?? "" }));
                if (response.IsSuccessStatusCode)
                {
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        TokenBradatroAPI? tokenRefreshToken = await JsonSerializer.DeserializeAsync<TokenBradatroAPI>(responseStream, _jsonSerializeOptions);
                        // The new pair is handed on to be tested and saved. The refresh counts as
                        // successful only if that test and the save both succeed.
                        return await ConfiguraConexaoGravaTokenBancoAsync(tokenRefreshToken);
                    }
                }
                // A 401 from the refresh endpoint itself falls back to a full login with user and
                // password. Other statuses are reported with the refresh description and give
                // false.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    var tokenRefreshToken = await BuscaTokenAsync();
                    return await ConfiguraConexaoGravaTokenBancoAsync(tokenRefreshToken);
                }
                await ConsisteResponseError(response, idErro, "Erro ao atualizar token e refresh token (API).");
                return false;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Installs a new token pair. It copies the pair into App.ConfiguracaoAPI, proves it with
        /// TestaConexaoAPIAsync, and only then writes the settings to storage. The pair stays in
        /// memory even when the test fails. In that case the flag is set and the next call fails at
        /// once. A storage failure copies the service's notifications into this object's list and
        /// gives false.
        /// </summary>
        private async Task<bool> ConfiguraConexaoGravaTokenBancoAsync(TokenBradatroAPI? tokenRefreshToken)
        {
            string idErro = nameof(ConfiguraConexaoGravaTokenBancoAsync);
            // A null pair, as produced by a failed login or refresh, ends here before any setting
            // is overwritten.
            if (ObjetoInvalido<TokenBradatroAPI>(tokenRefreshToken, "tokenRefreshToken", idErro))
                return false;
            try
            {
                // The copy must come before the test. TestaConexaoAPIAsync reads the token from
                // App.ConfiguracaoAPI both for the rebuilt Authorization header and for the path
                // it checks.
                App.ConfiguracaoAPI.Token = tokenRefreshToken!.Token;
                App.ConfiguracaoAPI.RefreshToken = tokenRefreshToken.RefreshToken;
                App.ConfiguracaoAPI.DataExpiracaoRefreshToken = tokenRefreshToken.DataExpiracaoRefreshToken;
                if (await TestaConexaoAPIAsync())
                {
                    configuracoesTemErros = false;
                    // Saving happens only after the server has accepted the token, so storage
                    // never holds a pair that failed its test.
                    if (!await _dbConfig!.GravarConfiguracaoAPIAPPAsync(App.ConfiguracaoAPI))
                    {
                        AdicionaNotificacoes(_dbConfig.Notificacoes);
                        return false;
                    }
                    return true;
                }
                configuracoesTemErros = true;
                return false;
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Runs only the connection test, which includes the gate and, when needed, a login. The
        /// private Teste helpers below are not invoked from here.
        /// </summary>
        public async Task<bool> IniciaTestesAsync()
        {
            string idErro = nameof(IniciaTestesAsync);
            try
            {
                return await TestaConexaoAPIAsync();
            }
            catch (Exception err)
            {
                AdicionaErro(err, idErro);
                return false;
            }
        }

        /// <summary>
        /// Each Teste helper calls one API method with a fixed argument and returns
        /// ObjetoInvalido's verdict, so true means the call produced nothing usable. This one
        /// checks item code "1101".
        /// </summary>
        private async Task<bool> TesteConsistirItemAsync()
        {
            string idErro = nameof(TesteConsistirItemAsync);
            Produto? produto = await ConsistirItemAsync("1101");
            return ObjetoInvalido<Produto>(produto, "Consistir item pedido código 1101", idErro);
        }

        /// <summary>
        /// Reads customer "002" and reports whether ObjetoInvalido rejects the result.
        /// </summary>
        private async Task<bool> TesteLerClienteAsync()
        {
            string idErro = nameof(TesteLerClienteAsync);
            Cliente? cliente = await LerClienteAsync("002");
            return ObjetoInvalido<Cliente>(cliente, "Cliente 002", idErro);
        }

        /// <summary>
        /// Reads product "1101". A null product from any failure gives a true result.
        /// </summary>
        private async Task<bool> TesteLerProdutoAsync()
        {
            string idErro = nameof(TesteLerProdutoAsync);
            Produto? produto = await LerProdutoAsync("1101");
            return ObjetoInvalido<Produto>(produto, "Produto 1101", idErro);
        }

        /// <summary>
        /// Reads the stock of product "1101" and returns ObjetoInvalido's verdict on it.
        /// </summary>
        private async Task<bool> TesteLerEstoqueAsync()
        {
            string idErro = nameof(TesteLerEstoqueAsync);
            ProdutoEstoque? produtoEstoque = await LerEstoqueAsync("1101");
            return ObjetoInvalido<ProdutoEstoque>(produtoEstoque, "Estoque produto 1101", idErro);
        }

        /// <summary>
        /// The log number is discarded. Only the category list is passed to ObjetoInvalido.
        /// </summary>
        private async Task<bool> TesteListarCategoriasProdutosEmUsoAsync()
        {
            string idErro = nameof(TesteListarCategoriasProdutosEmUsoAsync);
            (List<Categoria> categorias, long numeroLog) = await ListarCategoriasProdutosEmUsoAsync();
            return ObjetoInvalido<List<Categoria>>(categorias, "Lista Categorias", idErro);
        }

        /// <summary>
        /// Requests customers from log number 0 and checks only the list. The recorded label text
        /// is the one written in the call.
        /// </summary>
        private async Task<bool> TesteListarClientesAPartirAsync()
        {
            string idErro = nameof(TesteListarClientesAPartirAsync);
            (List<Cliente> clientes, long numeroLog) = await ListarClientesAPartirAsync(0);
            return ObjetoInvalido<List<Cliente>>(clientes, "Lista Categorias", idErro);
        }

        /// <summary>
        /// Full customer download check. The returned log number is ignored.
        /// </summary>
        private async Task<bool> TesteListarClientesAsync()
        {
            string idErro = nameof(TesteListarClientesAsync);
            (List<Cliente> clientes, long numeroLog) = await ListarClientesAsync();
            return ObjetoInvalido<List<Cliente>>(clientes, "Lista todos clientes", idErro);
        }

        /// <summary>
        /// Checks the list of active customer codes with ObjetoInvalido.
        /// </summary>
        private async Task<bool> TesteListarClientesCodigosAtivosAsync()
        {
            string idErro = nameof(TesteListarClientesCodigosAtivosAsync);
            List<string> codigosClientes = await ListarClientesCodigosAtivosAsync();
            return ObjetoInvalido<List<string>>(codigosClientes, "Lista Codigos Clientes", idErro);
        }

        /// <summary>
        /// Stock download from log number 0, with only the list checked.
        /// </summary>
        private async Task<bool> TesteListarEstoquesAPartirAsync()
        {
            string idErro = nameof(TesteListarEstoquesAPartirAsync);
            (List<ProdutoEstoque> estoques, long numeroLog) = await ListarEstoquesAPartirAsync(0);
            return ObjetoInvalido<List<ProdutoEstoque>>(estoques, "Lista Estoque a Partir", idErro);
        }

        /// <summary>
        /// Checks the price groups in use, returned as strings.
        /// </summary>
        private async Task<bool> TesteListarGruposPrecosEmUso()
        {
            string idErro = nameof(TesteListarGruposPrecosEmUso);
            List<string> gruposPecos = await ListarGruposPrecosEmUsoAsync();
            return ObjetoInvalido<List<string>>(gruposPecos, "Lista Grupos Peços", idErro);
        }

        /// <summary>
        /// Brands in use. The log number from the tuple is discarded.
        /// </summary>
        private async Task<bool> TesteListarMarcasEmUso()
        {
            string idErro = nameof(TesteListarMarcasEmUso);
            (List<Marca> marcas, long numeroLog) = await ListarMarcasEmUsoAsync();
            return ObjetoInvalido<List<Marca>>(marcas, "Lista Marcas", idErro);
        }

        /// <summary>
        /// Product download from log number 0, judged by the list alone.
        /// </summary>
        private async Task<bool> TesteListarProdutosAPartirAsync()
        {
            string idErro = nameof(TesteListarProdutosAPartirAsync);
            (List<Produto> produtos, long numeroLog) = await ListarProdutosAPartirAsync(0);
            return ObjetoInvalido<List<Produto>>(produtos, "Lista Produtos a Partir 0", idErro);
        }

        /// <summary>
        /// Full product download check, ignoring the log number.
        /// </summary>
        private async Task<bool> TesteListarProdutosAsync()
        {
            string idErro = nameof(TesteListarProdutosAsync);
            (List<Produto> produtos, long numeroLog) = await ListarProdutosAsync();
            return ObjetoInvalido<List<Produto>>(produtos, "Lista todos produtos", idErro);
        }

        /// <summary>
        /// Checks the list of active product codes.
        /// </summary>
        private async Task<bool> TesteListarProdutosCodigosAtivosAsync()
        {
            string idErro = nameof(TesteListarProdutosCodigosAtivosAsync);
            List<string> codigosProdutos = await ListarProdutosCodigosAtivosAsync();
            return ObjetoInvalido<List<string>>(codigosProdutos, "Lista Codigos Produtos", idErro);
        }

        /// <summary>
        /// Full credit rule list. The message label says "a Partir" although no starting number is
        /// passed.
        /// </summary>
        private async Task<bool> TesteListarRegrasCredito()
        {
            string idErro = nameof(TesteListarRegrasCredito);
            (List<RegraCredito> regras, long numeroLog) = await ListarRegrasCreditoAsync();
            return ObjetoInvalido<List<RegraCredito>>(regras, $"Lista Regras Creditos a Partir ", idErro);
        }

        /// <summary>
        /// Checks the route list of code and name pairs.
        /// </summary>
        private async Task<bool> TesteListarRotasAsync()
        {
            string idErro = nameof(TesteListarRotasAsync);
            List<CodigoNome> rotas = await ListarRotasAsync();
            return ObjetoInvalido<List<CodigoNome>>(rotas, $"Lista Rotas", idErro);
        }

        /// <summary>
        /// Full price table download, with only the list passed to ObjetoInvalido.
        /// </summary>
        private async Task<bool> TesteListarTabelasPrecosAsync()
        {
            string idErro = nameof(TesteListarTabelasPrecosAsync);
            (List<TabelaPrecoProduto> tabelasPrecos, long numeroLog) = await ListarTabelasPrecosAsync();
            return ObjetoInvalido<List<TabelaPrecoProduto>>(tabelasPrecos, $"Lista Tabelas Preços", idErro);
        }

        /// <summary>
        /// Price tables from log number 0, checked the same way as the full download above.
        /// </summary>
        private async Task<bool> TesteListarTabelasPrecosAPartirAsync()
        {
            string idErro = nameof(TesteListarTabelasPrecosAPartirAsync);
            (List<TabelaPrecoProduto> tabelasPrecos, long numeroLog) = await ListarTabelasPrecosAPartirAsync(0);
            return ObjetoInvalido<List<TabelaPrecoProduto>>(tabelasPrecos, $"Lista Tabelas Preços", idErro);
        }
    }
}
