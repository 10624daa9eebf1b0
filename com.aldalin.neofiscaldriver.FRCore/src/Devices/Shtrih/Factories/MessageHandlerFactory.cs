/*
 * Turns a received message into the handler object that should answer it, keyed by the message's
 * command code. At construction the assembly is scanned once for public concrete classes marked
 * with CommandAttribute. For each code, the handler bound to the context's behaviour scheme wins
 * over the default one. Create then only looks the code up, either instantiating the mapped type
 * or falling back to UnsupportedMessageHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using NHibernate.Util;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Factories
{
	public class MessageHandlerFactory
	{
		private readonly DeviceContext deviceContext;

		private readonly Dictionary<Byte, Type> supportedMessageHandlersMap;

		public MessageHandlerFactory(DeviceContext deviceContext)
		{
			this.deviceContext = deviceContext;

			this.supportedMessageHandlersMap = FetchSupportedMessageHandlersAccordingTo(deviceContext.BehaviourConfiguration.Scheme);
		}

		public AbstractMessageHandler Create(CommonMessage receivedMessage)
		{
			// Mapped types are created by reflection, so each needs a public constructor taking
			// (DeviceContext, CommonMessage), and a missing one fails only at this call.
			return supportedMessageHandlersMap.ContainsKey(receivedMessage.Code)
				? (AbstractMessageHandler) Activator.CreateInstance(supportedMessageHandlersMap[receivedMessage.Code], this.deviceContext, receivedMessage)
				: new UnsupportedMessageHandler(deviceContext, receivedMessage);
		}

		private static Dictionary<byte, Type> FetchSupportedMessageHandlersAccordingTo(BehaviourScheme behaviourScheme)
		{
			var sb = new StringBuilder();
			var dictionary = new Dictionary<byte, Type>(capacity: 255);

			// Grouping by code means each dictionary key below is added at most once, so the Add
			// further down cannot hit a duplicate.
			var handlerInfos = Assembly.GetExecutingAssembly().GetTypes()
					.Where(type => type.IsPublic && type.IsClass && !type.IsAbstract)
					.Where(type => Attribute.IsDefined(type, typeof (CommandAttribute), inherit: false))
					.Select(type => new
					               {
						               Type = type,
						               Attribute = type.GetCustomAttributes(typeof (CommandAttribute), inherit: false).OfType<CommandAttribute>().Single()
					               })
					.GroupBy(handlerInfo => handlerInfo.Attribute.Code)
					.OrderBy(x => x.Key);

			foreach (var handlerInfo in handlerInfos)
			{
				// A scheme-specific handler takes precedence over the default. If two handlers in
				// one group both match the scheme, or both are default, SingleOrDefault throws and
				// the factory cannot be built. Codes with neither are left out and end up
				// unsupported.
				var currentHandler = handlerInfo.SingleOrDefault(x => x.Attribute.BehaviourScheme.Is(behaviourScheme)) ?? 
										handlerInfo.SingleOrDefault(x => x.Attribute.BehaviourScheme.IsDefault);

				if (currentHandler == null)
					continue;

				dictionary.Add(currentHandler.Attribute.Code, currentHandler.Type);

				sb.AppendFormat("{0:X2}H ({1}): {2}",
					currentHandler.Attribute.Code,
					currentHandler.Attribute.BehaviourScheme.Code,
					currentHandler.Attribute.Name).AppendLine();
			}

			sb.RemoveLine();

			//Определяем обрабатываемы сообщения
			Log.Debug("Обрабатываемые команды:\r\n{0}", sb);

			return dictionary;
		}
	}
}
