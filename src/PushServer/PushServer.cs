namespace PushServer
{
    /// <summary>
    /// Push server of the access-control program; the connector only passes it on
    /// </summary>
    public class PushServer
    {
    }
}
