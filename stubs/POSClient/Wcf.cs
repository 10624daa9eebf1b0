/*
 * The WCF half of the POS stand-in: calls one IFRService operation of the program by name.
 * mono POSClient.exe wcf <url> <operation> [arguments]
 * e.g. IsInitialized | Initialize TEST-TOKEN | ConfirmInitialization TEST-TOKEN | ReadState 30 |
 * OpenDocument 30 SELL | MakeSell 30 1 100 1 FIRST Bread - - - - - | CloseDocument 30 Cash=100 0 - - - - - - |
 * MakeServiceIncome 30 500 | PrintXReport 30 | PrintZReport 30 | SetSetting 30 CutOnEnd Partial.
 * Arguments in the operation's order: numbers with a dot, enums by name, tax groups "FIRST,SECOND",
 * payments "Cash=100,Card=50", "-" for null/empty; a setting's value in the type GetSetting returns. Prints the result's data members; exit code 0
 * when the result's Code is 0 (or a bool result is true).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;

namespace POSClient
{
    public static class Wcf
    {
        public static int Call(string[] args)
        {
            var operation = typeof(IFRService).GetMethods().Single(x => x.Name == args[1]);
            var parameters = operation.GetParameters();

            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 16777216, SendTimeout = TimeSpan.FromMinutes(2) };
            using (var factory = new ChannelFactory<IFRService>(binding, new EndpointAddress(args[0])))
            {
                KnownTypesSerializerBehavior.ApplyTo(factory.Endpoint.Contract);
                var channel = factory.CreateChannel();
                // SetSetting's value goes in the type GetSetting returns for that setting
                var values = parameters.Select((x, i) => i + 2 >= args.Length ? x.DefaultValue
                    : Parse(x.ParameterType == typeof(object) ? channel.GetSetting(int.Parse(args[2]), (Setting)Enum.Parse(typeof(Setting), args[3], true)).ResultObject.GetType() : x.ParameterType, args[i + 2])).ToArray();
                var result = operation.Invoke(channel, values);
                Console.WriteLine("{0}: {1}", args[1], Describe(result));
                var code = result == null ? null : result.GetType().GetProperty("Code");
                var status = result == null ? null : result.GetType().GetField("Status");
                return result is bool ? ((bool)result ? 0 : 1)
                    : (code != null && (int)code.GetValue(result) != 0) || (status != null && status.GetValue(result).ToString() != "OK") ? 1 : 0;
            }
        }

        private static object Parse(Type type, string text)
        {
            if (text == "-")
                return type.IsValueType ? Activator.CreateInstance(type) : (type.IsGenericType ? Activator.CreateInstance(type) : null);
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(HashSet<>))
            {
                var set = Activator.CreateInstance(type);
                foreach (var item in text.Split(','))
                    type.GetMethod("Add").Invoke(set, new[] { Parse(type.GetGenericArguments()[0], item) });
                return set;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var map = (IDictionary)Activator.CreateInstance(type);
                foreach (var pair in text.Split(',').Select(x => x.Split('=')))
                    map.Add(Parse(type.GetGenericArguments()[0], pair[0]), Parse(type.GetGenericArguments()[1], pair[1]));
                return map;
            }
            if (type == typeof(bool[]))
                return text.Select(x => x == '1').ToArray();
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Describe(object value)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum || value is decimal)
                return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null";
            var members = value.GetType().GetProperties().Select(x => x.Name + " = " + Describe(x.GetValue(value)))
                .Concat(value.GetType().GetFields().Select(x => x.Name + " = " + Describe(x.GetValue(value))));
            return "{ " + string.Join(", ", members) + " }";
        }
    }
}
