using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	/// <summary>
	/// Интерфейс позваляющий задать указанный язык печати документа
	/// </summary>
	public interface IHasDocumentLanguage
	{
		/// <summary>
		/// Язык документа
		/// </summary>
		String DocumentLanguage { get; set; }
	}
}
