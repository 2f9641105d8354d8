/*
 * Loads every form and model when the window opens and joins each form to its model by key. The
 * joined rows are bound to the grid, whose checkbox column writes back each row's Selected flag.
 * The button writes a CSV for the ticked rows: a header of the sorted union of field keys across
 * their models, then one row per selected form with the model name and each field's label, blank
 * where that model lacks the field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CsvHelper;
using ALDANIX.Business.Entity;

namespace ALDANIX.AdminApplication.Forms;

public partial class FormsExportForm : Form
{
    /// <summary>
    /// Property names match the DataPropertyName values of the designer's grid columns, which is
    /// how each cell finds its value.
    /// </summary>
    private class FormModelView
    {
        public string? ModelKey { get; set; }
        public string? FormKey { get; set; }
        public string? FormName { get; set; }
        public string? ModelName { get; set; }
        public string? Entity { get; set; }
        public string? ClientCode { get; set; }
        public bool Selected { get; set; }
    }

    private List<FormModelInfo> _models = new();
    private List<FormInfo> _forms = new();
    private readonly SortableBindingList<FormModelView> _view = new();

    public FormsExportForm()
    {
        InitializeComponent();
    }

    private void FormsExportForm_Load(object sender, EventArgs e)
    {
        // Turned off so the grid shows only the designer's columns and not one per view property.
        dataGridView1.AutoGenerateColumns = false;
        _forms = new List<FormInfo>(ALDANIXService.GetAllForms());
        _models = new List<FormModelInfo>(ALDANIXService.GetAllModels());
        foreach (var form in _forms)
        {
            // A form whose ModelKey matches no loaded model gets no row and cannot be exported.
            var model = _models.FirstOrDefault(m => m.Key == form.ModelKey);
            if (model != null)
            {
                var v = new FormModelView
                {
                    Entity = model.Entity,
                    ModelKey = form.ModelKey,
                    FormKey = form.Key,
                    ModelName = model.Name,
                    FormName = form.Name,
                    ClientCode = form.ClientCode
                };
                _view.Add(v);
            }
        }

        dataGridView1.DataSource = _view;
    }

    private void button1_Click(object sender, EventArgs e)
    {
        // This is a lazy query, so each loop below evaluates it again against the current Selected
        // flags.
        var view = _view.Where(v => v.Selected);

        var fields = new List<string>();
        foreach (var f in view)
        {
            var model = ALDANIXService.GetModel(f.ModelKey!);
            foreach (var field in model.FieldsAsDictionary())
            {
                // De-duplicates keys, so two models that both have "Name" give a single "Name"
                // column.
                if (!fields.Contains(field.Key))
                {
                    fields.Add(field.Key);
                }
            }
        }

        // Sorting fixes the column order, and the row loop writes cells in this same order to stay
        // aligned.
        fields = new List<string>(fields.OrderBy(f => f));

        var saveFileDialog = new SaveFileDialog();
        saveFileDialog.DefaultExt = "csv";
        saveFileDialog.FileName = "FomsKeys";
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
            using (var writer = File.CreateText(saveFileDialog.FileName))
            {
                var csv = new CsvWriter(writer);
                // Heads the first column, which holds the model names.
                csv.WriteField("FIELD-MODEL:");

                foreach (var f in fields)
                {
                    csv.WriteField(f);
                }

                csv.NextRecord();
                foreach (var a in view)
                {
                    var model = ALDANIXService.GetModel(a.ModelKey!);
                    var dl = model.FieldsAsDictionary();
                    csv.WriteField(model.Name);
                    foreach (var f in fields)
                    {
                        if (dl.ContainsKey(f))
                        {
                            // The null-conditional guards a field that has no Options.
                            csv.WriteField(dl[f].Options?.Label);
                        }
                        else
                        {
                            csv.WriteField("");
                        }
                    }

                    csv.NextRecord();
                }

                csv.Flush();
            }

            // Opens Explorer with the saved file highlighted.
            Process.Start("explorer.exe", "/select, \"" + saveFileDialog.FileName + "\"");
        }
    }
}
