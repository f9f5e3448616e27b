/*
 * Reads hardware property values through WMI and uses them to recognise which of a user's stored
 * computers is the current machine. GetCurrentPCPropertyValues groups the requested properties by
 * WMI class, runs one query per class, and can hash each value. FindClosestMatchingPC compares
 * those values with each stored computer on the main properties only, and accepts the computer
 * with the fewest mismatches as long as there are no more than _allowedChanges. When the chosen
 * computer's stored values differ from the current ones, it sends the current values to the web
 * service. GetIpInfo fetches IP details through a shared HttpClient and falls back to an empty
 * IpInfo on any error.
 */
using System.Management;
using System.Net.Http;
using System.Text.Json;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.PC;

public static class HardwareUtils
{
  /// <summary>
  /// A single static client is reused by every GetIpInfo call instead of creating one per request.
  /// </summary>
  private static HttpClient _sharedHttpClient = new HttpClient();
  /// <summary>
  /// Highest number of main properties that may differ for a stored computer to still count as this
  /// PC. With 1, a machine whose values now differ in one main property still matches its record.
  /// </summary>
  private const int _allowedChanges = 1;

  /// <summary>
  /// One value is produced per requested property for every WMI instance returned. A class with two
  /// instances, such as two memory modules, yields two values for each of its properties. The
  /// blocking WMI work runs inside Task.Run, and result is only read after the await completes.
  /// </summary>
  public static async Task<List<HardwarePropertyValue>> GetCurrentPCPropertyValues(List<HardwareProperty> hardwareProperties)
  {
    var result = new List<HardwarePropertyValue>();

    await Task.Run(() =>
    {
      // A device is for example the CPU, GPU, or RAM
      // The PropertyName is something like Name, Manufacturer, Description, Caption
      var devicesAndProps = new Dictionary<string, List<string>>();

      // Devices are the WMI class names used in the FROM clause, so grouping by device means each
      // class is queried only once.
      foreach (HardwareProperty hardwareProperty in hardwareProperties)
      {
        if (!devicesAndProps.ContainsKey(hardwareProperty.Device))
          devicesAndProps.Add(hardwareProperty.Device, new List<string>());

        devicesAndProps[hardwareProperty.Device].Add(hardwareProperty.Property);
      }

      foreach (KeyValuePair<string, List<string>> device in devicesAndProps)
      {
        string propSelect = "";

        // This will give us for example "SELECT Name, Manufacturer,Description, Caption FROM Win32_Processor"
        foreach (string property in device.Value)
        {
          propSelect += property + ", ";
        }

        // Trim drops the trailing space and TrimEnd drops the last comma, so "Name, Manufacturer,
        // " becomes "Name, Manufacturer".
        propSelect = propSelect.Trim().TrimEnd(',');
        var instance = new ManagementObjectSearcher("SELECT " + propSelect + " FROM " + device.Key);

        foreach (var inst in instance.Get())
        {
          foreach (var property in device.Value)
          {
            // Single throws InvalidOperationException if the input list holds the same Device and
            // Property pair twice. A duplicate pair is also added twice to the property list, so
            // the lookup would run for it.
            HardwareProperty hardwareProperty =
              hardwareProperties.Single(x => x.Device == device.Key && x.Property == property);

            // A property that WMI returns as null is stored as an empty string.
            string computedValue = inst[property]?.ToString() ?? "";

            if (hardwareProperty.IsHashed)
              computedValue = computedValue.CreateSHA256Hash();

            result.Add(new HardwarePropertyValue(hardwareProperty, computedValue));
          }
        }
      }
    });

    return result;
  }

  private static async Task SetComputerProperties(SW_WebService webService, int computerId,
    IReadOnlyList<HardwarePropertyValue> propVals)
  {
    await webService.UpdateComputerProperties(computerId, propVals);
  }

  /// <summary>
  /// Finds the closest matching PC based on hardware properties, prioritizing main properties.
  /// </summary>
  public static async Task<Computer?> FindClosestMatchingPC(SW_WebService webService, List<Computer> userPCs,
    List<HardwareProperty> properties, List<HardwarePropertyValue>? currentComputerPropVals)
  {
    // Maps each main property id to whether the candidate computer currently being examined has
    // the same value. It is reset for every candidate.
    var mainPropMatchCount = new Dictionary<int, bool>();

    Computer? result = null;

    if (currentComputerPropVals == null)
      return result;

    var mainProperties = properties.Where(x => x.IsMainProperty);

    foreach (var mainProp in mainProperties)
      mainPropMatchCount.Add(mainProp.HardwarePropertyId, false);

    var mainPropertyIds = mainProperties.Select(x => x.HardwarePropertyId);

    var currentMainProperties =
      currentComputerPropVals.Where(x => x.IsMainProperty).Select(y => y.HardwarePropertyId);

    // If any main property has no value among the current readings, no comparison is made and null
    // is returned.
    if (mainPropertyIds.Except(currentMainProperties).Count() > 0)
      return result;

    // Stays null until a candidate is accepted; after that it holds the fewest mismatches seen so
    // far.
    int? minimumNonMatchingMainProperties = null;

    foreach (var computer in userPCs)
    {
      var allMainPropertyValuesFound = computer.HardwareProperties.Where(x =>
        mainPropertyIds.Contains(x.HardwarePropertyId));

      // Only computers that stored a value for every main property id are considered. Distinct
      // stops repeated ids from inflating the count.
      if (allMainPropertyValuesFound.Select(x => x.HardwarePropertyId).Distinct().Count() ==
          mainPropertyIds.Count())
      {
        foreach (var key in mainPropMatchCount.Keys.ToList())
          mainPropMatchCount[key] = false;

        foreach (var mainProp in allMainPropertyValuesFound)
        {
          if (currentComputerPropVals
            .Where(x => x.HardwarePropertyId == mainProp.HardwarePropertyId)
            .Any(x => x.Value == mainProp.Value))
          {
            mainPropMatchCount[mainProp.HardwarePropertyId] = true;
          }
        }

        int nonMatchingMainProperties = mainPropMatchCount.Where(x => x.Value == false).Count();

        // Ties keep the earlier computer because the comparison is strict, and 999 stands for "no
        // candidate yet". For example, if A has 1 mismatch and B has 0, B wins; if both have 0, A
        // is kept.
        if (nonMatchingMainProperties <= _allowedChanges &&
            nonMatchingMainProperties < (minimumNonMatchingMainProperties ?? 999))
        {
          minimumNonMatchingMainProperties = nonMatchingMainProperties;
          result = computer;
        }
      }
    }

    // This runs only when the accepted computer had mismatches, which with _allowedChanges at 1
    // means exactly one. A null minimum compares as false, so the call is skipped when there is no
    // match.
    if (minimumNonMatchingMainProperties > 0)
      await SetComputerProperties(webService, result.ComputerId, currentComputerPropVals);

    if (result == null)
      return null;

    // These checks run in both directions. They also catch a main property value that is stored on
    // the computer but missing from the current readings.
    bool differencesExist = false;

    // We first check for the main properties, because they are more important.
    foreach (var prop in currentComputerPropVals.Where(x => x.IsMainProperty))
    {
      if (!result.HardwareProperties.Any(x =>
            x.HardwarePropertyId == prop.HardwarePropertyId && x.Value == prop.Value))
      {
        differencesExist = true;
        break;
      }
    }

    if (!differencesExist)
    {
      foreach (var prop in result.HardwareProperties.Where(x => x.IsMainProperty))
      {
        if (!currentComputerPropVals.Any(x =>
              x.HardwarePropertyId == prop.HardwarePropertyId && x.Value == prop.Value))
        {
          differencesExist = true;
          differencesExist = true;
          break;
        }
      }
    }

    // Sends the current readings to the chosen computer's record whenever any main value differs.
    if (differencesExist)
      SetComputerProperties(webService, result.ComputerId, currentComputerPropVals);

    return result;
  }

  /// <summary>
  /// On success the deserialized result is marked Successful. On any exception the error is logged
  /// and a freshly constructed IpInfo is returned, without setting Successful.
  /// </summary>
  public static async Task<IpInfo> GetIpInfo()
  {
    try
    {
      string link = "https://ipinfo.io/?token=" + ComSettings.Data.IpInfoToken;
      var json = await _sharedHttpClient.GetStringAsync(link);
      var result = SWSerializer.Deserialize<IpInfo>(json);
      result.Successful = true;
      return result;
    }
    catch (Exception e)
    {
      await GlobalServices.Logger.Error(e, "GetIpInfo");
      return new IpInfo();
    }
  }
}
