using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.System;
using com.aldalin.brasalor.CryptoCore.Configuration;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters;

namespace com.aldalin.brasalor.CryptoCore.Principal.OpenSSL
{
    public class OpenSslCryptoServiceProvider : RsaCryptoServiceProvider
    {
		//*************************************************************************
		// Приватные свойства
		//*************************************************************************
		/// <summary>
		/// X509 сертификат
		/// </summary>
		private X509Certificate2 Certificate { get; set; }

		//*************************************************************************
		// Публичные методы
		//*************************************************************************
		/// <summary>
		/// Инициализация криптопровайдера
		/// </summary>
		public override ICryptoServiceProvider Init(CryptoParameters parameters)
		{
			base.Init(parameters: parameters);

			// если указано использование ГОСТовского провайдера на подпись
			if (parameters.UseCSPToSignData)
			{
				// смотрим наличие контейнера
				var containerFile = new CertificatePathHelper().GetCertificatePath(this.Parameters);
				if (containerFile.IsEmpty())
					throw new Exception(message: "Произошла ошибка инициализации криптопровайдера: ключевой контейнер не найден");

				// вычитываем наличтие файла
				var certificateBytes = File.ReadAllBytes(path: containerFile);
				if (certificateBytes.IsEmpty())
					throw new Exception(message: "Произошла ошибка инициализации криптопровайдера: ключевой контейнер не найден");

				// вычитываем контейнер 
				this.Certificate = new X509Certificate2(rawData: certificateBytes, password: this.Parameters.DefaultPIN, keyStorageFlags: X509KeyStorageFlags.MachineKeySet);
			}
			return this;
		}
		

		/// <summary>
		/// Подписать данные
		/// </summary>
		/// <param name="sourceData"></param>
		public override string SignData(string sourceData)
		{
			return base.SignData(sourceData: sourceData, certificate: this.Certificate);
		}

		public override string SignXml(string sourceXml)
		{
			return base.SignXml(sourceXml: sourceXml, certificate: this.Certificate, "http://www.w3.org/2000/09/xmldsig#sha1", "http://www.w3.org/2000/09/xmldsig#rsa-sha1");
		}
		
		/// <summary>
		/// Проверка наличия криптопровайдера на учетной записи
		/// для OpenSSL просто вернем TRUE, в любом случае нет специальных утилит. Управляем функцией вспомогательным параметров в настройках - UseCSPToSignData
		/// </summary>
		public override Boolean IsInstalled()
		{
			return true;
		}

		/// <summary>
		/// Получить состояние включения режима проверки
		/// загруженных данных с помощью МОКАП при интеграции с криптопровайдерами
		/// </summary>
		/// <returns></returns>
		public override Boolean IsVerifyDataModeOn()
		{
			// Вычитываем значение вспомогательного параметрап в настройках
			return this.Parameters.UseCSPToVerifyData;
		}

		/// <summary>
		/// Получение валидатора строки настроек для криптопровайдера
		/// </summary>
		public override ICryptoParametersValidator GetParametersValidator()
		{
			return new OpenSSLCryptoParametersValidator();
		}

		/// <summary>
		/// Экспорт сертификата
		/// </summary>
		public override X509Certificate2 ExportDefaultCertificate()
		{
			if (this.Certificate == null)
				return null;
			var export = this.Certificate.Export(contentType: X509ContentType.Cert);
			return export.IsNotEmpty() ? new X509Certificate2(rawData: export) : null;
		}

		/// <summary>
		/// Проверка пароля на валидность
		/// </summary>
		public override Boolean CheckPassword(String password)
		{
			var containerFile = new CertificatePathHelper().GetCertificatePath(this.Parameters);
			if (containerFile.IsEmpty())
				return false;
			try
			{
				using (new X509Certificate2(rawData: File.ReadAllBytes(path: containerFile), password: password, keyStorageFlags: X509KeyStorageFlags.MachineKeySet))
				{
					return true;
				}
			}
			catch (CryptographicException)
			{
				return false;
			}
		}
	}
}
