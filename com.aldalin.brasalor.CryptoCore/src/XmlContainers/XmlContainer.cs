using System;
using System.IO;
using System.Xml;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
	/// <summary>
	/// Базовая структура контейнера для XML
	/// </summary>
	public class XmlContainer
	{		
		/// <summary>
		/// Строковый формат XML
		/// </summary>
		protected readonly string xmlString;
		
		/// <summary>
		/// xml документ
		/// </summary>
		protected readonly XmlDocument xmlDocument;

		/// <summary>
		/// Конструктор обьекта XmlContainer
		/// </summary>
		/// <param name="sourceXml">Тело XML</param>
		public XmlContainer(string sourceXml)
		{
			try
			{
				xmlString = sourceXml.DecodeLineBreaks();
				
				var sr = new StringReader(xmlString);
				var reader = new XmlTextReader(sr);
				reader.XmlResolver = null;
				xmlDocument = new XmlDocument();
				xmlDocument.Load(reader);				
			}
			catch (XmlException)
			{			
				xmlDocument = null;	
			} 
		}		

		/// <summary> 
		/// Проверяет, содержится ли в XML документе декларация XML ?xml version="1.0" encoding="UTF-8"?
		/// </summary>
		public bool HasXmlDeclaration()
		{
			if (xmlDocument.IsEmpty())
			{
				return false;
			}
			return xmlDocument.FirstChild is XmlDeclaration;
		}

		/// <summary>
		/// Не содержит декларацию xml ?xml version="1.0" encoding="UTF-8"?
		/// </summary>
		/// <returns>Результат проверки</returns>
		public bool DoesNotHaveXmlDeclaration()
		{
			return !HasXmlDeclaration();
		}		
		
		/// <summary>
		/// Возвращает string представление исходного xml документа
		/// </summary>
		public string ToXmlString()
		{
			return xmlString;
		}
		
		/// <summary>
		/// Возвращает XmlDocument созданный на основе исходного xml документа
		/// </summary>
		public XmlDocument ToXmlDocument()
		{
			return xmlDocument;
		}

		/// <summary>
		/// Возвращает DateTime? из XML на основе указанного формата
		/// </summary>
		/// <param name="nodeName">Имя тега</param>
		/// <param name="format">Формат даты</param>
		/// <returns>DateTime</returns>
		protected DateTime? GetDateTimeValue(string nodeName, string format)
		{
			try
			{
				return GetValue(nodeName).ParseDateTime(format);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Возвращает значение тега из XML
		/// </summary>
		/// <param name="nodeName">Имя тега</param>
		/// <returns>Строковое представление значения тега</returns>
		protected string GetValue(string nodeName)
		{
			if (xmlDocument.IsEmpty())
			{
				return null;
			}
			
			var tagElement = xmlDocument.GetElementsByTagName(nodeName);
						
			if (tagElement.Count == 0)
			{
				return null;
			}
			
			return tagElement[0].InnerText;		
		}
	}
}
