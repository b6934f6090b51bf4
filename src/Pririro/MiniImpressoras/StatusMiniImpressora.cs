using System;

namespace Pririro.MiniImpressoras
{
	/// <summary>
	/// Classe que contém as informações sobre o sensores da minii impressora.
	/// </summary>
	public sealed class StatusMiniImpressora
	{
		/// <summary>
		/// Verifica se a impressora está com problemas de off-line.
		/// </summary>
		public Boolean OffLine
		{
			// A flag counts as set when its bit is nonzero in the accumulated status, whatever
			// other bits are present.
			get {return !((status & InfoStatus.OffLine) == 0);}
		}

		/// <summary>
		/// Verifica se a impressora está sem papel.
		/// </summary>
		public Boolean SemPapel
		{
			get {return !((status & InfoStatus.SemPapel) == 0);} 
		}

		/// <summary>
		/// Verifica se o mecanismo está aberto.
		/// </summary>
		public Boolean HeadUp
		{
			get {return !((status & InfoStatus.HeadUp) == 0);}
		}
		/// <summary>
		/// Adiciona uma nova condição
		/// </summary>
		internal void AdicionaStatus(InfoStatus status)
		{
			// Conditions only accumulate by OR; nothing here clears a bit, so a flag once added
			// stays set for this instance.
			this.status|= status;
		}

		/// <summary>
		/// Values are distinct bits so several conditions can be combined in one value.
		/// </summary>
		[Flags]
		public enum InfoStatus
		{
			OK		= 0x01,
			OffLine = 0x02,
			SemPapel= 0x04,
			HeadUp	= 0x08
		}
		/// <summary>
		/// Conversor implicito para InfoStatus
		/// </summary>
		public static implicit operator InfoStatus(StatusMiniImpressora statusImpressora)
		{
			return statusImpressora.status;
		}

		/// <summary>
		/// Starts as OK, so after any condition is added the OK bit is still set alongside it.
		/// </summary>
		private InfoStatus status = InfoStatus.OK;
		internal StatusMiniImpressora()
		{
		}
	}

}
