/*
 * Credit rule stored in the RegrasCredito table. It holds an order number, a validity, several
 * criteria each paired with a ...Lista field, and three value fields. Its payment conditions are
 * kept in Condicoes, and the RegrasCreditoCondicoesPagamento table links rule codes to condition
 * codes.
 */
using SQLite;
using System.Collections.Generic;

namespace DalriFen.Modelos;

[Table("RegrasCredito")]
public class RegraCredito
{
    
    /// <summary>
    /// Codigo and Nome start as null despite their non-nullable types and must be assigned.
    /// </summary>
    public string   Codigo                  { get; set; } = null!;
    public string   Nome                    { get; set; } = null!;
    public int      Ordem                   { get; set; }
    public DateTime Validade                { get; set; }
    public string?  Agente                  { get; set; }
    public string?  AgenteLista             { get; set; }
    public string?  CategoriaCredito        { get; set; }
    public string?  CategoriaCreditoLista   { get; set; }
    public string?  Usuario                 { get; set; }
    public string?  UsuarioLista            { get; set; }
    public string?  EstadoDestino           { get; set; }
    public string?  EstadoDestinoLista      { get; set; }
    public string?  Territorio              { get; set; }
    public string?  TerritorioLista         { get; set; }
    public decimal  Valor                   { get; set; }
    public decimal  ValorInferior           { get; set; }
    public decimal  ValorSuperior           { get; set; }
    public string?  PerfilAgente            { get; set; }
    public string?  PerfilAgenteLista       { get; set; }
    public List<CondicaoPagamento>? Condicoes { get; set; }
}
