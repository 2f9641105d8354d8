/*
 * Lets an administrator check facilities in one grid and users in another, then either add the
 * checked facilities to each checked user or replace each checked user's facility list with them.
 * Load fetches facilities and users from ALDANIXService, copies them into private row models with
 * a Checked flag, preselects the optional User and that user's facilities, and binds the two
 * grids. Filtering rebinds a grid to a new list built from the full model list. The Append and
 * Replace handlers read Checked from the full model lists rather than from the grids, and reload
 * each user entity by key before updating it.
 */
using ALDANIX.Business;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ALDANIX.AdminApplication.Forms {
    public partial class AssignFacilitiesForm : Form {
        private List<FacilityInfo> facilities;
        /// <summary>
        /// When set before the form loads, that user's row and the user's associated facilities
        /// start out checked.
        /// </summary>
        public UserInfo User { get; set; }
        private List<UserInfo> users = [];
        private SortableBindingList<FacilityModel> _facilities = [];
        private SortableBindingList<UserModel> _users = [];
        List<string> _selectedFacilities = [];
        string _selectedUserName = "";
        public AssignFacilitiesForm()
        {
            InitializeComponent();
        }
        private void AssignFacilitiesForm_Load(object sender, EventArgs e) {
            dataGridViewFacilities.AutoGenerateColumns = false;
            dataGridViewUsers.AutoGenerateColumns = false;

            if (User != null) {

                // Copies the keys into a new list, so later edits to the entity do not change the
                // preselection.
                _selectedFacilities = [.. User.AssociatedFacilities];
                _selectedUserName = User.UserName;
            }

            // Only facilities that are Open and of type CreatingSampling are listed. Keys of other
            // facilities cannot be checked, so Replace drops them from a user's list.
            facilities = [.. ALDANIXService.GetAllFacilities().Where(f => f.InternalStatus == PortalStatus.Open && f.InternalType  == FacilityType.CreatingSampling)];
            users = [.. ALDANIXService.GetUsers().Data.Where(u => u.Status == UserStatus.Approved)];

            facilities.ForEach(facility => {
                _facilities.Add(new FacilityModel {

                    Key = facility.Key,
                    Name = facility.Name,
                    State = facility.State,
                    Checked = _selectedFacilities.Contains(facility.Key),
                    City = facility.City,
                    LimsId = facility.LimsId,
                });
            });

            users.ForEach(user => {
                _users.Add(new UserModel {
                    Key = user.Key,
                    UserName = user.UserName,
                    FullName = user.FullName,
                    UserRole = user.DefaultRoleName,
                    Checked = user.UserName == _selectedUserName,
                    Department = user.Department,
                    EpiState = user.EpiState,
                });
            });
            // Replaces the list with one sorted by UserName. This must happen before binding,
            // because every handler reads this field. Facilities keep the order the service
            // returns.
            _users = new(_users.OrderBy(u => u.UserName));

            dataGridViewFacilities.DataSource = _facilities;
            dataGridViewUsers.DataSource = _users;
        }

        private void buttonAppend_Click(object sender, EventArgs e)
        {
            // Adds each checked facility key that a checked user lacks, and calls UpdateUser only
            // if at least one key was added. Example: a user has [A] and A and B are checked, so
            // the list becomes [A, B] with one update. If only A is checked, nothing is written.
            // With no users checked, it still reports Done and closes.
            if (MessageBox.Show("Facilities will be added to selected users, proceed?", "", MessageBoxButtons.YesNo) == DialogResult.Yes) {

                var selectedFacilities = _facilities.Where(f => f.Checked).ToList();
                var selectedUsers = _users.Where(u => u.Checked).ToList();

                foreach (var user in selectedUsers.ToList()) {
                    var thisUser = ALDANIXService.GetEntity<UserInfo>("Users", user.Key);
                    var updateUser = false;

                    foreach (var facility in selectedFacilities) {
                        if (!thisUser.AssociatedFacilities.Contains(facility.Key))
                        {
                            thisUser.AssociatedFacilities.Add(facility.Key);
                            updateUser = true;
                        }
                    }
                    if (updateUser) {
                        ALDANIXService.UpdateUser(thisUser);
                    }
                }
                MessageBox.Show("Done!");

                // Setting DialogResult closes a form shown with ShowDialog and tells the caller
                // that changes were made.
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonReplace_Click(object sender, EventArgs e)
        {
            // This guard ensures the list built below is never empty, so FirstOrDefault at the
            // FacilityKey step finds a key.
            if (!_facilities.Any(f => f.Checked))
            {
                MessageBox.Show("Please select at lease one facility!");
                return;
            }

            // Each checked user's list becomes exactly the checked keys. FacilityKey is kept if it
            // is still in the list, otherwise it moves to the first key. Example: FacilityKey C
            // with [C, D], and A and B checked, gives [A, B] with FacilityKey A. The handler does
            // not check whether any user is checked.
            if (MessageBox.Show("Facilities will be replaced for selected users, proceed?", "", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                var selectedFacilities = _facilities.Where(f => f.Checked).ToList();
                var selectedUsers = _users.Where(u => u.Checked).ToList();
                var selectedFacilityKeys = selectedFacilities.Select(s => s.Key).ToList();

                foreach (var user in selectedUsers) {
                    var u = ALDANIXService.GetEntity<UserInfo>("Users", user.Key);

                    u.AssociatedFacilities = [.. selectedFacilityKeys];
                    if (!u.AssociatedFacilities.Contains(u.FacilityKey)) {
                        u.FacilityKey = u.AssociatedFacilities.FirstOrDefault();
                    }

                    ALDANIXService.UpdateUser(u);
                }

                MessageBox.Show("Done!");

                DialogResult = DialogResult.OK;
            }
        }

        private void buttonFilterFacility_Click(object sender, EventArgs e) {
            FilterFacilities();
        }

        private void buttonFilterFacilityClear_Click(object sender, EventArgs e) {
            textBoxFilterFacility.Text = string.Empty;
            FilterFacilities();
        }

        /// <summary>
        /// Filtering runs only on Enter, not on every key.
        /// </summary>
        private void textBoxFilterFacility_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                FilterFacilities();
            }
        }

        /// <summary>
        /// Case-insensitive substring match on five fields, with null treated as no text. An empty
        /// filter matches every row, which is how Clear restores the full list. Because the source
        /// is always _facilities, successive filters do not narrow each other.
        /// </summary>
        private void FilterFacilities() {
            var filterString = textBoxFilterFacility.Text.ToLower();
            UpdateSourceFacilities([.. _facilities.Where(u =>
                (u.Name ?? "").ToLower().Contains(filterString)
                || ((u.LimsId ?? "").ToLower()).Contains(filterString)
                || ((u.State ?? "").ToLower()).Contains(filterString)
                || ((u.City ?? "").ToLower()).Contains(filterString)
                || ((u.Key ?? "").ToLower()).Contains(filterString)
            )]);
        }

        private void UpdateSourceFacilities(IEnumerable<FacilityModel> facilities) {
            dataGridViewFacilities.DataSource = new SortableBindingList<FacilityModel>(facilities);
        }

        private void buttonFilterUser_Click(object sender, EventArgs e) {
            FilterUsers();
        }

        private void buttonFilterUserClear_Click(object sender, EventArgs e) {
            textBoxUsersFilter.Text = string.Empty;
            FilterUsers();
        }

        private void textBoxUsersFilter_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {
                FilterUsers();
            }
        }

        /// <summary>
        /// Same matching as FilterFacilities, applied to five user fields and always starting from
        /// the full _users list.
        /// </summary>
        private void FilterUsers() {
            var filterString = textBoxUsersFilter.Text.ToLower();
            UpdateSourceUsers([.. _users.Where(u => 
                (u.UserName ?? "").ToLower().Contains(filterString)
                || ((u.FullName ?? "").ToLower()).Contains(filterString)
                || ((u.Department ?? "").ToLower()).Contains(filterString)
                || ((u.EpiState ?? "").ToLower()).Contains(filterString)
                || ((u.UserRole ?? "").ToLower()).Contains(filterString)

            )]);
        }

        private void UpdateSourceUsers(IEnumerable<UserModel> users) {
            dataGridViewUsers.DataSource = new SortableBindingList<UserModel>(users);
        }

        /// <summary>
        /// Closes without calling the service, so no user is changed.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Grid columns bind to these property names through DataPropertyName, so renaming a
        /// property breaks its column. Checked backs the check box column that Append and Replace
        /// read.
        /// </summary>
        private class FacilityModel {
            public string Key { get; set; }
            public string Name { get; set; }
            public string State { get; set; }
            public string City { get; set; }
            public string LimsId { get; set; }
            public bool Checked { get; set; }
        }
        /// <summary>
        /// Key is used to reload the user entity before each update. The other properties are
        /// display and filter text, and Checked backs the check box column.
        /// </summary>
        private class UserModel {
            public string Key { get; set; }
            public string UserName { get; set; }
            public string FullName { get; set; }
            public string UserRole { get; set; }
            public string Department { get; set; }
            public string EpiState { get; set; }
            public bool Checked { get; set; }
        }
    }
}
