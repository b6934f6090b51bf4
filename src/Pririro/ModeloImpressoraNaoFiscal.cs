namespace Pririro
{
	/// <summary>
	/// Modelos de impressoras não fiscais.
	/// </summary>
	public enum ModeloImpressoraNaoFiscal
	{
		I9,
		I9C,
		I10,
		CHB,
		MPT2,
		MPS4200TH,
		MP20MI,
		MP2000CI,
		MP20TH,
		MP2000TH,
		MP2100TH
	}
}
