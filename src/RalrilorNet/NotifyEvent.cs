/*
 * One notification posted through MessageDispatch: the message id, who sent it and its arguments.
 */
namespace RalrilorNet
{
    public class NotifyEvent
    {
        public int id;
        public object sender;
        public object[] arguments;

        public NotifyEvent(int id, object sender, params object[] arguments)
        {
            this.id = id;
            this.sender = sender;
            this.arguments = arguments;
        }
    }
}
