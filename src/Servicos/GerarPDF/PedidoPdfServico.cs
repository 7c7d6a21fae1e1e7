/*
 * Builds an order's PDF with Syncfusion and hands it to ArquivoServico to be saved and shown. The
 * constructor creates the document, its first page, colours, page border, fonts and text formats,
 * and takes the company and seller from App. GeraPDF then draws the title, header, conditions,
 * notes, item grid and totals. Each drawing step reads and advances the shared vertical cursor y,
 * so the sections must run in the order GeraPDF calls them. Optional positions and sizes passed as
 * -111 mean "use the default" (left margin, current y, or measured size).
 */
using System.Reflection;
using Microsoft.Maui.Storage;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Grid;
using DalriFen.Modelos;
using DalriFen.Modelos.Configuracoes;
using DalriFen.Modelos.@base.Enums;
using DalriFen.Servicos.@base;
using DalriFen.Servicos.Arquivos;
using Utilitarios;

namespace DalriFen.Servicos.GerarPDF
{
    /// <summary>
    /// Inherits the error list (TemErros, AdicionaErro, ExibeErros) from ServicoBase; after
    /// Finaliza the drawing objects are null, so one instance draws one document.
    /// </summary>
    public class PedidoPdfServico : ServicoBase
    {
        #region Atributos
        /// <summary>
        /// Assembly that holds the embedded font resource, found through the type of MainPage.
        /// </summary>
        internal Assembly Assembly { get; set; }
        /// <summary>
        /// Document being built; created in ConfiguraDocumento and dropped in Finaliza after
        /// saving.
        /// </summary>
        internal PdfDocument Documento { get; set; }
        /// <summary>
        /// Page currently drawn on: the first page at start, then whatever page the item grid ends
        /// on if it spills over.
        /// </summary>
        internal PdfPage Pagina { get; set; }
        /// <summary>
        /// Client height of the first page; used only for the border rectangle.
        /// </summary>
        internal float paginaAltura;
        /// <summary>
        /// Client width of the first page; all horizontal layout (column widths, right-aligned
        /// text, separators) is derived from it.
        /// </summary>
        internal float paginaLargura;
        internal PdfColor CorCliente { get; set; }
        internal PdfBrush BrushCorCliente { get; set; }
        internal PdfColor CorClienteEscuro { get; set; }
        internal PdfBrush BrushCorClienteEscuro { get; set; }
        internal PdfColor CorBranco { get; set; }
        internal PdfBrush BrushCorBranco { get; set; }
        internal PdfColor CorPreto { get; set; }
        internal PdfBrush BrushCorPreto { get; set; }
        /// <summary>
        /// White or black, chosen in ConfiguraGraficos to contrast with the client colour behind
        /// grid headers.
        /// </summary>
        internal PdfBrush BrushTextoSobreCorCliente { get; set; }
        internal PdfGraphics Graficos { get; set; }
        internal PdfPen LinhaCorCliente { get; set; }
        /// <summary>
        /// Vertical drawing cursor shared by every section; starts at 0 and each helper moves it
        /// down past what it drew.
        /// </summary>
        internal float y;
        /// <summary>
        /// One embedded font stream shared by all six PdfTrueTypeFont instances below.
        /// </summary>
        internal Stream FontePadraoDocumento { get; set; }
        internal string subDiretorioPedido = "Pedido";
        internal string caminhoFontePadraoDocumento = "DalriFen.Resources.Fonts.arial.ttf";
        internal PdfTrueTypeFont FonteTitulo { get; set; }
        internal PdfTrueTypeFont FonteNormal { get; set; }
        internal PdfTrueTypeFont FonteNormalNegrito { get; set; }
        internal PdfTrueTypeFont FonteCabecalho { get; set; }
        internal PdfTrueTypeFont FonteReduzida { get; set; }
        internal PdfTrueTypeFont FonteReduzidaNegrito { get; set; }
        internal PdfStringFormat FormatacaoAEsquerda { get; set; }
        internal PdfStringFormat FormatacaoADireita { get; set; }
        internal PdfStringFormat FormatacaoCentralizado { get; set; }
        internal PdfStringFormat FormatacaoCabecalho { get; set; }
        /// <summary>
        /// Extra gap added to each text line height, used as LineSpacing in the formats, and left
        /// below each grid.
        /// </summary>
        internal float espacamentoLinhaTexto = 5;
        /// <summary>
        /// Horizontal inset from the page edges; most content runs from margem to paginaLargura -
        /// margem.
        /// </summary>
        internal float margem = 10;
        internal Pedido Pedido { get; set; }
        internal Empresa Empresa { get; set; }
        internal Vendedor Vendedor { get; set; }
        #endregion

        #region Construtor
        /// <summary>
        /// All document setup happens here, so the page, fonts and brushes exist before GeraPDF
        /// draws.
        /// </summary>
        public PedidoPdfServico()
        {
            Inicia();
        }
        #endregion


        #region Publicos

        /// <summary>
        /// Draws every section in top-to-bottom order, saves to memory and passes the stream to the
        /// file service under the name pedido-{Id}.pdf in the "Pedido" subfolder.
        /// </summary>
        public async Task GeraPDF(Pedido pedido)
        {
            string idErro = "GeraPDF";
            try
            {

                // Must be set first: every Desenha* method reads the order from this property.
                Pedido = pedido;
                DesenhaTituloPagina();
                DesenhaCabecalho();
                DesenhaPagamentoFrete();
                DesenhaObservacao();
                DesenhaItens();
                DesenhaTotalizadores();

                using MemoryStream ms = new();
                // Save writes to the stream and leaves its position at the end, so it is rewound
                // before being passed on.
                Documento.Save(ms);
                ms.Position = 0;
                ArquivoServico arquivoManager = new();
                await arquivoManager.SalvarEVisualizarAsync($"pedido-{pedido.Id}.pdf", subDiretorioPedido, "application/pdf", ms);
                // Errors recorded by the base class up to this point are shown once the file has
                // been handed over.
                if (TemErros)
                {
                    ExibeErros(false, false);
                }
                // Runs only on success; an exception skips it and is recorded under the id
                // "GeraPDF".
                Finaliza();
            }
            catch (Exception ex)
            {
                AdicionaErro(ex, idErro);
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Fills a full-width band of height 15 at the page top, with the order number centred, and
        /// then writes the issue date inside that band at the right. On a fresh instance y goes 0 →
        /// 15 + 10 = 25.
        /// </summary>
        private float DesenhaTituloPagina()
        {
            string titulo = $"PEDIDO Nº {Pedido.Id}";
            float tamanhoTextoTitulo = InsereQuadroComTexto(titulo, CorCliente, null, FonteNormalNegrito, FormatacaoCentralizado, paginaLargura, 15, 10, 0, 0);
            // posY 7 puts the date inside the band; InsereTexto still advances y, so the next line
            // resets it.
            InsereTexto($"EMISSÃO: {Pedido.Data}", null, null, FormatacaoADireita, paginaLargura, 7);
            // Drops the advance made by the date line so the header starts just below the band
            // plus its 10-point gap.
            y = tamanhoTextoTitulo;
            return tamanhoTextoTitulo;
        }

        /// <summary>
        /// Left side lists the recipient (name, main address, phone) from y downward; right side
        /// lists company, contact and seller from the same starting y. A vertical line sits between
        /// the two columns. The final y comes from the three right-hand lines, and a separator is
        /// drawn there.
        /// </summary>
        private float DesenhaCabecalho()
        {
            //inicio do desenho dos dados da empresa
            float tamanhoCanvas = 70;                                                   //tamanho definido do canvas onde esta os dados de emitente/destinatario
            float largura;
            float posX;

            // Width of the right-hand block: 40% of the page less one margin, e.g. page 500 → 190.
            largura = paginaLargura * 0.4f - margem;
            posX = paginaLargura;


            // Start of both columns, kept so the right column can begin at the same height.
            float yAux = y;
            InsereTexto(Pedido.Destinatario.Nome + " (" + Pedido.Destinatario.NomeReduzido + ")");
            // With no PRINCIPAL address the interpolation yields an empty string and InsereTexto
            // draws nothing and leaves y unchanged.
            InsereTexto($"{Pedido.Destinatario.Enderecos.Where(x => x.Tipo == EnumTipoEnderecoContato.PRINCIPAL.ToString()).FirstOrDefault()}");
            InsereTexto($"Tel.: " + Util.FormataNumeroTelefone(Pedido.Destinatario.Contatos.FirstOrDefault()?.TelefoneFixo));

            //insere uma linha para separar emitente de destinatario, tem que ter um canvas de pelo menos 70 de altura para não por a caixa
            float posAux = paginaLargura - largura + margem / 2;

            // x = page width - right block width + margem/2, e.g. 500 - 190 + 5 = 315; runs from
            // the header top down to the fixed absolute y of 70 - margem = 60.
            Graficos.DrawLine(new PdfPen(BrushCorCliente, 0.5f), new Syncfusion.Drawing.PointF(posAux, yAux), new Syncfusion.Drawing.PointF(posAux, (tamanhoCanvas - margem)));
            y = yAux;
            // With the right-alignment format this x is the anchor the right column aligns to, one
            // margin in from the page edge.
            posX = paginaLargura - margem;

            InsereTexto($"{Empresa.Nome}", null, null, FormatacaoADireita, posX);
            InsereTexto($"{Util.FormataNumeroTelefone(Empresa.Contatos.FirstOrDefault()?.TelefoneCelular)} - {Empresa.Contatos.FirstOrDefault()?.Email}", null, null, FormatacaoADireita, posX);
            InsereTexto($"VEND.: {Vendedor.Codigo}: {Vendedor.NomeReduzido} - {Util.FormataNumeroTelefone(Vendedor.Telefone)}", null, null, FormatacaoADireita, posX);

            DesenhaLinhaSeparadoraHorizontalTotal();
            return y;
        }

        /// <summary>
        /// Splits the width into payment (25%), delivery (50%) and other info (25%) columns. Each
        /// column has a small label at y and its value in a box 2 points lower, high enough for two
        /// wrapped lines plus a margin. The cursor then moves down by that box height.
        /// </summary>
        private float DesenhaPagamentoFrete()
        {
            // Five margins are reserved: two before the first column, one between each pair, and
            // one at the right. Starting at 20, the columns end at 40 + larguraTotal =
            // paginaLargura - margem.
            float larguraTotal = paginaLargura - margem * 5;
            float larguraPagamento = larguraTotal * 0.25f;
            float larguraEntrega = larguraTotal * 0.5f;
            float larguraOutrasInformacoes = larguraTotal * 0.25f;

            InsereSecaoTitulo("CONDIÇÕES");
            float yAux = y;

            float posX = margem * 2;

            // Value box height allows two lines of FonteNormal text plus one margin.
            float altura = FonteNormal.Height * 2 + margem;


            // Each column starts from the same top, yAux, so the three sit side by side.
            y = yAux;
            Graficos.DrawString("PAGAMENTO", FonteReduzida, BrushCorPreto, new Syncfusion.Drawing.PointF(posX, y), FormatacaoAEsquerda);
            Syncfusion.Drawing.RectangleF areaPagamento = new Syncfusion.Drawing.RectangleF(new Syncfusion.Drawing.PointF(posX, y + 2), new Syncfusion.Drawing.SizeF(larguraPagamento, altura));
            Graficos.DrawString($"{Pedido.Pagamento.Codigo} - {Pedido.Pagamento.Nome}", FonteNormal, BrushCorPreto, areaPagamento, new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top));

            y = yAux;
            posX = margem * 2 + larguraPagamento + margem;
            Graficos.DrawString("ENTREGA", FonteReduzida, BrushCorPreto, new Syncfusion.Drawing.PointF(posX, y), FormatacaoAEsquerda);
            Syncfusion.Drawing.RectangleF areaEntrega = new Syncfusion.Drawing.RectangleF(new Syncfusion.Drawing.PointF(posX, y + 2), new Syncfusion.Drawing.SizeF(larguraEntrega, altura));
            Graficos.DrawString($"{Pedido.CIFFOBCodigo} : {Pedido.EnderecoEntrega}", FonteNormal, BrushCorPreto, areaEntrega, new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top));

            y = yAux;
            posX = margem * 2 + larguraPagamento + margem + larguraEntrega + margem;
            Graficos.DrawString("OUTRAS INF.", FonteReduzida, BrushCorPreto, new Syncfusion.Drawing.PointF(posX, y), FormatacaoAEsquerda);
            Syncfusion.Drawing.RectangleF areaOutrasInformacoes = new Syncfusion.Drawing.RectangleF(new Syncfusion.Drawing.PointF(posX, y + 2), new Syncfusion.Drawing.SizeF(larguraOutrasInformacoes, altura));
            // An unset date (DateTime.MinValue) is printed as "-".
            Graficos.DrawString($"Entrega: {(Pedido.DataPrevEntrega == DateTime.MinValue ? "-" : Pedido.DataPrevEntrega)}", FonteNormal, BrushCorPreto, areaOutrasInformacoes, new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top));

            // Advances past the value boxes only; the label height is not added separately.
            y = yAux + altura;

            DesenhaLinhaSeparadoraHorizontalTotal();
            return y;
        }

        private float DesenhaObservacao()
        {
            float posX;

            posX = margem * 2;

            InsereSecaoTitulo("OBSERVAÇÕES");
            // A null observation becomes "" and InsereTexto skips it, so no blank line is
            // reserved; the position overload is picked because posX is a float.
            InsereTexto(Pedido.PedidoObservacoes ?? "", posX);
            // The "[ENTREGA]: " prefix makes this line non-empty, so it is drawn even when the
            // delivery note is null.
            InsereTexto("[ENTREGA]: " + Pedido.EntregaObservacoes, posX);

            DesenhaLinhaSeparadoraHorizontalTotal();
            return y;
        }

        private float DesenhaItens()
        {
            PdfGrid pdfGridItens;

            InsereSecaoTitulo("ITENS");
            pdfGridItens = ConfiguraGridItensPedido();
            InsereItensPedidoGrid(pdfGridItens);

            DesenhaLinhaSeparadoraHorizontalTotal();
            return y;
        }

        /// <summary>
        /// Eight columns whose width fractions add up to 1.0 of the width between the margins. The
        /// grid is drawn at x = margem, so it ends at the right margin. A single header row uses
        /// the client colour with contrasting text.
        /// </summary>
        private PdfGrid ConfiguraGridItensPedido()
        {
            PdfGridRow[] headers;
            float maxWidth = paginaLargura - margem * 2;
            PdfGrid pdfGridItens = new PdfGrid();
            pdfGridItens.Columns.Add(8);
            pdfGridItens.Columns[0].Width = maxWidth * 0.1f;
            pdfGridItens.Columns[1].Width = maxWidth * 0.3f;
            pdfGridItens.Columns[2].Width = maxWidth * 0.1f;
            pdfGridItens.Columns[3].Width = maxWidth * 0.05f;
            pdfGridItens.Columns[4].Width = maxWidth * 0.1f;
            pdfGridItens.Columns[5].Width = maxWidth * 0.1f;
            pdfGridItens.Columns[6].Width = maxWidth * 0.1f;
            pdfGridItens.Columns[7].Width = maxWidth * 0.15f;

            headers = pdfGridItens.Headers.Add(1);
            headers[0].Style.BackgroundBrush = BrushCorCliente;
            headers[0].Style.TextBrush = BrushTextoSobreCorCliente;
            headers[0].Style.Font = FonteNormal;
            headers[0].Cells[0].Value = "Código";
            headers[0].Cells[0].StringFormat = FormatacaoAEsquerda;
            headers[0].Cells[1].Value = "Nome";
            headers[0].Cells[1].StringFormat = FormatacaoAEsquerda;
            headers[0].Cells[2].Value = "Quant.";
            headers[0].Cells[2].StringFormat = FormatacaoADireita;
            headers[0].Cells[3].Value = "UN.";
            headers[0].Cells[3].StringFormat = FormatacaoAEsquerda;
            headers[0].Cells[4].Value = "Preco Tab";
            headers[0].Cells[4].StringFormat = FormatacaoADireita;
            headers[0].Cells[5].Value = "Preco Ven";
            headers[0].Cells[5].StringFormat = FormatacaoADireita;
            headers[0].Cells[6].Value = "Desc";
            headers[0].Cells[6].StringFormat = FormatacaoADireita;
            headers[0].Cells[7].Value = "Total";
            headers[0].Cells[7].StringFormat = FormatacaoADireita;

            return pdfGridItens;
        }

        /// <summary>
        /// With no items the grid, including its header, is not drawn and y stays put. Otherwise
        /// rows are added, the grid is drawn at the current y, and drawing continues on the page
        /// where it ended.
        /// </summary>
        private void InsereItensPedidoGrid(PdfGrid grid)
        {
            if (Pedido?.Itens == null || Pedido.Itens.Count == 0)
            {
                return;
            }
            for (int i = 0; i < Pedido.Itens.Count; i++)
            {
                var item = Pedido.Itens[i];
                InsereValoresItemPedidoGrid(grid, item.Codigo, item.Nome, item.QPedida, item.Unidade, item.VrUnitTabela, item.VrUnit, item.Desconto, item.Valor);
            }

            grid.ApplyBuiltinStyle(PdfGridBuiltinStyle.ListTable4Accent3);
            PdfGridLayoutResult pdfGridLayout = grid.Draw(Pagina, new Syncfusion.Drawing.PointF(margem, y));
            // Grid.Draw may add pages when rows overflow; later sections must draw on the last
            // page, so Pagina and Graficos follow the layout result.
            Pagina = pdfGridLayout.Page;
            Graficos = Pagina.Graphics;
            // Cursor moves below the grid's bottom edge on that page plus the line gap.
            y = pdfGridLayout.Bounds.Bottom + espacamentoLinhaTexto;
        }

        private void DesenhaTotalizadores()
        {
            PdfGrid pdfGridTotais = ConfiguraGridTotalizadores();
            InsereTotaisGridTotalizadores(pdfGridTotais);
        }

        /// <summary>
        /// Two-column grid 30% of the page wide, split 40% label / 60% value;
        /// InsereTotaisGridTotalizadores draws it right-aligned.
        /// </summary>
        private PdfGrid ConfiguraGridTotalizadores()
        {
            float maxWidth = paginaLargura * 0.3f;
            PdfGrid pdfGridItens = new PdfGrid();
            pdfGridItens.Columns.Add(2);
            pdfGridItens.Columns[0].Width = maxWidth * 0.4f;
            pdfGridItens.Columns[1].Width = maxWidth * 0.6f;

            return pdfGridItens;
        }

        /// <summary>
        /// Five label/value rows, all right-aligned, with numbers in "N" format (group separators
        /// and decimals per the current culture).
        /// </summary>
        private void InsereTotaisGridTotalizadores(PdfGrid grid)
        {
            PdfGridRow row = grid.Rows.Add();
            InsereValorGrid("Peso Bruto", row, 0, FormatacaoADireita);
            InsereValorGrid(Pedido.PesoBruto.ToString("N"), row, 1, FormatacaoADireita);

            row = grid.Rows.Add();
            InsereValorGrid("Mercadorias", row, 0, FormatacaoADireita);
            InsereValorGrid(Pedido.ValorMercadoria.ToString("N"), row, 1, FormatacaoADireita);

            row = grid.Rows.Add();
            InsereValorGrid("Desc. Merc.", row, 0, FormatacaoADireita);
            InsereValorGrid(Pedido.DescontosProdutos.ToString("N"), row, 1, FormatacaoADireita);

            row = grid.Rows.Add();
            InsereValorGrid("Desc. VrTotal.", row, 0, FormatacaoADireita);
            InsereValorGrid(Pedido.DescontoValorTotal.ToString("N"), row, 1, FormatacaoADireita);

            row = grid.Rows.Add();
            InsereValorGrid("Valor Total", row, 0, FormatacaoADireita);
            InsereValorGrid(Pedido.Valor.ToString("N"), row, 1, FormatacaoADireita);

            grid.ApplyBuiltinStyle(PdfGridBuiltinStyle.ListTable4Accent3);
            float maxWidth = paginaLargura * 0.3f;
            // x = paginaLargura - 0.3 × paginaLargura - margem, so the grid's right edge meets the
            // right margin. It is drawn on Pagina, which may be the item grid's last page.
            PdfGridLayoutResult pdfGridLayout = grid.Draw(Pagina, new Syncfusion.Drawing.PointF(paginaLargura - maxWidth - margem, y));
            y = pdfGridLayout.Bounds.Bottom + espacamentoLinhaTexto;
        }


        private void Inicia()
        {
            ConfiguraDocumento();
            // Company and seller are read once here from App; later changes to App are not picked
            // up by this instance.
            Empresa = App.Empresa;
            Vendedor = App.Vendedor;
        }

        /// <summary>
        /// Clears the document, page, graphics, brushes, fonts and formats after the file is saved.
        /// </summary>
        private void Finaliza()
        {
            Assembly = null;
            Documento = null;
            Pagina = null;
            BrushCorCliente = null;
            BrushCorClienteEscuro = null;
            BrushCorBranco = null;
            BrushCorPreto = null;
            BrushTextoSobreCorCliente = null;
            Graficos = null;
            LinhaCorCliente = null;
            FontePadraoDocumento = null;
            FonteTitulo = null;
            FonteNormal = null;
            FonteNormalNegrito = null;
            FonteCabecalho = null;
            FonteReduzida = null;
            FonteReduzidaNegrito = null;
            FormatacaoAEsquerda = null;
            FormatacaoADireita = null;
            FormatacaoCentralizado = null;
            FormatacaoCabecalho = null;
        }


        #endregion

        #region Métodos Auxiliares


        /// <summary>
        /// Order matters: page size and Graficos must exist before colours and border, and the
        /// border needs LinhaCorCliente from ConfiguraGraficos.
        /// </summary>
        private void ConfiguraDocumento()
        {
            Assembly = IntrospectionExtensions.GetTypeInfo(typeof(MainPage)).Assembly;
            Documento = new PdfDocument();
            Pagina = Documento.Pages.Add();
            paginaLargura = Pagina.GetClientSize().Width;
            paginaAltura = Pagina.GetClientSize().Height;
            Graficos = Pagina.Graphics;
            ConfiguraGraficos();
            DesenhaBordaDocumento();
            ConfiguraFontes();
        }

        private void ConfiguraGraficos()
        {
            CorCliente = new PdfColor(Syncfusion.Drawing.Color.FromArgb(0xFF, 0x5B, 0x7E, 0xD7));
            BrushCorCliente = new PdfSolidBrush(CorCliente);

            CorClienteEscuro = new PdfColor(Syncfusion.Drawing.Color.FromArgb(0xFF, 0x41, 0x68, 0xD1));
            BrushCorClienteEscuro = new PdfSolidBrush(CorClienteEscuro);

            CorBranco = new PdfColor(Syncfusion.Drawing.Color.White);
            BrushCorBranco = new PdfSolidBrush(CorBranco);

            CorPreto = new PdfColor(Syncfusion.Drawing.Color.Black);
            BrushCorPreto = new PdfSolidBrush(CorPreto);

            // Chooses white text when CorTomEscuro reports a dark tone, black otherwise; the
            // result is used on the item grid header.
            if (CorTomEscuro(0xFF, 0x5B, 0x7E, 0xD7))
            {
                BrushTextoSobreCorCliente = BrushCorBranco;
            }
            else
            {
                BrushTextoSobreCorCliente = BrushCorPreto;
            }

            LinhaCorCliente = new PdfPen(CorCliente);
        }
        private void ConfiguraFontes()
        {
            // Resource name must match the embedded resource's manifest name;
            // GetManifestResourceStream returns null when it does not.
            FontePadraoDocumento = Assembly.GetManifestResourceStream(caminhoFontePadraoDocumento);
            FonteTitulo = new PdfTrueTypeFont(FontePadraoDocumento, 30, PdfFontStyle.Regular);
            FonteNormal = new PdfTrueTypeFont(FontePadraoDocumento, 8, PdfFontStyle.Regular);
            FonteNormalNegrito = new PdfTrueTypeFont(FontePadraoDocumento, 8, PdfFontStyle.Bold);
            FonteCabecalho = new PdfTrueTypeFont(FontePadraoDocumento, 7, PdfFontStyle.Regular);
            FonteReduzida = new PdfTrueTypeFont(FontePadraoDocumento, 6, PdfFontStyle.Regular);
            FonteReduzidaNegrito = new PdfTrueTypeFont(FontePadraoDocumento, 6, PdfFontStyle.Bold);

            FormatacaoAEsquerda = new PdfStringFormat();
            FormatacaoAEsquerda.Alignment = PdfTextAlignment.Left;
            FormatacaoAEsquerda.LineAlignment = PdfVerticalAlignment.Middle;
            FormatacaoAEsquerda.LineSpacing = espacamentoLinhaTexto;
            FormatacaoAEsquerda.WordWrap = PdfWordWrapType.WordOnly;

            FormatacaoADireita = new PdfStringFormat();
            FormatacaoADireita.Alignment = PdfTextAlignment.Right;
            FormatacaoADireita.LineAlignment = PdfVerticalAlignment.Middle;
            FormatacaoADireita.LineSpacing = espacamentoLinhaTexto;
            FormatacaoADireita.WordWrap = PdfWordWrapType.WordOnly;

            FormatacaoCentralizado = new PdfStringFormat();
            FormatacaoCentralizado.Alignment = PdfTextAlignment.Center;
            FormatacaoCentralizado.LineAlignment = PdfVerticalAlignment.Middle;
            FormatacaoCentralizado.LineSpacing = espacamentoLinhaTexto;
            FormatacaoCentralizado.WordWrap = PdfWordWrapType.WordOnly;

            FormatacaoCabecalho = new PdfStringFormat();
            FormatacaoCabecalho.Alignment = PdfTextAlignment.Left;
            FormatacaoCabecalho.LineAlignment = PdfVerticalAlignment.Middle;
            FormatacaoCabecalho.LineSpacing = espacamentoLinhaTexto;
            // Only the header format adds character spacing.
            FormatacaoCabecalho.CharacterSpacing = 2;
            FormatacaoCabecalho.WordWrap = PdfWordWrapType.WordOnly;
        }
        private void DesenhaBordaDocumento()
        {
            // Outlines only the first page, since it runs during setup before any page is added.
            Graficos.DrawRectangle(LinhaCorCliente, new Syncfusion.Drawing.RectangleF(0, 0, paginaLargura, paginaAltura));
        }

        /// <summary>
        /// Draws one line at (posX, posY) and moves y down by font height + espacamentoLinhaTexto,
        /// even when posY was given explicitly. Null or empty text draws nothing and does not move
        /// y. Defaults are FonteNormal, black, left aligned, x = margem, y = current cursor.
        /// </summary>
        private void InsereTexto(string texto, PdfTrueTypeFont fonte = null, PdfBrush corTexto = null, PdfStringFormat formatacao = null, float posX = -111, float posY = -111)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }

            fonte ??= FonteNormal;
            corTexto ??= BrushCorPreto;
            formatacao ??= FormatacaoAEsquerda;
            posX = -111 == posX ? margem : posX;
            posY = -111 == posY ? y : posY;

            float alturaLinha = fonte.Height + espacamentoLinhaTexto;
            Graficos.DrawString(texto, fonte, corTexto, new Syncfusion.Drawing.PointF(posX, posY), formatacao);
            y += alturaLinha;
        }

        /// <summary>
        /// Shortcut for drawing at a given x with default font, colour and format.
        /// </summary>
        private void InsereTexto(string texto, float posX, float posY = -111)
        {
            InsereTexto(texto, null, null, null, posX, posY);
        }

        /// <summary>
        /// Leaves 5 points above and below the header text, so y moves by FonteCabecalho.Height +
        /// 10 in total; empty text is skipped.
        /// </summary>
        private void InsereSecaoTitulo(string texto)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }

            float tamanhoFonte = FonteCabecalho.Height;
            y += 5;
            Graficos.DrawString(texto ?? "", FonteCabecalho, BrushCorPreto, new Syncfusion.Drawing.PointF(margem, y), FormatacaoAEsquerda);
            y += tamanhoFonte + 5;
        }
        /// <summary>
        /// Fills a rectangle with corFundoQuadro and draws the text inside it with the given
        /// format. Width and height default to the measured text size, and the text colour defaults
        /// to white on dark backgrounds and black otherwise. Returns the new y.
        /// </summary>
        private float InsereQuadroComTexto(string texto, PdfColor corFundoQuadro, PdfBrush corTexto = null, PdfTrueTypeFont fonte = null, PdfStringFormat formatacao = null, float largura = -111, float altura = -111, float margemInferior = 0, float posX = -111, float posY = -111)
        {
            fonte ??= FonteNormal;
            corTexto ??= CorTomEscuro(corFundoQuadro) ? BrushCorBranco : BrushCorPreto;
            formatacao ??= FormatacaoAEsquerda;
            largura = -111 == largura ? fonte.MeasureString(texto).Width : largura;
            altura = -111 == altura ? fonte.MeasureString(texto).Height : altura;
            posX = -111 == posX ? margem : posX;
            posY = -111 == posY ? y : posY;

            Syncfusion.Drawing.RectangleF retanguloFundo = new Syncfusion.Drawing.RectangleF(posX, posY, largura, altura);
            PdfSolidBrush solidBrush = new PdfSolidBrush(corFundoQuadro);
            Graficos.DrawRectangle(solidBrush, retanguloFundo);
            Graficos.DrawString(texto, fonte, corTexto, retanguloFundo, formatacao);
            // y grows from its current value, not from posY, by the box height plus
            // margemInferior; with posY 0 and y 0 these coincide.
            y += retanguloFundo.Height + margemInferior;

            return y;
        }
        /// <summary>
        /// Separator runs from posX to the right margin at posY (defaults margem and current y) and
        /// does not move y; the next section header adds its own 5-point gap.
        /// </summary>
        private void DesenhaLinhaSeparadoraHorizontalTotal(float posX = -111, float posY = -111)
        {
            posX = -111 == posX ? margem : posX;
            posY = -111 == posY ? y : posY;
            Graficos.DrawLine(new PdfPen(BrushCorCliente, 0.5f), new Syncfusion.Drawing.PointF(posX, posY), new Syncfusion.Drawing.PointF((paginaLargura - margem), posY));
        }

        /// <summary>
        /// Returns true when the luminosity of the colour built in its body is below 0.4.
        /// </summary>
        private bool CorTomEscuro(int alpha, int r, int g, int b)
        {
            return Microsoft.Maui.Graphics.Color.FromRgba(0xFF, 0x5B, 0x7E, 0xD7).GetLuminosity() < 0.4f;
        }

        /// <summary>
        /// Converts the PDF colour's packed ARGB value to a MAUI colour and returns true when its
        /// luminosity is below 0.4.
        /// </summary>
        private bool CorTomEscuro(PdfColor cor)
        {
            return Microsoft.Maui.Graphics.Color.FromInt(cor.ToArgb()).GetLuminosity() < 0.4f;
        }

        /// <summary>
        /// Adds one row in the item grid's column order: text columns left-aligned, numeric columns
        /// right-aligned in "N" format.
        /// </summary>
        private void InsereValoresItemPedidoGrid(PdfGrid grid, string codigo, string nome, decimal quantidade, string unidade, decimal precoTab, decimal precoVenda, decimal desconto, decimal total)
        {
            PdfGridRow row = grid.Rows.Add();
            InsereValorGrid(codigo, row, 0);
            InsereValorGrid(nome, row, 1);
            InsereValorGrid(quantidade.ToString("N"), row, 2, FormatacaoADireita);
            InsereValorGrid(unidade, row, 3);
            InsereValorGrid(precoTab.ToString("N"), row, 4, FormatacaoADireita);
            InsereValorGrid(precoVenda.ToString("N"), row, 5, FormatacaoADireita);
            InsereValorGrid(desconto.ToString("N"), row, 6, FormatacaoADireita);
            InsereValorGrid(total.ToString("N"), row, 7, FormatacaoADireita);
        }

        /// <summary>
        /// Sets the value, format and font of one cell; defaults are left alignment and
        /// FonteNormal.
        /// </summary>
        private void InsereValorGrid(object valor, PdfGridRow linha, int iGrid, PdfStringFormat formatacao = null, PdfTrueTypeFont fonte = null)
        {
            formatacao ??= FormatacaoAEsquerda;
            fonte ??= FonteNormal;
            linha.Cells[iGrid].Value = valor;
            linha.Cells[iGrid].StringFormat = formatacao;
            linha.Cells[iGrid].Style.Font = fonte;
        }


        #endregion
    }
}
