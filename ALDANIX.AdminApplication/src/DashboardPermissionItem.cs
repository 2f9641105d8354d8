namespace ALDANIX.AdminApplication
{
    /// <summary>
    /// One row of a role's permission grids; IsChecked means the role has access to the item.
    /// </summary>
    public class DashboardPermissionItem
    {
        public bool IsChecked { get; set; }
        public string Title { get; set; }
        public string Key { get; set; }
        public string Description { get; set; }
        public string State { get; set; }
        public string Type { get; set; }
        public string GridViewKey { get; set; }
    }
}
