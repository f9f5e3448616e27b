/*
 * Singleton marker type; the private constructor makes Empty its only instance.
 */
namespace MITEVEX.Models.SubscriptionModels
{
    public class EmptyBufferType
    {
        private EmptyBufferType() { }
        public static readonly EmptyBufferType Empty = new();
    }
}
