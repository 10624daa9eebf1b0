using System;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
	/// <summary>
	/// Структура XML пакета события
	/// </summary>
	public class EventXML : SignedXmlDocument
	{
		/// <summary>
		/// Конструктор обьекта EventXML
		/// <param name="signedXmlRequest">Тело EventXML в формате XML</param>
		/// </summary>
		public EventXML(string signedXmlRequest) : base(signedXmlRequest)
		{
		}

		/// <summary>
		/// Возвращает название метода действия
		/// </summary>
		public string ActionName()
		{
			return GetValue("actionName");
		}

		/// <summary>
		/// Возвращает идентификацию пользователя
		/// </summary>
		public string UsersIdentity()
		{
			return GetValue("usersIdentity");
		}

		/// <summary>
		/// Возвращает набор параметров запроса
		/// </summary>
		public string Params()
		{
			return GetValue("params");
		}

		public override DateTime? SigninigDateTime()
		{
			return DateTime.Now;
		}
	}
	
}
