/*
 * SWException adds no members and offers only parameterless and message constructors.
 */
namespace MITEVEX.Models.EngineModels
{
    public class SWException : Exception
    {
        public SWException() : base()
        {
        }
        public SWException(string message) : base(message)
        {
        }
    }
}
