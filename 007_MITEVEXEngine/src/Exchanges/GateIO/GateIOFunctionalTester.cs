using MITEVEX.Engine.HealthChecks;
using MITEVEX.Engine.ManagedTableConnection;
using MITEVEX.Engine.Orders;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    internal class GateIOFunctionalTester
    {


        /// <summary>
        /// Holds no state and runs no checks; the constructor is empty.
        /// </summary>
        public GateIOFunctionalTester()
        {




        }



    }
}
