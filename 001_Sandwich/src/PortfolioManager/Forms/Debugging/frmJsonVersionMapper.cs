using MITEVEX.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmJsonVersionMapper : Form
{
		private string _inputJson;
		private JsonDocument _inputDocument;

		public frmJsonVersionMapper()
		{
				InitializeComponent();
		}
		private async void btnConvertAlgo_Click(object sender, EventArgs e)
		{
			try
			{
				// Load JSON from the input textbox
				var inputJson = rtbInput.Text;
				// Empty or malformed text throws here, leaving _inputDocument at its earlier
				// value.
				_inputDocument = JsonDocument.Parse(inputJson);
			}
			catch (Exception ex)
			{
				// Failures while logging or showing the box are swallowed so nothing escapes the
				// async void handler.
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex);
					MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (Exception _ex) { }
			}
		}

		/// <summary>
		/// Sets a property on a target object based on a JSON document and a mapping.
		/// </summary>
		/// <param name="document">The JSON document parsed as JsonDocument.</param>
		/// <param name="target">The target object to set the property value on (e.g. an Algo object).</param>
		/// <param name="mapping">
		/// The mapping containing dot-delimited paths. The "From" path indicates how to locate the value in the JSON document,
		/// and the "To" path indicates the nested property in the target object.
		/// </param>
		private static void SetValueFromJson(JsonDocument document, object target, JsonMapping mapping)
		{
			// Split the JSON path and traverse the JSON document.
			var fromParts = mapping.From.Split('.');
			// The JSON path is resolved before the target is touched, so a missing From path
			// returns without creating any objects.
			JsonElement current = document.RootElement;
			foreach (var part in fromParts)
			{
				// Reaching an array or scalar before the last segment throws rather than returning
				// false.
				if (current.TryGetProperty(part, out JsonElement next))
				{
					current = next;
				}
				else
				{
					// Log the missing property and stop
					Console.WriteLine($"Path '{mapping.From}' not found in JSON.");
					return;
				}
			}

			// Deserialize the JSON element as an untyped value.
			var deserializedValue = SWSerializer.Deserialize(current, typeof(object));

			// Now split and navigate the target path.
			var toParts = mapping.To.Split('.');
			object? targetObj = target;
			PropertyInfo? prop = null;
			for (int i = 0; i < toParts.Length; i++)
			{
				var part = toParts[i];
				// Example: "Info.AlgoGuid" reads target.Info, then sets AlgoGuid on it; names must
				// match in case.
				prop = targetObj.GetType().GetProperty(part);
				if (prop == null)
				{
					Console.WriteLine($"Property '{part}' not found on target object.");
					// Objects created for earlier segments stay attached even when a later segment
					// is missing.
					return;
				}
				// Traverse down unless we're at the final property.
				if (i < toParts.Length - 1)
				{
					var nextObj = prop.GetValue(targetObj);
					// Create a new object if null
					if (nextObj == null)
					{
						// Needs a parameterless constructor; abstract or interface property types
						// throw here.
						nextObj = Activator.CreateInstance(prop.PropertyType);
						prop.SetValue(targetObj, nextObj);
					}
					targetObj = nextObj;
				}
			}

			// Set the final property value.
			if (prop != null && prop.CanWrite)
			{
				// The value is re-read as the property's declared type, so JSON that doesn't fit
				// throws; read-only properties are skipped silently.
				prop.SetValue(targetObj, SWSerializer.Deserialize(current, prop.PropertyType));
			}
		}

		private static List<JsonMapping> GetAlgoOverviewMappings()
		{
			// Order matters: Params is set whole, then Params.AccountInstrument overwrites that
			// one member; likewise Feedback then Feedback.AlgoGuid. Guid feeds two targets.
			return
			[
				new ("Guid","Info.AlgoGuid"),
				new ("ApiKeyUniqueId", "Info.ApiKeyUniqueId"),
				new ("Hash", "Hash"),
				new ("SymbolSW", "Info.SymbolSW"),
				new ("ExchangeName", "Info.ExchangeName"),
				new ("CreatedUTC", "Info.CreatedUTC"),
				new ("MayHaveUnfilledOrders", "Info.HadUnfilledOrders"),
				new ("HadCompleted", "Info.HadCompleted"),
				new ("StartedUTC", "Info.StartedUTC"),
				new ("EndedUTC", "Info.EndedUTC"),
				new ("UniqueOrderIds", "Info.UniqueOrderIds"),
				new ("LastKnownState", "Info.State"),
				new ("Params", "Params"),
				new ("Params.AccountInstrument", "Params.AccountInstrument"),
				new ("Feedback", "Feedback"),
				new ("Guid", "Feedback.AlgoGuid"),
			];
		}
		private static List<JsonMapping> GetHistoricAlgoMappings()
		{
			// Guid is copied into both AlgoInfo and Info.
			return new List<JsonMapping>
			{
					new("Guid", "AlgoInfo.AlgoGuid"),
					new("ExecutionAlgoName", "AlgoInfo.AlgoName"),
					new("CreationSource", "AlgoInfo.CreationSource"),
					new("ApiKeyUniqueId", "AlgoInfo.ApiKeyUniqueId"),
					new("Hash", "Hash"),
					new("SymbolSW", "AlgoInfo.SymbolSW"),
					new("ExchangeName", "AlgoInfo.ExchangeName"),
					new("CreatedUTC", "AlgoInfo.CreatedUTC"),
					new("MayHaveUnfilledOrders", "AlgoInfo.HadUnfilledOrders"),
					new("HadCompleted", "AlgoInfo.HadCompleted"),
					new("StartedUTC", "AlgoInfo.StartedUTC"),
					new("EndedUTC", "AlgoInfo.EndedUTC"),
					new("UniqueOrderIds", "AlgoInfo.UniqueOrderIds"),
					new("LastKnownState", "AlgoInfo.State"),
					new("ParamsBase", "AlgoParams"),
					new("Guid", "Info.AlgoGuid"),
					new("FeedbackBase", "AlgoFeedback"),
					new("AlgoExpectations", "AlgoExpectationsBase"),
					new("RecentAlgoLogs", "RecentAlgoLogs")
			};
		}
		/// <summary>
		/// Compares top-level public properties of T with object.Equals; distinct nested objects
		/// without value equality count as mismatched even when their contents match.
		/// </summary>
		public static List<MismatchedProperty> GetMismatchedProperties<T>(T actual, T expected)
		{
			var mismatches = new List<MismatchedProperty>();

			if (actual == null || expected == null)
			{
				throw new ArgumentNullException("Objects to compare cannot be null.");
			}

			var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

			foreach (var property in properties)
			{
				var actualValue = property.GetValue(actual);
				var expectedValue = property.GetValue(expected);

				if (!object.Equals(actualValue, expectedValue))
				{
					mismatches.Add(new MismatchedProperty
					{
						PropertyName = property.Name,
						ExpectedValue = expectedValue?.ToString() ?? "null",
						ActualValue = actualValue?.ToString() ?? "null"
					});
				}
			}

			return mismatches;
		}

		private class JsonMapping
		{
				public string From { get; set; }
				public string To { get; set; }

				public JsonMapping(string from, string to)
				{
						From = from;
						To = to;
				}
		}
}
public class MismatchedProperty
{
		public string PropertyName { get; set; }
		public string ExpectedValue { get; set; }
		public string ActualValue { get; set; }
}
