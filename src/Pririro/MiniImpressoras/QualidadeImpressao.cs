namespace Pririro.MiniImpressoras
{
	/// <summary>
	/// Descreve as possíveis opções de qualidade de impressão
	/// </summary>
	public enum QualidadeImpressao : byte
	{
        /// <summary>
        /// Backed by a byte; values run 0 to 4 in increasing quality.
        /// </summary>
        MuitoBaixa = 0,
		/// <summary>
		/// Define qualidade de impressão baixa
		/// </summary>
		Baixa = 1,

		/// <summary>
		/// Define qualidade de impressão normal
		/// </summary>
		Normal = 2,

		/// <summary>
		/// Define qualidade de impressão alta
		/// </summary>
		Alta = 3,
        MuitoAlta = 4
	}
}
