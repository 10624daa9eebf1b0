/*
 * Serializes a T as a JSON object that holds only its Number. On reading, it returns the single
 * element with that number from the collection given to the constructor, so objects are matched
 * back against a known set. A null value is written as JSON null and read back as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Converters
{
    public class NumberBasedJsonConverter<T> : JsonConverter
        where T : class, IHasNumberIdentifier
    {
        /// <summary>
        /// This is the lookup set for ReadJson. Each Number that is read must match exactly one
        /// element, because Single throws on zero or several matches.
        /// </summary>
        private readonly IEnumerable<T> values;

        
        
        public NumberBasedJsonConverter(IEnumerable<T> values)
        {
            this.values = values;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var parameter = value as T;

            if (parameter == null)
            {
                serializer.Serialize(writer, null);
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName("Number");
            writer.WriteValue(parameter.Number);
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            var isNullToken = token.Type == JTokenType.Null;
            
            if (isNullToken)
                return null;
            
            // For example, {"Number": 3} is read as the UInt16 3 and resolves to the element whose
            // Number equals 3.
            var number = token["Number"].ToObject<UInt16>();
            
            return values.Single(x => x.Number == number);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact type T is accepted, so derived types are not converted.
            return objectType == typeof(T);
        }
    }
}
