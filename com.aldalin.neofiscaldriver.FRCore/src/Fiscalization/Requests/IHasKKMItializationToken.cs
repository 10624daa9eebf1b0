using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests
{
	/// <summary>
	/// Интерфейс позваляющий задать токен инициализации
	/// </summary>
	public interface IHasKKMItializationToken
	{
		/// <summary>
		/// Токен инициализации
		/// </summary>
		String InitializationToken { get; set; }
	}
}
