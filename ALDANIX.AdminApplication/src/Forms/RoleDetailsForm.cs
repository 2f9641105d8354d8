/*
 * Edits one role's settings in a Windows Forms dialog, storing changes through ALDANIXService. It
 * works out which grid views a role can reach: each form and batch upload permission leads to a
 * model, and each model's lookup fields lead to grids and to further models. Context-menu handlers
 * let a role override a shared data request, clear that override, or edit the shared request
 * itself. Other handlers edit or copy dashboard tiles and menu items, rewrite dashboardPageInfo
 * and save it. The selection handler sets _selectedDataRequest, which the request menu handlers
 * then read; it is null when no row is selected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using ALDANIX.Business;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Dashboard;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using MenuItem = ALDANIX.Business.MenuItem;

namespace ALDANIX.AdminApplication.Forms;
public partial class RoleDetailsForm : Form
{

    /// <summary>
    /// Returns every grid in _grids reached from the role's form and batch upload permissions, each
    /// listed once and sorted by key. Each permission leads to its model's grid ids, and each id
    /// pulls in its chain of details grids.
    /// </summary>
    private List<GridViewInfo> GetTRFGrids()
    {
        // Adds the grid whose key matches, then follows its MasterDetailsKey to add the details
        // grid too. For example, if grid A names B and B names nothing, passing "A" adds A and
        // then B.
        void AppendGrids(List<GridViewInfo> grids, string gridKey)
        {
            // An empty or null key ends the details chain.
            if (string.IsNullOrEmpty(gridKey))
            {
                return;
            }

            var grid = _grids.FirstOrDefault(g => g.Key == gridKey);
            // A key that matches no grid in _grids is skipped silently, which also ends the chain
            // there.
            if (grid != null)
            {
                // Several models may share a grid, so the check by Key keeps one entry per grid in
                // the shared list.
                if (!grids.Any(r => r.Key == grid.Key))
                {
                    grids.Add(grid);
                }

                // The chain is followed even when this grid was already in the list.
                AppendGrids( grids, grid.MasterDetailsKey);
            }

        }


        // Returns the grid ids used by the model's lookup fields. It also includes the grids of
        // any lookup form's model, found recursively. The HashSet drops duplicates within one
        // model tree.
        // Models already walked; a model reached again adds nothing, since its grids were already
        // returned once and AppendGrids keeps them.
        var visitedModels = new HashSet<string>();

        List<string> GetModelGrids(string modelKey)
        {
            // The same check stops the recursion when a lookup form leads back to a model that was
            // already walked.
            if (!visitedModels.Add(modelKey))
            {
                return new List<string>();
            }

            // A null model contributes an empty list.
            var model = ALDANIXService.GetModel(modelKey);

            HashSet<string> grids = new HashSet<string>();
            if (model != null)
            {
                Dictionary<string, ModelFieldInfo> fieldsAsDictionary = new Dictionary<string, ModelFieldInfo>();

                // If building the field dictionary fails, the exception is dropped and the empty
                // dictionary stays, so this model adds no grids.
                try
                {
                    fieldsAsDictionary = model.FieldsAsDictionary();
                }
                catch
                {
                }

                foreach (var field in fieldsAsDictionary)
                {
                    // The null-conditional chain gives null for fields without lookup options, and
                    // these are skipped.
                    var gridId = field.Value?.LookupOptions?.GridId;

                    if (!string.IsNullOrEmpty(gridId))
                    {
                        grids.Add(gridId);
                    }

                    var lookupFormId = field.Value?.LookupOptions?.FormId;

                    if (!string.IsNullOrEmpty(lookupFormId))
                    {
                        // The lookup form id is matched against _forms to find the form's model;
                        // ids with no matching form add nothing.
                        var formInfo = _forms.FirstOrDefault(f => f.Key == lookupFormId);
                        if (formInfo != null)
                        {
                            // Recursion merges the grids of the lookup form's model into this
                            // model's set.
                            foreach (var key in GetModelGrids(formInfo.ModelKey))
                            {
                                grids.Add(key);
                            }
                        }

                    }
                }

            }

            return grids.ToList();
        }

        
        
        var trfGrids = new List<GridViewInfo>();

        // A form permission's UniqueId is matched against form keys; permissions for unknown forms
        // are skipped.
        foreach (var formPermission in RoleInfo.FormsPermissions)
        {
            var formInfo = _forms.FirstOrDefault(f => f.Key == formPermission.UniqueId);
            if (formInfo != null)
            {
                foreach (var key in GetModelGrids(formInfo.ModelKey))
                {
                    AppendGrids(trfGrids, key);
                }
            }               
        }

        // Batch uploads are handled like forms, matched by key in _batchUploads.
        foreach (var batchPermission in RoleInfo.BatchUploadPermissions)
        {
            var batchInfo = _batchUploads.FirstOrDefault(f => f.Key == batchPermission.UniqueId);
            if (batchInfo != null)
            {
                foreach (var key in GetModelGrids(batchInfo.ModelKey))
                {
                    AppendGrids(trfGrids, key);
                }
            }               
        }

        // Sorting by key gives a stable order whichever permissions produced the grids.
        return trfGrids.OrderBy(r => r.Key).ToList();
    }

   

    /// <summary>
    /// Lets this role override the filters and orderings of a shared data request. The editor gets
    /// a clone from _dataRequests, so the shared entry stays unchanged. First requires the selected
    /// key to exist in _dataRequests.
    /// </summary>
    private void overrideToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (_selectedDataRequest != null)
        {
            var form = new DataRequestDetailsForm();
            var request = _dataRequests.First(r => r.Key == _selectedDataRequest.Key).Clone();
            // If the role already has an override, its filters and orderings replace the clone's,
            // so the dialog opens on the current override. The new lists mean that adding or
            // removing entries in the dialog leaves the role's lists untouched.
            if (_selectedDataRequest.Overwritten)
            {
                var cloneMergedDataRequest = _selectedDataRequest.Clone();
                request.Filters = new List<FieldFilterInfo>(cloneMergedDataRequest.Filters);
                request.Orderings = new List<OrderingInfo>(cloneMergedDataRequest.Orderings);
            }
            
            form.DataRequest = request;
            form.FillDetails();
            form.HighlightRoleOverrideArea();
            if (form.ShowDialog()== DialogResult.OK)
            {
                // Only OK stores the result; the role's entry keeps its own filters and orderings
                // and is marked Overwritten.
                _selectedDataRequest.Overwritten = true;
                _selectedDataRequest.Filters = form.DataRequest.Filters;
                _selectedDataRequest.Orderings = form.DataRequest.Orderings;
            }
            // The refresh repaints the rows, so dataGridViewRequests_RowPrePaint turns an
            // overridden row beige.
            dataGridViewRequests.Refresh();
            
        }
    }

    /// <summary>
    /// Drops the role's override. The filters and orderings are set to null and the row repaints
    /// white.
    /// </summary>
    private void resetOriginalToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (_selectedDataRequest != null)
        {
            _selectedDataRequest.Overwritten = false;
            _selectedDataRequest.Filters = null;
            _selectedDataRequest.Orderings = null;
            dataGridViewRequests.Refresh();
        }
    }

    /// <summary>
    /// Unlike the override path, the editor gets the entry from _dataRequests itself, not a clone,
    /// and OK saves it through UpdateDataRequest.
    /// </summary>
    private void editOriginalToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (_selectedDataRequest != null)
        {
            var form = new DataRequestDetailsForm();
            var request = _dataRequests.First(r => r.Key == _selectedDataRequest.Key);
            form.DataRequest = request;
            form.FillDetails();
            if (form.ShowDialog() == DialogResult.OK)
            {
                ALDANIXService.UpdateDataRequest((form.DataRequest));
                
            }
        }
    }

    private void dataGridViewRequests_SelectionChanged(object sender, EventArgs e)
    {
        if (dataGridViewRequests.SelectedRows.Count != 0)
        {
            var row = dataGridViewRequests.SelectedRows[0];
            // The cast gives null for rows bound to another type, and that disables the request
            // menu items just as an empty selection does.
            _selectedDataRequest = row.DataBoundItem as RoleDataRequest;
        }
        else
        {
            _selectedDataRequest = null;
        }
        
        ValidateRoleRequestsStripMenuButtons();
    }

    /// <summary>
    /// All three request menu items need a selected request, so they share one condition.
    /// </summary>
    private void ValidateRoleRequestsStripMenuButtons()
    {
        editOriginalToolStripMenuItem.Enabled = _selectedDataRequest != null;
        overrideToolStripMenuItem.Enabled = _selectedDataRequest != null;
        resetOriginalToolStripMenuItem.Enabled = _selectedDataRequest != null;
    }


    /// <summary>
    /// Edits the selected tile. The tile's stored Item is turned into a TileInfo through a JObject
    /// round trip, and First requires its key to be in dashboardPageInfo.Tiles.
    /// </summary>
    private void toolStripMenuItem1_Click(object sender, EventArgs e)
    {
        if (dataGridViewTilePermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewTilePermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem tile)
        {
            var dto = (JObject.FromObject(dashboardPageInfo.Tiles.First(t => t.Key == tile.Key).Item))
                .ToObject<TileInfo>();
            var form = new TileDetailsForm()
            {
                Tile = dto,
            };

            form.FillDetails();

            if (form.ShowDialog() == DialogResult.OK)
            {
                // On OK the grid row's fields are updated to match, and the tile is written into
                // the page with AddOrUpdate before the whole page is saved.
                tile.Title = form.Tile.Title;
                tile.Description = form.Tile.Description;
                tile.GridViewKey = form.Tile.GridViewKey;
                dashboardPageInfo.AddOrUpdate(form.Tile);
                ALDANIXService.UpdateDashboardPageInfo(dashboardPageInfo);
            }
        }
    }

    /// <summary>
    /// Copies the selected tile under a new key and adds it to both the dashboard page and the tile
    /// permission list.
    /// </summary>
    private void copyTileToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (dataGridViewTilePermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewTilePermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem)
        {
            TileDetailsForm form = new TileDetailsForm();
            // Converting through JObject twice gives a TileInfo separate from the stored tile, so
            // edits to the copy leave the original alone.
            var json= JObject.FromObject((JObject.FromObject(dashboardPageInfo.Tiles
                .First(t => t.Key == ((DashboardPermissionItem)dataGridViewTilePermissions.SelectedRows[0].DataBoundItem).Key).Item)).ToObject<TileInfo>());
            
            var dto = json.ToObject<TileInfo>();
            // A new Guid key makes AddOrUpdate insert the copy instead of overwriting the source
            // tile.
            dto.Key = Guid.NewGuid().ToString();
            
            form.Tile = dto;
            form.FillDetails();

            if (form.ShowDialog() == DialogResult.OK)
            {
                // The new permission row takes its fields from dto; State is read through
                // null-conditionals, so a tile without Action gets a null State.
                this.tilesPermissions.Add(new DashboardPermissionItem()
                    {Key = dto.Key, State = dto?.Action?.State,Type = "Tile", Description = dto.Description,Title = dto.Title,GridViewKey = dto.GridViewKey});
                dashboardPageInfo.AddOrUpdate(form.Tile);
                ALDANIXService.UpdateDashboardPageInfo(dashboardPageInfo);
            }
        }
    }

    /// <summary>
    /// Edits the selected menu item. The dialog gets the item from the menuItems list, and on OK
    /// the page's Menu is rebuilt from that same list.
    /// </summary>
    private void toolStripMenuItem2_Click(object sender, EventArgs e)
    {
        if (dataGridViewMenuItemsPermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewMenuItemsPermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem menuItem)
        {
            var menuItems = dashboardPageInfo.GetMenuItems();
            
            var form = new MenuItemDetailsForm();
            form.MenuItem= menuItems.First(t => t.Key == menuItem.Key);
            form.FillDetails();

            if (form.ShowDialog() == DialogResult.OK)
            {
                // Menu is replaced as a whole; each item is stored as JSON under its key, and then
                // the page is saved.
                dashboardPageInfo.Menu = new List<DashboardDisplayItem>();
                foreach (var item in menuItems)
                {
                    dashboardPageInfo.Menu.Add(new DashboardDisplayItem(){Key = item.Key, Item = JsonConvert.SerializeObject(item)});
                }

                ALDANIXService.UpdateDashboardPageInfo(dashboardPageInfo);
                // The grid row is updated only after the save, from the dialog's item.
                menuItem.Title = form.MenuItem.Title;
                menuItem.Description = form.MenuItem.Description;
                menuItem.GridViewKey = form.MenuItem.GridViewKey;
            }
        }
    }


    /// <summary>
    /// Writes the role's settings as a Markdown document into richTextBoxDescription. FillRoleInfo
    /// runs first so that RoleInfo holds what is on screen.
    /// </summary>
    private void button2_Click(object sender, EventArgs e)
    {

        FillRoleInfo();
        StringBuilder output = new StringBuilder();

        output.AppendLine("[[_TOC_]]");
        output.AppendLine("");
        output.AppendLine("# Role Description:");
        output.AppendLine($"`{RoleInfo.Description}`");

        output.AppendLine("## **Main Settings:**");
        output.AppendLine("| Main Settings Title | Value |");
        output.AppendLine("| - | - |");
        output.AppendLine($"|Role Name | {RoleInfo.Name}|");

        string canExport = RoleInfo.CanExport ? "checked" : "unchecked";

        output.AppendLine($"|Can Export | {canExport}|");

        string adminApplicationEnabled = RoleInfo.AdminApplicationEnabled ? "checked" : "unchecked";

        output.AppendLine($"|Download admin app from the portal | {adminApplicationEnabled}|");

        string patientFormCode = !string.IsNullOrEmpty(patientFormCombobox.Text) ? patientFormCombobox.Text : "-";
        output.AppendLine($"|Patient Form | {patientFormCode} |");

        string patientGridCode = !string.IsNullOrEmpty(patientGridCombobox.Text) ? patientGridCombobox.Text : "-";
        output.AppendLine($"|Patient Grid | {patientGridCode} |");

        string patientOrdersGridCode = !string.IsNullOrEmpty(patientOrdersGridViewKeyCombobox.Text) ? patientOrdersGridViewKeyCombobox.Text : "-";
        output.AppendLine($"|Patient Orders Grid | {patientOrdersGridCode}|");

        string userProfileCode = !string.IsNullOrEmpty(userProfileComboBox.Text) ? userProfileComboBox.Text : "-";

        output.AppendLine($"|Profile form | {userProfileCode} |");

        output.AppendLine("## **Dashboard:**");


        output.AppendLine("### Dashboard Tiles");
        output.AppendLine("| Dashboard Tile Title | Key |");
        output.AppendLine("| - | - |");
        // Each selected entry must look like "Title(Key)": the text before the first '(' becomes
        // the title and the text up to the first ')' becomes the key. For example, "Home(h1)"
        // gives "|Home|h1|". An entry without '(' makes IndexOf return -1, and Substring throws.
        GetSelectedDashboardItemNames(tilesPermissions).ForEach(k => output.AppendLine($"|{k.Substring(0, k.IndexOf('('))}|{k.Substring(k.IndexOf('(') + 1, k.IndexOf(')') - k.IndexOf('(') - 1)}|"));

        output.AppendLine("### Dashboard Menu");
        output.AppendLine("| Dashboard Menu Title | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(menuItemsPermissions).ForEach(l => output.AppendLine($"|{l.Substring(0, l.IndexOf('('))}|{l.Substring(l.IndexOf('(') + 1, l.IndexOf(')') - l.IndexOf('(') - 1)}|"));

        output.AppendLine("### Dashboard Charts");
        output.AppendLine("| Dashboard Charts Title |");
        output.AppendLine("| - |");
        // Chart entries are written as they are, without the table-cell split.
        GetSelectedDashboardItemNames(chartsPermissions).ForEach(m => output.AppendLine($"{m}"));

        output.AppendLine("### Dashboard Announcements");
        output.AppendLine("| Dashboard Announcements Title | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(announcementsPermissions).ForEach(n => output.AppendLine($"|{n.Substring(0, n.IndexOf('('))}|{n.Substring(n.IndexOf('(') + 1, n.IndexOf(')') - n.IndexOf('(') - 1)}|"));

        output.AppendLine("## **Help Page:**");
        output.AppendLine("### FAQ:");
        output.AppendLine("| FAQ Title | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(faqPermissions).ForEach(o => output.AppendLine($"|{o.Substring(0, o.IndexOf('('))}|{o.Substring(o.IndexOf('(') + 1, o.IndexOf(')') - o.IndexOf('(') - 1)}|"));

        output.AppendLine("### Help Page Documents:");
        output.AppendLine("| Help Page Document Title | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(documentsPermissions).ForEach(p => output.AppendLine($"|{p.Substring(0, p.IndexOf('('))}|{p.Substring(p.IndexOf('(') + 1, p.IndexOf(')') - p.IndexOf('(') - 1)}|"));

        output.AppendLine("## **Portal Pages:**");
        output.AppendLine("### Data Grids:");
        output.AppendLine("| Data Grid Name |");
        output.AppendLine("| - |");
        // Grid permissions come from RoleInfo directly, not from a checked-item list.
        RoleInfo.GridPermissions.ForEach(g => output.AppendLine($"|{g.UniqueId}|"));

        output.AppendLine("### Pages:");
        output.AppendLine("| Page Title | Description |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(pagesPermissions).ForEach(q => output.AppendLine($"|{q.Substring(0, q.IndexOf('('))}|{q.Substring(q.IndexOf('(') + 1, q.IndexOf(')') - q.IndexOf('(') - 1)}|"));

        output.AppendLine("## **Submission:**");
        output.AppendLine("### Forms:");
        output.AppendLine("| Form Title | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(formsPermissions).ForEach(t => output.AppendLine($"|{t.Substring(0, t.IndexOf('('))}|{t.Substring(t.IndexOf('(') + 1, t.IndexOf(')') - t.IndexOf('(') - 1)}|"));

        output.AppendLine("### Batch Upload:");
        output.AppendLine("| Batch Name | Key |");
        output.AppendLine("| - | - |");
        GetSelectedDashboardItemNames(batchUploadPermission).ForEach(v => output.AppendLine($"|{v.Substring(0, v.IndexOf('('))}|{v.Substring(v.IndexOf('(') + 1, v.IndexOf(')') - v.IndexOf('(') - 1)}|"));

        output.AppendLine("## **EPI:**");
        output.AppendLine("## Subscribed EPI Tests:");
        output.AppendLine("| Test |");
        output.AppendLine("| - |");
        // Each EPI test is written as one table row, using its string form.
        RoleInfo.EpiTests.ForEach(g => output.AppendLine($"|{g}|"));

        output.AppendLine("## EPI Template File Name:");
        output.AppendLine("| File Name |");
        output.AppendLine("| - |");
        // The template name is written as plain text under the table header, not as a table row.
        output.AppendLine($"{RoleInfo.EpiEmailTemplateName}");

        output.AppendLine("## **Requests:**");
        output.AppendLine("| Request |");
        output.AppendLine("| - |");
        // Only the keys of overwritten requests are listed.
        RoleInfo.OverwrittenDataRequests.ForEach(r => output.AppendLine($"|{r.Key}|"));

        output.AppendLine("## **Allowed Reports:**");
        output.AppendLine("## Allowed Results Reports:");
        output.AppendLine("| Report Name |");
        output.AppendLine("| - |");
        RoleInfo.AllowedResultReports.ForEach(r => output.AppendLine($"|{r}|"));

        // The whole document replaces the text box contents at once.
        richTextBoxDescription.Text = output.ToString();

    }

    /// <summary>
    /// Shared by the permission grids' RowPrePaint handlers: checked items paint beige and
    /// unchecked ones white. Rows bound to another type keep their current color.
    /// </summary>
    private void SetRowColor(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        DataGridView grid = sender as DataGridView;
        if (grid != null)
        {
            var dataBoundItem = grid.Rows[e.RowIndex].DataBoundItem as DashboardPermissionItem;

            if (dataBoundItem != null)
            {
                if (dataBoundItem.IsChecked)
                {
                    grid.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Beige;
                }
                else
                {
                    grid.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                }
            }
            
        }
    }

    private void dataGridViewTilePermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewMenuItemsPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewChartsPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewAnnouncementPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewGridPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewPagesPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewFormsPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void batchUploadPermissionsGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    private void dataGridViewDocumentsPermissions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        SetRowColor(sender, e);
    }

    /// <summary>
    /// Colors request rows by Overwritten instead of IsChecked, beige for overridden and white
    /// otherwise, so overrides stand out after each Refresh.
    /// </summary>
    private void dataGridViewRequests_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
        DataGridView grid = sender as DataGridView;
        if (grid != null)
        {
            var dataBoundItem = grid.Rows[e.RowIndex].DataBoundItem as RoleDataRequest;

            if (dataBoundItem != null)
            {
                if (dataBoundItem.Overwritten)
                {
                    grid.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.Beige;
                }
                else
                {
                    grid.Rows[e.RowIndex].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                }
            }
        }
    }

    private void button3_Click(object sender, EventArgs e)
    {
        // The role details text from the service is split on Environment.NewLine, and each piece
        // becomes one line in the box.
        richTextBoxDescription.Lines = ALDANIXService.GetRoleDetails(RoleInfo.Key).Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
    }

    /// <summary>
    /// Opens the grid view named by the selected tile's GridViewKey, and saves it through
    /// UpdateGridView on OK.
    /// </summary>
    private void editGridToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (dataGridViewTilePermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewTilePermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem)
        {
            var selectedDashboardGrid =
                _grids.FirstOrDefault(g => g.Key == ((DashboardPermissionItem)dataGridViewTilePermissions.SelectedRows[0].DataBoundItem).GridViewKey);


            GridViewDetailsForm form = new GridViewDetailsForm();

            form.GridView = selectedDashboardGrid;
            form.FillDetails();
            

            if (form.ShowDialog() == DialogResult.OK)
            {
                ALDANIXService.UpdateGridView(form.GridView);
            }
        }
    }

    /// <summary>
    /// Same as the tile version, but takes the GridViewKey from the selected menu item.
    /// </summary>
    private void editGridViewToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (dataGridViewMenuItemsPermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewMenuItemsPermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem)
        {
            var selectedDashboardGrid =
                _grids.FirstOrDefault(g => g.Key == ((DashboardPermissionItem)dataGridViewMenuItemsPermissions.SelectedRows[0].DataBoundItem).GridViewKey);


            GridViewDetailsForm form = new GridViewDetailsForm();

            form.GridView = selectedDashboardGrid;
            form.FillDetails();


            if (form.ShowDialog() == DialogResult.OK)
            {
                ALDANIXService.UpdateGridView(form.GridView);
            }
        }
    }

    /// <summary>
    /// Copies the selected menu item under a new Guid key. On OK it appends the copy to the list,
    /// rebuilds and saves Menu as in the edit path, and adds a matching permission row.
    /// </summary>
    private void copyMenuToolStripMenuItem_Click(object sender, EventArgs e)
    {
        if (dataGridViewMenuItemsPermissions.SelectedRows.Count == 0)
        {
            return;
        }

        if (dataGridViewMenuItemsPermissions.SelectedRows[0].DataBoundItem is DashboardPermissionItem)
        {
            var menuItems = dashboardPageInfo.GetMenuItems();
            // Converting through JObject gives a MenuItem separate from the one in menuItems, so
            // the source item stays unchanged.
            var json = JObject.FromObject(menuItems.First(t => t.Key == ((DashboardPermissionItem)dataGridViewMenuItemsPermissions.SelectedRows[0].DataBoundItem).Key)).ToObject<MenuItem>();
            json.Key = Guid.NewGuid().ToString();
            
            var form = new MenuItemDetailsForm();
            form.MenuItem = json;
            form.FillDetails();


            if (form.ShowDialog() == DialogResult.OK)
            {
                menuItems.Add(form.MenuItem);
                dashboardPageInfo.Menu = new List<DashboardDisplayItem>();
                foreach (var item in menuItems)
                {
                    dashboardPageInfo.Menu.Add(new DashboardDisplayItem(){Key = item.Key, Item = JsonConvert.SerializeObject(item)});
                }

                ALDANIXService.UpdateDashboardPageInfo(dashboardPageInfo);
                this.menuItemsPermissions.Add(new DashboardPermissionItem()
                {
                    Key = form.MenuItem.Key,
                    Title = form.MenuItem.Title,
                    Description = form.MenuItem.Description,
                    State = form.MenuItem.State,
                    GridViewKey = form.MenuItem.GridViewKey
                });
                
            }
        }
    }

    /// <summary>
    /// Disposes the designer's components container before the base form is disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
