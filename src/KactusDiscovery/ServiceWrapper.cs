namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a session channel of contract T on the application server at
    /// net.tcp://valueA:valueB/{name of T}, where valueA is the host and valueB the port.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string valueA, string valueB)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + valueA + ":" + valueB + "/" + typeof(T).Name);
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// Channel of the new session; Mono connects it as it is created.
        /// </summary>
        public T Channel { get; }
    }
}
