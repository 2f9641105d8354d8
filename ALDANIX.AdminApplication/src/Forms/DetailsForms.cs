using System;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace ALDANIX.AdminApplication.Forms
{
    /// <summary>
    /// Shows an object as indented JSON for editing; OK fills the object it was given from the text
    /// (lists replaced) or, given none, parses a new Item; Cancel leaves Item as it was.
    /// </summary>
    public class DetailsForm<T> : Form
    {
        protected readonly RichTextBox textBox = new RichTextBox { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9), AcceptsTab = true };
        protected T Item { get; set; }

        public DetailsForm()
        {
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += (s, e) =>
            {
                try
                {
                    var edited = JsonConvert.DeserializeObject<T>(textBox.Text);
                    if (Item == null)
                        Item = edited;
                    else
                        JsonConvert.PopulateObject(textBox.Text, Item, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                    DialogResult = DialogResult.OK;
                }
                catch (JsonException exc)
                {
                    MessageBox.Show(exc.Message);
                }
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(textBox);
            Controls.Add(buttons);
            CancelButton = cancel;
            Size = new Size(600, 500);
            StartPosition = FormStartPosition.CenterParent;
            Text = typeof(T).Name;
        }

        public void FillDetails()
        {
            textBox.Text = JsonConvert.SerializeObject(Item, Formatting.Indented);
        }
    }

    public class DataRequestDetailsForm : DetailsForm<ALDANIX.Business.DataRequest.DataRequest>
    {
        public ALDANIX.Business.DataRequest.DataRequest DataRequest { get => Item; set => Item = value; }

        /// <summary>
        /// Colours the Filters and Orderings, the parts a role override keeps.
        /// </summary>
        public void HighlightRoleOverrideArea()
        {
            // The colour holds only once the text box is on screen.
            Shown += (s, e) => Highlight();
        }

        private void Highlight()
        {
            foreach (var name in new[] { "\"Filters\"", "\"Orderings\"" })
            {
                var start = textBox.Text.IndexOf(name);
                if (start < 0)
                {
                    continue;
                }
                // The property runs up to the next one at the same indent.
                var end = textBox.Text.IndexOf("\n  \"", start);
                textBox.Select(start, (end < 0 ? textBox.Text.Length : end) - start);
                textBox.SelectionColor = Color.DarkOrange;
            }
            textBox.Select(0, 0);
        }
    }

    public class TileDetailsForm : DetailsForm<ALDANIX.Business.Dashboard.TileInfo>
    {
        public ALDANIX.Business.Dashboard.TileInfo Tile { get => Item; set => Item = value; }
    }

    public class MenuItemDetailsForm : DetailsForm<ALDANIX.Business.MenuItem>
    {
        public ALDANIX.Business.MenuItem MenuItem { get => Item; set => Item = value; }
    }

    public class GridViewDetailsForm : DetailsForm<ALDANIX.Business.DataRequest.GridViewInfo>
    {
        public ALDANIX.Business.DataRequest.GridViewInfo GridView { get => Item; set => Item = value; }
    }
}
