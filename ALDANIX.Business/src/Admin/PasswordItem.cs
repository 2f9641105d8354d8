/*
 * Pairs a password string with its salt and records when the pair was added. DateAdded is set to
 * the current UTC time when the object is constructed, so it keeps that time unless a caller or
 * deserializer overwrites it.
 */
using System;

namespace ALDANIX.Business.Admin
{
    public class PasswordItem
    {
        public string Password { get; set; }
        public string PasswordSalt { get; set; }
        public DateTime DateAdded { get; set; } = DateTime.UtcNow;
    }
}
