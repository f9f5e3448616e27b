/*
 * Holds one double per stage of a chart load, from the full load through cleanup, initialization,
 * page wait, data clearing, order series and history setup, plus total JavaScript running time;
 * the record has no logic.
 */
namespace Sandwich.PortfolioManager.Forms.Algos.Charting
{
    public class ChartLoadTimes
    {
        public double A_FullLoadTime { get; set; }
        public double B_Cleanup { get; set; }
        public double C_PrivateInitialize { get; set; }
        public double D_WaitForLoad { get; set; }
        public double E_ClearAllData { get; set; }
        public double F_UpdateOrderSeries { get; set; }
        public double G_SetChartDataFromHistory { get; set; }
        public double H_History_Prepping { get; set; }
        public double I_HistoryCallingJS { get; set; }
        public double Z_TotalTimeRunningJS { get; set; }
    }
}
