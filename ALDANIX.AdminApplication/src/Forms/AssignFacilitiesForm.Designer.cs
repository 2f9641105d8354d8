namespace ALDANIX.AdminApplication.Forms {
    partial class AssignFacilitiesForm {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            groupBox1 = new System.Windows.Forms.GroupBox();
            textBoxUsersFilter = new System.Windows.Forms.TextBox();
            textBoxFilterFacility = new System.Windows.Forms.TextBox();
            buttonFilterUserClear = new System.Windows.Forms.Button();
            buttonFilterUser = new System.Windows.Forms.Button();
            buttonFilterFacilityClear = new System.Windows.Forms.Button();
            buttonFilterFacility = new System.Windows.Forms.Button();
            dataGridViewUsers = new System.Windows.Forms.DataGridView();
            Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column11 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column6 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            dataGridViewFacilities = new System.Windows.Forms.DataGridView();
            Column12 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column3 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            buttonReplace = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            buttonAppend = new System.Windows.Forms.Button();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewUsers).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dataGridViewFacilities).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.Controls.Add(textBoxUsersFilter);
            groupBox1.Controls.Add(textBoxFilterFacility);
            groupBox1.Controls.Add(buttonFilterUserClear);
            groupBox1.Controls.Add(buttonFilterUser);
            groupBox1.Controls.Add(buttonFilterFacilityClear);
            groupBox1.Controls.Add(buttonFilterFacility);
            groupBox1.Controls.Add(dataGridViewUsers);
            groupBox1.Controls.Add(dataGridViewFacilities);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(1402, 532);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Assign Active Submitter Facilities to Users";
            // 
            // textBoxUsersFilter
            // 
            textBoxUsersFilter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            textBoxUsersFilter.Location = new System.Drawing.Point(641, 19);
            textBoxUsersFilter.Name = "textBoxUsersFilter";
            textBoxUsersFilter.Size = new System.Drawing.Size(563, 23);
            textBoxUsersFilter.TabIndex = 7;
            textBoxUsersFilter.KeyUp += textBoxUsersFilter_KeyUp;
            // 
            // textBoxFilterFacility
            // 
            textBoxFilterFacility.Location = new System.Drawing.Point(6, 19);
            textBoxFilterFacility.Name = "textBoxFilterFacility";
            textBoxFilterFacility.Size = new System.Drawing.Size(437, 23);
            textBoxFilterFacility.TabIndex = 6;
            textBoxFilterFacility.KeyUp += textBoxFilterFacility_KeyUp;
            // 
            // buttonFilterUserClear
            // 
            buttonFilterUserClear.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            buttonFilterUserClear.Location = new System.Drawing.Point(1306, 17);
            buttonFilterUserClear.Name = "buttonFilterUserClear";
            buttonFilterUserClear.Size = new System.Drawing.Size(90, 25);
            buttonFilterUserClear.TabIndex = 5;
            buttonFilterUserClear.Text = "Clear";
            buttonFilterUserClear.UseVisualStyleBackColor = true;
            buttonFilterUserClear.Click += buttonFilterUserClear_Click;
            // 
            // buttonFilterUser
            // 
            buttonFilterUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            buttonFilterUser.Location = new System.Drawing.Point(1210, 17);
            buttonFilterUser.Name = "buttonFilterUser";
            buttonFilterUser.Size = new System.Drawing.Size(90, 25);
            buttonFilterUser.TabIndex = 4;
            buttonFilterUser.Text = "Filter";
            buttonFilterUser.UseVisualStyleBackColor = true;
            buttonFilterUser.Click += buttonFilterUser_Click;
            // 
            // buttonFilterFacilityClear
            // 
            buttonFilterFacilityClear.Location = new System.Drawing.Point(545, 17);
            buttonFilterFacilityClear.Name = "buttonFilterFacilityClear";
            buttonFilterFacilityClear.Size = new System.Drawing.Size(90, 25);
            buttonFilterFacilityClear.TabIndex = 3;
            buttonFilterFacilityClear.Text = "Clear";
            buttonFilterFacilityClear.UseVisualStyleBackColor = true;
            buttonFilterFacilityClear.Click += buttonFilterFacilityClear_Click;
            // 
            // buttonFilterFacility
            // 
            buttonFilterFacility.Location = new System.Drawing.Point(449, 17);
            buttonFilterFacility.Name = "buttonFilterFacility";
            buttonFilterFacility.Size = new System.Drawing.Size(90, 25);
            buttonFilterFacility.TabIndex = 2;
            buttonFilterFacility.Text = "Filter";
            buttonFilterFacility.UseVisualStyleBackColor = true;
            buttonFilterFacility.Click += buttonFilterFacility_Click;
            // 
            // dataGridViewUsers
            // 
            dataGridViewUsers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dataGridViewUsers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewUsers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column4, Column11, Column6, Column5, Column10, Column9 });
            dataGridViewUsers.Location = new System.Drawing.Point(641, 53);
            dataGridViewUsers.Name = "dataGridViewUsers";
            dataGridViewUsers.RowTemplate.Height = 25;
            dataGridViewUsers.Size = new System.Drawing.Size(755, 473);
            dataGridViewUsers.TabIndex = 1;
            // 
            // Column4
            // 
            Column4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column4.DataPropertyName = "UserName";
            Column4.HeaderText = "UserName";
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            // 
            // Column11
            // 
            Column11.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column11.DataPropertyName = "FullName";
            Column11.FillWeight = 80F;
            Column11.HeaderText = "Full Name";
            Column11.Name = "Column11";
            // 
            // Column6
            // 
            Column6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column6.DataPropertyName = "Checked";
            Column6.FillWeight = 30F;
            Column6.HeaderText = "Checked";
            Column6.Name = "Column6";
            Column6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // Column5
            // 
            Column5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column5.DataPropertyName = "UserRole";
            Column5.FillWeight = 50F;
            Column5.HeaderText = "User Role";
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            // 
            // Column10
            // 
            Column10.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column10.DataPropertyName = "EpiState";
            Column10.FillWeight = 30F;
            Column10.HeaderText = "Epi State";
            Column10.Name = "Column10";
            Column10.ReadOnly = true;
            // 
            // Column9
            // 
            Column9.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column9.DataPropertyName = "Department";
            Column9.FillWeight = 50F;
            Column9.HeaderText = "Department";
            Column9.Name = "Column9";
            Column9.ReadOnly = true;
            // 
            // dataGridViewFacilities
            // 
            dataGridViewFacilities.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            dataGridViewFacilities.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewFacilities.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column12, Column1, Column2, Column8, Column7, Column3 });
            dataGridViewFacilities.Location = new System.Drawing.Point(6, 53);
            dataGridViewFacilities.Name = "dataGridViewFacilities";
            dataGridViewFacilities.RowTemplate.Height = 25;
            dataGridViewFacilities.Size = new System.Drawing.Size(629, 473);
            dataGridViewFacilities.TabIndex = 0;
            // 
            // Column12
            // 
            Column12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column12.DataPropertyName = "Key";
            Column12.FillWeight = 70F;
            Column12.HeaderText = "FID";
            Column12.Name = "Column12";
            Column12.ReadOnly = true;
            // 
            // Column1
            // 
            Column1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column1.DataPropertyName = "Name";
            Column1.HeaderText = "Facility Name";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            // 
            // Column2
            // 
            Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column2.DataPropertyName = "State";
            Column2.FillWeight = 30F;
            Column2.HeaderText = "State";
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            // 
            // Column8
            // 
            Column8.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column8.DataPropertyName = "City";
            Column8.FillWeight = 30F;
            Column8.HeaderText = "City";
            Column8.Name = "Column8";
            Column8.ReadOnly = true;
            // 
            // Column7
            // 
            Column7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column7.DataPropertyName = "LimsId";
            Column7.FillWeight = 40F;
            Column7.HeaderText = "Lims Id";
            Column7.Name = "Column7";
            Column7.ReadOnly = true;
            // 
            // Column3
            // 
            Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column3.DataPropertyName = "Checked";
            Column3.FillWeight = 30F;
            Column3.HeaderText = "Checked";
            Column3.Name = "Column3";
            Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // buttonReplace
            // 
            buttonReplace.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonReplace.Location = new System.Drawing.Point(1177, 552);
            buttonReplace.Name = "buttonReplace";
            buttonReplace.Size = new System.Drawing.Size(147, 27);
            buttonReplace.TabIndex = 1;
            buttonReplace.Text = "Replace Users Facilities";
            buttonReplace.UseVisualStyleBackColor = true;
            buttonReplace.Click += buttonReplace_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonCancel.Location = new System.Drawing.Point(1330, 552);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(84, 27);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonAppend
            // 
            buttonAppend.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonAppend.Location = new System.Drawing.Point(1024, 552);
            buttonAppend.Name = "buttonAppend";
            buttonAppend.Size = new System.Drawing.Size(147, 27);
            buttonAppend.TabIndex = 3;
            buttonAppend.Text = "Add Facilities to Users";
            buttonAppend.UseVisualStyleBackColor = true;
            buttonAppend.Click += buttonAppend_Click;
            // 
            // AssignFacilitiesForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1426, 589);
            Controls.Add(buttonAppend);
            Controls.Add(buttonCancel);
            Controls.Add(buttonReplace);
            Controls.Add(groupBox1);
            Name = "AssignFacilitiesForm";
            Text = "AssignFacilitiesForm";
            Load += AssignFacilitiesForm_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewUsers).EndInit();
            ((System.ComponentModel.ISupportInitialize)dataGridViewFacilities).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button buttonReplace;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.DataGridView dataGridViewUsers;
        private System.Windows.Forms.DataGridView dataGridViewFacilities;
        private System.Windows.Forms.Button buttonAppend;
        private System.Windows.Forms.Button buttonFilterUserClear;
        private System.Windows.Forms.Button buttonFilterUser;
        private System.Windows.Forms.Button buttonFilterFacilityClear;
        private System.Windows.Forms.Button buttonFilterFacility;
        private System.Windows.Forms.TextBox textBoxUsersFilter;
        private System.Windows.Forms.TextBox textBoxFilterFacility;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column11;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column6;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column12;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column3;
    }
}
