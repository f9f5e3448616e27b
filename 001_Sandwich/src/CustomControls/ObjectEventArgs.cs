/*
 * Event data that wraps one object, set only by the constructor.
 */
namespace Sandwich.CustomControls
{
    public class ObjectEventArgs : EventArgs
    {
        public object Item { get; private set; }

        public ObjectEventArgs(object obj)
        {
            Item = obj;
        }

    }

}
