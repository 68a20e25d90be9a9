namespace BelleVan.Webserver
{
    /// <summary>
    /// A status and a message, sent as the JSON body of the admin handlers' replies.
    /// </summary>
    public class WebMessage<TStatus, TMessage>
    {
        public TStatus Status { get; set; }
        public TMessage Message { get; set; }

        public WebMessage(TStatus status, TMessage message)
        {
            Status = status;
            Message = message;
        }
    }
}
