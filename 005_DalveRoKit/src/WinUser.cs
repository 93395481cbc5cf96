/*
 * Splits a user name of the form DOMAIN\name into domain and name. Any other form, including one
 * with several backslashes, keeps the whole string as the name and takes the domain from the
 * current environment.
 */
using System;

namespace DalveRo.Kit
{
    public sealed class WinUser
    {
        public WinUser(string username)
        {
            fUserName = username;

            _Initialize();
        }

        public string Domain { get; private set; }

        public string Name { get; private set; }
        private readonly string fUserName;

        private void _Initialize()
        {
            var parts = fUserName.Split('\\');

            if (parts.Length == 2)
            {
                Domain = parts[0];
                Name = parts[1];
            }
            else
            {
                Domain = Environment.UserDomainName;
                Name = fUserName;
            }
        }
    }
}
