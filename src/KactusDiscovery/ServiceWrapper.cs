namespace KactusDiscovery
{
    using System.ServiceModel;

    /// <summary>
    /// Opens a session channel of contract T on the application server at
    /// net.tcp://host:port/{name of T}.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string host, string port)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// Channel of the new session; Mono connects it as it is created.
        /// </summary>
        public T Channel { get; }
    }
}
