/*
 * User account store. It is set up with core settings and services and then started. It can add,
 * find, update and remove users, change passwords and check them against a PasswordPolicy, log
 * users in and register them, and fill profile and organisation views.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Admin;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.SupportClasses;
using ALDANIX.Business.Settings;

namespace ALDANIX.Business.Interfaces
{
	public interface IUserRepository
	{
		void Setup(CoreSettings settings, IServiceProvider services);
        void Start();

        void Add(UserInfo user, string password);

        UserInfo Find(string key);

		UserInfo FindByUserName(string userName);

		UserInfo FindByUserEmail(string userEmail);

		UserInfo FindUserByClientKey(string key);

	    List<UserInfo> FindByUserFacility(string facilityKey);
        
		IEnumerable<UserInfo> GetAll();

		void Remove(string key);

		void Update(UserInfo item);

        void ChangePassword(UserInfo user, string password);

        /// <summary>
        /// This overload also takes the old password and returns a bool, whereas the two-argument
        /// overload returns nothing.
        /// </summary>
        bool ChangePassword(UserInfo user, string oldPassword, string newPassword);

        /// <summary>
        /// Returns strings, so more than one result can come back for a single password check.
        /// </summary>
        IEnumerable<string> ValidatePasswordHistory(UserInfo user, string password, PasswordPolicy policy);

        LoginResponse Login(string userName, string password);

        [Obsolete("Need to use other login Methods.")]
        LoginResponse Login(string userName);

		LoginResponse LoginByClientKey(string clientKey);		

        MessageResponse Register(UserInfo request);

		UserProfileResponse FillUserProfile(UserInfo user);

		OrganizationsUsersResponse OrganizationsUsers(UserInfo user);

        void SetUserProfile(UserInfo user, UserProfileRequest profile);
    }
}
