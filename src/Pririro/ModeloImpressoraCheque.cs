namespace Pririro
{
	/// <summary>
	/// Modelos de impressoras de cheque.
	/// </summary>
	public enum ModeloImpressoraCheque
	{
		DP20
	}
}
