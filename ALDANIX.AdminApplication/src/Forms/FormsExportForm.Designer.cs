using System.Drawing;
using System.Windows.Forms;

namespace ALDANIX.AdminApplication.Forms;

partial class FormsExportForm
{
    private System.ComponentModel.IContainer components = null;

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
        dataGridView1 = new DataGridView();
        Column1 = new DataGridViewTextBoxColumn();
        Column3 = new DataGridViewTextBoxColumn();
        Column6 = new DataGridViewTextBoxColumn();
        Column5 = new DataGridViewTextBoxColumn();
        Column2 = new DataGridViewTextBoxColumn();
        Column4 = new DataGridViewTextBoxColumn();
        Column7 = new DataGridViewCheckBoxColumn();
        button1 = new Button();
        ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
        SuspendLayout();
        // 
        // dataGridView1
        // 
        dataGridView1.AllowUserToAddRows = false;
        dataGridView1.AllowUserToDeleteRows = false;
        dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1, Column3, Column6, Column5, Column2, Column4, Column7 });
        dataGridView1.Location = new Point(12, 12);
        dataGridView1.Name = "dataGridView1";
        dataGridView1.RowTemplate.Height = 25;
        dataGridView1.Size = new Size(958, 389);
        dataGridView1.TabIndex = 0;
        // 
        // Column1
        // 
        Column1.DataPropertyName = "FormName";
        Column1.HeaderText = "Name";
        Column1.Name = "Column1";
        // 
        // Column3
        // 
        Column3.DataPropertyName = "ModelName";
        Column3.HeaderText = "Model";
        Column3.Name = "Column3";
        // 
        // Column6
        // 
        Column6.DataPropertyName = "ClientCode";
        Column6.HeaderText = "State";
        Column6.Name = "Column6";
        // 
        // Column5
        // 
        Column5.DataPropertyName = "Entity";
        Column5.HeaderText = "Entity";
        Column5.Name = "Column5";
        // 
        // Column2
        // 
        Column2.DataPropertyName = "FormKey";
        Column2.HeaderText = "Form Key";
        Column2.Name = "Column2";
        // 
        // Column4
        // 
        Column4.DataPropertyName = "ModelKey";
        Column4.HeaderText = "Model Key";
        Column4.Name = "Column4";
        // 
        // Column7
        // 
        Column7.DataPropertyName = "Selected";
        Column7.FillWeight = 50F;
        Column7.HeaderText = "Selected";
        Column7.Name = "Column7";
        Column7.Resizable = DataGridViewTriState.True;
        Column7.SortMode = DataGridViewColumnSortMode.Automatic;
        // 
        // button1
        // 
        button1.Location = new Point(721, 407);
        button1.Name = "button1";
        button1.Size = new Size(249, 38);
        button1.TabIndex = 1;
        button1.Text = "Export Fields for selected Forms";
        button1.UseVisualStyleBackColor = true;
        button1.Click += button1_Click;
        // 
        // FormsExportForm
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(982, 457);
        Controls.Add(button1);
        Controls.Add(dataGridView1);
        Name = "FormsExportForm";
        Text = "FormsExportForm";
        Load += FormsExportForm_Load;
        ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
        ResumeLayout(false);
    }

    private DataGridView dataGridView1;
    private Button button1;
    private DataGridViewTextBoxColumn Column1;
    private DataGridViewTextBoxColumn Column3;
    private DataGridViewTextBoxColumn Column6;
    private DataGridViewTextBoxColumn Column5;
    private DataGridViewTextBoxColumn Column2;
    private DataGridViewTextBoxColumn Column4;
    private DataGridViewCheckBoxColumn Column7;
}
