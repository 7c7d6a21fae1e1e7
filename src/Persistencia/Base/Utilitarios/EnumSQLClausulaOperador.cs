namespace DalriFen.Persistencia.Base.Utilitarios
{
    /// <summary>
    /// Conjunto de operadores a serem informados em cada constraint
    /// </summary>
    public enum EnumSQLClausulaOperador
    {
        /// <summary>
        /// Caso de uso informar o campo e os valores
        /// </summary>
        In,

        /// <summary>
        /// Caso de uso informar o campo e os valores
        /// </summary>
        NotIn,

        /// <summary>
        /// Caso de uso informar o campo e os valores menor e maior (em mão dupla)
        /// </summary>
        Between,

        /// <summary>
        /// Caso de uso informar o campo e o valor do conteúdo parcial do campo
        /// </summary>
        Like,

        /// <summary>
        /// Caso de uso informar o campo e o valor de igualdade
        /// </summary>
        Equals,

        /// <summary>
        /// Caso de uso informar o campo e o valor de não igualdade
        /// </summary>
        NotEquals,

        /// <summary>
        /// Caso de uso informar o campo e o valor de maior que
        /// </summary>
        GreaterThan,

        /// <summary>
        /// Caso de uso informar o campo e o valor de menor que
        /// </summary>
        LessThan,

        /// <summary>
        /// Caso de uso informar o campo e o valor de maior ou igual
        /// </summary>
        GreaterThanOrEqual,

        /// <summary>
        /// Caso de uso informar o campo e o valor de menor ou igual
        /// </summary>
        LessThanOrEqual
    }
}
