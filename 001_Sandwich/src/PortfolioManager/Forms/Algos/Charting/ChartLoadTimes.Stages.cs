/*
 * Holds ten settable double values, one per letter-prefixed stage name, with no logic, validation
 * or default other than zero.
 */
namespace Sandwich.PortfolioManager.Forms.Algos.Charting;
public class ChartLoadTimes {
	#region Properties

	public double A_FullLoadTime {
		get;
		set;
	}
	public double B_Cleanup {
		get;
		set;
	}
	public double C_PrivateInitialize {
		get;
		set;
	}
	public double D_WaitForLoad {
		get;
		set;
	}
	public double E_ClearAllData {
		get;
		set;
	}
	public double F_UpdateOrderSeries {
		get;
		set;
	}
	public double G_SetChartDataFromHistory {
		get;
		set;
	}
	public double H_History_Prepping {
		get;
		set;
	}
	public double I_HistoryCallingJS {
		get;
		set;
	}
	/// <summary>
	/// Nothing here derives this total from the other properties; it is set independently like
	/// them.
	/// </summary>
	public double Z_TotalTimeRunningJS {
		get;
		set;
	}

	#endregion
}
