namespace IxlaVel.Gaming.Engine.Notifications
{
    /// <summary>
    /// A posted notification: who sent it, its name (the observers' method name) and its data.
    /// </summary>
    public class Notification
    {
        public object Sender { get; private set; }
        public string Name { get; private set; }
        public object Data { get; private set; }

        public Notification(object sender, string name) : this(sender, name, null)
        {
        }

        public Notification(object sender, string name, object data)
        {
            Sender = sender;
            Name = name;
            Data = data;
        }
    }
}
