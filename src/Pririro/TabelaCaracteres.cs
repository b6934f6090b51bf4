namespace Pririro
{
	/// <summary>
	/// Tabelas de caracteres das impressoras.
	/// </summary>
	public enum TabelaCaracteres
	{
		ABICOMP,
		CODEPAGE_437,
		CODEPAGE_850,
		CODEPAGE_858,
		CODEPAGE_860
	}
}
