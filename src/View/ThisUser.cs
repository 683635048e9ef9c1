/*
 * Keeps the signed-in user's name, id and role in static properties that the whole application
 * shares. Login copies its three arguments into them, and Edit resets them to an empty name and
 * zero ids. Each returns false only if an assignment throws. Neither method sets LoginTime.
 */
using System;

namespace WELMETIA.View
{
    public static class ThisUser
    {
        public static bool Edit()
        {
            bool aff = true;
            try
            {
                userName = string.Empty;
                UserId = 0;
                Role = 0;
            }
            catch
            {

                aff = false;
            }
            return aff;
        }

        public static bool Login(string _userName, int _UserId, int _Role)
        {
            bool aff = true;
            try
            {
                userName = _userName;
                UserId = _UserId;
                Role = _Role;
            }
            catch
            {
                aff = false;
            }
            return aff;
        }

        public static string userName { get; set; }
        public static int UserId { get; set; }
        public static int Role { get; set; }
        public static DateTime LoginTime { get; set; }
    }
}
