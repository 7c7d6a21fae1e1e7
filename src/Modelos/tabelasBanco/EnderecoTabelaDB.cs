/*
 * Maps an address record onto the SQLite table "Enderecos" through sqlite-net attributes and
 * offers static helpers that give the table name and a column list for hand-built SQL. The
 * explicit conversion is the way in from the app model: it copies every field of an Endereco into
 * a new row object and returns null when given null.
 */
using DalriFen.Modelos.@base;

namespace DalriFen.Modelos.tabelasBanco;

using SQLite;
[Table("Enderecos")]
public class EnderecoTabelaDB : TabelaDBBase
{
    /// <summary>
    /// The text code is the row's key, so an address is identified by the code the caller supplies
    /// rather than by a generated number.
    /// </summary>
    [PrimaryKey, Unique]
    public string Codigo { get; set; }

    [NotNull]
    public string ClienteCodigo { get; set; }

    [NotNull]
    public string Titulo { get; set; }

    [NotNull]
    public string Tipo { get; set; }

    [NotNull]
    public string Logradouro { get; set; }

    /// <summary>
    /// NotNull on an int only adds the column constraint; a C# int is never null, so an unset
    /// number is stored as 0.
    /// </summary>
    [NotNull]
    public int Numero { get; set; }

    [NotNull]
    public string Complemento { get; set; }

    [NotNull]
    public string Bairro { get; set; }

    [NotNull]
    public string Cidade { get; set; }

    [NotNull]
    public string PontoReferencia { get; set; }

    [NotNull]
    public string Distrito { get; set; }

    [NotNull]
    public string CEP { get; set; }

    [NotNull]
    public string Estado { get; set; }

    [NotNull]
    public string Pais { get; set; }

    [NotNull]
    public string DadosAdicionais { get; set; }

    /// <summary>
    /// The four contact columns carry no NotNull, so unlike the address columns above they may be
    /// stored as NULL.
    /// </summary>
    public string ContatoNome { get; set; }

    public string ContatoTelefone { get; set; }

    public string ContatoCelular { get; set; }

    public string ContatoEmail { get; set; }

    public static string TabelaNome()
    {
        return "Enderecos";
    }

    /// <summary>
    /// The names are written out by hand and must match the property names; a property added to the
    /// class but not here is left out of Campos().
    /// </summary>
    public static List<string> ListaCampos()
    {
        return new List<string>
        {
            "Codigo",
            "ClienteCodigo",
            "Titulo",
            "Tipo",
            "Logradouro",
            "Numero",
            "Complemento",
            "Bairro",
            "Cidade",
            "PontoReferencia",
            "Distrito",
            "CEP",
            "Estado",
            "Pais",
            "DadosAdicionais",
            "ContatoNome", 
            "ContatoTelefone",
            "ContatoCelular",
            "ContatoEmail",

        };
    }

    /// <summary>
    /// Joins with a comma plus newline, giving "Codigo,\nClienteCodigo,..." with no trailing comma,
    /// since the empty line after the last entry adds no element.
    /// </summary>
    public static string Campos()
    {
        return string.Join("," + System.Environment.NewLine, ListaCampos());
    }

    /// <summary>
    /// A null source gives a null row instead of throwing; a null string copied into a NotNull
    /// property is not caught here and only meets the NOT NULL constraint when the row is written.
    /// </summary>
    public static explicit operator EnderecoTabelaDB(Endereco v)
    {
        if (v is null)
        {
            return null;
        }

        return new EnderecoTabelaDB
        {
            Codigo = v.Codigo,
            ClienteCodigo = v.ClienteCodigo,
            Titulo = v.Titulo,
            Tipo = v.Tipo,
            Logradouro = v.Logradouro,
            Numero = v.Numero,
            Complemento = v.Complemento,
            Bairro = v.Bairro,
            Cidade = v.Cidade,
            PontoReferencia = v.PontoReferencia,
            Distrito = v.Distrito,
            CEP = v.CEP,
            Estado = v.Estado,
            Pais = v.Pais,
            DadosAdicionais = v.DadosAdicionais,
            ContatoNome = v.ContatoNome,
            ContatoTelefone = v.ContatoTelefone,
            ContatoCelular = v.ContatoCelular,
            ContatoEmail = v.ContatoEmail,
        };
    }
}
