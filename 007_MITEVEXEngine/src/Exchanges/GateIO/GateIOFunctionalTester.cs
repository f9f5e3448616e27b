
/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
namespace MITEVEX.Engine.Exchanges.GateIO
{
    internal class GateIOFunctionalTester
    {


        public GateIOFunctionalTester()
        {




        }



    }
}
