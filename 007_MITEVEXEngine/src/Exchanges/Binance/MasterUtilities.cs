namespace MITEVEX.Engine
{
    public static class MasterUtilities
    {
        public const int MillisecondsInMinute = 60 * 1000;
    }
}
