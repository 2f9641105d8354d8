using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ALDANIX.Business;
using ALDANIX.Business.Dashboard;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.SupportClasses;

namespace ALDANIX.AdminApplication.Forms;

public partial class RoleDetailsForm
{
    /// <summary>
    /// The role shown; Save writes the controls' state back into it and stores it on the core.
    /// </summary>
    public RoleInfo RoleInfo { get; set; }

    private List<GridViewInfo> _grids = new List<GridViewInfo>();
    private List<FormInfo> _forms = new List<FormInfo>();
    private List<BatchUploadInfo> _batchUploads = new List<BatchUploadInfo>();
    private List<ALDANIX.Business.DataRequest.DataRequest> _dataRequests = new List<ALDANIX.Business.DataRequest.DataRequest>();
    private RoleDataRequest _selectedDataRequest;
    private DashboardPageInfo dashboardPageInfo;

    private readonly SortableBindingList<RoleDataRequest> requests = new SortableBindingList<RoleDataRequest>();
    private readonly SortableBindingList<DashboardPermissionItem> tilesPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> menuItemsPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> chartsPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> announcementsPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> gridPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> pagesPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> formsPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> batchUploadPermission = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> documentsPermissions = new SortableBindingList<DashboardPermissionItem>();
    private readonly SortableBindingList<DashboardPermissionItem> faqPermissions = new SortableBindingList<DashboardPermissionItem>();

    public RoleDetailsForm()
    {
        InitializeComponent();
    }

    private void RoleDetailsForm_Load(object sender, System.EventArgs e)
    {
        Text = $"Role: {RoleInfo.Name}";
        _forms = ALDANIXService.GetAllForms();
        _grids = ALDANIXService.GetAll<GridViewInfo>("GridView");
        _batchUploads = ALDANIXService.GetAll<BatchUploadInfo>("BatchUpload");
        _dataRequests = ALDANIXService.GetAll<ALDANIX.Business.DataRequest.DataRequest>("DataRequest");
        dashboardPageInfo = ALDANIXService.GetDashboardPageInfo() ?? DashboardPageInfo.Create();

        var dashboard = RoleInfo.DashboardItemPermissions;
        dashboardPageInfo.GetTiles().ForEach(t => tilesPermissions.Add(Item(t.Key, t.Title, t.Description, t.Action?.State, "Tile", t.GridViewKey, dashboard)));
        dashboardPageInfo.GetMenuItems().ForEach(m => menuItemsPermissions.Add(Item(m.Key, m.Title, m.Description, m.State, "Menu", m.GridViewKey, dashboard)));
        dashboardPageInfo.Charts?.ForEach(c => chartsPermissions.Add(Item(c.Key, c.Title, c.Description, null, "Chart", null, dashboard)));
        dashboardPageInfo.Announcements?.ForEach(a => announcementsPermissions.Add(Item(a.Key, a.Title, a.Description, null, "Announcement", null, dashboard)));
        _grids.ForEach(g => gridPermissions.Add(Item(g.Key, g.Title, g.Description, null, "Grid", g.Key, RoleInfo.GridPermissions)));
        _forms.ForEach(f => formsPermissions.Add(Item(f.Key, f.Name, f.Description, null, "Form", null, RoleInfo.FormsPermissions)));
        _batchUploads.ForEach(b => batchUploadPermission.Add(Item(b.Key, b.Name, b.Description, null, "BatchUpload", null, RoleInfo.BatchUploadPermissions)));
        // Pages, documents and FAQ entries are known only by the role's own permissions.
        RoleInfo.PagePermissions.ForEach(p => pagesPermissions.Add(Item(p.UniqueId, p.UniqueId, null, null, "Page", null, RoleInfo.PagePermissions)));
        RoleInfo.DocumentsPermissions.ForEach(p => documentsPermissions.Add(Item(p.UniqueId, p.UniqueId, null, null, "Document", null, RoleInfo.DocumentsPermissions)));
        RoleInfo.FAQPermissions.ForEach(p => faqPermissions.Add(Item(p.UniqueId, p.UniqueId, null, null, "FAQ", null, RoleInfo.FAQPermissions)));

        // A request the role overrides shows the role's copy; the others start as plain copies.
        _dataRequests.ForEach(r => requests.Add(RoleInfo.OverwrittenDataRequests.FirstOrDefault(o => o.Key == r.Key)
            ?? new RoleDataRequest { Key = r.Key, RepoName = r.RepoName, Description = r.Description }));

        Bind(patientFormCombobox, _forms.ToList(), "Name", RoleInfo.PatientFormKey);
        Bind(userProfileComboBox, _forms.ToList(), "Name", RoleInfo.UserProfileFormKey);
        Bind(patientGridCombobox, _grids.ToList(), "Title", RoleInfo.PatientGridViewKey);
        Bind(patientOrdersGridViewKeyCombobox, _grids.ToList(), "Title", RoleInfo.PatientOrdersGridViewKey);
        ValidateRoleRequestsStripMenuButtons();
    }

    private static DashboardPermissionItem Item(string key, string title, string description, string state, string type, string gridViewKey, List<DashboardItemPermission> permissions)
    {
        return new DashboardPermissionItem
        {
            Key = key, Title = title, Description = description, State = state, Type = type, GridViewKey = gridViewKey,
            IsChecked = permissions?.Any(p => p.UniqueId == key && p.HasAccess) ?? false
        };
    }

    private static void Bind(ComboBox combo, object items, string display, string selectedKey)
    {
        combo.DisplayMember = display;
        combo.ValueMember = "Key";
        combo.DataSource = items;
        combo.SelectedValue = selectedKey ?? "";
        if (selectedKey == null) combo.SelectedIndex = -1;
    }

    /// <summary>
    /// Writes the ticked rows, the overridden requests and the chosen forms and grids into RoleInfo.
    /// </summary>
    private void FillRoleInfo()
    {
        List<DashboardItemPermission> Checked(IEnumerable<DashboardPermissionItem> items, List<DashboardItemPermission> existing) =>
            items.Where(i => i.IsChecked).Select(i =>
            {
                var permission = existing?.FirstOrDefault(p => p.UniqueId == i.Key) ?? new DashboardItemPermission { UniqueId = i.Key };
                permission.HasAccess = true;
                return permission;
            }).ToList();

        RoleInfo.DashboardItemPermissions = Checked(tilesPermissions.Concat(menuItemsPermissions).Concat(chartsPermissions).Concat(announcementsPermissions), RoleInfo.DashboardItemPermissions);
        RoleInfo.GridPermissions = Checked(gridPermissions, RoleInfo.GridPermissions);
        RoleInfo.PagePermissions = Checked(pagesPermissions, RoleInfo.PagePermissions);
        RoleInfo.FormsPermissions = Checked(formsPermissions, RoleInfo.FormsPermissions);
        RoleInfo.BatchUploadPermissions = Checked(batchUploadPermission, RoleInfo.BatchUploadPermissions);
        RoleInfo.DocumentsPermissions = Checked(documentsPermissions, RoleInfo.DocumentsPermissions);
        RoleInfo.FAQPermissions = Checked(faqPermissions, RoleInfo.FAQPermissions);
        RoleInfo.OverwrittenDataRequests = requests.Where(r => r.Overwritten).ToList();
        RoleInfo.PatientFormKey = patientFormCombobox.SelectedValue as string;
        RoleInfo.UserProfileFormKey = userProfileComboBox.SelectedValue as string;
        RoleInfo.PatientGridViewKey = patientGridCombobox.SelectedValue as string;
        RoleInfo.PatientOrdersGridViewKey = patientOrdersGridViewKeyCombobox.SelectedValue as string;
    }

    /// <summary>
    /// The ticked items as "Title(Key)".
    /// </summary>
    private List<string> GetSelectedDashboardItemNames(IEnumerable<DashboardPermissionItem> list)
    {
        return list.Where(i => i.IsChecked).Select(i => $"{i.Title}({i.Key})").ToList();
    }

    private void buttonSave_Click(object sender, System.EventArgs e)
    {
        // Validate commits a checkbox still being edited.
        Validate();
        FillRoleInfo();
        if (ALDANIXService.UpdateEntity("Role", RoleInfo))
        {
            DialogResult = DialogResult.OK;
        }
    }

    private IContainer components = null;
    private DataGridView dataGridViewRequests, dataGridViewTilePermissions, dataGridViewMenuItemsPermissions, dataGridViewChartsPermissions,
        dataGridViewAnnouncementPermissions, dataGridViewGridPermissions, dataGridViewPagesPermissions, dataGridViewFormsPermissions,
        batchUploadPermissionsGrid, dataGridViewDocumentsPermissions;
    private ContextMenuStrip contextMenuStripRequests, contextMenuStripTiles, contextMenuStripMenuItems;
    private ToolStripMenuItem editOriginalToolStripMenuItem, overrideToolStripMenuItem, resetOriginalToolStripMenuItem,
        toolStripMenuItem1, copyTileToolStripMenuItem, editGridToolStripMenuItem,
        toolStripMenuItem2, copyMenuToolStripMenuItem, editGridViewToolStripMenuItem;
    private ComboBox patientFormCombobox, patientGridCombobox, patientOrdersGridViewKeyCombobox, userProfileComboBox;
    private RichTextBox richTextBoxDescription;
    private Button button2, button3, buttonSave, buttonCancel;
    private TabControl tabControl;

    private void InitializeComponent()
    {
        components = new Container();
        tabControl = new TabControl { Dock = DockStyle.Fill };

        ToolStripMenuItem MenuEntry(string text, System.EventHandler click)
        {
            var item = new ToolStripMenuItem(text);
            item.Click += click;
            return item;
        }

        DataGridView Grid(string title, object source, DataGridViewRowPrePaintEventHandler prePaint, ContextMenuStrip menu = null)
        {
            var grid = new DataGridView
            {
                Dock = DockStyle.Fill, DataSource = source, ContextMenuStrip = menu, AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
            grid.RowPrePaint += prePaint;
            var page = new TabPage(title);
            page.Controls.Add(grid);
            tabControl.TabPages.Add(page);
            return grid;
        }

        editOriginalToolStripMenuItem = MenuEntry("Edit original", editOriginalToolStripMenuItem_Click);
        overrideToolStripMenuItem = MenuEntry("Override for this role", overrideToolStripMenuItem_Click);
        resetOriginalToolStripMenuItem = MenuEntry("Reset to original", resetOriginalToolStripMenuItem_Click);
        contextMenuStripRequests = new ContextMenuStrip(components);
        contextMenuStripRequests.Items.AddRange(new ToolStripItem[] { editOriginalToolStripMenuItem, overrideToolStripMenuItem, resetOriginalToolStripMenuItem });

        toolStripMenuItem1 = MenuEntry("Edit tile", toolStripMenuItem1_Click);
        copyTileToolStripMenuItem = MenuEntry("Copy tile", copyTileToolStripMenuItem_Click);
        editGridToolStripMenuItem = MenuEntry("Edit grid", editGridToolStripMenuItem_Click);
        contextMenuStripTiles = new ContextMenuStrip(components);
        contextMenuStripTiles.Items.AddRange(new ToolStripItem[] { toolStripMenuItem1, copyTileToolStripMenuItem, editGridToolStripMenuItem });

        toolStripMenuItem2 = MenuEntry("Edit menu item", toolStripMenuItem2_Click);
        copyMenuToolStripMenuItem = MenuEntry("Copy menu item", copyMenuToolStripMenuItem_Click);
        editGridViewToolStripMenuItem = MenuEntry("Edit grid", editGridViewToolStripMenuItem_Click);
        contextMenuStripMenuItems = new ContextMenuStrip(components);
        contextMenuStripMenuItems.Items.AddRange(new ToolStripItem[] { toolStripMenuItem2, copyMenuToolStripMenuItem, editGridViewToolStripMenuItem });

        dataGridViewRequests = Grid("Requests", requests, dataGridViewRequests_RowPrePaint, contextMenuStripRequests);
        dataGridViewRequests.ReadOnly = true;
        dataGridViewRequests.SelectionChanged += dataGridViewRequests_SelectionChanged;
        dataGridViewTilePermissions = Grid("Tiles", tilesPermissions, dataGridViewTilePermissions_RowPrePaint, contextMenuStripTiles);
        dataGridViewMenuItemsPermissions = Grid("Menu", menuItemsPermissions, dataGridViewMenuItemsPermissions_RowPrePaint, contextMenuStripMenuItems);
        dataGridViewChartsPermissions = Grid("Charts", chartsPermissions, dataGridViewChartsPermissions_RowPrePaint);
        dataGridViewAnnouncementPermissions = Grid("Announcements", announcementsPermissions, dataGridViewAnnouncementPermissions_RowPrePaint);
        dataGridViewGridPermissions = Grid("Grids", gridPermissions, dataGridViewGridPermissions_RowPrePaint);
        dataGridViewPagesPermissions = Grid("Pages", pagesPermissions, dataGridViewPagesPermissions_RowPrePaint);
        dataGridViewFormsPermissions = Grid("Forms", formsPermissions, dataGridViewFormsPermissions_RowPrePaint);
        batchUploadPermissionsGrid = Grid("Batch uploads", batchUploadPermission, batchUploadPermissionsGrid_RowPrePaint);
        dataGridViewDocumentsPermissions = Grid("Documents", documentsPermissions, dataGridViewDocumentsPermissions_RowPrePaint);

        var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 64 };
        ComboBox Combo(string label)
        {
            top.Controls.Add(new Label { Text = label, AutoSize = true, Margin = new Padding(3, 8, 0, 0) });
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 150 };
            top.Controls.Add(combo);
            return combo;
        }
        patientFormCombobox = Combo("Patient form");
        patientGridCombobox = Combo("Patient grid");
        patientOrdersGridViewKeyCombobox = Combo("Patient orders grid");
        userProfileComboBox = Combo("Profile form");
        button2 = new Button { Text = "Summary", AutoSize = true };
        button2.Click += button2_Click;
        button3 = new Button { Text = "Role details", AutoSize = true };
        button3.Click += button3_Click;
        buttonSave = new Button { Text = "Save", AutoSize = true };
        buttonSave.Click += buttonSave_Click;
        buttonCancel = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
        top.Controls.AddRange(new Control[] { button2, button3, buttonSave, buttonCancel });

        richTextBoxDescription = new RichTextBox { Dock = DockStyle.Right, Width = 380 };

        Controls.Add(tabControl);
        Controls.Add(richTextBoxDescription);
        Controls.Add(top);
        CancelButton = buttonCancel;
        ClientSize = new System.Drawing.Size(1100, 600);
        Load += RoleDetailsForm_Load;
    }
}
