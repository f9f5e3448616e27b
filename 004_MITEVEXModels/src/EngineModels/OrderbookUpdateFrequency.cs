/*
 * How often order book updates arrive: real time, every 100 milliseconds, or every second.
 */
namespace MITEVEX.Models.EngineModels;

public enum OrderbookUpdateFrequency 
{
    RealTime,
    OneHundredMilliseconds,
    OneSecond
}
