namespace Pririro
{
	/// <summary>
	/// Modelos de impressoras fiscais.
	/// </summary>
	public enum ModeloImpressora
	{
		MP40FI,
		MP50FI,
		MP6000FI,
		MP2000FI,
		MP2100FI
	}
}
