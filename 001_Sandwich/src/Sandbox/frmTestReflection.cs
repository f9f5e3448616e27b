/*
 * Times several ways of copying every XYZInternalClass item in a list into a new list, so their
 * costs can be compared side by side. btnSetup_Click fills the shared _source list with random
 * items, and each other button copies all of them with one technique. Each copy button times only
 * its loop with a Stopwatch and writes the elapsed whole milliseconds to its own label. Setup must
 * run first: until then _source is null, and the resulting exception is caught and shown in a
 * message box. Every run builds a fresh target list that is dropped when the handler returns.
 */
using System.Diagnostics;
using System.Text.Json;
using MITEVEX.Engine.Utilities.Reflection;

namespace Sandwich.Sandbox
{
	public partial class frmTestReflection : Form
	{

		/// <summary>
		/// Number of items Setup generates, also used as the capacity of the source list.
		/// </summary>
		private int _numberOfItems = 250000;

		/// <summary>
		/// Null until Setup is clicked; read by every copy button and replaced on each Setup click.
		/// </summary>
		List<XYZInternalClass> _source;

		public frmTestReflection()
		{
			InitializeComponent();
			var abc = new ABCInternalClass(new ABCDTO() { Exchange = "dto" });
			// The with expression makes a copy with no member changed, which needs
			// ABCInternalClass to be a record or struct type.
			var abc_test = new ABCInternalClass() { Exchange = "internal" } with { };
			var def = new DEFInternalClass(new DEFDTO() { Exchange = "dto" });
			var defInstance = new DEFInternalClass() { Exchange = "internal" };
			var defDTO = defInstance.GetClonedDTO();
		}

		private void btnSetup_Click(object sender, EventArgs e)
		{
			_source = new List<XYZInternalClass>(_numberOfItems);

			//setup source list

			for (int i = 0; i < _numberOfItems; i++)
			{
				XYZInternalClass itemX = new();

				int length = Random.Shared.Next(10, 20); //symbols of length 10 to 19 characters

				//characters to be chosen from
				const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

				// Each character is an independent random pick from chars, so a length of 12 means
				// 12 separate draws and characters may repeat.
				itemX.Symbol = new string(Enumerable.Repeat(chars, length)
					.Select(s => s[Random.Shared.Next(s.Length)]).ToArray());

				// The upper bound is exclusive, so exchange codes are 5 to 7 characters long.
				length = Random.Shared.Next(5, 8);
				itemX.Exchange = new string(Enumerable.Repeat(chars, length)
					.Select(s => s[Random.Shared.Next(s.Length)]).ToArray());

				// NextDouble lies in [0, 1), so Number1 is always below 1.
				itemX.Number1 = Convert.ToDecimal(Random.Shared.NextDouble());

				// Here length is reused as a multiplier from 1000 to 9999. About half the items
				// get a null Number2. Otherwise, for example, 5000 * 0.8 gives 4000, so non-null
				// values are at least 500.
				length = Random.Shared.Next(1000, 10000);
				var random = Random.Shared.NextDouble();
				if (random < 0.5) itemX.Number2 = null;
				else itemX.Number2 = Convert.ToDecimal(length * random);

				//i want the values to be spread Enum --> 0,1,2
				if (i % 3 == 0) itemX.MyEnum = MyEnum.EnumValue2;
				else if (i % 2 == 0) itemX.MyEnum = MyEnum.EnumValue1;
				else itemX.MyEnum = MyEnum.EnumValue; //default val

				// MyEnum was picked by testing i % 3 before i % 2, so i = 6 gets EnumValue2, i = 4
				// gets EnumValue1 and i = 5 gets EnumValue.
				_source.Add(itemX);
			}
		}

		private void btnNaiveRefl_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);
				Stopwatch stopwatch = new();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					// The property array is fetched again for every item inside the timed loop.
					// Each value goes through boxed GetValue/SetValue.
					foreach (var p in typeof(XYZInternalClass).GetProperties())
						p.SetValue(newItem, p.GetValue(item));

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				// Only reached when the loop finishes; any exception skips this line and leaves
				// the label unchanged.
				label1.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnCachedRefl_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);
				// Properties are looked up once, before the stopwatch starts, so the lookup is not
				// part of the measured time.
				var props = typeof(XYZInternalClass).GetProperties().ToList();

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					foreach (var p in props)
						p.SetValue(newItem, p.GetValue(item));

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label2.Text = time.ToString();

			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnManual_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();
					// Plain assignments that name each property; a property added to
					// XYZInternalClass is not copied until it is added here.
					newItem.Symbol = item.Symbol;
					newItem.Exchange = item.Exchange;
					newItem.Number1 = item.Number1;
					newItem.Number2 = item.Number2;
					newItem.MyEnum = item.MyEnum;

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label3.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnUntypedHelper_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				var refHelper1 = ReflectionHelper<XYZInternalClass>.Instance;
				var propList1 = refHelper1.GetPropertyInfosList();

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					foreach (var p in propList1)
					{
						// Getter and setter are fetched from the helper for each property of each
						// item inside the timed loop. A setter of another delegate type fails the
						// cast and ends up in the catch.
						var getter = refHelper1.GetGetter(p);
						var setter = (Action<XYZInternalClass, object>)refHelper1.GetSetter(p);

						setter(newItem, getter(item));
					}

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label4.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnTypedHelper_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				var refHelper = TypedReflectionPocoCloner<XYZInternalClass>.Instance;

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					// Clone receives the source first and the target second; the helper instance
					// was fetched before timing began.
					refHelper.Clone(item, newItem);

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label5.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnDelegateHelper_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				var refHelper = DelegateReflectionHelper<XYZInternalClass>.Instance;

				var propList = refHelper.GetPropertyInfosList();

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					foreach (var p in propList)
					{
						var get = refHelper.GetGetter(p);
						var set = refHelper.GetSetter(p);

						// DynamicInvoke is a late-bound call that packs the arguments into an
						// object array on every call.
						set.DynamicInvoke(newItem, get.DynamicInvoke(item));
					}

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label6.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnSerializer_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);


				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					// Each item makes a round trip through a JSON string, so only what
					// JsonSerializer handles with its default settings reaches the new object.
					var serializer = JsonSerializer.Deserialize<XYZInternalClass>(JsonSerializer.Serialize(item));

					target.Add(serializer);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label7.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnR_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				var refHelper = TypeMapper<XYZInternalClass>.Instance;

				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					// Map takes the target first and the source second, the reverse of Clone and
					// TransferAllProperties.
					refHelper.Map(newItem, item);

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label8.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnExtensionMethod_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);


				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					// Copy returns the new object itself, so this loop creates no XYZInternalClass
					// directly.
					var serializer = item.Copy();

					target.Add(serializer);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label9.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		private void btnTypedRH2_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);

				var refHelper = TypedReflectionHelper2<XYZInternalClass>.Instance;
				// The returned list is discarded; the call runs before the stopwatch starts.
				refHelper.GetPropertyInfosList();


				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					XYZInternalClass newItem = new XYZInternalClass();

					refHelper.TransferAllProperties(item, newItem);

					target.Add(newItem);
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label10.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only when disposing is true and the designer created a
			// container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void btnRecords_Click(object sender, EventArgs e)
		{
			try
			{
				List<XYZInternalClass> target = new List<XYZInternalClass>(_source.Count);


				Stopwatch stopwatch = new Stopwatch();
				stopwatch.Start();
				foreach (var item in _source)
				{
					// With a non-empty source this throws on the first item. The catch shows the
					// message, so the stopwatch stop and label11 are never reached.
					throw new NotImplementedException("Change XYZInternalClass to a record to make below work.");
				}
				stopwatch.Stop();
				var time = stopwatch.ElapsedMilliseconds;
				label11.Text = time.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}
	}
}
