namespace AppServerBridge.KactusDiscovery
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Description;


    /// <summary>
    /// Opens a channel of T to the application server at net.tcp://host:port/T.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel;

        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name));
            KnownTypesBehavior.Apply(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }


    /// <summary>
    /// Mono's WCF ignores [ServiceKnownType] on operations, so an object that holds an object[]
    /// fails to serialize. This behaviour hands those types to the serializer.
    /// </summary>
    internal class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        OperationDescription operation;

        KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        /// <summary>
        /// Puts the behaviour in place of the plain one on each operation of the contract.
        /// </summary>
        public static void Apply(ContractDescription contract)
        {
            foreach (OperationDescription operation in contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
        }

        /// <summary>
        /// Mono's formatter calls this overload, once for each part of the operation's messages.
        /// </summary>
        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            foreach (ServiceKnownTypeAttribute known in operation.SyncMethod.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), false))
            {
                if (!knownTypes.Contains(known.Type))
                {
                    knownTypes.Add(known.Type);
                }
            }
            return base.CreateSerializer(type, name, ns, knownTypes);
        }
    }
}
