/*
 * Hands the contract's known types ([ServiceKnownType]) to the data-contract serializers of its operations. Mono's
 * message formatter gives them to asynchronous operations only, so without this a synchronous operation can't read
 * an object of such a type: GetSetting's PaperCutType in the client, SetSetting's PaperCutType value in the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly IList<Type> operationKnownTypes;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            operationKnownTypes = operation.KnownTypes;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Union(operationKnownTypes).ToList());
        }

        /// <summary>Puts the behavior on every operation of the contract in place of the plain one.</summary>
        public static void ApplyTo(ContractDescription contract)
        {
            foreach (var operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }
    }
}
