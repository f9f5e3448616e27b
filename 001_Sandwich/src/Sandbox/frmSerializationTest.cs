/*
 * A Windows Forms sandbox that round-trips a TWAP cache record through Newtonsoft.Json. The
 * Serialize button builds a CachedTWAP holding TimeSliceParams and keeps its JSON in a field. The
 * Deserialize button reads that field back, first as the base CachedAlgo and then as CachedTWAP,
 * so Serialize must run first. Errors in either handler are logged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Newtonsoft.Json;

using Sandwich.ServiceProviders;

using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.WebService.Models;

namespace Sandwich.Sandbox
{
    public class frmSerializationTest : Form
    {
        private IContainer components;
        private Button button1;
        private Button button2;

        /// <summary>
        /// Written by button1_Click and read by button2_Click.
        /// </summary>
        private string _serializedContent = "";

        /// <summary>
        /// Auto writes a $type tag only where the runtime type differs from the declared type. The
        /// same settings are used for writing and reading.
        /// </summary>
        private JsonSerializerSettings _setting = new JsonSerializerSettings()
        {
            TypeNameHandling = TypeNameHandling.Auto
        };

        public frmSerializationTest()
        {
            InitializeComponent();
        }

        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                var x = new TimeSliceParams
                {
                    TotalOrderQuantity = 123,
                    IndividualOrderQuantity = 1
                };

                // ParamType is a System.Type, so it is stored as a type-name string.
                var y = new CachedTWAP()
                {
                    Guid = Guid.NewGuid(),
                    Name = "TWAP",
                    ParamType = x.GetType(),
                    Params = x
                };

                _serializedContent = JsonConvert.SerializeObject(y, _setting);
            }
            catch (Exception ex)
            {
                // The logger call has its own try, so a logging failure cannot escape an async
                // void handler, where nothing could catch it.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "button1_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        private async void button2_Click(object sender, EventArgs e)
        {
            try
            {
                // The base class has no Params property, so that JSON member is skipped here.
                var x = JsonConvert.DeserializeObject<CachedAlgo>(_serializedContent, _setting);

                // SerializedObject is JsonIgnore, so it is filled by hand with the raw JSON.
                x.SerializedObject = _serializedContent;

                // A second pass over the raw text recovers the full derived record, including
                // Params.
                var y = JsonConvert.DeserializeObject<CachedTWAP>(x.SerializedObject, _setting);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "button2_Click");
                }
                catch (Exception)
                {
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            button1 = new Button();
            button2 = new Button();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new Point(169, 96);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 0;
            button1.Text = "Serialize";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // button2
            // 
            button2.Location = new Point(366, 96);
            button2.Name = "button2";
            button2.Size = new Size(75, 23);
            button2.TabIndex = 1;
            button2.Text = "Deserialize";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // frmSerializationTest
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(970, 482);
            Controls.Add(button2);
            Controls.Add(button1);
            Name = "frmSerializationTest";
            Text = "frmSerializationTest";
            ResumeLayout(false);
        }

        public class CachedAlgo
        {
            public Guid Guid { get; set; }
            public string Name { get; set; }
            public ExchangeName Exchange { get; set; }
            public Type ParamType { get; set; }

            [JsonIgnore]
            public string SerializedObject { get; set; }
        }

        public class CachedTWAP:CachedAlgo
        {
            public TimeSliceParams Params { get; set; }
        }
    }
}
